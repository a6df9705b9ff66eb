/*
 * Admin page that lists photo review records in a DataGrid, 25 rows per page, with
 * first/prev/next/last links, a page-number drop-down, and deletion of checked rows. Every request
 * first looks up the admin id from the login cookie in sylatec_admin_login and redirects to
 * admin_login.aspx if the cookie is absent or no row matches. The zero-based page index and the
 * page count are kept in ViewState between postbacks. The paging handlers restore them into
 * fields, change CurrentPage, and then call BindDataList to fetch that page. The drop-down's items
 * are page numbers starting at 1, so its SelectedIndex is the same zero-based page index used
 * everywhere else.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace sylatec.admin
{
	/// <summary>
	/// photo_comments 的摘要说明。
	/// </summary>
	public class photo_comments : System.Web.UI.Page
	{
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
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		/// <summary>
		/// Used by every query on this page; a new instance is created with each page object, so
		/// one per request.
		/// </summary>
		DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase(); 
		/// <summary>
		/// These four fields start fresh on each request; only the page index and page count are
		/// carried across postbacks, through ViewState.
		/// </summary>
		private int PageSize;
		private int RecordCount;
		private int PageCount;
		private int CurrentPage;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.Cookies["login"]!=null)
			{
				HttpCookie mycookie=Request.Cookies["login"]; 
		
				// The cookie value is HTML-decoded and parsed as an integer admin id; a
				// non-numeric value makes Convert.ToInt32 throw.
				string sqlCheckpwd="select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(mycookie.Value.ToString()));
				int countright= access.ExceExecuteScalar(sqlCheckpwd);
				if(countright>0)
				{
					PageSize=25;
					lblPageSize.Text = PageSize.ToString();
					// The page-number drop-down is filled only on the first load; on postbacks its
					// items are restored from view state.
					if( !this.Page.IsPostBack ) 
					{ 
						AspNetPagerCount(); 
						isFirstLoad();

						for(int i=0;i<PageCount;i++)
						{
							int ob=1+i;
							DropDownList1.Items.Add( ob.ToString() );
						}


					} 
					//绑定弹出对话框
					lBtnDel.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');");

					Linkbutton4.Attributes.Add("onclick","return confirm('您确认要删除已选记录吗?');");
				}
				else
					Response.Redirect("admin_login.aspx");
			}
			else
				Response.Redirect("admin_login.aspx");
		}
		private void BindDataList()
		{
			// The zero-based page index times the page size gives the first row to fetch, e.g.
			// index 2 with 25 rows per page starts at row 50.
			int startRecord = CurrentPage * PageSize;
			DataGrid1.DataSource = null;
			string sqltxt="select * from sylatec_photo_review order by ph_addtime asc";
			DataSet objDataSet = access.ExceExecuteNonQuery(sqltxt,startRecord,PageSize,"ss");
			DataGrid1.DataSource = objDataSet.Tables["ss"].DefaultView;
			DataGrid1.DataKeyField ="ph_id";

			DataGrid1.DataBind();
			lbnNextPage.Enabled = true;
			lbnPrevPage.Enabled = true;
			// With a single page, index 0 is both first and last, so both links end up disabled.
			if( CurrentPage == PageCount - 1 )
				lbnNextPage.Enabled = false;
			if( CurrentPage == 0 )
				lbnPrevPage.Enabled = false;
 
			lblCurrentPage.Text = ( CurrentPage + 1 ).ToString();

			// Gives each row the id tr0, tr1, ... and wires its checkbox to the client function
			// checkme with that row.
			for(int i=0; i<DataGrid1.Items.Count; i++)
			{
				System.Web.UI.WebControls.CheckBox cb=(System.Web.UI.WebControls.CheckBox)DataGrid1.Items[i].FindControl("Checkbox1");
				DataGrid1.Items[i].Attributes.Add("id","tr"+i.ToString());
				cb.Attributes.Add("onclick","checkme(this,tr"+i.ToString()+");");
			}
		}

		//计算数据记录数
		int AspNetPagerCount()
		{
			int count=0;
			string strtxt="select count(*) from sylatec_photo_review";
			count= access.ExceExecuteScalar(strtxt);
			return count;
		}
 

		//设置翻页链接事件
		public void Page_OnClick(Object sender, CommandEventArgs e)
		{
			// These casts rely on isFirstLoad having already stored both values in ViewState.
			CurrentPage = (int)this.ViewState["PageIndex"];
			PageCount = (int)this.ViewState["PageCount"];

			string lk=e.CommandName;
			switch(lk)
			{
				case "next":
					// next and prev stop at the ends instead of wrapping, and the drop-down is
					// moved so both controls show the same page.
					if( CurrentPage < PageCount-1 )
					{
						CurrentPage ++;
						DropDownList1.SelectedIndex = CurrentPage;
					}
					break;
				case "prev":
					if( CurrentPage > 0 )
					{
						CurrentPage --;
						DropDownList1.SelectedIndex = CurrentPage;
					}
					break;
				case "first":
					CurrentPage = 0;
					DropDownList1.SelectedIndex = CurrentPage;
					break;

					
				case "last":
					CurrentPage = PageCount - 1;
					DropDownList1.SelectedIndex = CurrentPage;					
					break;

			}
			ViewState["PageIndex"] = CurrentPage;
			BindDataList();

		}

		//设置翻页代码事件
		public void Page_SelectIndexChanged(Object sender, EventArgs e)
		{
			// The selected index is the zero-based page, because the items were added as
			// 1..PageCount.
			CurrentPage =  DropDownList1.SelectedIndex;
			if( this.ViewState["PageCount"] != null )
				PageCount = (int)this.ViewState["PageCount"];
			this.ViewState["PageIndex"] = CurrentPage;
			BindDataList();
		}

		/// <summary>
		/// Binds page 0, since CurrentPage is still 0 here, and then recounts rows to set
		/// PageCount, its label and ViewState.
		/// </summary>
		private void isFirstLoad()
		{
			PageSize=25;
			lblPageSize.Text = PageSize.ToString();
			BindDataList();
			CurrentPage=0;
			this.ViewState["PageIndex"] = 0;

			RecordCount = AspNetPagerCount();
			lblRecordCount.Text = RecordCount.ToString();
			// Rounds up: 51 records at 25 per page gives 51/25 = 2 with remainder 1, so 3 pages;
			// 50 records gives exactly 2.
			int m = RecordCount % PageSize;
			if(m == 0)
				PageCount = RecordCount / PageSize;
			else
			{
				PageCount = RecordCount / PageSize;
				PageCount ++;
			}
			lblPageCount.Text = PageCount.ToString();
			this.ViewState["PageCount"] =  PageCount;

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
			this.Linkbutton4.Click += new System.EventHandler(this.Linkbutton4_Click);
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
			this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
			this.Load += new System.EventHandler(this.Page_Load);


		}
		#endregion

		/// <summary>
		/// Deletes each checked row by its ph_id key, then rebuilds the page list from a fresh
		/// count and rebinds from page 0, so the drop-down matches the new number of pages.
		/// </summary>
		private void lBtnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				foreach(DataGridItem itm in DataGrid1.Items)
				{
					System.Web.UI.WebControls.CheckBox cb=(System.Web.UI.WebControls.CheckBox)itm.FindControl("CheckBox1");
					if(cb!=null && cb.Checked)
					{
						access.ExceExecuteNonQuery("delete * from sylatec_photo_review where ph_id="+Convert.ToInt32(DataGrid1.DataKeys[itm.ItemIndex].ToString()),"sylatec_photo_review");
					}
				}
				this.DropDownList1.Items.Clear();
				this.DropDownList1.SelectedIndex=0;

				isFirstLoad();
				for(int i=0;i<PageCount;i++)
				{
					int ob=1+i;
					DropDownList1.Items.Add( ob.ToString() );
				}
				BindDataList();
			}
			catch(Exception ex)
			{
				// Any failure stores the exception text in application state and sends the user to
				// /error.aspx.
				Application["error"]=ex.ToString();
				Response.Redirect("/error.aspx");
			}
		
		}

		private void Linkbutton4_Click(object sender, System.EventArgs e)
		{
			// Second delete button; it runs the same handler.
			lBtnDel_Click(Linkbutton4, new System.EventArgs());
		}

		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if (e.Item.ItemType!= ListItemType.Header && e.Item.ItemType == ListItemType.Item)
			{
			}
		}

		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if(e.CommandName == "update")
			{
				// The update command opens the edit page, passing the row's ph_id as ar_id.
				Response.Redirect("photo_comments_mofity.aspx?ar_id="+DataGrid1.DataKeys[e.Item.ItemIndex].ToString());

			}
		}


	}
}
