/*
 * Admin page that lists shopping entries linked to friend circles, with manual paging, and lets a
 * logged-in admin add, edit, delete and reorder them. On each request Page_Load first checks the
 * "login" cookie against sylatec_admin_login. On first load it binds page one and fills the
 * page-number and circle dropdowns. Paging fields start fresh on every request, so handlers reload
 * CurrentPage and PageCount from ViewState before calling BindDataList. Choosing a circle stores
 * its id and site URL in ViewState; add and edit then read shop.xml from that site and save the
 * product name, unit and price found there under circle_shopping_sort, which is the grid's row
 * key.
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
using System.IO;
using System.Xml;

namespace sylatec.admin
{
	public class Friend_Shopping : System.Web.UI.Page
	{	    
		protected System.Web.UI.WebControls.TextBox txtShopName;
		protected System.Web.UI.WebControls.TextBox txtShopAddress;
		protected System.Web.UI.WebControls.DataGrid DataGrid2;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.WebControls.DropDownList dropQuanyuan;
		/// <summary>
		/// Database helper used for every query and update on this page; a new instance is made per
		/// request.
		/// </summary>
		DataBaseAccess.AccessDataBase  access=new DataBaseAccess.AccessDataBase();
		/// <summary>
		/// These four counters are plain fields, so they start at zero on each request; PageIndex
		/// and PageCount survive postbacks only through ViewState.
		/// </summary>
		private int PageSize;     //每页显示信息数
		private int RecordCount;//页面总记录数
		private int PageCount;    //总页数
        private int CurrentPage;  //页面索引
		/// <summary>
		/// Sort key of the row loaded for editing, kept in ViewState so the later "确认修改" postback
		/// knows which row to update; Convert.ToInt32 turns a missing entry into 0.
		/// </summary>
		private int     edit_shopping_sort { get { return Convert.ToInt32(ViewState["static_circle_shopping_sort"]); } set { ViewState["static_circle_shopping_sort"]=value; } }
		/// <summary>
		/// Base site URL of the chosen circle; shop.xml is fetched relative to it, and it stays
		/// null until a circle is picked or a row is loaded for edit.
		/// </summary>
		private string  circle_internate { get { return (string)ViewState["static_circle_internate"]; } set { ViewState["static_circle_internate"]=value; } }
		/// <summary>
		/// Circle id written into new rows; it is set when a non-first entry is picked in
		/// dropQuanyuan.
		/// </summary>
		private int     circle_id { get { return Convert.ToInt32(ViewState["static_circle_id"]); } set { ViewState["static_circle_id"]=value; } }
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Label Message;
		protected System.Web.UI.WebControls.LinkButton Linkbutton4;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DropDownList Dropdownlist1;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
            if( Request.Cookies["login"]!=null )
            {			    
                HttpCookie pcookie=Request.Cookies["login"];	
                // The cookie value must parse as an integer admin id; a non-numeric value throws
                // before the count query runs.
                int count=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+System.Convert.ToInt32(Server.HtmlDecode(pcookie.Value.ToString()))); 
                if( count>0 )
                {
                     Message.Text="";
			         // PageSize is set again on every request because fields are not kept between
			         // postbacks.
			         PageSize=25;
			    lblPageSize.Text=PageSize.ToString();			    
			    if(!Page.IsPostBack)//第一次打开
			    {
				    AspNetPagerCount();
				    isFirstLoad();
				    // Adds one entry per page with 1-based text, so each item's index equals the
				    // zero-based page index that Page_SelectIndexChanged reads.
				    for(int i=0;i<PageCount; i++)
					    Dropdownlist1.Items.Add((1+i).ToString());
				    QuanYou();
			    }
			     // The browser confirm returns false on cancel, which stops the delete postback.
			     lBtnDel.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?');");
			     Linkbutton4.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?');");
                }
                else
                {
                    Response.Redirect("admin_login.aspx");
                }
            }
            else
            {
                Response.Redirect("admin_login.aspx");
            }
			
			
		}
		#region 初始化
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}	
		#endregion 初始化
		#region 设置弹出菜单
		/// <summary>
		/// Fills dropQuanyuan with circle names in circle_sort order; the name text is later the
		/// lookup key in dropQuanyuan_SelectedIndexChanged, and index 0 is treated as no selection.
		/// </summary>
		private void QuanYou()
		{
			string     str=@"select * from sylatec_circle order by circle_sort asc";
			DataSet d   =access.ExceExecuteNonQuery(str,"ff");
			for(int i=0;i<d.Tables[0].Rows.Count;i++)
				dropQuanyuan.Items.Add(d.Tables[0].Rows[i]["circle_name"].ToString());	
			dropQuanyuan.SelectedIndex=0;
		}
		private void InitializeComponent()
		{    
			this.dropQuanyuan.SelectedIndexChanged += new System.EventHandler(this.dropQuanyuan_SelectedIndexChanged);			
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Linkbutton4.Click += new System.EventHandler(this.Linkbutton4_Click);
			this.DataGrid2.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid2_ItemCommand);
			this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion 设置弹出菜单
		#region 分页
		//主要用于分页的实现。调用isfirstload（void）进行第一页的加载
		#region 绑定数据
		private void BindDataList()
		{
			// Row offset of the page, e.g. CurrentPage 2 with PageSize 25 skips 50 rows, and the
			// helper returns up to PageSize rows from there.
			int current_page=CurrentPage*PageSize;
			DataGrid2.DataSource=null;
			string str=@"select c.circle_name,cp.* from sylatec_circle as c inner join sylatec_circle_shopping as cp on c.circle_id=cp.circle_id order by cp.circle_shopping_sort asc";
			DataSet  d=access.ExceExecuteNonQuery(str,current_page,PageSize,"ss");
			DataGrid2.DataSource=d.Tables["ss"].DefaultView;
			// Keying the grid on circle_shopping_sort means DataKeys give sort values, which
			// delete, edit and up/down all use to find rows.
			DataGrid2.DataKeyField="circle_shopping_sort";
			DataGrid2.DataBind();
			// Both links are re-enabled first, then turned off at the ends: Next on the last page,
			// Prev on the first.
			lbnNextPage.Enabled=true;
			lbnPrevPage.Enabled=true;
			if(CurrentPage==PageCount-1) 
				lbnNextPage.Enabled=false;
			if(CurrentPage==0)
				lbnPrevPage.Enabled=false;
			lblCurrentPage.Text=(CurrentPage+1).ToString();
			// Gives each row an id "tr0", "tr1"… and passes that row to the client script checkme
			// when its checkbox is clicked.
			for (int i=0; i<DataGrid2.Items.Count;i++) 
			{
				CheckBox C_box=(CheckBox)DataGrid2.Items[i].FindControl("Checkbox1"); 
				DataGrid2.Items[i].Attributes.Add("id","tr"+i.ToString());
				C_box.Attributes.Add("onclick","checkme(this,tr"+i+");");
			}		
		}	
		#endregion 绑定数据
		#region 初始化记录数和页数
		/// <summary>
		/// Returns the total number of shopping rows, which isFirstLoad uses to work out the page
		/// count.
		/// </summary>
		private int  AspNetPagerCount()
		{			
			int count=0;
			string str=@"select count(*) from sylatec_circle_shopping";
			count=access.ExceExecuteScalar(str);
			return  count;
		}
		#endregion 初始化记录数和页数
		#region 页面改变事件
		/// <summary>
		/// Reads the page index and page count saved by isFirstLoad, so it needs a prior first
		/// load. For example, with PageCount 4 and CurrentPage 3, "next" leaves the page unchanged.
		/// </summary>
		public void Page_OnClick(object sender, CommandEventArgs e)
		{
			CurrentPage=(int)ViewState["PageIndex"];
			PageCount=(int)ViewState["PageCount"];			
			switch (e.CommandName)
			{
				case "next":
					if (CurrentPage<PageCount-1)
					{
						CurrentPage+=1;
						Dropdownlist1.SelectedIndex=CurrentPage;
					}
					break;
				case "prev":
					if (CurrentPage>0)
					{
						CurrentPage-=1;
						Dropdownlist1.SelectedIndex=CurrentPage;
					}
					break;
				// Each move also sets the page dropdown's selection so it shows the same page as
				// the grid.
				case "first":
					CurrentPage=0;
					Dropdownlist1.SelectedIndex=CurrentPage;
					break;
				case "last":
					CurrentPage=PageCount-1;
					Dropdownlist1.SelectedIndex=CurrentPage;
					break;
			}

			ViewState["PageIndex"]=CurrentPage;
			BindDataList();
				
		}
		#endregion
		#region DropDownList索引改变
		/// <summary>
		/// The dropdown's selected index is taken directly as the zero-based page index.
		/// </summary>
		public void Page_SelectIndexChanged(object sender, EventArgs e)
		{
			CurrentPage=Dropdownlist1.SelectedIndex;
			ViewState["PageIndex"]=CurrentPage;				
		    BindDataList();
		}	
		#endregion 移动页面
		#region 初始化
		/// <summary>
		/// Resets to page 0, binds it, then recounts rows and sets PageCount to the ceiling of
		/// rows/PageSize. For example, 51 rows gives 51/25 = 2 with remainder 1, so 3 pages; 50
		/// rows gives exactly 2; 0 rows gives 0.
		/// </summary>
		private void isFirstLoad()
		{
			PageSize=25;			
			lblPageSize.Text=PageSize.ToString();
			BindDataList();
			CurrentPage=0;
			ViewState["PageIndex"]=0;
			RecordCount=AspNetPagerCount();
			lblRecordCount.Text=RecordCount.ToString();  
			int pageremaind=RecordCount%PageSize;				
			if(pageremaind==0)
				PageCount=RecordCount/PageSize;				
			else
			{
				PageCount=RecordCount/PageSize;
				PageCount=PageCount+1;
			}
			lblPageCount.Text=PageCount.ToString();            
			ViewState["PageCount"]=PageCount;
		}	
		#endregion 初始化
		#endregion
		#region 删除 购物内容
        /// <summary>
        /// Deletes every checked row by its sort key, then renumbers the remaining rows so the sort
        /// values are contiguous from 1. Up/down rely on that, because they swap with sort ±1.
        /// Finally it reloads to page one.
        /// </summary>
        private void lBtnDel_Click(object sender, System.EventArgs e)
		{	
			try
			{  		
				foreach(DataGridItem Myitem in DataGrid2.Items)
				{		
					CheckBox     box;
					box  = (CheckBox)Myitem.FindControl("CheckBox1");
					if((box != null)&&(box.Checked))
					{     
						// 执行删除操作
						access.ExceExecuteNonQuery("delete * from sylatec_circle_shopping where circle_shopping_sort="+Convert.ToInt32(DataGrid2.DataKeys[Myitem.ItemIndex].ToString())+"");  					
					}     
				}						
				int kk=0,k=0;		
				string countsql="select count(*) from [sylatec_circle_shopping]";
				// The array is sized from a count taken after the deletes; ids are then read in
				// current sort order.
				int[] shopping_ids=new int[access.ExceExecuteScalar(countsql)];                                        //动态定义数组
				string sql="select circle_shopping_id from [sylatec_circle_shopping] order by circle_shopping_sort";  //sql字符串
				OleDbDataReader dr=access.DataReader(sql);                                                             //查询数据库
				while (dr.Read())                                                                                      // 读取数据
				{
					shopping_ids[k] =Convert.ToInt32(dr["circle_shopping_id"].ToString());
					k=k+1;
				}
				dr.Close();
				kk=1;
				k=0;
				while(k<shopping_ids.Length)
				{
					// kk starts at 1, so remaining sort values 1, 3, 4 become 1, 2, 3 while
					// keeping their order.
					string mycommintcommd="update sylatec_circle_shopping set circle_shopping_sort="+kk+" where circle_shopping_id="+shopping_ids[k]+"";
					access.OleDbCommand(mycommintcommd);
					kk=kk+1;
					k=k+1;
				}
				AspNetPagerCount();
				isFirstLoad();
				for(int i=0;i<PageCount; i++)
					Dropdownlist1.Items.Add((1+i).ToString());

				Dropdownlist1.Items.Clear();
				Dropdownlist1.SelectedIndex=0;
				isFirstLoad();
				for(int i=0;i<PageCount; i++)
					Dropdownlist1.Items.Add((1+i).ToString());
			}	
			catch(Exception ee)
			{
                // Any failure in the delete or renumbering is shown through the helper's
                // MessageBox with the exception text.
                access.MessageBox(ee.Message); 
			}
		}
		#endregion	
		#region 选择菜单的具体处理过程 1，修改 2上移,3下移
		/// <summary>
		/// "update" loads a row into the form for editing; "up" and "down" swap a row's sort value
		/// with its neighbour's and rebind the current page.
		/// </summary>
		private void DataGrid2_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if(e.CommandName=="update")
			{
				// The sort key is saved in ViewState because the confirm click arrives on a later
				// postback.
				edit_shopping_sort=Convert.ToInt32(DataGrid2.DataKeys[e.Item.ItemIndex].ToString());
				string str     =@"select * from sylatec_circle_shopping where circle_shopping_sort="+edit_shopping_sort;
				DataSet  dd    =access.ExceExecuteNonQuery(str,"aa");
				if(dd.Tables[0].Rows.Count>0)
				{
					string str2=access.ExceExecuteScalar2("select circle_name from sylatec_circle where circle_id="+Convert.ToInt32(dd.Tables[0].Rows[0]["circle_id"].ToString()));
					dropQuanyuan.SelectedValue=str2;
					// Loading the circle's URL makes the following XML lookup use the circle this
					// row belongs to.
					circle_internate=access.ExceExecuteScalar2("select circle_internate from sylatec_circle where circle_id="+Convert.ToInt32(dd.Tables[0].Rows[0]["circle_id"].ToString()));
					txtShopName.Text           =dd.Tables[0].Rows[0]["circle_shopping_name"].ToString();
					txtShopAddress.Text        =dd.Tables[0].Rows[0]["circle_shopping_internate"].ToString();
					Button1.Text                = "确认修改";
					txtShopName.Enabled        =txtShopAddress.Enabled=true;
				}
			}
			else if(e.CommandName=="up")
			{
				int  circle_shopping_sort=Convert.ToInt32(DataGrid2.DataKeys[e.Item.ItemIndex].ToString());
				// Sort value 1 is the top row and has nothing above it.
				if(circle_shopping_sort!=1)
				{
					// Uses a three-step swap through the temporary value 9999. For example, to
					// move row 5 up: row 4 becomes 9999, row 5 becomes 4, then 9999 becomes 5.
					// Without the temporary value, the second update would match both rows.
					string s1="update sylatec_circle_shopping set circle_shopping_sort="+9999+" where circle_shopping_sort="+(circle_shopping_sort-1).ToString()+"";
					string s2="update sylatec_circle_shopping set circle_shopping_sort="+(circle_shopping_sort-1).ToString()+" where circle_shopping_sort="+circle_shopping_sort+"";
					string s3="update sylatec_circle_shopping set circle_shopping_sort="+circle_shopping_sort+" where circle_shopping_sort=9999";
					access.OleDbCommand(s1);            //设置上一条记录的为临时的值
					access.OleDbCommand(s2);//设置当前记录为上一条记录的值
					access.OleDbCommand(s3);//设置上一条记录的排序号为当前记录的顺序号

					// Restores the paging state from ViewState so the rebind stays on the page the
					// admin was viewing.
					CurrentPage=(int)ViewState["PageIndex"];
					PageCount=(int)ViewState["PageCount"];
					BindDataList();
				}
			}
			else if(e.CommandName=="down")
			{
				// Mirror of "up" using sort+1 as the neighbour and the same 9999 temporary value.
				int  circle_shopping_sort=Convert.ToInt32(DataGrid2.DataKeys[e.Item.ItemIndex].ToString());
				string s1="update sylatec_circle_shopping set circle_shopping_sort="+9999+" where circle_shopping_sort="+(circle_shopping_sort+1).ToString()+"";
				string s2="update sylatec_circle_shopping set circle_shopping_sort="+(circle_shopping_sort+1).ToString()+" where circle_shopping_sort="+circle_shopping_sort+"";
				string s3="update sylatec_circle_shopping set circle_shopping_sort="+circle_shopping_sort+" where circle_shopping_sort=9999";
				access.OleDbCommand(s1);             //设置下一条记录的为临时的值
 				access.OleDbCommand(s2);//设置当前记录为下一条记录的值
				access.OleDbCommand(s3);//设置下一条记录的排序号为当前记录的顺序号

				CurrentPage=(int)ViewState["PageIndex"];
				PageCount=(int)ViewState["PageCount"];
				BindDataList();
			}
		}	
		#endregion 二，选择菜单的具体处理过程
		#region 添加 / 修改 圈友商品
		/// <summary>
		/// The button text selects the mode: "确认添加" inserts a new row and "确认修改" updates the row
		/// chosen by edit_shopping_sort.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			if(Button1.Text=="确认添加")
			{
				try  
				{
					string shopname   =txtShopName.Text.Trim();
					string trueshopname="";
					string trueunit   ="";
					float  trueprice  =0.0f;
					if((shopname.Length==0)||(shopname==""))
					{
						Page.RegisterStartupScript("","<script>alert('圈友商品名称不能为空')</script>");
						return;
					}
					string shopAddress=txtShopAddress.Text.Trim();
					if((shopAddress.Length==0)||(shopAddress==""))
					{
						Message.Text="<script language='javascript'> alert('圈友商品网址网址必须以');</script>";
						return;
					}
					else if((shopAddress.Length!=0)||(shopAddress!=""))
					{
						string ss=shopAddress.Length>=7?shopAddress.Substring(0,7):shopAddress;
						if(ss!="http://")
						{
							Page.RegisterStartupScript("","<script>alert('圈友商品网址网址必须以http://开头')</script>");
							return;
						}
					}
					/********************获取对方的购物xml的商品信息***************************************/
					string circleTran=circle_internate+"/files/localfiles/shop.xml";   //得到购物的url
					int errorNum       =0;
					DataSet dss        =new DataSet();
					try
					{
						XmlReaderSettings settings=new XmlReaderSettings();
						// Ignoring the DTD lets a shop.xml that declares one still load, where the
						// XmlReader default would throw.
						settings.DtdProcessing=DtdProcessing.Ignore;
						using(XmlReader reader=XmlReader.Create(circleTran,settings))
							dss.ReadXml(reader);  //获取购物URL
					}
					catch(Exception  e1)
					{
						Page.RegisterStartupScript("","<script>alert('圈友网址错误,请确认圈友的网址是否填写正确')</script>");
					
						return;
					}				
					// Scans every product in the remote file; errorNum counts exact name matches,
					// and the last match supplies name, unit and price; float.Parse follows the
					// server's culture.
					for(int i=0;i<dss.Tables[0].Rows.Count;i++)   
					{
						if(shopname==dss.Tables[0].Rows[i]["shop_name"].ToString())
						{
							trueshopname=dss.Tables[0].Rows[i]["shop_name"].ToString();
							trueunit=dss.Tables[0].Rows[i]["shop_unit"].ToString();
							trueprice=float.Parse(dss.Tables[0].Rows[i]["shop_price"].ToString());
							errorNum++;
						}					
					}
					if(errorNum==0)
					{
						Page.RegisterStartupScript("","<script>alert('该圈友不存在此商品')</script>");
						return;
					}
					/**************************************************************************************/
					int ii=    access.ExceExecuteScalar("select max(circle_shopping_sort) from sylatec_circle_shopping");
					if( ii==0 ) ii=1;
					string s="insert into sylatec_circle_shopping(circle_shopping_internate,circle_id,circle_shopping_name,circle_shopping_sort,circle_shopping_unit,circle_shopping_price)"+		
						"values('"+shopAddress.Replace("'","''")+"',"+circle_id+",'"+trueshopname.Replace("'","''")+"',"+(ii+1)+",'"+trueunit.Replace("'","''")+"',"+trueprice+")";
					// On success it reloads page one, rebuilds the page dropdown for the new page
					// count, and clears and locks the form.
					if(access.ExceExecuteNonQuery(s) )//保存数据
					{
						Message.Text="<script language='javascript'> alert('添加圈友商品成功');</script>";
						AspNetPagerCount();
						isFirstLoad();
						Dropdownlist1.Items.Clear();
						for(int i=0;i<PageCount; i++)
							Dropdownlist1.Items.Add((1+i).ToString());
						txtShopName.Text=txtShopAddress.Text="";
						txtShopAddress.Enabled=txtShopName.Enabled=false;
						dropQuanyuan.SelectedIndex=0;
					}				
				}
				catch(Exception  exc)
				{
					// Any failure in the add path stores a message in Application state and
					// redirects to the error page.
					Application["error"]="系统未知错误，请和管理员联系";
					Response.Redirect("/error.aspx");
				}
			}	
			else  if(Button1.Text=="确认修改")
			{
				// The edit path repeats the add path's address check and remote product lookup,
				// but has no outer catch.
				string shopname   =txtShopName.Text.Trim();
				string trueshopname="";
				string trueunit   ="";
				float  trueprice  =0.0f;
				string shopAddress=txtShopAddress.Text.Trim();
				if((shopAddress.Length==0)||(shopAddress==null))
				{
					Message.Text="<script language='javascript'> alert('圈友商品网址网址必须以');</script>";
					return;
				}
				else if((shopAddress.Length!=0)||(shopAddress!=null))
				{
					string ss=shopAddress.Length>=7?shopAddress.Substring(0,7):shopAddress;
					if(ss!="http://")
					{
						Page.RegisterStartupScript("","<script>alert('圈友商品网址网址必须以http://开头')</script>");
						return;
					}
				}
				/********************获取对方的购物xml的商品信息***************************************/
				string circleTran=circle_internate+"/files/localfiles/shop.xml";   //得到购物的url
				DataSet dss=new DataSet();
				XmlReaderSettings settings=new XmlReaderSettings();
				settings.DtdProcessing=DtdProcessing.Ignore;
				try
				{
					using(XmlReader reader=XmlReader.Create(circleTran,settings))
						dss.ReadXml(reader);  //获取购物URL
				}
				catch(Exception)
				{
					Page.RegisterStartupScript("","<script>alert('圈友网址错误,请确认圈友的网址是否填写正确')</script>");
					return;
				}
				int errorNum=0;
				for(int i=0;i<dss.Tables[0].Rows.Count;i++)      
				{
					if(shopname==dss.Tables[0].Rows[i]["shop_name"].ToString())
					{
						trueshopname=dss.Tables[0].Rows[i]["shop_name"].ToString();
						trueunit=dss.Tables[0].Rows[i]["shop_unit"].ToString();
						trueprice=float.Parse(dss.Tables[0].Rows[i]["shop_price"].ToString());
						errorNum++;
					}					
				}
				if(errorNum==0)
				{
					Page.RegisterStartupScript("","<script>alert('该圈友不存在此商品')</script>");
					return;
				}
				/**************************************************************************************/
				string mycommint="update sylatec_circle_shopping set circle_shopping_internate='"+shopAddress.Replace("'","''")+
					"',circle_shopping_name='"+trueshopname.Replace("'","''")+
					"',circle_shopping_price="+trueprice+",circle_shopping_unit='"+trueunit.Replace("'","''")+"' where circle_shopping_sort="+edit_shopping_sort+"";   
				// The form returns to add mode only when the update succeeds; either way the
				// current page is rebound.
				if(access.ExceExecuteNonQuery(mycommint) )//保存数据
				{
					txtShopName.Text=	txtShopAddress.Text="";
					txtShopName.Enabled=txtShopAddress.Enabled=false;
					dropQuanyuan.SelectedIndex=0;
					Button1.Text="确认添加";
				}					
				CurrentPage=(int)ViewState["PageIndex"];
				PageCount=(int)ViewState["PageCount"];
				BindDataList();
			}
            
		}	
		#endregion
		/// <summary>
		/// Looks up the chosen circle by its displayed name and keeps its id and URL in ViewState;
		/// the first entry disables the inputs and the button. Rows[0] throws if no circle has that
		/// name.
		/// </summary>
		private void dropQuanyuan_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string object_sort=dropQuanyuan.SelectedValue;
			if(dropQuanyuan.SelectedIndex!=0)
			{
			   txtShopName.Enabled=true;txtShopAddress.Enabled=true;
               string str     =@"select * from sylatec_circle where circle_name='"+object_sort.Replace("'","''")+@"'";
			   DataSet  d     =access.ExceExecuteNonQuery(str,"aa");	
			   circle_id=Convert.ToInt32(d.Tables[0].Rows[0]["circle_id"].ToString());
			   circle_internate=d.Tables[0].Rows[0]["circle_internate"].ToString();
			   Button1.Enabled=true;
			}
			else
			{
				txtShopName.Enabled=txtShopAddress.Enabled=false;
				Button1.Enabled=false;
			}		
		}
		/// <summary>
		/// Second delete link that runs the same handler as lBtnDel.
		/// </summary>
		private void Linkbutton4_Click(object sender, System.EventArgs e)
		{
			lBtnDel_Click(Linkbutton4,new System.EventArgs());		
		}		
	}
}
