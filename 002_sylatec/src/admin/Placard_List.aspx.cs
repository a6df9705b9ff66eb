/*
 * Lists placards 25 rows per page for a logged-in admin, newest pm_addtime first. The admin can
 * page through them, jump to a page, open a row for editing, or delete checked rows. On the first
 * request, isFirstLoad binds page 0 and computes the record and page counts, and the page dropdown
 * is filled from those counts. Paging state survives postbacks only through the ViewState keys
 * PageIndex and PageCount. Each paging handler reads those keys back, changes CurrentPage and
 * calls BindDataList, which fetches only that page's rows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using DataBaseAccess;
using sylatec.Upload;


namespace sylatec.admin
{
	public class Placard_List : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		
		private DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase();//引用数据类
		protected System.Web.UI.WebControls.HyperLink HyBtnFirst;
		protected System.Web.UI.WebControls.HyperLink HyBtnUp;
		protected System.Web.UI.WebControls.HyperLink HyBtnNext;
		protected System.Web.UI.WebControls.HyperLink HyBtnLast;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		/// <summary>
		/// These counters are plain fields, so they start at 0 on every request; only what is saved
		/// to ViewState carries over between postbacks.
		/// </summary>
		private int PageSize ;//每页的记录数
		private int RecordCount;//记录的总数
		private int PageCount;//总页数
		private int CurrentPage;//当前页
		protected System.Web.UI.WebControls.LinkButton Linkbutton4;
	

		private void Page_Load(object sender, System.EventArgs e)
		{		
		
			if(Request.Cookies["login"]!=null)
			{
				HttpCookie aCookie = Request.Cookies["login"];
				// The cookie value is HTML-decoded and converted to an int (a non-numeric value
				// throws), then counted against sylatec_admin_login; a count above 0 lets the
				// request through, and both else branches redirect to admin_login.aspx.
				int login_info=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(aCookie.Value.ToString())));			
				if(login_info>0)
				{
					PageSize=25;
					lblPageSize.Text=PageSize.ToString(); //页面显示行数
					if(!this.Page.IsPostBack)//不是postback请求
					{
						AspNetPagerCount();
						isFirstLoad();
						// Items "1" to PageCount are added in order, so an item's index equals the
						// zero-based page number that Page_SelectIndexChanged uses; with 0 records
						// no items are added.
						for(int x=0;x<PageCount;x++)//循环将页面赋值
						{
							int a=1+x;
                            DropDownList1.Items.Add(a.ToString());
						}
					}
					// Both delete buttons get a client confirm; if the user cancels, the handler
					// returns false and no postback is sent.
					lBtnDel.Attributes.Add("onclick", "return confirm('您确认要删除已选记录吗?');");
					Linkbutton4.Attributes.Add("onclick", "return confirm('您确认要删除已选记录吗?');");
				}
				else Response.Redirect("admin_login.aspx");
			}
			else Response.Redirect("admin_login.aspx");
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

		private void BindDataList()
		{			
			// Offset of the first row on this page: page index 2 with 25 rows gives 50, so rows 50
			// to 74 are requested.
			int ind = CurrentPage *PageSize;
			DataGrid1.DataSource=null;
			string newssql="select * from sylatec_placard order by pm_addtime desc";
			//使用ExceExecuteNonQuery方法返回查询记录到制定表中，参数有分页序号，每页显示记录数
			DataSet nd=access.ExceExecuteNonQuery(newssql,ind,PageSize,"sylatec_placard");	
			DataGrid1.DataSource=nd.Tables["sylatec_placard"].DefaultView; //绑定数据到datagrid
			// Makes DataKeys hold each row's pm_id, which the edit and delete handlers look up by
			// item index.
			DataGrid1.DataKeyField="pm_id";
			this.DataGrid1.DataBind();
			this.lbnNextPage.Enabled=true;
			this.lbnPrevPage.Enabled=true;
			// Next is disabled on the last page and Prev on the first; with 3 pages, index 2
			// disables Next.
			if(CurrentPage==PageCount-1) this.lbnNextPage.Enabled=false;
			if(CurrentPage==0) this.lbnPrevPage.Enabled=false;
			//设置首页页码为1
			lblCurrentPage.Text=(CurrentPage+1).ToString();			
			// Gives each row an id tr0, tr1, ... and wires its checkbox to call checkme on the
			// client with itself and the matching row element.
			for(int i=0;i<DataGrid1.Items.Count;i++)
			{
				CheckBox chk=(CheckBox)DataGrid1.Items[i].FindControl("Checkbox1");
				DataGrid1.Items[i].Attributes.Add("id","tr"+i.ToString());
				chk.Attributes.Add("onclick","checkme(this,tr"+i.ToString()+");");
			}

		}		
		private int AspNetPagerCount()//总记录
		{
			int recordcount=0;

			string sqlcount="select count(*) from sylatec_placard";
			recordcount=access.ExceExecuteScalar(sqlcount);
			return recordcount;
		}

		private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			switch (e.Item.ItemType)
			{

			case ListItemType.AlternatingItem:

			case ListItemType.Item:

				break;

			}
		
		}

		///////////////AspNetPager控件C#代码/////////////////
		public void Page_OnClick(object sender, CommandEventArgs e)
		{//检索点击的页号,然后更新并相应页面
			// The counts are reloaded from ViewState because the fields were reset for this
			// request; the casts rely on isFirstLoad having stored both keys.
			CurrentPage = (int) (this.ViewState["PageIndex"]);
			PageCount = (int) this.ViewState["PageCount"];
			String cmdName = e.CommandName;   
			// Next and prev stop at the ends instead of wrapping; an unknown command name leaves
			// the page unchanged but still rebinds.
			switch (cmdName)
			{
				case "next":

					if(CurrentPage<PageCount-1)
						CurrentPage++;
					break;
					
				case "prev":
					
					if(CurrentPage > 0)
						CurrentPage--;
					break;
					
				case "first":
					
					CurrentPage = 0;
					break;
					
				case "last":
					
					CurrentPage = PageCount-1;
					break;
			}
			
			this.ViewState["PageIndex"]=CurrentPage;
			BindDataList();
		
		}

		public void Page_SelectIndexChanged(object sender, EventArgs e)
		{//转到指定的页面
			// Selecting item "3" gives index 2, so rows 50 to 74 are shown.
			CurrentPage=DropDownList1.SelectedIndex; //设置当前页
			this.ViewState["PageIndex"]=CurrentPage;
			BindDataList();//重新绑定
		}
		private void isFirstLoad()//当检索到的记录大于0的时候运行
		{
            PageSize = 25;
            lblPageSize.Text = PageSize.ToString(); //页面显示行数
			BindDataList(); //绑定数据源
			CurrentPage=0; //设置当前页为0
			this.ViewState["PageIndex"]=0; //保存当前页
			RecordCount=AspNetPagerCount();  //页码
			lblRecordCount.Text=RecordCount.ToString();
			// Ceiling division: 51 records give 51 % 25 = 1, so 51 / 25 = 2 plus one makes 3
			// pages; 50 records give exactly 2.
			int pc = RecordCount % PageSize; //检索总页数
			
			if (pc==0) PageCount=RecordCount/PageSize;
			else
			{
				PageCount=RecordCount/PageSize;
				PageCount++;
			} 
			lblPageCount.Text=PageCount.ToString();
			this.ViewState["PageCount"]=PageCount;
		}

		public void ImgBtnEdit_Click(string pm_id)
		{
			Response.Redirect("Placard_update.aspx?pm_id="+Server.UrlEncode(pm_id));
		}

	
		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Only the "update" command is handled; its row key is the pm_id passed to the edit
			// page.
			if(e.CommandName=="update") ImgBtnEdit_Click(DataGrid1.DataKeys[e.Item.ItemIndex].ToString());
		}
		
		private void lBtnDel_Click(object sender, System.EventArgs e)
		{
			 try
			{
				CheckBox chk;
				// Each checked row is deleted by its pm_id in its own statement; unchecked rows
				// and rows without the checkbox are skipped.
				foreach(DataGridItem deleteitem in DataGrid1.Items)
				{
					chk=(CheckBox)deleteitem.FindControl("CheckBox1");
					if (chk!=null)
					{ 
						if(chk.Checked)
						{
							access.ExceExecuteNonQuery("delete * from sylatec_placard where pm_id="+
								Convert.ToInt32(DataGrid1.DataKeys[deleteitem.ItemIndex].ToString()),"sylatec_article");
						}
					}
				}
				// After deleting, the counts, the dropdown and the grid are rebuilt and the view
				// returns to page 0, since the old page may no longer exist.
				DropDownList1.Items.Clear();
				DropDownList1.SelectedIndex=0;
				isFirstLoad();
				//循环将页面赋值
				for(int x=0;x<PageCount;x++)
				{
					int a=1+x;
					DropDownList1.Items.Add(a.ToString());
				}

				BindDataList();
			}
			catch(Exception)
			{
				// Any failure during deletion or rebinding stores this message in application
				// state and redirects to /error.aspx.
				Application["error"]="系统未知错误，请和管理员联系";
				Response.Redirect("/error.aspx");
			}
		}

	

		private void Linkbutton4_Click(object sender, System.EventArgs e)
		{    
			lBtnDel_Click(this.Linkbutton4,new System.EventArgs());
        
		}
        protected HtmlForm Form1;
        protected System.Web.UI.WebControls.LinkButton lBtnDel;
		
	}
}
