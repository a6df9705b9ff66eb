/*
 * Shows an admin a paged grid of uploaded files: the sylatec_upfile rows with Isphoto=3 and
 * logid<>0. It also deletes the selected records along with their files on disk. Page_Load first
 * checks that the login cookie matches a row in sylatec_admin_login. On the first request it binds
 * page one and fills the page dropdown. On a postback it acts on the posted actions field: "2"
 * deletes the checked ids and "4" filters by file extension. The count and select SQL are kept in
 * ViewState so the paging handlers reuse the current filter, while the page index and page count
 * are restored from ViewState on each postback.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Mail;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;
using System.IO;
namespace sylatec.admin
{
	public class shopping_Annex : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.LinkButton lBtnAll;
		protected System.Web.UI.WebControls.LinkButton Linkbutton1;
		protected System.Web.UI.WebControls.LinkButton lBtnDel;
		protected System.Web.UI.WebControls.Label lblRecordCount;
		protected System.Web.UI.WebControls.LinkButton LinkFirst;
		protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected System.Web.UI.WebControls.LinkButton Linklast;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.Label lblPageCount;
		protected System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;

		/// <summary>
		/// One data-access object is used by every query on the page during the request.
		/// </summary>
		private DataBaseAccess.AccessDataBase accdb = new AccessDataBase();
	
		#region 事件函数
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (Request.Cookies["login"]!=null)
			{				
				HttpCookie ck=Request.Cookies["login"];
				// The cookie value is HTML-decoded and converted to an int before being
				// concatenated into the query, so a non-numeric cookie makes Convert.ToInt32 throw
				// instead of redirecting.
				int count=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(ck.Value.ToString())));
				if (count>0)
				{
					// PageSize is a plain field, so it has to be set again on every request,
					// postbacks included.
					PageSize=20;
					if (!Page.IsPostBack) 
					{
						
						// The empty string makes AspNetPagerCount fall back to its default count
						// query and makes BindDataList use its default ordered select; isFirstLoad
						// also stores it as sqlSelect.
						string s="";
						AspNetPagerCount(s); 
						isFirstLoad(s);
						// The dropdown gets one item per page, labelled "1" through PageCount, so
						// an item's index equals the zero-based page index used by
						// Page_SelectIndexChanged.
						for(int i=0;i<PageCount;i++)
						{
							int l=1+i;
							DropDownList1.Items.Add(l.ToString());  
						}
						lBtnDel.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?');");
						lBtnAll.Attributes.Add("onclick","return CheckAllLog(Form1.checkbox_log);");
						Linkbutton1.Attributes.Add("onclick","return ClearAllLog(Form1.checkbox_log);");
						lBtnDel.Attributes.Add("onclick","return DelLog(Form1.checkbox_log);");
					}
					else
					{
						// actions and selectid are plain posted form fields rather than server
						// controls, so they must be set on the client before submit.
						switch(Request.Form["actions"])
						{
							
							case "2"://删除附件				
								// selectid holds comma-separated file ids; entries that don't
								// parse as int are skipped by the TryParse below.
								string[] idarray=Request.Form["selectid"].Split(',');
								for (int i=0;i<idarray.Length;i++)
								{
									int fileid;
									if (!int.TryParse(idarray[i], out fileid)) continue;
									DataSet dset=accdb.ExceExecuteNonQuery("select * from sylatec_upfile where fileid="+fileid.ToString(),"sylatec_upfile");
									if (dset.Tables[0].Rows.Count>0)
									{
										// A database NULL comes back as DBNull.Value rather than
										// null, and its ToString is empty, so delete_imagefile
										// then skips that path.
										if (dset.Tables[0].Rows[0]["file_path"]==null){}else 	imagefileMax=dset.Tables[0].Rows[0]["file_path"].ToString();
										if (dset.Tables[0].Rows[0]["preview"]==null){}else		imagefileMin=dset.Tables[0].Rows[0]["preview"].ToString();
										// logid ends up holding the id of the last record deleted
										// in the loop; the check below uses it.
										logid=Convert.ToInt32(dset.Tables[0].Rows[0]["fileid"].ToString());
										string sRetrStr="delete * from sylatec_upfile where fileid="+fileid.ToString();
										accdb.ExceExecuteNonQuery(sRetrStr);
										// The files are removed only after the row delete has run,
										// and the path values are the ones read just before it.
										delete_imagefile(imagefileMax,imagefileMin);
									}
								}  
								// The page only shows the success alert and rebinds when the last
								// deleted id no longer reads back.
								System.Data.OleDb.OleDbDataReader dr=accdb.DataReader("select * from sylatec_upfile where fileid="+logid.ToString());
								if(dr.Read())   {}
								else 
								{
									Page.RegisterStartupScript("Startup","<script>alert('删除文件成功!')</script>");
									// sqlcount is still null unless a filter query ran earlier,
									// and AspNetPagerCount then uses its default count. Either way
									// the current filter is kept and the view returns to page one.
									AspNetPagerCount(sqlcount); isFirstLoad(sqlSelect);
									#region 同下
									// The dropdown must be rebuilt because the page count can
									// shrink after deleting.
									DropDownList1.Items.Clear();//下拉框
									for(int i=0;i<PageCount;i++)
									{
										int l=1+i;
										DropDownList1.Items.Add(l.ToString());  
										
									}
									#endregion
								}
								dr.Close();
								
								break;
							case "4"://查询
								string addsql="";
					
								// Both "All" and an empty value leave addsql empty, so there is no
								// extension filter. Any other value is matched exactly, with
								// single quotes doubled so they stay inside the SQL literal.
								if (Request.Form["selectid"].ToString()=="All"){addsql="";}
									else if (Request.Form["selectid"].ToString()=="" || Request.Form["selectid"].ToString()==string.Empty){}
									else	 addsql=" and file_ext='"+ Request.Form["selectid"].ToString().Replace("'","''") +"'";
								
								// The count and select strings are saved through ViewState-backed
								// properties so later paging and deletes keep this filter.
								sqlcount="SELECT count(*) FROM sylatec_upfile where Isphoto=3 and logid<>0 " +addsql +"";
						
								sqlSelect= "select * from sylatec_upfile where Isphoto=3 and logid<>0 "+addsql +"";
								AspNetPagerCount(sqlcount);isFirstLoad(sqlSelect); 
								#region 同上
								DropDownList1.Items.Clear();//下拉框
								for(int i=0;i<PageCount;i++)
								{
									int l=1+i;
									DropDownList1.Items.Add(l.ToString());  
									
								}
								#endregion
								break;
						}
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
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.DropDownList1.SelectedIndexChanged += new System.EventHandler(this.Page_SelectIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Maps both relative paths to disk and deletes each one that is not empty. The return
		/// value reflects only the last attempted delete: if the first delete fails and the second
		/// succeeds, it returns true, and it returns false when both paths are empty.
		/// </summary>
		private bool delete_imagefile(string Max,string Min)
		{
			bool returnvalue=false;     
			string oldMax=Server.MapPath(Max);
			string oldMin=Server.MapPath(Min);
			if (Max=="" || Max==string.Empty){}
			else
			{
				try
				{
					System.IO.File.Delete(oldMax);
					returnvalue = true;
				}
				catch (Exception)
				{
					returnvalue = false;
				}
			}
			if (Min=="" || Min==string.Empty){}
			else
			{
				try
				{
					System.IO.File.Delete(oldMin);
					returnvalue = true;
				}
				catch (Exception)
				{
					returnvalue = false;
				}
			}
			
			return returnvalue;
		}

		#region 分页程序/Page_OnClick
		/// <summary>
		/// Expects a count query. When sql is null or empty it counts all listed files; otherwise
		/// the given query is run through ExceExecuteScalar. The result becomes RecordCount, which
		/// isFirstLoad uses next.
		/// </summary>
		private void AspNetPagerCount(string sql)
		{
			//获取页数
			int rowscount=0;
			if (sql=="" || sql==null)
			{
				string countsql="select Count(*) from sylatec_upfile where Isphoto=3 and logid<>0 ";
				rowscount=accdb.ExceExecuteScalar(countsql);
			}
			else
			{
				
				DataSet ds=accdb.ExceExecuteNonQuery(sql,"sylatec_upfile");
				rowscount=accdb.ExceExecuteScalar(sql);
			}
			RecordCount =rowscount;		
		}

		/// <summary>
		/// Resets to the first page, stores sql as sqlSelect, binds that page, and then derives the
		/// page count from RecordCount.
		/// </summary>
		private void isFirstLoad(string sql)
		{
				PageSize = 20;
				sqlSelect=sql;
				BindDataList(sql);
				CurrentPage = 0;
				this.ViewState["PageIndex"] = 0;
				lblRecordCount.Text = this.RecordCount.ToString();
				// The page count is a rounded-up division. With 45 records: 45 % 20 = 5, 45 / 20 =
				// 2, then +1 gives 3 pages. With 40 records it is exactly 2, and with 0 records it
				// is 0, which leaves the dropdown empty.
				int r = this.RecordCount % PageSize;
				if (r == 0)
				{
					PageCount = this.RecordCount / PageSize;
				}
				else
				{
					PageCount = this.RecordCount / PageSize;
					PageCount++;
				}
				lblPageCount.Text = PageCount.ToString();
				// The page count is saved because PageCount is a field that starts at zero on each
				// postback.
				this.ViewState["PageCount"] = PageCount;
		}
		#endregion

		#region 检测文件类型
		/// <summary>
		/// Returns an icon IMG tag chosen by file extension. The match is exact and case-sensitive,
		/// so ".JPG" gets the default icon.
		/// </summary>
		private string getimages(string ext)
		{
			string str="";
			switch(ext)
			{
				case ".jpg":
					str ="<IMG height=60 src='images/filestype/jpg.gif' width=80 border=0 alt='JPG文件'>";
					break;
				case ".gif":
					str ="<IMG height=60 src='images/filestype/jpg.gif' width=80 border=0 alt='GIF文件'>";
					break;
				case ".bmp":
					str ="<IMG height=60 src='images/filestype/jpg.gif' width=80 border=0 alt='BMP文件'>";
					break;
				case ".png":
					str ="<IMG height=60 src='images/filestype/jpg.gif' width=80 border=0 alt='PNG文件'>";
					break;
				case ".psd":
					str ="<IMG height=60 src='images/filestype/jpg.gif' width=80 border=0 alt='PSD文件'>";
					break;
				case ".rar":
					str ="<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
					break;
				case ".zip":
					str ="<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
					break;
				case ".arj":
					str ="<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
					break;
				case ".sit":
					str ="<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
					break;
				case ".xsl":
					str ="<IMG height=60 src='images/filestype/doc.gif' width=80 border=0 alt='XSL文件'>";
					break;
				case ".doc":
					str ="<IMG height=60 src='images/filestype/doc.gif' width=80 border=0 alt='DOC文件'>";
					break;
				case ".mp3":
					str ="<IMG height=60 src='images/filestype/mp3.gif' width=80 border=0 alt='MP3文件'>";
					break;
				case ".rm":
					str ="<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='Real文件'>";
					break;
				case ".ram":
					str ="<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='Real文件'>";
					break;
				case ".wmv":
				case ".avi":
				case ".media":
				case ".mpg":
				case ".wma":
					str ="<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
					break;
				default:
					str="<IMG height=60 src='images/filestype/bmp.gif' width=80 border=0 alt='其他文件'>";
					break;
			}
			return str;
		}
		#region datalist布局
		/// <summary>
		/// Fetches only the current page's rows by passing the offset and PageSize to the
		/// data-access overload, then writes them into the contents element as raw HTML.
		/// </summary>
		private void BindDataList(string sql)
		{
			//datalist列出当前页面
			lblPageSize.Text = PageSize.ToString();
			int currentRecord;//当前的记录条数
			// The offset is zero-based. For example, page index 2 with PageSize 20 starts at
			// record 40.
			currentRecord = CurrentPage * PageSize;
			DataSet ds;
			if (sql==""){
				string selectsql="select * from sylatec_upfile  where Isphoto=3 and logid<>0 order by addtime desc";
				ds=accdb.ExceExecuteNonQuery(selectsql,currentRecord,PageSize,"sylatec_upfile");
			}
			else
			{	
				ds=accdb.ExceExecuteNonQuery(sql,currentRecord,PageSize,"sylatec_upfile");
			}
			if (ds.Tables["sylatec_upfile"].Rows.Count>0)
			{
				contents.InnerHtml="";
				
				this.ViewState["contents"]=ds.Tables["sylatec_upfile"].Rows.Count;
				for(int i=0; i<ds.Tables["sylatec_upfile"].Rows.Count;i++)
				{
					string  fileids=ds.Tables["sylatec_upfile"].Rows[i]["fileid"].ToString();
					contents.InnerHtml+="<DIV class='filepic'>";
					contents.InnerHtml+="<TABLE cellSpacing='1' cellPadding='0' width='90px' bgColor='#e6e6e6' border='0'>";
					contents.InnerHtml+="<TR>";
					contents.InnerHtml+="<TD class='font11_black' align='center' bgColor='#ffffff' colSpan='2' height='70px'>";
					contents.InnerHtml+="<DIV class='fileimg'>";
					// Column values are written into the markup as they come from the table, so
					// the link opens File_path and the thumbnail shows preview.
					contents.InnerHtml+="<A title='"+ds.Tables["sylatec_upfile"].Rows[i]["file_title"].ToString()+"' href='"+ds.Tables["sylatec_upfile"].Rows[i]["File_path"].ToString()+"' target=_blank>";
					contents.InnerHtml+="<IMG src='"+ds.Tables["sylatec_upfile"].Rows[i]["preview"].ToString()+"' border=0>";
					contents.InnerHtml+="</A>";
					contents.InnerHtml+="</DIV>";
					contents.InnerHtml+="</TD>";
					contents.InnerHtml+="</TR>";
					contents.InnerHtml+="<TR>";
					contents.InnerHtml+="<TD class='font11_black' align='center' bgColor='#f6f6f6' colSpan='2' height='18px'>";
              		string dates=ds.Tables["sylatec_upfile"].Rows[i]["addtime"].ToString();
					contents.InnerHtml+=Convert.ToDateTime(dates).ToString("yyyy-MM-dd");
					contents.InnerHtml+="</TD>";
					contents.InnerHtml+="</TR>";
					contents.InnerHtml+="<TR>";
					contents.InnerHtml+="<TD class='font11_black' align='center' bgColor='#f6f6f6' colSpan='2' height='18px'>";
					// A stored size of "0" is displayed as 1K.
					if (ds.Tables["sylatec_upfile"].Rows[i]["file_size"].ToString()=="0")
					{
						contents.InnerHtml+="size: &nbsp;&nbsp;1K";
					}
					else
					{
						contents.InnerHtml+="size: &nbsp;&nbsp;"+ds.Tables["sylatec_upfile"].Rows[i]["file_size"].ToString()+"K";
					}
					contents.InnerHtml+="</TD>";
					contents.InnerHtml+="</TR>";
					contents.InnerHtml+="<TR>";
					contents.InnerHtml+="<TD align='center' class='font11_black' bgColor='#f6f6f6' height='20px'>";
					// Each checkbox carries its fileid and is named checkbox_log, which is the
					// name the client-side check, clear and delete scripts are given.
					contents.InnerHtml+="<input type='checkbox' name='checkbox_log' value='"+fileids+"'>";				
					contents.InnerHtml+="复选按钮";                
					contents.InnerHtml+="</TD>";
					contents.InnerHtml+="</TR>";
					contents.InnerHtml+="</TABLE></DIV>";
                       
				}	
			}
			else
			{
				contents.InnerHtml="";
			}
		
			lbnNextPage.Enabled=true;
			lbnPrevPage.Enabled=true;
			// Next is disabled on the last page and Prev on the first; the label shows a one-based
			// page number.
			if(CurrentPage==PageCount-1)	lbnNextPage.Enabled=false;	
			if(CurrentPage==0)			lbnPrevPage.Enabled=false;	
			lblCurrentPage.Text = (CurrentPage+1).ToString();
		
		}
		#endregion
		#region 翻页
		/// <summary>
		/// Handles first/prev/next/last commands. It restores the index and count from ViewState
		/// because the fields start at zero on every request.
		/// </summary>
		public void Page_OnClick(object sender, CommandEventArgs e)//前后翻页
		{
			CurrentPage = (int)this.ViewState["PageIndex"];// 位次获取
			PageCount =(int)this.ViewState["PageCount"];
			string cmdName = e.CommandName;
			switch(cmdName)
			{
				case "next":
					// Next and Prev are clamped to the range 0 to PageCount-1, while "last" jumps
					// straight to PageCount-1.
					if(CurrentPage < (PageCount-1))
						CurrentPage ++;
					break;
				case "prev":
					if(CurrentPage > 0)
						CurrentPage --;
					break;
				
				case "first":
					CurrentPage = 0;
					break;
				case "last":
					CurrentPage = PageCount-1;
					break;
			}
			// Save current page index
			
			this.ViewState["PageIndex"] = CurrentPage;
			// Rebinding with the stored sqlSelect keeps the active extension filter while paging.
			BindDataList( sqlSelect);
		}
		#endregion

		#region 直接跳转到页
		public void Page_SelectIndexChanged(Object sender, EventArgs e)//指定页翻页
		{
			
			// The selected index is used directly as the zero-based page index, which works
			// because the items were added in page order.
			CurrentPage = DropDownList1.SelectedIndex;
			PageCount =(int)this.ViewState["PageCount"];
			this.ViewState["PageIndex"] = CurrentPage;
			BindDataList(sqlSelect);
		}
		#endregion
		#endregion		

		#region 公共变量/增删改查
		/// <summary>
		/// These are per-request fields. Only values written to ViewState survive between
		/// postbacks.
		/// </summary>
		int PageSize;
		int RecordCount,PageCount ,CurrentPage;
		/// <summary>
		/// Stored in ViewState so a filter chosen in one postback still applies to later paging and
		/// deletes. sqlcount stays null until a "4" query sets it.
		/// </summary>
		private string sqlcount { get { return (string)ViewState["sqlcount"]; } set { ViewState["sqlcount"]=value; } }
		private string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"]=value; } }
		
		private string imagefileMax;//大图
		private string imagefileMin;//小图

		/// <summary>
		/// Starts at 0 on each request, so the read-back check queries fileid 0 when no row was
		/// deleted.
		/// </summary>
		private int logid;//id是否删除成功
		protected System.Web.UI.HtmlControls.HtmlGenericControl types;
		#endregion
	}
}
