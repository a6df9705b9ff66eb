/*
 * Lists site users in a paged grid and offers search, delete, audit-flag and lock-flag actions.
 * The paging fields are set fresh on each request, while the current query, count query, page
 * index and page count are kept in ViewState across postbacks. A full reload calls
 * AspNetPagerCount for RecordCount, then isFirstLoad to bind page 0 and compute PageCount, then
 * refills dropPage with 1..PageCount. Bulk actions loop over checked grid rows, run one statement
 * per row keyed by DataKeys user_id, then rebind the current page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing.Drawing2D;
using DataBaseAccess;

namespace sylatec.admin
{
	/// <summary>
	/// admin_user 的摘要说明。
	/// </summary>
	public class admin_user : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid datagrid1;
		protected System.Web.UI.WebControls.TextBox textfield;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Button btnselect;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.DropDownList dropPage;
		/// <summary>
		/// These four fields hold no value across postbacks; CurrentPage and PageCount are read
		/// back from ViewState where a handler needs them.
		/// </summary>
		private int PageSize;
		private int RecordCount;
		private int PageCount;
		private int CurrentPage;
		/// <summary>
		/// This holds the count query for the active search. It stays null until a search runs,
		/// which AspNetPagerCount treats as counting all users.
		/// </summary>
		private string sqlcount { get { return (string)ViewState["sqlcount"]; } set { ViewState["sqlcount"]=value; } }
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.DropDownList dropTitile2;
		protected System.Web.UI.WebControls.LinkButton lBtnMove;
		protected System.Web.UI.WebControls.LinkButton Linkbutton1;
		protected System.Web.UI.WebControls.LinkButton Linkbutton2;
		protected System.Web.UI.WebControls.LinkButton Linkbutton3;
		protected System.Web.UI.WebControls.DropDownList Dropdownlist3;
		protected System.Web.UI.WebControls.LinkButton Linkbutton4;
		protected System.Web.UI.WebControls.DropDownList dropTitile4;
		protected System.Web.UI.WebControls.DropDownList dropTitile5;
		protected System.Web.UI.WebControls.DropDownList dropTitile3;
		/// <summary>
		/// This is the row query reused by every paging and refresh handler. Null or "" means the
		/// default query, newest user_addtime first.
		/// </summary>
		private string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"]=value; } }
		DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();

		public string ys_ico="/admin/images/ys_ico.gif";
		public string ds_ico="/admin/images/ds_ico.gif";
		public string none_ico="/admin/images/none_ico.gif";
		public string sd_ico="/admin/images/sd_ico.gif";


		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(Request.Cookies["login"] != null)
			{
				HttpCookie myCookie = Request.Cookies["login"];	
				int admin_user=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+System.Convert.ToInt32(Server.HtmlDecode(myCookie.Value.ToString())));
				if(admin_user>0)
				{		
					// PageSize is reset to 10 on every request because fields do not survive
					// postbacks.
					PageSize=10;
					if(!IsPostBack)
					{
						//绑定列表
						string sql="";
						AspNetPagerCount(sql);
						isFirstLoad(sql);

						// This builds one item per page, labelled 1 to PageCount; item index i is
						// page index i, which Page_SelectIndexChanged relies on.
						for(int i=0;i<PageCount;i++) 
						{
							int j=1+i;
							dropPage.Items.Add(j.ToString());
						}

						// Focusing the search box clears it on the client, removing the
						// placeholder text.
						textfield.Attributes["onfocus"]="this.value='';";
						// If the confirm dialog returns false, the click and its postback are
						// cancelled.
						lBtnDel.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');");
						Linkbutton2.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');");
						lBtnMove.Attributes.Add("onclick","return confirm('您确认要更改已选记录审核状态吗?');");
						Linkbutton3.Attributes.Add("onclick","return confirm('您确认要更改已选记录审核状态吗?');");
						
					}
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
		//*************************Asp.Net 分页*******************************
		void AspNetPagerCount(string sql)
		{
			/*根据表Name得到表的记录数量*/
			string countsql="";		
			// With no count query, all users are counted.
			if(sql==""||sql==null)
                countsql = "select Count(*) from sylatec_user";
			else
				countsql=sql;
			RecordCount=accdb.ExceExecuteScalar(countsql);	
		}
		void isFirstLoad(string sql)
		{
			/*第一次加载数据库确定记录的页数*/
			PageSize=10;
			// The query is saved to ViewState so that later page changes reuse the same filter.
			sqlSelect=sql;
            
			BindDataList(sql);
			// Any full reload returns to the first page.
			CurrentPage=0;
			this.ViewState["PageIndex"]=0;
			//绑定数据库记录总数
            lblRecordCount.Text = RecordCount.ToString();
			//页数计算开始
			int count=RecordCount%PageSize;
			if(count==0)
				PageCount=RecordCount/PageSize;
			else
			{
				PageCount=RecordCount/PageSize;
				PageCount++;
			}
            lblPageCount.Text = PageCount.ToString();
            this.ViewState["PageCount"] = PageCount;
		}
		void BindDataList(string sql)
		{			
			lblPageSize.Text=PageSize.ToString();
			/*从数据库中取出当前页面的记录*/
			int bookmake=CurrentPage*PageSize;
			string str;
			if(sql==null||sql=="")
                str = "select * from sylatec_user order by user_addtime desc ";
			else
                str = sql;
			DataSet ds = accdb.ExceExecuteNonQuery(str,bookmake,PageSize,"user_name");
            datagrid1.DataSource = null;
            datagrid1.DataSource = ds.Tables[0].DefaultView;
            // DataKeyField makes DataKeys[ItemIndex] return a row's user_id, which every row and
            // bulk handler reads.
            datagrid1.DataKeyField = "user_id";
            datagrid1.DataBind();

			/*分页 代码*/
			this.lbnNextPage.Enabled=false;
			this.lbnPrevPage.Enabled=false;
			// Next is enabled unless on the last page, and Prev unless on page 0; the label shows
			// the page 1-based.
			if(CurrentPage!=PageCount-1) this.lbnNextPage.Enabled=true;
			if(CurrentPage!=0) this.lbnPrevPage.Enabled=true;
            lblCurrentPage.Text = (CurrentPage + 1).ToString();            
			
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
			this.btnselect.Click += new System.EventHandler(this.btnselect_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Linkbutton2.Click += new System.EventHandler(this.Linkbutton2_Click);
			this.Linkbutton3.Click += new System.EventHandler(this.Linkbutton3_Click);
			this.Linkbutton4.Click += new System.EventHandler(this.Linkbutton4_Click);
			this.datagrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.datagrid1_ItemCommand);
			this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
			this.lBtnMove.Click += new System.EventHandler(this.lBtnMove_Click);
			this.Linkbutton1.Click += new System.EventHandler(this.Linkbutton1_Click);
			this.dropPage.SelectedIndexChanged += new System.EventHandler(this.Page_SelectIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		//选择分页
		public void Page_OnClick(Object sender, CommandEventArgs e)
		{	
			// The page index and count come back from ViewState because the fields were reset on
			// this request. An unknown command leaves the page unchanged but still rebinds.
			CurrentPage =(int)this.ViewState["PageIndex"];
			PageCount=(int)this.ViewState["PageCount"];
			string cmd=e.CommandName;
			switch(cmd)
			{
				case "next":			
			
					if (CurrentPage < PageCount-1) CurrentPage += 1;
					break; 
				case "prev":	
					if (CurrentPage > 0) CurrentPage -= 1;
					break; 
				case "first":	
					CurrentPage = 0;
					break; 
				case "last":
					// For example, with 3 pages "last" gives index 2.
					CurrentPage = PageCount - 1;
					break; 
			}
			this.ViewState["PageIndex"] = CurrentPage;
			BindDataList(sqlSelect);
		}
		private void lBtnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				foreach(DataGridItem di in datagrid1.Items)
				{
					CheckBox cb = (CheckBox)di.FindControl("checkbox1");
					if (cb!=null && cb.Checked)
					{
                        // One delete is run per checked row. The id goes through Convert.ToInt32,
                        // so only a number reaches the SQL.
                        string str = "delete * from sylatec_user where user_id=" + System.Convert.ToInt32(datagrid1.DataKeys[di.ItemIndex].ToString());
						accdb.ExceExecuteNonQuery(str,"sylatec_user");
					}
				}
				// Deleting changes the count, so the count and pages are recomputed with the
				// active filter and the view returns to page 1, with dropPage rebuilt.
				AspNetPagerCount(sqlcount);
				isFirstLoad(sqlSelect);
				dropPage.Items.Clear();

				for(int p=0;p<PageCount;p++) 
				{
					int j=1+p;
					dropPage.Items.Add(j.ToString());
				}
		
			}
			catch(Exception ex)
			{
				// The full exception text is placed in Application state and shown by /error.aspx.
				Application["error"]=ex.ToString();
				Response.Redirect("/error.aspx");
			}
		}
		//分页选择
		public void Page_SelectIndexChanged(Object sender, System.EventArgs e)
		{		
			// The selected item index equals the 0-based page index because items were added in
			// page order.
			CurrentPage=dropPage.SelectedIndex;
			this.ViewState["PageIndex"]=CurrentPage;		
			BindDataList(sqlSelect);
		}


		//*************************Asp.Net 分页结束*******************************
		private void btnselect_Click(object sender, System.EventArgs e)
		{
			string str_key=textfield.Text.Trim();
			string str_like=str_key.Replace("'","''");
			string strsql="";
			// Text still equal to the placeholder prompt means no filter. A DropDownList1 index of
			// 0 searches name or add time, 1 searches name only, 2 searches add time only, and any
			// other index applies no filter.
			if(str_key.Equals("请输入关键字"))
				strsql="";
			else if(DropDownList1.SelectedIndex==0)
				strsql=" where user_name like '%"+str_like+"%' or user_addtime like '%"+str_like+"%'";
			else if(DropDownList1.SelectedIndex==1)
				strsql=" where user_name like '%"+str_like+"%'";
			else if(DropDownList1.SelectedIndex==2)
				strsql=" where user_addtime like '%"+str_like+"%'";
			
            // The search query has no ORDER BY, unlike the default query in BindDataList.
            sqlSelect = "select * from sylatec_user" + strsql;
            sqlcount = "select Count(*) from sylatec_user" + strsql;
			AspNetPagerCount(sqlcount);
			isFirstLoad(sqlSelect);
			dropPage.Items.Clear();

			for(int i=0;i<PageCount;i++) 
			{
				int j=1+i;
				dropPage.Items.Add(j.ToString());
			}
		}

		private void datagrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
				// The edit page receives the row's user_id, URL-encoded, in a_id.
				if(e.CommandName=="update")
                    Response.Redirect("admin_user_regmodi.aspx?a_id=" + Server.UrlEncode(datagrid1.DataKeys[e.Item.ItemIndex].ToString()));
			
				if(e.CommandName=="Auditing")
				{
					
					try
					{
						int user_id=System.Convert.ToInt32(datagrid1.DataKeys[e.Item.ItemIndex].ToString());
						
						//设能单字段修改操作
                        string strAuditing = "select user_Auditing from sylatec_user where user_id=" + user_id;
						// The flag toggles between 0 and 1. Any other stored value leaves str
						// empty, which is then passed to the update call.
						int isint=accdb.ExceExecuteScalar(strAuditing);
						string str="";
						if(isint==0)
						{
                            str = "update sylatec_user set user_Auditing=1 where user_id=" + user_id;
						}
						else if(isint==1)
						{
                            str = "update sylatec_user set user_Auditing=0 where user_id=" + user_id;
						}
                        accdb.ExceExecuteNonQuery(str, "sylatec_user");
					}
					catch(Exception ex)
					{
						Application["error"]=ex.ToString();
						Response.Redirect("/error.aspx");
					}
					// The page is rebound without a recount, since toggling a flag changes no row
					// count.
					BindDataList(sqlSelect);
				}		
						
				
				if(e.CommandName=="ingear")
				{
					
					try
					{
						int user_id=System.Convert.ToInt32(datagrid1.DataKeys[e.Item.ItemIndex].ToString());
						
						//设能单字段修改操作
                        string strIngear = "select user_ingear from sylatec_user where user_id=" + user_id;
						int isint=accdb.ExceExecuteScalar(strIngear);
						string str="";
						if(isint==0)
						{
                            str = "update sylatec_user set user_ingear=1 where user_id=" + user_id;
						}
						else if(isint==1)
						{
                            str = "update sylatec_user set user_ingear=0 where user_id=" + user_id;
						}
                        accdb.ExceExecuteNonQuery(str, "sylatec_user");
					}
					catch(Exception ex)
					{
						Application["error"]=ex.ToString();
						Response.Redirect("/error.aspx");
					}
					BindDataList(sqlSelect);
				}		
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
            Response.Redirect("admin_user_reg.aspx");
        }

		private void Linkbutton2_Click(object sender, System.EventArgs e)
		{
			// The delete handler is reused; both links delete every checked row.
			lBtnDel_Click(this.Linkbutton2,new EventArgs());
		}

		private void lBtnMove_Click(object sender, System.EventArgs e)
		{
			try
			{
				foreach(DataGridItem di in datagrid1.Items)
				{
					CheckBox cb = (CheckBox)di.FindControl("checkbox1");
					if (cb!=null && cb.Checked)
					{
						int int_Visit=0;
						// The sender picks the dropdown: Linkbutton3 uses dropTitile3 and anything
						// else uses dropTitile2. "已审" maps to 1, and "待审" or any other value to 0.
						DropDownList drop=sender==Linkbutton3 ? dropTitile3 : dropTitile2;
						if(drop.SelectedValue =="已审")
							int_Visit=1;
						else if(drop.SelectedValue =="待审")
							int_Visit=0;
                        string str = "update sylatec_user set user_Auditing=" + int_Visit.ToString()
                            + " where user_id=" + System.Convert.ToInt32(datagrid1.DataKeys[di.ItemIndex].ToString());
						accdb.ExceExecuteNonQuery(str,"sylatec_user");
					}
				}
				BindDataList(sqlSelect);
			}
			catch(Exception ex)
			{
				Application["error"]=ex.ToString();
				Response.Redirect("/error.aspx");
			}
		}

		private void Linkbutton3_Click(object sender, System.EventArgs e)
		{
			// Passing Linkbutton3 as sender makes lBtnMove_Click read dropTitile3.
			lBtnMove_Click(this.Linkbutton3,new EventArgs());
		}

		private void Linkbutton4_Click(object sender, System.EventArgs e)
		{
			// Passing Linkbutton4 as sender makes Linkbutton1_Click read dropTitile4 instead of
			// dropTitile5.
			Linkbutton1_Click(this.Linkbutton4,new EventArgs());
		}

		private void Linkbutton1_Click(object sender, System.EventArgs e)
		{
			try
			{
				foreach(DataGridItem di in datagrid1.Items)
				{
					CheckBox cb = (CheckBox)di.FindControl("checkbox1");
					if (cb!=null && cb.Checked)
					{
						int int_Visible=0;
						DropDownList drop=sender==Linkbutton4 ? dropTitile4 : dropTitile5;
						// "锁定" sets user_ingear to 1; "正常" or any other value leaves it at 0.
						if(drop.SelectedValue =="锁定")
							int_Visible=1;
						else if(drop.SelectedValue =="正常")
							int_Visible=0;
                        string str = "update sylatec_user set user_ingear=" + int_Visible.ToString()
                            + " where user_id=" + System.Convert.ToInt32(datagrid1.DataKeys[di.ItemIndex].ToString());
						accdb.ExceExecuteNonQuery(str,"sylatec_user");
					}
				}
				BindDataList(sqlSelect);
			}
			catch(Exception ex)
			{
				Application["error"]=ex.ToString();
				Response.Redirect("/error.aspx");
			}
        }
    }
}
