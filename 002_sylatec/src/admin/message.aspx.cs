/*
 * Lists guest messages ten per page in a DataGrid, newest first, for a logged-in administrator. It
 * offers first, previous, next and last links, a page-number drop-down and a delete button on each
 * row. isFirstLoad counts the rows, derives the page count and stores PageIndex and PageCount in
 * view state. Page_OnClick and Page_SelectIndexChanged read those back, change the page and call
 * BindDataList, which fetches the rows starting at CurrentPage*PageSize. The static luoSum holds
 * the offset of the first row on the current page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;
namespace sylatec.admin
{
	public class message : System.Web.UI.Page
	{
		//设置每页最大记录数
		private int PageSize;
		//设置总记录数
		private int RecordCount;
		//设置总的页数标识
		private int PageCount;
		//设置当前页码标识
		private int CurrentPage;
		/// <summary>
		/// Static, so one value is shared by every request to this page class rather than held per
		/// user.
		/// </summary>
		public static int luoSum=0;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;

		private AccessDataBase access=new AccessDataBase();

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		
		protected string strMan="/admin/images/mess_face_man.gif";
		protected string strwoman="/admin/images/mess_face_woman.gif";


		private void Page_Load(object sender, System.EventArgs e)
		{			//验证管理员是否已登陆
			if(Request.Cookies["login"]!=null)
			{
				HttpCookie cookie=Request.Cookies["login"];
				int adminid=System.Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString()));
				string sql="select count(*) from sylatec_admin_login where admin_id="+adminid+"";
				int total=access.ExceExecuteScalar(sql);
				if(total>0)
				{					
					//每页记录数
					PageSize=10;					
					// The paging fields are not kept between requests, so PageSize is set again on
					// each request before any handler uses it.
					lblPageSize.Text=PageSize.ToString();		
					if(!Page.IsPostBack)
					{
						luoSum=0;
						AspNetPagerCount();
						isFirstLoad();
						// Fills the drop-down with the numbers 1 to PageCount; for example, 3
						// pages give items 1, 2 and 3, so SelectedIndex equals the zero-based page
						// index.
						for(int i=0;i<PageCount;i++)
						{
							int j=1+i;
							DropDownList1.Items.Add(j.ToString());
						}
					}				
					// Adds a confirm prompt to each row's delete button; returning false from
					// onclick cancels the postback when the user declines.
					foreach(DataGridItem item in DataGrid1.Items)
					{
						ImageButton  btn=(ImageButton)item.FindControl("imgBtnDelete");
						btn.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?');");
					}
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
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		//绑定数据方法
		private void BindDataList()
		{
			// Number of rows to skip before this page; for example, page index 2 with size 10
			// starts at row 20. The query overload receives this offset, the page size and the
			// table name ss.
			int sum=CurrentPage * PageSize;
			DataGrid1.DataSource=null;
			String strCom="select * from sylatec_message order by mess_addtime desc";
			DataSet ds=access.ExceExecuteNonQuery(strCom,sum,PageSize,"ss");

			//数据源
			DataGrid1.DataSource= ds.Tables["ss"].DefaultView;
			//设置主键字段
			DataGrid1.DataKeyField="mess_id";
			//绑定数据到网格
			DataGrid1.DataBind();

			//翻页可用性
			lbnNextPage.Enabled=true;
			lbnPrevPage.Enabled=true;
			// Next is disabled on the last page and Previous on the first; with a single page,
			// both are disabled.
			if(CurrentPage==PageCount-1)lbnNextPage.Enabled=false;
			if(CurrentPage==0)lbnPrevPage.Enabled=false;
			// CurrentPage is zero-based, so the label shows it plus one.
			lblCurrentPage.Text=(CurrentPage+1).ToString();
		}
		//分页显示
		private int AspNetPagerCount()
		{
			int total=0;
			string sqlStr="select count(*) from sylatec_message";
			total=access.ExceExecuteScalar(sqlStr);
			return total;
		}
		//翻页
		public void Page_OnClick(object sender,CommandEventArgs e)
		{ 
			//当前页赋值给全局变量
			CurrentPage=(int)ViewState["PageIndex"];
			//总的页数赋值给全局变量
			PageCount=(int)ViewState["PageCount"];
		
				
			//获取事件参数
			string arg=e.CommandName;
			// CurrentPage and PageCount have just been read from view state, which isFirstLoad
			// must have set; unboxing a missing entry with (int) throws.
			switch(arg)
			{   //下一页
				case "next":
					// Next stops at the last index, PageCount-1, and leaves luoSum unchanged.
					if(CurrentPage<(PageCount-1))CurrentPage++;
					break;
					//前一页
				case "prev":
					if(CurrentPage>0)
					{
						CurrentPage--;		
						luoSum=CurrentPage*PageSize;
					}
					break;
					//首页
				case "first":
					CurrentPage=0;
					luoSum=0;
					break;
					//尾页
				case "last":
					// With 25 rows and 3 pages, this moves to index 2 and sets luoSum to 20.
					CurrentPage=PageCount-1;	
					luoSum=CurrentPage*PageSize;
					break;
			}//switch
			//当前页保存视图状态供下一次用
			ViewState["PageIndex"]=CurrentPage;
			//再次绑定
			BindDataList();
		}//翻页

		//下拉列表框页面跳转
		public void Page_SelectIndexChanged(Object sender,EventArgs e)
		{
			//根据下拉列表框索引获取当前页索引
			CurrentPage=DropDownList1.SelectedIndex;
			//当前页保存视图状态供下一次用
			ViewState["PageIndex"]=CurrentPage;
			// Keeps the row offset in step with the chosen page; for example, the fourth item
			// gives index 3 and an offset of 30.
			luoSum=CurrentPage*PageSize;
			//再次绑定
			BindDataList();
		}

		private void isFirstLoad()
		{
			PageSize=10;
			lblPageSize.Text=PageSize.ToString();
			BindDataList();	
			//当前页默认是0
			CurrentPage=0;
			//保存当前页视图状态供下一次用
			ViewState["PageIndex"]=0;
			//记录数
			RecordCount=AspNetPagerCount();			
			lblRecordCount.Text=RecordCount.ToString();

			// PageCount is a ceiling division: 25 rows give 25%10=5, so 2+1=3 pages; 20 rows give
			// exactly 2; 0 rows give 0 pages.
			int pagecountAspx=RecordCount % PageSize;
			if(pagecountAspx==0)
			{
				//计算总的页数
				PageCount=RecordCount/PageSize;
			}//if
			else
			{
				//计算总的页数
				PageCount=RecordCount/PageSize;
				PageCount++;
			}//else	

			lblPageCount.Text=PageCount.ToString();
			//保存总的页数供下一次用
			ViewState["PageCount"]=PageCount;	
		}

		//删除
		private void DataGrid1_ItemCommand(object source, DataGridCommandEventArgs e)
		{ 
			if(e.CommandName=="delete")
			{	
				// DataKeys holds mess_id for each row because DataKeyField was set to it, and the
				// clicked row's ItemIndex selects its entry.
				string strcom="delete * from sylatec_message where mess_id="+System.Convert.ToInt32(this.DataGrid1.DataKeys[e.Item.ItemIndex].ToString())+"";
				this.access.ExceExecuteNonQuery(strcom);
				// After the delete, the count, page labels and drop-down are rebuilt from scratch,
				// and the list returns to the first page.
				DropDownList1.Items.Clear();
				DropDownList1.SelectedIndex=0;
				isFirstLoad();					
				for(int i=0;i<PageCount;i++)
				{
					int j=1+i;
					DropDownList1.Items.Add(j.ToString());
				}
				luoSum=0;
				BindDataList();
			}
		}

		//添加确认
		private void DataGrid1_ItemDataBound(object sender,DataGridItemEventArgs e)
		{
			// Only data rows are handled here; header, footer and pager rows are skipped.
			if(e.Item.ItemType==ListItemType.Item || e.Item.ItemType==ListItemType.AlternatingItem)
			{
				ImageButton btn=(ImageButton)e.Item.FindControl("imgBtnDelete");
				btn.Attributes.Add("onclick","return confirm('您确认删除这条留言吗？');");
			}
		}

	}
}
