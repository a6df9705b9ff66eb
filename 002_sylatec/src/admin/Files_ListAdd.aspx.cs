/*
 * Shows administrators a paged grid of upload records in sylatec_upfile whose logid is 0, and lets
 * them delete selected records along with their files on disk, or filter the grid by extension.
 * Page_Load first checks that the "login" cookie holds a number matching an admin_id row, and
 * redirects to admin_login.aspx otherwise. A first request counts the records, renders page 0 and
 * fills the page dropdown. Later postbacks are driven by the posted "actions" and "selectid"
 * fields. Page_OnClick and Page_SelectIndexChanged re-render using the SQL and page state kept in
 * ViewState.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace sylatec.admin
{
	public class Files_ListAdd : System.Web.UI.Page
	{
		/// <summary>
		/// Database helper used by every query on the page, through ExceExecuteScalar,
		/// ExceExecuteNonQuery and DataReader.
		/// </summary>
		DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();

		#region 页首变量一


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
		protected System.Web.UI.HtmlControls.HtmlGenericControl types;
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;

		#endregion



		#region 调用变量


		/// <summary>
		/// These four are plain fields that start from zero on each request. CurrentPage and
		/// PageCount are restored from ViewState only in Page_OnClick. RecordCount is set only by
		/// AspNetPagerCount, so isFirstLoad must run after it.
		/// </summary>
		private int PageSize; //designate how many records be dsplayed every page 
		private int RecordCount; //how meny records in database 
		private int PageCount; // how meny pages 
		private int CurrentPage; //current page  


		/// <summary>
		/// The count and select SQL live in ViewState so an extension filter set by action "4"
		/// still applies when later postbacks page through the results. Both are null until
		/// assigned.
		/// </summary>
		private string sqlcount { get { return (string)ViewState["sqlcount"]; } set { ViewState["sqlcount"] = value; } } //count sql
		private string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"] = value; } } //select sql
		/// <summary>
		/// File paths taken from the row being deleted, handed to delete_imagefile right after.
		/// </summary>
		private string imagefileMax;
		private string imagefileMin;


		/// <summary>
		/// fileid of the last row deleted in the current request. It stays 0 if no id in selectid
		/// parses.
		/// </summary>
		private int logid;

		#endregion




		#region 页首加载



		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

			#region  判断登录
			if (Request.Cookies["login"] != null)
			{
				HttpCookie myCookie = Request.Cookies["login"];
				int j;

				// The cookie value is HTML-decoded and then converted with Convert.ToInt32, which
				// throws on a non-numeric value. Any count above zero counts as logged in.
				j = accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(myCookie.Value.ToString())) + "");
				if (j > 0)
				{



					#endregion
					// Set on every request before the event handlers run, because BindDataList
					// reads PageSize when paging postbacks call it after Page_Load.
					PageSize = 20;

					#region 页首加载
					if (!Page.IsPostBack)
					{
						string sql = "";

						// An empty sql makes AspNetPagerCount count every logid=0 row and makes
						// BindDataList fall back to its default query. The order matters:
						// RecordCount must be set before isFirstLoad derives PageCount from it,
						// and the dropdown loop below needs PageCount.
						AspNetPagerCount(sql);
						isFirstLoad(sql);

						// Adds one 1-based item per page, so SelectedIndex equals the zero-based
						// page index. For example, 45 records give PageCount 3 and the items "1",
						// "2", "3".
						for (int i = 0; i < PageCount; i++)
						{
							int j1 = 1 + i;

							DropDownList1.Items.Add(j1.ToString());
						}



						lBtnDel.Attributes.Add("onclick", "return confirm('你确定删除这条记录吗?');");	

						isTypeBindData();

						// CheckAllLog, ClearAllLog and DelLog receive the checkbox_log group that
						// BindDataList writes, one checkbox per record.
						lBtnAll.Attributes.Add("onclick", "return CheckAllLog(Form1.checkbox_log);");
						Linkbutton1.Attributes.Add("onclick", "return ClearAllLog(Form1.checkbox_log);");
						lBtnDel.Attributes.Add("onclick", "return DelLog(Form1.checkbox_log);");
					}
					else
					{

						// A postback without an "actions" field, such as a paging click, does
						// nothing here and leaves rendering to the event handlers.
						if (Request.Form["actions"] != null)
						{
							switch (Request.Form["actions"])
							{

								case "2": //删除

									// selectid is a comma-separated id list. Parts that fail
									// TryParse are skipped, so "12,abc,15" deletes records 12 and
									// 15.
									string[] strfileid = Request.Form["selectid"].Split(',');
									for (int i = 0; i < strfileid.Length; i++)
									{
										int fileId;
										if (!int.TryParse(strfileid[i], out fileId))
										{
											continue;
										}
										// The row is read before it is deleted so that its
										// file_path and preview are still available for removing
										// the files from disk.
										DataSet dspicDel = accdb.ExceExecuteNonQuery("select * from sylatec_upfile where fileid=" + fileId, "sylatec_upfile");
										if (dspicDel.Tables[0].Rows.Count > 0)
										{
											// A DBNull field passes this check and becomes an
											// empty string, which delete_imagefile skips.
											if (dspicDel.Tables[0].Rows[0]["file_path"] != null)
											{
												imagefileMax = dspicDel.Tables[0].Rows[0]["file_path"].ToString();
											}
											if (dspicDel.Tables[0].Rows[0]["preview"] != null)
											{
												imagefileMin = dspicDel.Tables[0].Rows[0]["preview"].ToString();
											}


											logid = Convert.ToInt32(dspicDel.Tables[0].Rows[0]["fileid"].ToString());
											string logdel = "delete * from sylatec_upfile where fileid=" + fileId;
											accdb.ExceExecuteNonQuery(logdel);
											delete_imagefile(imagefileMax, imagefileMin);

										}

									}

									// Only the last deleted id is re-checked. If no id parsed,
									// logid is 0, the lookup finds no row, and the success path
									// still runs.
									OleDbDataReader odrgl = accdb.DataReader("select * from sylatec_upfile where fileid=" + logid);
									if (odrgl.Read())
									{

									}
									else
									{
										Page.RegisterStartupScript("Startup", "<script>alert('删除文件成功!')</script>");
										// Rebinding uses the ViewState SQL. When no filter has
										// been set, sqlcount is null and sqlSelect is "", so both
										// methods fall back to their default logid=0 queries.
										AspNetPagerCount(sqlcount);
										isFirstLoad(sqlSelect);
										// The dropdown is rebuilt because deletions can lower
										// PageCount.
										DropDownList1.Items.Clear();
										for (int i = 0; i < PageCount; i++)
										{
											int j1 = 1 + i;
											DropDownList1.Items.Add(j1.ToString());
										}

									}
									odrgl.Close();


									break;
								case "4": //查询

									string types = "";
									// "All" or an empty value clears the filter. Any other value
									// becomes an extension condition with single quotes doubled,
									// so ".jpg" gives " and file_ext='.jpg'".
									if (Request.Form["selectid"].ToString() == "All")
									{
										types = "";
									}
									else if ((Request.Form["selectid"].ToString() == "") || (Request.Form["selectid"].ToString() == string.Empty))
									{
										types = "";
									}
									else
									{
										types = " and file_ext='" + Request.Form["selectid"].ToString().Replace("'", "''") + "'";
									}
									// Saved in ViewState so paging keeps the filter. Unlike the
									// default query, this select has no order by.
									sqlcount = "SELECT count(*) FROM sylatec_upfile where logid=0" + types + "";
									sqlSelect = "select * from sylatec_upfile where logid=0" + types + "";
									AspNetPagerCount(sqlcount);
									isFirstLoad(sqlSelect);
									DropDownList1.Items.Clear();
									for (int i = 0; i < PageCount; i++)
									{
										int j1 = 1 + i;
										DropDownList1.Items.Add(j1.ToString());
									}
									break;

								default:
									break;
							}
						}


					}
					#endregion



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

		#region 日志子程序



		//删除图片
		private bool delete_imagefile(string Max, string Min)
		{

			// Both paths are mapped with Server.MapPath before the emptiness checks. Each
			// non-empty path is deleted in its own try.
			bool bresult = false;
			string MaxPath = Server.MapPath(Max);
			string MinPath = Server.MapPath(Min);

			if ((Max == "") || (Max == string.Empty))
			{

			}
			else
			{
				try
				{

					File.Delete(MaxPath);
					bresult = true;
				}
				catch (Exception ex)
				{

					bresult = false;
				}
			}





			if ((Min == "") || (Min == string.Empty))
			{

			}
			else
			{
				try
				{

					File.Delete(MinPath);
					bresult = true;
				}
				catch (Exception ex)
				{

					bresult = false;
				}
			}



			// The result reflects only the last attempted deletion: a failed Max followed by a
			// successful Min returns true, and two empty paths return false.
			return bresult;
		}




		#endregion


		#region 中间页数列表操作


		//类型绑定
		private void isTypeBindData()
		{
			// Appends a one-cell notice table to the types element. Page_Load calls this on the
			// first request only.
			types.InnerHtml = types.InnerHtml + "<table width='98%' border='0' cellpadding='0' cellspacing='1' bgcolor='#e6e6e6' class='content'>";
			types.InnerHtml = types.InnerHtml + "<tr bgcolor='#f6f6f6' class='table_style_color1'>";
			types.InnerHtml = types.InnerHtml + "<td height='20' class='table_font_left'>";
			types.InnerHtml = types.InnerHtml + "以下文件为系统无效链接附件,可以清空。";
			types.InnerHtml = types.InnerHtml + "</td>";
			types.InnerHtml = types.InnerHtml + "</tr>";
			types.InnerHtml = types.InnerHtml + "</table>";


		}


		//生成分页记录
		private void AspNetPagerCount(string sql)
		{
			// With an empty or null sql, every logid=0 row is counted. Otherwise the given SQL
			// goes through ExceExecuteScalar, so it must be a count query such as sqlcount.
			int count = 0;
			if ((sql == "") || (sql == null))
			{
				string typedata = "select Count(*) from sylatec_upfile where logid=0";

				count = accdb.ExceExecuteScalar(typedata);
			}
			else
			{
				DataSet dsl = accdb.ExceExecuteNonQuery(sql, "sylatec_upfile");
				count = accdb.ExceExecuteScalar(sql);
			}

			RecordCount = count;
		}  //分页记录 


		//第一次加载
		private void isFirstLoad(string sql)
		{
			// Remembers the select SQL for later paging and renders page 0. It then sets PageCount
			// to the ceiling of RecordCount / PageSize: 41 records give 2 + 1 = 3 pages, 40 give
			// 2, and 0 give 0. PageCount is also stored in ViewState for Page_OnClick.
			PageSize = 20;
			sqlSelect = sql;
			BindDataList(sql);
			CurrentPage = 0;

			this.ViewState["PageIndex"] = 0;

			lblRecordCount.Text = RecordCount.ToString();





			int mod = RecordCount % PageSize;

			if (mod == 0)
				PageCount = RecordCount / PageSize;
			else
			{
				PageCount = RecordCount / PageSize;
				PageCount = PageCount + 1;
			}
			lblPageCount.Text = PageCount.ToString();
			this.ViewState["PageCount"] = PageCount;

		}






		//图片路径
		private string getimages(string ext)
		{
			string strPath = "";
			// Matching is case-insensitive through ToLower, so ".JPG" gets the jpg icon. Any
			// extension not listed gets qt.gif.
			string ss = ext.ToLower();
			switch (ss)
			{
				case ".jpg":
					{
						strPath = "<IMG height=60 src='images/filestype/jpg.gif' width=80 border=0 alt='JPG文件'>";
						break;
					}
				case ".gif":
					{
						strPath = "<IMG height=60 src='images/filestype/gif.gif' width=80 border=0 alt='GIF文件'>";
						break;
					}
				case ".bmp":
					{
						strPath = "<IMG height=60 src='images/filestype/bmp.gif' width=80 border=0 alt='BMP文件'>";
						break;
					}
				case ".png":
					{
						strPath = "<IMG height=60 src='images/filestype/png.gif' width=80 border=0 alt='PNG文件'>";
						break;
					}
				case ".psd":
					{
						strPath = "<IMG height=60 src='images/filestype/psd.gif' width=80 border=0 alt='PSD文件'>";
						break;
					}
				case ".rar":
					{
						strPath = "<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
						break;
					}
				case ".zip":
					{
						strPath = "<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
						break;
					}
				case ".arj":
					{
						strPath = "<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
						break;
					}
				case ".sit":
					{
						strPath = "<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
						break;
					}
				case ".xsl":
					{
						strPath = "<IMG height=60 src='images/filestype/xsl.gif' width=80 border=0 alt='XSL文件'>";
						break;
					}
				case ".doc":
					{
						strPath = "<IMG height=60 src='images/filestype/doc.gif' width=80 border=0 alt='DOC文件'>";
						break;
					}
				case ".mp3":
					{
						strPath = "<IMG height=60 src='images/filestype/mp3.gif' width=80 border=0 alt='MP3文件'>";
						break;
					}
				case ".rm":
					{
						strPath = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
						break;
					}
				case ".ram":
					{
						strPath = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
						break;
					}
				case ".wmv":
				case ".avi":
				case ".media":
				case ".mpg":
				case ".wma":
					{
						strPath = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
						break;
					}
				case ".swf":
					{
						strPath = "<IMG height=60 src='images/filestype/swf.gif' width=80 border=0 alt='FLASH文件'>";
						break;
					}

				default:
					{
						strPath = "<IMG height=60 src='images/filestype/qt.gif' width=80 border=0 alt='其他文件'>";
						break;
					}
			}
			return strPath;
		}


		//生成列表
		private void BindDataList(string sql)
		{
			lblPageSize.Text = PageSize.ToString();
			// Zero-based start row. For example, CurrentPage 2 with PageSize 20 starts at row 40,
			// and at most PageSize rows are fetched.
			int recordIndex = CurrentPage * PageSize;
			DataSet ds;

			// Only an empty string selects the default query, which is ordered by addtime desc.
			// Any other value, null included, is passed through as given.
			if (sql == "")
			{
				string sql1 = "select * from sylatec_upfile  where logid=0 order by addtime desc";
				ds = accdb.ExceExecuteNonQuery(sql1, recordIndex, PageSize, "sylatec_upfile");

			}
			else
			{
				ds = accdb.ExceExecuteNonQuery(sql, recordIndex, PageSize, "sylatec_upfile");



			}

			if (ds.Tables["sylatec_upfile"].Rows.Count > 0)
			{

				contents.InnerHtml = "";
				// Each row becomes a card: its type icon linked to the HTML-encoded file_path, the
				// addtime formatted as yyyy-MM-dd, the size in K, and a checkbox whose value is
				// the fileid.
				this.ViewState["contents"] = ds.Tables["sylatec_upfile"].Rows.Count;
				string images = "";
				for (int i = 0; i < ds.Tables["sylatec_upfile"].Rows.Count; i++)
				{

					images = getimages(ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString());

					string UpFileid = ds.Tables["sylatec_upfile"].Rows[i]["fileid"].ToString();

					contents.InnerHtml = contents.InnerHtml + "<DIV class='filepic'>";

					contents.InnerHtml = contents.InnerHtml + "<TABLE cellSpacing='1' cellPadding='0' width='90px' bgColor='#e6e6e6' border='0'>";
					contents.InnerHtml = contents.InnerHtml + "<TR>";
					contents.InnerHtml = contents.InnerHtml + "<TD class='font11_black' align='center' bgColor='#ffffff' colSpan='2' height='70px'>";
					contents.InnerHtml = contents.InnerHtml + "<DIV class='fileimg'>";

					contents.InnerHtml = contents.InnerHtml + "<A title='" + Server.HtmlEncode(ds.Tables["sylatec_upfile"].Rows[i]["file_title"].ToString()) + "' href='" + Server.HtmlEncode(ds.Tables["sylatec_upfile"].Rows[i]["File_path"].ToString()) + "' target=_blank>";
					contents.InnerHtml = contents.InnerHtml + images + "";

					contents.InnerHtml = contents.InnerHtml + "</A>";
					contents.InnerHtml = contents.InnerHtml + "</DIV>";
					contents.InnerHtml = contents.InnerHtml + "</TD>";
					contents.InnerHtml = contents.InnerHtml + "</TR>";
					contents.InnerHtml = contents.InnerHtml + "<TR>";
					contents.InnerHtml = contents.InnerHtml + "<TD class='font11_black' align='center' bgColor='#f6f6f6' colSpan='2' height='18px'>";
					string timess = ds.Tables["sylatec_upfile"].Rows[i]["addtime"].ToString();
					contents.InnerHtml = contents.InnerHtml + Convert.ToDateTime(timess).ToString("yyyy-MM-dd") + "";
					contents.InnerHtml = contents.InnerHtml + "</TD>";
					contents.InnerHtml = contents.InnerHtml + "</TR>";

					contents.InnerHtml = contents.InnerHtml + "<TR>";
					contents.InnerHtml = contents.InnerHtml + "<TD class='font11_black' align='center' bgColor='#f6f6f6' colSpan='2' height='18px'>";

					// A stored size of "0" is displayed as 1K.
					if (ds.Tables["sylatec_upfile"].Rows[i]["file_size"].ToString() == "0")
					{
						contents.InnerHtml = contents.InnerHtml + "size: &nbsp;&nbsp;1K";
					}
					else
					{
						contents.InnerHtml = contents.InnerHtml + "size: &nbsp;&nbsp;" + ds.Tables["sylatec_upfile"].Rows[i]["file_size"].ToString() + "K";
					}


					contents.InnerHtml = contents.InnerHtml + "</TD>";
					contents.InnerHtml = contents.InnerHtml + "</TR>";
					contents.InnerHtml = contents.InnerHtml + "<TR>";
					contents.InnerHtml = contents.InnerHtml + "<TD align='center' class='font11_black' bgColor='#f6f6f6' height='20px'>";
					contents.InnerHtml = contents.InnerHtml + "<input type='checkbox' name='checkbox_log' value='" + UpFileid + "'>";
					contents.InnerHtml = contents.InnerHtml + "复选按钮";
					contents.InnerHtml = contents.InnerHtml + "</TD>";
					contents.InnerHtml = contents.InnerHtml + "</TR>";
					contents.InnerHtml = contents.InnerHtml + "</TABLE></DIV>";


				}
			}
			else
			{
				contents.InnerHtml = "";
			}





			// Next is disabled on the last page and Prev on the first. The label shows the page
			// number 1-based.
			lbnNextPage.Enabled = true;
			lbnPrevPage.Enabled = true;

			if (CurrentPage == PageCount - 1)
				lbnNextPage.Enabled = false;

			if (CurrentPage == 0)
				lbnPrevPage.Enabled = false;

			lblCurrentPage.Text = (CurrentPage + 1).ToString();


		}


		#endregion


		#region PAGE刷新事件


		public void Page_OnClick(Object sender, CommandEventArgs e)
		{


			// Page state is read back from ViewState because fields reset on each request. next
			// and prev stay within 0 to PageCount - 1, so with 3 pages, next on index 2 stays at
			// 2.
			CurrentPage = (int)this.ViewState["PageIndex"];
			PageCount = (int)this.ViewState["PageCount"];

			string cmd = e.CommandName;

			switch (cmd)
			{
				case "next":
					if (CurrentPage < PageCount - 1)
						CurrentPage++;
					break;
				case "prev":
					if (CurrentPage > 0)
						CurrentPage--;
					break;
				case "first":
					CurrentPage = 0;
					break;
				case "last":
					CurrentPage = PageCount - 1;
					break;
			}
			this.ViewState["PageIndex"] = CurrentPage;
			// Rebinds with the ViewState select, so an active extension filter carries across
			// pages.
			BindDataList(sqlSelect);
		}

		public void Page_SelectIndexChanged(Object sender, EventArgs e)
		{
			// The dropdown items are 1-based text in page order, so the selected index is the
			// zero-based page.
			CurrentPage = DropDownList1.SelectedIndex;
			this.ViewState["PageIndex"] = CurrentPage;
			BindDataList(sqlSelect);
		}


		#endregion
		#region WEB 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent attaches Page_Load before base.OnInit runs.
			base.OnInit(e);
		}

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);

		}

		#endregion


		#region 页尾



		#endregion
	}
}
