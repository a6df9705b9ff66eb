/*
 * Admin page that lists, adds, edits, deletes and reorders rows of sylatec_circle, 25 rows per
 * page, in DataGrid2. Page_Load lets a request through only when its login cookie matches a row in
 * sylatec_admin_login. On the first request it binds page 0 and fills DropDownList1 with the page
 * numbers. The grid's data keys are circle_sort positions. The paging and move handlers read
 * PageIndex and PageCount back from ViewState before rebinding. Deleting renumbers circle_sort to
 * 1..n so that the up/down swaps and the max+1 insert position stay consistent, and Button1's
 * caption decides whether a save inserts or updates.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec.admin
{
	/// <summary>
	/// Circle_Friend 的摘要说明。
	/// </summary>
	public class Circle_Friend : System.Web.UI.Page
	{
		DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();
		protected System.Web.UI.WebControls.DataGrid DataGrid2;
		#region 定义分页变量
		/// <summary>
		/// These paging fields hold values for the current request only and are reset on every
		/// request, so handlers restore CurrentPage and PageCount from ViewState["PageIndex"] and
		/// ViewState["PageCount"] before calling BindDataList.
		/// </summary>
		private int PageSize ;
		private int RecordCount ;
		private int PageCount ;
		private int CurrentPage ;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		#endregion

		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtNameboard;
		protected System.Web.UI.WebControls.TextBox txtInternate;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.RadioButton raSexMan;
		protected System.Web.UI.WebControls.RadioButton raSexWom;
		protected System.Web.UI.WebControls.RadioButton raZhiDing;
		protected System.Web.UI.WebControls.RadioButton raQuXiao;
		protected System.Web.UI.WebControls.RadioButton raHigh;
		protected System.Web.UI.WebControls.RadioButton raShow;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.LinkButton Linkbutton4;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label Message;
		
		private void Page_Load(object sender, System.EventArgs e)
		 
		{
			
			//logincookie
			if(Request.Cookies["login"]!=null)
			{
				HttpCookie  admin_id=Request.Cookies["login"];
				string logid=admin_id.Value.ToString();
				// The cookie value is HTML-decoded and converted to an integer, and the page
				// continues only if some admin_id equals it. A non-numeric value makes
				// Convert.ToInt32 throw before any redirect.
				int flog = access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(logid)));
				if( flog>0)
				{
					Message.Text="";


					//设置每页显示的记录数
					PageSize = 25;
					// PageSize is set on every request, including postbacks, because it is a plain
					// field and BindDataList needs it to compute the row offset.
					lblPageSize.Text = PageSize.ToString();

					if(!this.Page.IsPostBack)
					{
						// The count returned here is discarded; isFirstLoad counts again and
						// derives PageCount, which the loop below needs.
						AspNetPagerCount(); //计算记录的总数,用于指定页码
						isFirstLoad();  //第一次加载数据
						//动态添加页号
						for(int i=0;i<PageCount;i++)
						{
							int pageNumber=1+i;
							DropDownList1.Items.Add(pageNumber.ToString());
						}
						
					}
					// Both delete links get the same client-side confirm, which cancels the
					// postback when the user declines. The confirm is attached on every request
					// because attributes added in code are not kept in view state.
					lBtnDel.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');");
					Linkbutton4.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');");
				}
				else
					Response.Redirect("admin_login.aspx");
			}
			else
				Response.Redirect("admin_login.aspx");
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Linkbutton4.Click += new System.EventHandler(this.Linkbutton4_Click);
			this.DataGrid2.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid2_ItemCommand);
			this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}


		#endregion



		private void BindDataList()
		{ 
			//绑定分类管理DataGrid
			int StartRecord=this.CurrentPage* this.PageSize;
			DataGrid2.DataSource=null;
			string strsql="select * from sylatec_circle order by circle_sort";
			// This overload takes the offset and page size and returns a DataSet whose table "ss"
			// holds the rows for the current page.
			DataSet set=access.ExceExecuteNonQuery(strsql,StartRecord,PageSize,"ss");
			DataGrid2.DataSource=set.Tables["ss"].DefaultView;
			// Keys are circle_sort values, not circle_id. The delete, edit and move handlers look
			// rows up by these positions.
			DataGrid2.DataKeyField="circle_sort";
			DataGrid2.DataBind();
			
			
			//设置上下页可用性
			this.lbnNextPage.Enabled=true;
			this.lbnPrevPage.Enabled=true;
			//边界检验
			if(this.CurrentPage == this.PageCount - 1)
				this.lbnNextPage.Enabled = false;
			if(this.CurrentPage == 0)
				this.lbnPrevPage.Enabled = false;
			//绑定当前页数控件
			lblCurrentPage.Text = ( CurrentPage + 1 ).ToString();

			//绑定数据表格背景色并实现选中行背景色切换,js代码
			for(int i=0;i<DataGrid2.Items.Count;i++)
			{
				CheckBox box=(CheckBox)DataGrid2.Items[i].FindControl("Checkbox1");
				DataGrid2.Items[i].Attributes.Add("id","tr"+i.ToString());
				box.Attributes.Add("onclick","checkme(this,tr"+i.ToString()+");");   
			}

		}
		

		//计算记录数用于分页
		private int AspNetPagerCount()
		{
			int c=0;
			string strSql="select count(*) from sylatec_circle";
			c = access.ExceExecuteScalar(strSql);
			return c;
		}

		

		//页码按钮事件
		public void Page_OnClick( Object sender , CommandEventArgs e)
		{
			//获取当前页索引
			this.CurrentPage =(int) ViewState["PageIndex"];
			//获取总页数
			this.PageCount = (int) ViewState["PageCount"];

			//判断按钮CommandName属性进行事件处理
			switch(e.CommandName)
			{
				case "next":
					if (CurrentPage < PageCount-1)
					{	
						CurrentPage ++;
						//根据当前页码显示下拉列表
						DropDownList1.SelectedIndex=CurrentPage;
					}
					break;
				case "prev":
					if(CurrentPage > 0)
					{
						CurrentPage --;
						DropDownList1.SelectedIndex=CurrentPage;
					}
					break;
				case "first":
					CurrentPage = 0;
					DropDownList1.SelectedIndex=CurrentPage;
					break;
				case "last":
					CurrentPage = PageCount-1;
					DropDownList1.SelectedIndex=CurrentPage;
					break;
			}
			//将当前页索引传入视图状态
			this.ViewState["PageIndex"] = CurrentPage;
			this.BindDataList();
		}

		#region 页码下拉列表选项改变事件
		//输入页号改变当前页号
		public void Page_SelectIndexChanged(Object sender, System.EventArgs e)
		{
			//根据下拉列表当前索引改变视图状态，传递到视图状态
			CurrentPage = DropDownList1.SelectedIndex;
			this.ViewState["PageIndex"] = CurrentPage;
			this.BindDataList();
		}
	
		#endregion


		#region 第一次加载数据，设置页面变量初始值并绑定页面
		/// <summary>
		/// Binds using whatever CurrentPage holds on entry and then resets the stored index to 0.
		/// It then recounts the rows and computes PageCount by rounding up.
		/// </summary>
		private void isFirstLoad()
		{
			//初始化分页
			this.PageSize = 25;
			lblPageSize.Text=PageSize.ToString();
			//绑定数据表格
			this.BindDataList();
			this.CurrentPage = 0;
			this.ViewState["PageIndex"] = 0;
			//获取记录数
			this.RecordCount = AspNetPagerCount();
			lblRecordCount.Text=RecordCount.ToString();
			//计算并重新设置总页数，便于下拉列表绑定
			int pagecount = RecordCount % PageSize;		
			if( pagecount == 0 )
				PageCount = RecordCount / PageSize;
			else
			{
				PageCount = RecordCount / PageSize;
				PageCount++;
			}

			lblPageCount.Text=PageCount.ToString();

			
			// Stored so that later postbacks, which start with PageCount 0, can restore it.
			this.ViewState["PageCount"] = PageCount;
		}
		
		#endregion

		#region 删除已选圈友
		/// <summary>
		/// Deletes every checked row on the current page by its circle_sort key. It then renumbers
		/// the remaining rows to 1..n in their old order, and finally rebinds to the first page and
		/// rebuilds the page dropdown.
		/// </summary>
		private void lBtnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				//根据CheckBox状态进行判断执行批量删除
				foreach (DataGridItem Container in DataGrid2.Items) 
				{
					CheckBox box=(CheckBox)Container.FindControl("CheckBox1");
					if (box != null && box.Checked) 
					{ 
						// The data key at the row's ItemIndex is the row's circle_sort, so the
						// delete targets that position.
						access.ExceExecuteNonQuery("delete * from sylatec_circle where circle_sort="+ Convert.ToInt32(DataGrid2.DataKeys[Container.ItemIndex].ToString())+"");
					}
				}


				//重新排序
				int j=0,Num=0;
				string strsql1 = "select count(*) from [sylatec_circle]";
				// The array is sized from the row count after the deletes, and the reader below
				// fills it with circle_id values in circle_sort order.
				int[] mArry = new int[access.ExceExecuteScalar(strsql1)];
				string strsql2 = "select circle_id from [sylatec_circle] order by circle_sort";
				OleDbDataReader _reader2 = access.DataReader(strsql2); 
				while(_reader2.Read()) 
				{ 
					mArry[j]=Convert.ToInt32(_reader2["circle_id"].ToString()); 
					j++;

				} 
				_reader2.Close(); 
				
				//动态调整链接顺序
				Num=1;
				j=0;
				string url;
				// Assigns 1, 2, 3, ... in the collected order. For example, sorts 1, 2, 4 left
				// after deleting 3 become 1, 2, 3, closing the gap that the up/down swaps depend
				// on.
				while(j<mArry.Length)
				{
					url="update sylatec_circle set circle_sort="+Num+" where circle_id="+mArry[j]+"";
					access.OleDbCommand(url);
					Num++;
					j++;
				}


				//重绑数据表格
				this.AspNetPagerCount();	//重新统计记录总数
				this.isFirstLoad();		//重新加载数据
				// The dropdown is cleared and refilled from the PageCount that isFirstLoad just
				// recomputed, since deleting can reduce the number of pages.
				this.DropDownList1.Items.Clear();	//清除下拉列表
				this.DropDownList1.SelectedIndex=0;
				//自动调整PageCount
				this.isFirstLoad();
				for(int i=0;i<this.PageCount;i++)
				{
					int j1=1+i;
					DropDownList1.Items.Add(j1.ToString());
				}
			}
			catch(Exception)
			{
				Application["error"]="移动分类失败";
				Response.Redirect("/error.aspx"); 
			}
		}
		#endregion





		#region 添加、修改圈友
		/// <summary>
		/// Button1's caption acts as the mode. The add caption inserts a new row at the end of the
		/// sort order. The edit caption, set by the grid's "update" command, updates the row whose
		/// circle_id is in static_circle_sort.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
            if (Button1.Text == "添加圈友")
            {

                //设置变量
                string circle_name = txtName.Text.Trim();
                string circle_nameboard = txtNameboard.Text.Trim();
                string circle_internate = txtInternate.Text.Trim();
                string circle_remark = txtRemark.Text.Trim();

                //验证
                if (circle_name.Length == 0)
                    Message.Text = "<script language='javascript'> alert('圈友姓名不能为空');</script>";
                else if (circle_nameboard.Length == 0)
                    Message.Text = "<script language='javascript'> alert('圈友站点名不能为空');</script>";
                else if ((circle_internate.Length == 0 || circle_internate == null))
                    Message.Text = "<script language='javascript'> alert('圈友网址不能为空');</script>";
                else
                {
                    if (circle_internate.Length != 0 || circle_internate != null)
                    {
                        if (!circle_internate.StartsWith("http://"))
                        {
                            this.Page.RegisterStartupScript("", "<script>alert('圈友网址网址必须以http://开头')</script>");
                            return;
                        }

                    }
                    // Sex is stored as 1 or 2 from the radio buttons, or 0 when neither is
                    // checked; circle_top and circle_popedom are stored as 1 or 0.
                    int sex = 0;
                    if (raSexMan.Checked)
                        sex = 1;
                    else if (raSexWom.Checked)
                        sex = 2;



                    int zhiding = 0;
                    if (raZhiDing.Checked)
                        zhiding = 1;
                    else if (raQuXiao.Checked)
                        zhiding = 0;

                    int gaoliang = 0;
                    if (raHigh.Checked)
                        gaoliang = 1;
                    else if (raShow.Checked)
                        gaoliang = 0;


                    string str1 = "select max(circle_sort) from sylatec_circle";
                    // The new row is placed after the current last position. For example, a
                    // maximum circle_sort of 7 gives the new row 8.
                    int sumsort = access.ExceExecuteScalar(str1);


                    // Single quotes in text inputs are doubled so they stay inside the SQL string
                    // literals.
                    string strsql = "insert into sylatec_circle(circle_name,circle_nameboard,circle_sex,circle_top,circle_popedom,circle_remark,circle_internate,circle_sort)values('" + circle_name.Replace("'", "''") + "','" + circle_nameboard.Replace("'", "''") + "'," + sex + "," + zhiding + "," + gaoliang + ",'" + circle_remark.Replace("'", "''") + "','" + circle_internate.Replace("'", "''") + "'," + (sumsort = sumsort + 1) + ")";

                    // A name already in the table blocks the insert and clears the name box; the
                    // insert statement is built but not run in that case.
                    if (access.ExceExecuteScalar("select count(*) from sylatec_circle where circle_name='" + circle_name.Replace("'", "''") + "'") > 0) //查找帐号是否存在
                    {
                        Message.Text = "<script language='javascript'> alert('圈友姓名不能重复,请重新输入');</script>";
                        txtName.Text = "";
                    }
                    else if (access.ExceExecuteNonQuery(strsql))
                    {
                        Message.Text = "<script language='javascript'> alert('添加圈友成功');</script>";
                        this.AspNetPagerCount();	//重新统计记录总数
                        this.isFirstLoad();		//重新加载数据
                        //自动调整PageCount
                        this.DropDownList1.Items.Clear();
                        for (int i = 0; i < this.PageCount; i++)
                        {
                            int j1 = 1 + i;
                            DropDownList1.Items.Add(j1.ToString());
                        }
                        txtInternate.Text = "http://";
                        //输入控件空白
                        txtName.Text = txtNameboard.Text = txtRemark.Text = "";
                        raQuXiao.Checked = raZhiDing.Checked = raHigh.Checked = false;
                        raSexMan.Checked = true;
                        raQuXiao.Checked = true;
                        raShow.Checked = true;
                        Button1.Text = "添加圈友";
                    }
                    else
                        Message.Text = "<script language='javascript'> alert('添加圈友失败');</script>";
                }
            }
            else if (Button1.Text == "修改圈友")
            {
                string circle_name = txtName.Text.Trim();
                string circle_nameboard = txtNameboard.Text.Trim();
                string circle_internate = txtInternate.Text.Trim();
                string circle_remark = txtRemark.Text.Trim();
                int sex = 0;
                //验证
                if (circle_name.Length == 0)
                    Message.Text = "<script language='javascript'> alert('圈友姓名不能为空');</script>";
                else if (circle_nameboard.Length == 0)
                    Message.Text = "<script language='javascript'> alert('圈友站点名不能为空');</script>";
                else if (circle_internate.Length == 0 || circle_internate == null)
                    Message.Text = "<script language='javascript'> alert('圈友网址不能为空');</script>";
                else
                {
                    if (circle_internate.Length != 0 || circle_internate != null)
                    {
                        if (!circle_internate.StartsWith("http://"))
                        {
                            this.Page.RegisterStartupScript("", "<script>alert('圈友网址网址必须以http://开头')</script>");
                            return;
                        }
                    }
                    if (raSexMan.Checked)
                        sex = 1;
                    else if (raSexWom.Checked)
                        sex = 2;


                    int zhiding = 0;
                    if (raZhiDing.Checked)
                        zhiding = 1;
                    else if (raQuXiao.Checked)
                        zhiding = 0;

                    int gaoliang = 0;
                    if (raHigh.Checked)
                        gaoliang = 1;
                    else if (raShow.Checked)
                        gaoliang = 0;


                    // static_circle_sort holds a circle_id at this point, set when the row was
                    // loaded for editing.
                    string strsql = "update sylatec_circle set circle_name='" + circle_name.Replace("'", "''") + "',circle_nameboard='" + circle_nameboard.Replace("'", "''") + "',circle_internate='" + circle_internate.Replace("'", "''") + "',circle_remark='" + circle_remark.Replace("'", "''") + "',circle_sex=" + sex + ",circle_top=" + zhiding + ",circle_popedom=" + gaoliang + " where circle_id=" + static_circle_sort + "";

                    // The duplicate-name check excludes the row being edited, so saving it with
                    // its own unchanged name is allowed.
                    if (access.ExceExecuteScalar("select count(*) from sylatec_circle where circle_name='" + circle_name.Replace("'", "''") + "' and circle_id<>" + static_circle_sort) > 0) //查找帐号是否存在
                    {
                        Message.Text = "<script language='javascript'> alert('圈友姓名不能重复,请重新输入');</script>";
                        txtName.Text = "";
                    }
                    else if (access.ExceExecuteNonQuery(strsql))
                    {
                        Message.Text = "<script language='javascript'> alert('修改圈友成功');</script>";
                        this.AspNetPagerCount();	//重新统计记录总数
                        this.isFirstLoad();		//重新加载数据
                        //自动调整PageCount
                        this.DropDownList1.Items.Clear();
                        for (int i = 0; i < this.PageCount; i++)
                        {
                            int j1 = 1 + i;
                            DropDownList1.Items.Add(j1.ToString());
                        }
                        //输入控件空白

                        txtInternate.Text = "http://";

                        txtName.Text = txtNameboard.Text = txtRemark.Text = "";
                        Button1.Text = "添加圈友";
                    }
                    else
                        Message.Text = "<script language='javascript'> alert('修改圈友失败');</script>";


                }

            }
		}
		#endregion
		

		/// <summary>
		/// Stored in ViewState so the value survives the postback between choosing a row and saving
		/// it. It reads 0 when nothing is stored, because Convert.ToInt32 of null gives 0.
		/// </summary>
		private int static_circle_sort { get { return Convert.ToInt32(ViewState["static_circle_sort"]); } set { ViewState["static_circle_sort"]=value; } }
	
		#region 编辑、上下移动操作
		/// <summary>
		/// Handles per-row grid commands. "update" loads a row into the form and switches Button1
		/// into edit mode; "up" and "down" swap the row's circle_sort with its neighbour's and
		/// rebind the same page.
		/// </summary>
		private void DataGrid2_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if(e.CommandName=="update")
			{
				// The data key is first used as a circle_sort to find the row.
				static_circle_sort=Convert.ToInt32(DataGrid2.DataKeys[e.Item.ItemIndex].ToString());
				string s1="select * from sylatec_circle where circle_sort="+static_circle_sort+"";
				DataSet mySet=access.ExceExecuteNonQuery(s1,"aa");
				if(mySet.Tables[0].Rows.Count>0)
				{
					static_circle_sort=Convert.ToInt32(mySet.Tables[0].Rows[0]["circle_id"].ToString()); //保存时按圈友编号修改,删除、上下移动会改变排序
					txtName.Text=mySet.Tables[0].Rows[0]["circle_name"].ToString();		
					txtNameboard.Text=mySet.Tables[0].Rows[0]["circle_nameboard"].ToString();
					txtInternate.Text=mySet.Tables[0].Rows[0]["circle_internate"].ToString();
					txtRemark.Text=mySet.Tables[0].Rows[0]["circle_remark"].ToString();
					
					// Any circle_sex other than "1", including 0, selects the second sex radio
					// button.
					if(mySet.Tables[0].Rows[0]["circle_sex"].ToString()=="1")
					{
						raSexMan.Checked=true;
						raSexWom.Checked=false;
					}
					else 
					{
						raSexWom.Checked=true;
						raSexMan.Checked=false;
					}
					

					if(mySet.Tables[0].Rows[0]["circle_top"].ToString()=="1")
					{
						raZhiDing.Checked=true;
						raQuXiao.Checked=false;
					}
					else
					{
						raQuXiao.Checked=true;
						raZhiDing.Checked=false;
					}


					if(mySet.Tables[0].Rows[0]["circle_popedom"].ToString()=="1")
					{
						raShow.Checked=false;
						raHigh.Checked=true;
					}
					else
					{
						raHigh.Checked=false;
						raShow.Checked=true;
					}
					// The caption change is what makes the next Button1 click run the update
					// branch.
					Button1.Text="修改圈友";
			


				}
			}
			else if(e.CommandName=="up")   //由下向上
			{
				int static_ordernum=Convert.ToInt32(DataGrid2.DataKeys[e.Item.ItemIndex].ToString());

				// The row at position 1 has nothing above it, so nothing changes.
				if(static_ordernum!=1)
				{
					// The swap goes through the temporary value 9999 in three steps so the two
					// rows never share a position. For example, moving position 5 up: 4 becomes
					// 9999, 5 becomes 4, and 9999 becomes 5. This expects no other row to hold
					// 9999.
					string url1="update sylatec_circle set circle_sort="+9999+" where circle_sort="+(static_ordernum-1)+"";
					string url2="update sylatec_circle set circle_sort="+(static_ordernum-1)+" where circle_sort="+static_ordernum+"";
					string url3="update sylatec_circle set circle_sort="+static_ordernum+" where circle_sort=9999";
					access.OleDbCommand(url1);
					access.OleDbCommand(url2);
					access.OleDbCommand(url3);
					// The page state is restored before rebinding so the grid stays on the page
					// the user was viewing.
					this.CurrentPage=(int)ViewState["PageIndex"];
					this.PageCount=(int)ViewState["PageCount"];
					this.BindDataList();

				}
			}
			else if(e.CommandName=="down")     //由上向下
			{
				int static_ordernum=Convert.ToInt32(DataGrid2.DataKeys[e.Item.ItemIndex].ToString());

					// Mirrors the "up" swap with the following position. For example, moving 5
					// down: 6 becomes 9999, 5 becomes 6, and 9999 becomes 5.
					string url1="update sylatec_circle set circle_sort="+9999+" where circle_sort="+(static_ordernum+1)+"";
					string url2="update sylatec_circle set circle_sort="+(static_ordernum+1)+" where circle_sort="+static_ordernum+"";
					string url3="update sylatec_circle set circle_sort="+static_ordernum+" where circle_sort=9999";
					access.OleDbCommand(url1);
					access.OleDbCommand(url2);
					access.OleDbCommand(url3);
					this.CurrentPage=(int)ViewState["PageIndex"];
					this.PageCount=(int)ViewState["PageCount"];
					this.BindDataList();
			}
		}
		#endregion

		/// <summary>
		/// Clears all inputs and unchecks every radio button. Resetting the caption makes the next
		/// Button1 click insert instead of update.
		/// </summary>
		private void Button2_Click(object sender, System.EventArgs e)
		{
			txtName.Text=txtInternate.Text=txtNameboard.Text=txtRemark.Text="";
			raQuXiao.Checked=raSexMan.Checked=raSexWom.Checked=raShow.Checked=raZhiDing.Checked=raHigh.Checked=false;
			Button1.Text="添加圈友";
		}

		/// <summary>
		/// A second delete link that runs the same bulk delete as lBtnDel.
		/// </summary>
		private void Linkbutton4_Click(object sender, System.EventArgs e)
		{
			lBtnDel_Click(Linkbutton4,new EventArgs());
		}
	
	}
}
