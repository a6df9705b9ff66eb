/*
 * Admin list of sylatec_article_review rows shown in a DataGrid, 25 to a page, with first,
 * previous, next and last links, a page drop-down, deletion of the ticked rows and an edit
 * command. CurrentPage and PageCount are plain fields rebuilt on each request;
 * ViewState["PageIndex"] and ViewState["PageCount"] carry them across postbacks. DropDownList1
 * holds labels "1" to PageCount, so its SelectedIndex is the zero-based page.
 */
namespace sylatec.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DataBaseAccess;
	

	/// <summary>
	///		user_comments 的摘要说明。
	/// </summary>
	public class user_comments : System.Web.UI.Page
	{
		AccessDataBase access=new AccessDataBase();
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		/// <summary>
		/// These counters reset on every request; Page_Load sets PageSize to 25 each time.
		/// </summary>
		int PageSize;
		int RecordCount;
		int PageCount;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.WebControls.LinkButton Linkbutton4;
		int CurrentPage;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if((Request.Cookies["login"]!=null))
			{
				HttpCookie adminCookie=Request.Cookies["login"];
				int result=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(adminCookie.Value.ToString())) + "");	
				if(result>0)
				{	
					//////设置分页
					PageSize=25;
					lblPageSize.Text=PageSize.ToString();	
					if (!this.IsPostBack) 
					{
						// The count returned here is discarded; isFirstLoad counts again.
						AspNetPagerCount();
						this.isFirstLoad();

						//创建索引
						for(int i=0;i<this.PageCount;i++)
						{
							DropDownList1.Items.Add( (1+i).ToString() );
						}
					}					

					//弹出对话框
					lBtnDel.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');");
					Linkbutton4.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');"); 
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

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN:该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Linkbutton4.Click += new System.EventHandler(this.Linkbutton4_Click);
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
			this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//绑定数据		
		private void BindDataList()
		{
			// Start offset of the page; for example, index 2 with 25 rows per page gives 50. It is
			// passed together with PageSize.
			int iPageIndex=CurrentPage*PageSize;
			DataGrid1.DataSource=null;						
			string sql2 = "select * from sylatec_article_review order by ar_datatiem asc";
			DataSet Ds=access.ExceExecuteNonQuery(sql2,iPageIndex,PageSize,"ss");
			DataGrid1.DataSource =Ds.Tables["ss"].DefaultView;			
			DataGrid1.DataKeyField="ar_id";
			DataGrid1.DataBind();
			lbnNextPage.Enabled=true;
			lbnPrevPage.Enabled=true;
			// Inside isFirstLoad this runs before PageCount is computed, so PageCount is still 0
			// and Next stays enabled on the first page.
			if(CurrentPage==(PageCount -1)) 
			{
				lbnNextPage.Enabled=false;
			}
			if(CurrentPage==0)
			{
				lbnPrevPage.Enabled=false;
			}
			lblCurrentPage.Text=(CurrentPage+1).ToString();	


			for ( int i = 0; i < DataGrid1.Items.Count; i++ ) 
			{
				CheckBox chkbx=(CheckBox)DataGrid1.Items[i].FindControl("Checkbox1");
				// Rows get ids "tr0", "tr1" and so on, and each checkbox passes its own row id to
				// checkme.
				DataGrid1.Items[i].Attributes.Add("id", "tr" + i.ToString());
				chkbx.Attributes.Add("onclick", "checkme(this,tr" + i.ToString() + ");");
			}
		}

		//****************************绑定数据结束****************************//


		//****************************获取数据库记录总数开始****************************//
		private int AspNetPagerCount() // 取符合条件的记录数
		{
			int count=0;
			string sql="select count(*) from sylatec_article_review";
			count=access.ExceExecuteScalar(sql);
			return count;
		}
		//****************************获取数据库记录总数结束****************************//


		//****************************下一页 首页 末页开始****************************//
		public void Page_OnClick (object sender, CommandEventArgs e) 
		{
			// The casts need both ViewState entries, which isFirstLoad writes on the first load
			// and after deletes.
			CurrentPage= (int)(this.ViewState["PageIndex"]);
			PageCount = (int)(this.ViewState["PageCount"]);
	
			string cmdName=e.CommandName ;
			switch(cmdName)
			{
				case "next":
					if (CurrentPage < (PageCount - 1))
					{                
						CurrentPage ++;
						DropDownList1.SelectedIndex=CurrentPage;						
					}
					break;

				case "prev" :
					if (CurrentPage > 0)
					{                
						CurrentPage --;
						DropDownList1.SelectedIndex=CurrentPage;						
					}
					break;

				case "first" :
					CurrentPage = 0;
					DropDownList1.SelectedIndex=CurrentPage;					
					break;

				case "last" :
					CurrentPage = (PageCount - 1);
					DropDownList1.SelectedIndex=CurrentPage;					
					break;
			}

			this.ViewState["PageIndex"] = CurrentPage ;
			BindDataList() ;	
		}
		//*************页码列表*************//
		public void Page_SelectIndexChanged(Object sender, EventArgs e) 
		{
			// The zero-based index of the drop-down is the page index.
			CurrentPage = DropDownList1.SelectedIndex;
			this.ViewState["PageIndex"] = CurrentPage ;
			BindDataList() ;
		}
		//****************************下一页 首页 末页结束****************************//


		//****************************读取数据库前25条记录开始****************************//
		private void isFirstLoad()
		{
			// 前25记录
			PageSize=25;
			lblPageSize.Text=PageSize.ToString();
			this.BindDataList();

			// 显示当前页码
			CurrentPage=0;
			// The page is reset to 0 after the first bind.
			this.ViewState["PageIndex"] = 0 ;
			RecordCount = this.AspNetPagerCount();
			lblRecordCount.Text=RecordCount.ToString();

			// 计算总页数
			int pagecount = RecordCount % PageSize ;
			// This is a ceiling division. Example: 51 records give 51%25=1, so PageCount is 2+1=3;
			// 50 records give 2; 0 records give 0.
			if ( pagecount == 0 ) PageCount = RecordCount / PageSize ;
			else 
			{
				PageCount = RecordCount / PageSize ;
				PageCount ++ ;
			}
			lblPageCount.Text=PageCount.ToString();
			this.ViewState["PageCount"] = PageCount ;	
		}
		//****************************读取数据库前25条记录结束****************************//


		//****************************删除记录开始****************************//
		private void lBtnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Each ticked row is deleted by its ar_id from DataKeys, one statement per row.
				foreach ( DataGridItem ItemX in DataGrid1.Items )
				{	
					System.Web.UI.WebControls.CheckBox cb_id_ch = (System.Web.UI.WebControls.CheckBox)ItemX.FindControl("CheckBox1");
					if( cb_id_ch != null && cb_id_ch.Checked)
						access.ExceExecuteNonQuery("delete * from sylatec_article_review where ar_id=" + Convert.ToInt32(DataGrid1.DataKeys[ItemX.ItemIndex].ToString()),"sylatec_article_review");	
				}

				/////刷新分页设置
				DropDownList1.Items.Clear();
				DropDownList1.SelectedIndex=0;
				this.isFirstLoad();

				//创建索引
				for(int i=0;i<this.PageCount;i++)
				{
					DropDownList1.Items.Add( (1+i).ToString() );
				}

				///////绑定数据表
				this.BindDataList();


			}
			catch(Exception ex)
			{
				// Any exception in the deletes or the rebinding ends up at the shared error page.
				Application["error"]="系统未知错误，请和管理员联系";
				Response.Redirect("/error.aspx");
			}
		}
		//****************************删除记录结束****************************//


		//****************************确定删除开始****************************//
		private void Linkbutton4_Click(object sender, System.EventArgs e)
		{
			// Runs the same delete as lBtnDel.
			this.lBtnDel_Click(Linkbutton4,new EventArgs());		
		}
		//****************************确定删除结束****************************//




		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
		}

		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if(e.CommandName=="update") //修改
			{
				// The row's ar_id key goes to the edit page in the query string.
				Response.Redirect("user_comments_mofity.aspx?ar_id=" + DataGrid1.DataKeys[e.Item.ItemIndex].ToString());
			}			
		}
	}
}
