/*
 * Lists draft articles (a_isdraft=1) for an admin in a 25-row paged DataGrid, with page links, a
 * page-number drop-down, a per-row edit redirect and bulk delete of checked rows. Page_Load lets a
 * request through only when the "login" cookie holds an admin_id found in sylatec_admin_login;
 * otherwise it redirects to admin_login.aspx. Paging survives postbacks through the ViewState keys
 * PageIndex and PageCount, which isFirstLoad seeds and Page_OnClick, Page_SelectIndexChanged and
 * BindDataList then rely on. Deleting removes each checked article's non-photo upload files from
 * disk, their sylatec_upfile rows and the article row, then rebuilds the paging from a fresh
 * count.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;
using sylatec ;

namespace sylatec.admin
{
	/// <summary>
	/// Article_draft 的摘要说明。
	/// </summary>
	public class Article_Draft : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.WebControls.HyperLink HyBtnFirst, HyBtnUp, HyBtnNext, HyBtnLast;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		public static int lunsum=0;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst, lbnPrevPage, lbnNextPage, Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		/// <summary>
		/// PageSize, RecordCount, PageCount and CurrentPage are per-request fields, and only
		/// PageIndex and PageCount are carried across postbacks, in ViewState.
		/// </summary>
		private int PageSize;
		protected System.Web.UI.WebControls.Label lblPageSize;
		private int RecordCount;
		private int PageCount;
		private int CurrentPage;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.WebControls.LinkButton Linkbutton4;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		private DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();

		private void Page_Load(object sender, System.EventArgs e)
		{	
			if(Request.Cookies["login"]!=null)
			{
				HttpCookie myCookie = Request.Cookies["login"];
				// The cookie value is HTML-decoded and converted to an int, so a non-numeric value
				// makes Convert.ToInt32 throw. Access is granted when at least one admin row
				// matches.
				int sum=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(myCookie.Value.ToString())));
                if (sum > 0)
				{
					// PageSize is set on every request, postbacks included, because BindDataList
					// reads it and instance fields do not persist between requests.
					PageSize=25 ;
					lblPageSize.Text = PageSize.ToString();
					if( !Page.IsPostBack ) 
					{
						// 取得相应数据
						AspNetPagerCount();
						isFirstLoad();
						//添加页码控制下拉列表
						for(int i=0;i<PageCount;i++)
						{
							int j=1+i;
							DropDownList1.Items.Add(j.ToString());
						}
			
					}
					// The client confirm returns false on cancel, which stops the LinkButton
					// postback, so no delete runs.
					this.lBtnDel.Attributes.Add("onclick", "return confirm('您确认要删除已选记录吗?');"); 
					this.Linkbutton4.Attributes.Add("onclick", "return confirm('您确认要删除已选记录吗?');"); 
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
			this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
			this.DataGrid1.SelectedIndexChanged += new System.EventHandler(this.DataGrid1_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void BindDataList()
		{
			// The zero-based page index times the page size gives the first row to fetch; for
			// example, page index 2 with 25 rows starts at row 50.
			int recordNumber=CurrentPage*PageSize;
			DataGrid1.DataSource=null;
			string sql="select a_id,A_topic,A_addtime,a_type_id from sylatec_article where a_isdraft=1 order by a_addtime desc";
			// The page's rows come back in a table named "ss", which is read by that name when
			// binding.
			DataSet ds1=access.ExceExecuteNonQuery(sql,recordNumber,PageSize,"ss");

			ds1.Tables[0].Columns.Add(new DataColumn("article_type",System.Type.GetType("System.String")));
			DataSet ds2=access.ExceExecuteNonQuery("select * from sylatec_article_class","sylatec_article_class");				
			// Fills article_type by comparing each article's a_type_id with every class row: 0
			// becomes "未分类", and a matching class_id gives class_name. An unmatched id leaves the
			// column empty, and if the class table has no rows, no article gets a value.
			for(int i=0;i<ds1.Tables[0].Rows.Count;i++)
			{
				for( int j=0;j<ds2.Tables[0].Rows.Count;j++)
				{
					
					if(Convert.ToInt32(ds1.Tables[0].Rows[i]["a_type_id"].ToString())==0)
					{
						ds1.Tables[0].Rows[i]["article_type"]="未分类";
					}
					else if(Convert.ToInt32(ds1.Tables[0].Rows[i]["a_type_id"].ToString())==Convert.ToInt32(ds2.Tables[0].Rows[j]["class_id"].ToString()))
					{
						ds1.Tables[0].Rows[i]["article_type"]=ds2.Tables[0].Rows[j]["class_name"].ToString();
					}
				}
			}


			DataGrid1.DataSource=ds1.Tables["ss"].DefaultView;
			DataGrid1.DataKeyField="a_id";
			DataGrid1.DataBind();
			lbnNextPage.Enabled=true;
			lbnPrevPage.Enabled=true;
				
			// Next is disabled on the last page and Previous on the first, so with exactly one
			// page both are off.
			if(CurrentPage == PageCount-1)
				lbnNextPage.Enabled=false;
			if(CurrentPage == 0)
				lbnPrevPage.Enabled=false;
			lblCurrentPage.Text=(CurrentPage+1).ToString();
			// Each row gets an id tr0, tr1, and so on, and its check box calls the client checkme
			// function with that row, tying the box to its row element.
			for(int x=0;x<DataGrid1.Items.Count;x++)
			{
				CheckBox cbi;
				cbi=(CheckBox)this.DataGrid1.Items[x].FindControl("Checkbox1");
				DataGrid1.Items[x].Attributes.Add("id","tr"+x.ToString());
				cbi.Attributes.Add("onclick","checkme(this,tr"+x.ToString()+");");
			}
		}


		private int AspNetPagerCount()
		{
			int count=0;
			string sql="select count(*) from sylatec_article where a_isdraft=1";
			count=access.ExceExecuteScalar(sql);

			return count;
		}

		private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if(e.Item.ItemType!=ListItemType.Header  &&  e.Item.ItemType ==ListItemType.Item )
			{
			

			}
		}

		 public void Page_OnClick(object sender, CommandEventArgs e)
		 {
			// These casts need isFirstLoad to have stored both keys on the first request.
			CurrentPage=(int)this.ViewState["PageIndex"];
			PageCount=(int)this.ViewState["PageCount"];
			switch(e.CommandName)
			{
				case "next":
					// Next and prev stay within 0..PageCount-1, while first and last jump
					// directly; the drop-down is kept in step with the new index.
					if(CurrentPage < PageCount-1)
					{
						CurrentPage++ ;
						DropDownList1.SelectedIndex=CurrentPage;
					}
					break;
				case "prev":
					if(CurrentPage > 0)
					{
						CurrentPage-- ;
						DropDownList1.SelectedIndex=CurrentPage;
					}
					break;
				case "first":
					CurrentPage=0;
					DropDownList1.SelectedIndex=CurrentPage;
					break;
				case "last":
					CurrentPage=PageCount-1;
					DropDownList1.SelectedIndex=CurrentPage;
					break;
			}
			this.ViewState["PageIndex"]=CurrentPage;
			this.BindDataList();
		}

		public void Page_SelectIndexChanged(object sender, System.EventArgs e)
		{
			// The drop-down's zero-based index is the page index, since item n+1 sits at index n.
			CurrentPage=DropDownList1.SelectedIndex;
			this.ViewState["PageIndex"]=CurrentPage;
			this.BindDataList();
		}		
		private void isFirstLoad()
		{
			// BindDataList runs before CurrentPage and PageCount are set here, so it uses the
			// values the fields already hold. The delete handler binds again after this method
			// returns.
			PageSize=25 ;

			lblPageSize.Text = PageSize.ToString();
			BindDataList();
			CurrentPage=0;
			this.ViewState["PageIndex"]=0;
			RecordCount=AspNetPagerCount();
			lblRecordCount.Text=RecordCount.ToString();
			// The page count rounds up: 51 records give 51/25 = 2 with remainder 1, so 3 pages,
			// while 50 records give exactly 2.
			int Md=RecordCount%PageSize;
			if(Md==0)
				PageCount=RecordCount/PageSize;
			else
			{
				PageCount=RecordCount/PageSize;
				PageCount++;
			}
			lblPageCount.Text=PageCount.ToString();
			this.ViewState["PageCount"]=PageCount;
		}

		public void ImgBtnEdit_Click(string a_id)
		{
			// The key is URL-encoded into the a_id query string of the update page.
			Response.Redirect("Article_update.aspx?a_id="+Server.UrlEncode(a_id));
		}
	
		private  void DataGrid1_ItemCommand(object source,DataGridCommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "update":
					// DataKeys holds a_id for each row because BindDataList sets DataKeyField to
					// it.
					this.ImgBtnEdit_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString());break;
				default:break;
			}
		}
		
		/// <summary>
		/// Maps a virtual path to disk and deletes the file. It returns true when File.Delete
		/// completes, which it also does for a missing file, and false for an empty path or any
		/// exception.
		/// </summary>
		private bool  delete_imagefile(string Max)
		{
			bool tr=false;
			string Map=Server.MapPath(Max);
			if(Max==""||Max==string.Empty)
			{
			}
			else
			{
				try 
				{ 					
					System.IO.File.Delete(Map); 
					tr=true;
				} 
				catch(System.Exception) 
				{ 
					tr=false;
					return false; 
				}
			}
			return tr;
		}


		//批量删除部分
		private void lBtnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				//取得要删除的文章id
				foreach(DataGridItem di in this.DataGrid1.Items)
				{
				
					CheckBox cb;
					cb=(CheckBox)di.FindControl("CheckBox1");				
					//如果该记录选中则添加相应SQL语句
					if(cb!=null && cb.Checked)
					{
						// Only uploads with Isphoto=0 linked to the article's id through logid are
						// removed, the files first and then their rows.
						string tsql1="select file_path from sylatec_upfile where logid="+Convert.ToInt32(DataGrid1.DataKeys[di.ItemIndex].ToString())+" and Isphoto="+0+"";
						DataSet dss=access.ExceExecuteNonQuery(tsql1,"sylatec_upfile");
						for( int j=0;j<dss.Tables[0].Rows.Count;j++)
						{
							delete_imagefile(dss.Tables[0].Rows[j]["file_path"].ToString());
						}

						string tsql2="delete * from sylatec_upfile where logid="+Convert.ToInt32(DataGrid1.DataKeys[di.ItemIndex].ToString())+" and Isphoto="+0+"";
						// The article row is deleted whether or not the upload-row delete reports
						// success, since both branches run the same statement.
						if(access.ExceExecuteNonQuery(tsql2))
						{
							access.ExceExecuteNonQuery("delete * from sylatec_article where a_id="+Convert.ToInt32(DataGrid1.DataKeys[di.ItemIndex].ToString()),"sylatec_article");
						}
						else
						{
							access.ExceExecuteNonQuery("delete * from sylatec_article where a_id="+Convert.ToInt32(DataGrid1.DataKeys[di.ItemIndex].ToString()),"sylatec_article");
						}
					}
				}
				//更新datagrid中显示数据
				DropDownList1.Items.Clear();
				// The drop-down is emptied and refilled because isFirstLoad recomputes PageCount
				// from the new count and returns to page 0. The final BindDataList then redraws
				// the grid with that state.
				DropDownList1.SelectedIndex=0;
				isFirstLoad();
				//添加页码控制下拉列表
				for(int i=0;i<PageCount;i++)
				{
					int j=1+i;
					DropDownList1.Items.Add(j.ToString());
				}
				BindDataList();
			}
			catch(Exception)
			{
				// Any failure during deletion stores a message in application state, which every
				// session shares, and redirects to /error.aspx.
				Application["error"]="系统未知错误，请和管理员联系";
				Response.Redirect("/error.aspx");
			}	
		}		


		private void Linkbutton4_Click(object sender, System.EventArgs e)
		{
			// The second delete button reuses the same handler, and both buttons carry the same
			// confirm prompt.
			this.lBtnDel_Click(Linkbutton4,new System.EventArgs());
		}


		private void DataGrid1_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

	}
}
