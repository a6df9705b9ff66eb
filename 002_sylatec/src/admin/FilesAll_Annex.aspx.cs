/*
 * Admin page that lists uploaded non-photo files (rows of sylatec_upfile with Isphoto=2 and a
 * nonzero logid) as icon cards, twenty per page, and lets a logged-in administrator filter them by
 * extension or delete selected ones. Page_Load checks the login cookie first. On first load it
 * counts and binds the unfiltered list; on postback it branches on the posted actions field.
 * Counting (AspNetPagerCount) must run before isFirstLoad, which binds the list and derives the
 * page count from RecordCount. The active count and select queries live in ViewState, so paging
 * handlers and later postbacks reuse the current filter.
 */
namespace sylatec.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;
	public class FilesAll_Annex : System.Web.UI.Page

		{
		protected  System.Web.UI.WebControls.LinkButton lBtnAll;
		protected  System.Web.UI.WebControls.LinkButton Linkbutton1;
		protected  System.Web.UI.WebControls.LinkButton lBtnDel;
		protected  System.Web.UI.WebControls.Label lblRecordCount;
		protected  System.Web.UI.WebControls.LinkButton LinkFirst;
		protected  System.Web.UI.WebControls.LinkButton lbnPrevPage;
		protected  System.Web.UI.WebControls.LinkButton lbnNextPage;
		protected  System.Web.UI.WebControls.LinkButton Linklast;
		protected  System.Web.UI.WebControls.Label lblCurrentPage;
		protected  System.Web.UI.WebControls.Label lblPageCount;
		protected  System.Web.UI.WebControls.Label lblPageSize;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected  System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl types;
		DataBaseAccess.AccessDataBase accdb=new DataBaseAccess.AccessDataBase();
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;
		/// <summary>
		/// Plain fields start fresh on every request, so the page index and page count that must
		/// survive a postback are copied to ViewState["PageIndex"] and ViewState["PageCount"].
		/// </summary>
		int PageSize;
		int RecordCount;
		int PageCount;//总页数
		int CurrentPage;//当前页面
		/// <summary>
		/// Kept in ViewState so the filter chosen in the extension branch carries into paging
		/// clicks and the refresh after a delete; null until that branch has run, which
		/// AspNetPagerCount treats like an empty query.
		/// </summary>
		string sqlcount { get { return (string)ViewState["sqlcount"]; } set { ViewState["sqlcount"]=value; } }
		string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"]=value; } }
		/// <summary>
		/// Scratch values for the delete loop: the paths of the row being removed and the id of the
		/// last row found.
		/// </summary>
		string imagefileMax;
		string imagefileMin;
		int logid;
private void Page_Load(object sender, System.EventArgs e)
{
		if(Request.Cookies["login"]!=null)
		{
			HttpCookie cook=Request.Cookies["login"];
			// The cookie holds the admin id; a value that does not convert to an integer makes
			// Convert.ToInt32 throw rather than redirect.
			int count=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(cook.Value.ToString())));
			if(count>0)
			{
				PageSize = 20;
				if (!Page.IsPostBack) 
				{	//第一次加载
					// An empty query makes both AspNetPagerCount and BindDataList fall back to the
					// unfiltered list, and isFirstLoad stores this empty string in sqlSelect.
					string sql="";
					AspNetPagerCount(sql); 
					isFirstLoad(sql);
					// One dropdown entry per page, labelled from 1, so its zero-based
					// SelectedIndex equals the page index; e.g. 45 records give entries 1, 2, 3,
					// and zero records leave it empty.
					for(int i=0;i<this.PageCount;i++)
					{
						int j=1+i;
						this.DropDownList1.Items.Add(j.ToString());
					}
					lBtnDel.Attributes.Add("onclick","return confirm('你确定删除这条记录吗?');");
					isTypeBindData();//图片分类
					// These client handlers work on the checkbox_log inputs that BindDataList
					// writes into each file card.
					lBtnAll.Attributes.Add("onclick","return CheckAllLog(Form1.checkbox_log);");
					Linkbutton1.Attributes.Add("onclick","return ClearAllLog(Form1.checkbox_log);");
					lBtnDel.Attributes.Add("onclick","return DelLog(Form1.checkbox_log);");
				} 
				else
				{
					// Postbacks branch on the posted actions field; values other than "2" and "4"
					// do nothing further here.
					switch(Request.Form["actions"])
					{

						case "2":
							// selectid carries comma-separated file ids; entries that are not
							// integers are skipped.
							string[] everyone=Request.Form["selectid"].Split(new char[]{','});
							for(int i=0;i<everyone.Length;i++)
							{
								int fileid;
								if(!int.TryParse(everyone[i],out fileid))
									continue;
								DataSet ds=accdb.ExceExecuteNonQuery("select * from sylatec_upfile where fileid="+fileid.ToString(),"sylatec_upfile");
								if(ds.Tables[0].Rows.Count>0)
								{
									if(ds.Tables[0].Rows[0]["file_path"]==null)
									{
									}
									else
										imagefileMax=ds.Tables[0].Rows[0]["file_path"].ToString();
								
									if(ds.Tables[0].Rows[0]["preview"]==null)
									{
									}
									else
										imagefileMin=ds.Tables[0].Rows[0]["preview"].ToString();

									// logid ends up holding the id of the last row found, which
									// the check after the loop uses to decide whether to report
									// success.
									logid=Convert.ToInt32(ds.Tables[0].Rows[0]["fileid"].ToString());
									string delSql="delete * from sylatec_upfile where fileid="+fileid.ToString();
									accdb.ExceExecuteNonQuery(delSql);
									
									// Files on disk are removed after the row, using the paths
									// read from it.
									delete_imagefile(imagefileMax,imagefileMin);
								}
							}
							// If a row with the last id can still be read, no message is shown and
							// nothing is refreshed; otherwise the type links, count, list and
							// dropdown are rebuilt from the stored queries, back on the first
							// page.
							System.Data.OleDb.OleDbDataReader odr=accdb.DataReader("select * from sylatec_upfile where fileid="+logid.ToString());
							if(odr.Read())
							{
							}
							else
							{
								Page.RegisterStartupScript("Startup","<script>alert('删除文件成功!')</script>");
								isTypeBindData();
								AspNetPagerCount(sqlcount);
								isFirstLoad(sqlSelect);			  
								this.DropDownList1.Items.Clear();
								for(int i=0;i<this.PageCount;i++)
								{
									int j=1+i;
									this.DropDownList1.Items.Add(j.ToString());
								}
							}
							odr.Close();
							break;
							//按条件查询
						case "4":
							string strWhere="";
							// "All" and an empty value clear the filter; any other value becomes a
							// file_ext condition with single quotes doubled, e.g. O'x becomes
							// file_ext='O''x'.
							if (Request.Form["selectid"].ToString()=="All") 
								strWhere="";
							else if (Request.Form["selectid"].ToString()==""||Request.Form["selectid"].ToString()==string.Empty) 
								strWhere="";
							else
								strWhere=" and file_ext='"+Request.Form["selectid"].ToString().Replace("'","''")+"'";

							// Both queries are saved in ViewState for later paging and refreshes;
							// this list query has no ORDER BY, unlike the default one in
							// BindDataList.
							sqlcount="SELECT count(*) FROM sylatec_upfile where Isphoto=2 and logid<>0 "+strWhere+"";
							sqlSelect="select * from sylatec_upfile where Isphoto=2 and logid<>0 "+strWhere+"";			  
							AspNetPagerCount(sqlcount); 
							isFirstLoad(sqlSelect);
								// The dropdown is rebuilt because the filtered page count can
								// differ.
								this.DropDownList1.Items.Clear();
								for(int i=0;i<this.PageCount;i++)
								{
									int j=1+i;
									this.DropDownList1.Items.Add(j.ToString());
								}
							break;

					}//switch
				} //isPostBack 
			}//if(login)
			else
				Response.Redirect("admin_login.aspx");
		}
		else
			Response.Redirect("admin_login.aspx");			
}
		#region Web Form 设计器生成的代码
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		/// <summary>
		/// Deletes the full file and its preview, given as virtual paths, skipping empty ones. The
		/// result reflects only the last deletion attempted: true when it succeeded, false when it
		/// threw or when both paths are empty. A missing file counts as success, since File.Delete
		/// does not throw for a nonexistent file.
		/// </summary>
		private bool delete_imagefile(string Max,string Min)//删除图片
		{
			bool status=false;
			string mpath=Server.MapPath(Max);
			string mpath2=Server.MapPath(Min);
			if(Max==""||Max==string.Empty)
			{
			}
			else
			{
				try
				{
					File.Delete(mpath);
					status=true;

				}
				catch(Exception)
				{

					status=false;
				}				
			}

			if(Min==""||Min==string.Empty)
			{
			}
			else
			{
				try
				{
					File.Delete(mpath2);
					status=true;

				}
				catch(Exception)
				{

					status=false;
				}				
			}
			return status;

		}
		/// <summary>
		/// Writes the extension filter bar into the types element: an All link followed by one link
		/// per distinct file_ext among listed files, each calling the client btnAup function with
		/// that value; the "All" literal matches the value the filter branch treats as no filter.
		/// Empty when no such files exist.
		/// </summary>
		private void isTypeBindData()//图片分类
		{
			string sql="select distinct file_ext from sylatec_upfile where Isphoto=2 and logid<>0 ";
			DataSet ds=accdb.ExceExecuteNonQuery(sql,"sylatec_upfile");
			this.types.InnerHtml="";
			if(ds.Tables["sylatec_upfile"].Rows.Count>0)
			{
				string filesType="";

				this.types.InnerHtml+="<table width='98%' border='0' cellpadding='0' cellspacing='1' bgcolor='#e6e6e6' class='content'>";
				this.types.InnerHtml+="<tr bgcolor='#f6f6f6' class='table_style_color1'>";
				this.types.InnerHtml+="<td height='20' class='table_font_left'>";
				this.types.InnerHtml+="<a href='#' class='color' onclick=\"btnAup('All')\" runat='server'>All</a> ";
				for(int i=0;i<ds.Tables["sylatec_upfile"].Rows.Count;i++)
				{ 
					filesType=ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString();
					// The extension is JavaScript-encoded for the string literal and then
					// HTML-encoded because it sits inside the onclick attribute; the link text is
					// only HTML-encoded.
					this.types.InnerHtml+="| <a href='#' class='color' onclick=\"btnAup('"+Server.HtmlEncode(HttpUtility.JavaScriptStringEncode(filesType))+"')\" runat='server'>"+Server.HtmlEncode(filesType)+"</a> ";
					
				}
				this.types.InnerHtml+="</td>";
				this.types.InnerHtml+="</tr>";
				this.types.InnerHtml+="</table>";
			}
			else
				this.types.InnerHtml="";
						    
	
		}

		///
		/// 分页数据
		/// 
		///总数据条数
		private void AspNetPagerCount(string sql)
		{
			// Sets RecordCount from sql, which must be a count query; null or empty counts all
			// listed files. PageCount is left to isFirstLoad.
			int count=0;
			if(sql=="" || sql==null)
			{
				string strSql="select Count(*) from sylatec_upfile where Isphoto=2 and logid<>0 ";
				count=accdb.ExceExecuteScalar(strSql);
			}
			else
			{
				
				DataSet ds=accdb.ExceExecuteNonQuery(sql,"sylatec_upfile");
				count =accdb.ExceExecuteScalar(sql);
			}

			RecordCount =count;
		}
		///
		/// 列表第一次加载
		/// 
		private void isFirstLoad(string sql)
		{
			// Binds the list with this request's CurrentPage, then resets the page index to 0 and
			// computes the page count from RecordCount, so AspNetPagerCount must have run first.
			PageSize=20;
			sqlSelect=sql;
			BindDataList(sql);
			CurrentPage =0;
			ViewState["PageIndex"]=0;
			lblRecordCount.Text=RecordCount.ToString();//总数据条数
			// Ceiling division: 45 records give 45/20=2 with remainder 5, so 3 pages; 40 records
			// give exactly 2; 0 records give 0.
			int modPage=RecordCount%PageSize;//求数据总条数除每页显示的数据条数的余数
			if(modPage==0)//余数等于0 
				PageCount=RecordCount/PageSize;//总页数 等于 总数据条数 除以 每页显示的数据条数
			else
			{
				PageCount=RecordCount/PageSize;
				PageCount ++;
			}
			lblPageCount.Text=PageCount.ToString();//输出到Label上
			this.ViewState["PageCount"]=PageCount;
		}

		///
		/// 返回图片格式
		/// 
		/// 扩展名
		/// HTML字符
		private string getimages(string ext)
		{
			// Returns an icon tag for the extension, compared after ToLower so .JPG matches .jpg;
			// archive formats share rar.gif, media formats share avi.gif, and anything unlisted
			// gets qt.gif.
			string str_path="";
			string m_ext=ext.ToLower();
			switch(m_ext)
			{
				case ".jpg":
					str_path="<IMG height=60 src='images/filestype/jpg.gif' width=80 border=0 alt='JPG文件'>";
					break;
				case ".gif":

					str_path="<IMG height=60 src='images/filestype/gif.gif' width=80 border=0 alt='GIF文件'>";
					break;
				case ".bmp":

					str_path="<IMG height=60 src='images/filestype/bmp.gif' width=80 border=0 alt='BMP文件'>";
					break;
				case ".png":

					str_path="<IMG height=60 src='images/filestype/png.gif' width=80 border=0 alt='PNG文件'>";
					break;
				case ".psd":

					str_path="<IMG height=60 src='images/filestype/psd.gif' width=80 border=0 alt='PSD文件'>";
					break;
				case ".rar":

					str_path="<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
					break;	
				case ".zip":

					str_path="<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
					break;	
				case ".arj":

					str_path="<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
					break;	
				case ".sit":

					str_path="<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
					break;	
				case ".xsl":

					str_path="<IMG height=60 src='images/filestype/xsl.gif' width=80 border=0 alt='XSL文件'>";
					break;	
				case ".doc":

					str_path="<IMG height=60 src='images/filestype/doc.gif' width=80 border=0 alt='DOC文件'>";
					break;	
				case ".mp3":

					str_path="<IMG height=60 src='images/filestype/mp3.gif' width=80 border=0 alt='MP3文件'>";
					break;	
				case ".rm":

					str_path="<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
					break;
				case ".ram":

					str_path="<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
					break;	
				case ".wmv":
				case ".avi":
				case ".media":
				case ".mpg":
				case ".wma":
					str_path="<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
					break;

				case ".swf":

					str_path="<IMG height=60 src='images/filestype/swf.gif' width=80 border=0 alt='FLASH文件'>";
					break;	
				default :

					str_path="<IMG height=60 src='images/filestype/qt.gif' width=80 border=0 alt='其他文件'>";
					break;	
			}
			return str_path;
		}

		///
		/// 绑定数据
		/// 
		/// SQL语句
		private void BindDataList(string sql)
		{
			// Renders one page of rows into contents as a card per file; CurrentPage and PageCount
			// must already hold this request's values, since they drive the offset and the
			// navigation buttons.
			lblPageSize.Text=PageSize.ToString();
			// Row offset of the page: page index 2 with 20 per page starts at row 40.
			int cpage=CurrentPage*PageSize;
			DataSet ds;
			// An empty query selects all listed files, newest first.
			if(sql=="")
			{
				string strSql="select * from sylatec_upfile  where Isphoto=2 and logid<>0  order by addtime desc";
				ds=accdb.ExceExecuteNonQuery(strSql,cpage,PageSize,"sylatec_upfile");
			}
			else
			{
				ds=accdb.ExceExecuteNonQuery(sql,cpage,PageSize,"sylatec_upfile");
			}

			if(ds.Tables["sylatec_upfile"].Rows.Count>0)
			{
				this.contents.InnerHtml="";
				this.ViewState["contents"]=ds.Tables["sylatec_upfile"].Rows.Count;
				string imgmodel="";
				for(int i=0;i<ds.Tables["sylatec_upfile"].Rows.Count;i++)
				{
					imgmodel=getimages(ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString());//文件类型图标
					string fileid=ds.Tables["sylatec_upfile"].Rows[i]["fileid"].ToString();


					this.contents.InnerHtml+="<DIV class='filepic'>";
					this.contents.InnerHtml+="<TABLE cellSpacing='1' cellPadding='0' width='90px' bgColor='#e6e6e6' border='0'>";
					this.contents.InnerHtml+="<TR>";
					this.contents.InnerHtml+="<TD class='font11_black' align='center' bgColor='#ffffff' colSpan='"+2+"' height='70px'>";
					this.contents.InnerHtml+="<DIV class='fileimg'>";
					// Title and path come from the row and are HTML-encoded; the icon links to the
					// stored file_path in a new window.
					this.contents.InnerHtml+="<A title='"+Server.HtmlEncode(ds.Tables["sylatec_upfile"].Rows[i]["file_title"].ToString())+"' href='"+Server.HtmlEncode(ds.Tables["sylatec_upfile"].Rows[i]["File_path"].ToString())+"' target=_blank>";
					this.contents.InnerHtml+=imgmodel;
					this.contents.InnerHtml+="</A>";
					this.contents.InnerHtml+="</DIV>";
					this.contents.InnerHtml+="</TD>";
					this.contents.InnerHtml+="</TR>";
					this.contents.InnerHtml+="<TR>";
					this.contents.InnerHtml+="<TD class='font11_black' align='center' bgColor='#f6f6f6' colSpan='"+2+"' height='18px'>";
					string ymdtime=ds.Tables["sylatec_upfile"].Rows[i]["addtime"].ToString();
					this.contents.InnerHtml+=Convert.ToDateTime(ymdtime).ToString("yyyy-MM-dd");
					this.contents.InnerHtml+="</TD>";
					this.contents.InnerHtml+="</TR>";				
					this.contents.InnerHtml+="<TR>";
					this.contents.InnerHtml+="<TD class='font11_black' align='center' bgColor='#f6f6f6' colSpan='"+2+"' height='18px'>";

					// A size stored as 0 is shown as 1K; other values are shown as stored,
					// followed by K.
					if(ds.Tables["sylatec_upfile"].Rows[i]["file_size"].ToString()=="0")
					{

						this.contents.InnerHtml+="size: &nbsp;&nbsp;1K";
					}
					else
						this.contents.InnerHtml+="size: &nbsp;&nbsp;"+ds.Tables["sylatec_upfile"].Rows[i]["file_size"].ToString()+"K";
					this.contents.InnerHtml+="</TD>";
					this.contents.InnerHtml+="</TR>";
					this.contents.InnerHtml+="<TR>";
					this.contents.InnerHtml+="<TD align='center' class='font11_black' bgColor='#f6f6f6' height='20px'>";
					// The checkbox value is the row's fileid, and its name is the one the client
					// scripts set up in Page_Load look for.
					this.contents.InnerHtml+="<input type='checkbox' name='checkbox_log' value='"+fileid+"'>";
					this.contents.InnerHtml+="复选按钮";
					this.contents.InnerHtml+="</TD>";				
					this.contents.InnerHtml+="</TR>";
					this.contents.InnerHtml+="</TABLE></DIV>";


				}

			}
			else
				this.contents.InnerHtml="";

			// Both buttons are re-enabled, then Next is disabled on the last page index and
			// Previous on index 0; the label shows the page 1-based.
			lbnNextPage.Enabled=true;
			lbnPrevPage.Enabled=true;
			if(CurrentPage==PageCount-1)
				lbnNextPage.Enabled=false;
			if(CurrentPage==0)
				lbnPrevPage.Enabled=false;
			lblCurrentPage.Text=(CurrentPage+1).ToString();

		}
	

		/// <summary>
		/// Handles the paging commands next, prev, first and last. The page index and count are
		/// read back from ViewState because fields start fresh on each postback; next and prev stop
		/// at the ends, and unknown commands keep the index. The list is rebound with the stored
		/// query so an extension filter stays applied.
		/// </summary>
		public void Page_OnClick(object sender,CommandEventArgs e)
		{
			CurrentPage=(int)ViewState["PageIndex"];
			PageCount=(int)ViewState["PageCount"];
			switch(e.CommandName)
			{
				case "next":
					if(CurrentPage<PageCount-1)
						CurrentPage++;
					break;
				case "prev":
					if(CurrentPage>0)
						CurrentPage--;
					break;
				case "first":
					CurrentPage=0;
					break;
				case "last":
					CurrentPage=PageCount-1;
					break;

			}
			ViewState["PageIndex"]= CurrentPage;
			BindDataList(sqlSelect);
		}

		public void Page_SelectIndexChanged(object sender,EventArgs e)
		{
			// Works because dropdown item i is page i+1.
			CurrentPage=this.DropDownList1.SelectedIndex;
			ViewState["PageIndex"]= CurrentPage;
			BindDataList(sqlSelect);
		}
	}
}
