/*
 * Shows the uploaded non-photo attachments in the sylatec_upfile table as a paged grid of
 * file-type icons with checkboxes, and lets the user filter the grid by extension or delete
 * selected files. Page_Load first needs a "login" cookie whose numeric value matches a row in
 * sylatec_admin_login, and redirects to the login page otherwise. On first load it counts the
 * records, binds page one and fills the page-number drop-down. On postback it reads the posted
 * "actions" field: "2" deletes the ids in "selectid" along with their files on disk, and "4"
 * rebuilds the count and select queries for the chosen extension. The queries persist in ViewState
 * as sqlcount and sqlSelect, together with PageIndex and PageCount, so Page_OnClick and
 * Page_SelectIndexChanged can rebind the same result set through BindDataList.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace sylatec.admin
{
    public class Article_Annex : System.Web.UI.Page
    {
        /// <summary>
        /// These controls are bound by ID to the page markup; lBtnAll, Linkbutton1 and lBtnDel get
        /// client-side onclick handlers in Page_Load, and DropDownList1 holds one item per page.
        /// </summary>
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
        /// <summary>
        /// Both elements are filled by assigning raw HTML strings to InnerHtml: types holds the
        /// extension filter links from isTypeBindData, and contents holds the file grid from
        /// BindDataList.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl types;
        protected System.Web.UI.HtmlControls.HtmlGenericControl contents;

        /// <summary>
        /// A single database helper is used for every query on the page: ExceExecuteScalar for
        /// counts, ExceExecuteNonQuery for DataSets (with and without paging arguments) and for
        /// deletes, and DataReader for the existence check after a delete.
        /// </summary>
        private DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();                

        private void Page_Load(object sender, EventArgs e)
        {
            // Every request, postbacks included, passes this check before any other work runs.
            if (Request.Cookies["login"] == null)
            {
                Response.Redirect("admin_login.aspx");
                return;
            }
            HttpCookie logCookie = Request.Cookies["login"];
            // The cookie value is HTML-decoded and converted to an int before it is placed in the
            // count query; Convert.ToInt32 throws on a non-numeric value instead of redirecting.
            int logcount = accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(logCookie.Value.ToString())));
            if (logcount <= 0)
            {
                Response.Redirect("admin_login.aspx");
                return;
            }

            // Instance fields do not survive between requests, so the page size is set again on
            // each one; isFirstLoad also sets it to 20.
            PageSize = 20;
            if (!this.Page.IsPostBack)
            {
                // An empty query makes AspNetPagerCount and BindDataList use their built-in
                // unfiltered queries, which order the results newest first by addtime.
                string sql = "";
                AspNetPagerCount(sql);
                isFirstLoad(sql);
                #region DropDownList1

                // This must run after isFirstLoad, because PageCount is computed there. Items
                // start at "1", so an item's SelectedIndex equals the zero-based page index that
                // Page_SelectIndexChanged uses. For example, 3 pages give the items 1, 2, 3.
                for (int i = 0; i < PageCount; i++)
                {
                    int j = 1 + i;
                    this.DropDownList1.Items.Add(j.ToString());
                }
              
                #endregion
                this.lBtnDel.Attributes.Add("onclick", "return confirm('你确定删除这条记录吗?');");
                isTypeBindData();
                // The client functions receive the checkbox_log group rendered by BindDataList:
                // CheckAllLog for lBtnAll, ClearAllLog for Linkbutton1 and DelLog for lBtnDel.
                this.lBtnAll.Attributes.Add("onclick", "return CheckAllLog(Form1.checkbox_log);");
                this.Linkbutton1.Attributes.Add("onclick", "return ClearAllLog(Form1.checkbox_log);");
                this.lBtnDel.Attributes.Add("onclick", "return DelLog(Form1.checkbox_log);");
                

            }
            else
            {
                // Any other value, including none, skips both branches. This is the case for the
                // paging buttons, which rely on the event handlers and ViewState instead.
                switch (Request.Form["actions"])
                { 
                    case "2":
                        // selectid holds comma-separated ids. For example, "12,15,x" deletes 12
                        // and 15, and TryParse skips "x".
                        string strselect = Request.Form["selectid"];
                        string[] strselectarr = strselect.Split(',');
                        for (int i = 0; i < strselectarr.Length; i++)
                        {
                            int selectedId;
                            if (!int.TryParse(strselectarr[i], out selectedId))
                                continue;
                            // The row is read before it is deleted so that its file paths are
                            // still available to delete_imagefile.
                            DataSet ds = accdb.ExceExecuteNonQuery("select * from sylatec_upfile where fileid=" + selectedId.ToString(), "sylatec_upfile");
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                // A database NULL comes back as DBNull rather than null, so this
                                // test passes and ToString gives an empty string, which
                                // delete_imagefile treats as "no file".
                                if (ds.Tables[0].Rows[0]["file_path"] != null)
                                    imagefileMax = ds.Tables[0].Rows[0]["file_path"].ToString();
                                if (ds.Tables[0].Rows[0]["preview"]!=null)
                                    imagefileMin = ds.Tables[0].Rows[0]["preview"].ToString();
                                // logid keeps the id of the last row actually found in the loop;
                                // the existence check after the loop uses it.
                                logid = Convert.ToInt32(ds.Tables[0].Rows[0]["fileid"].ToString());
                                string strsql = "delete * from sylatec_upfile where fileid=" + selectedId.ToString();
                                accdb.ExceExecuteNonQuery(strsql);
                                // The files are removed only after the database row, and the bool
                                // result is ignored, so a failed file delete does not stop the
                                // loop.
                                delete_imagefile(imagefileMax, imagefileMin);
                            }
                        }
                        //大图片不存在，删除一句话
                        if (accdb.DataReader("select * from sylatec_upfile where fileid=" + logid.ToString()).Read())
                        { }
                        else
                        {
                            //提示一句话
                            this.Page.RegisterStartupScript("Startup", "<script>alert('删除文件成功!')</script>");
                            // Rebinding uses the sqlcount and sqlSelect held in ViewState, so an
                            // active extension filter survives the delete. After only a first
                            // load, sqlcount is still null, which AspNetPagerCount treats like an
                            // empty query.
                            isTypeBindData();
                            AspNetPagerCount(sqlcount);
                            isFirstLoad(sqlSelect);
                            // The old page numbers are cleared before the list is refilled,
                            // because the delete may have reduced PageCount.
                            this.DropDownList1.Items.Clear();
                            for (int i = 0; i < PageCount; i++)
                            {
                                int j = 1 + i;
                                this.DropDownList1.Items.Add(j.ToString());
                            }
                        }
                            break;
                    case "4":
                            // "All" and an empty selectid both clear the filter. Any other value
                            // becomes a string literal comparison on file_ext, with single quotes
                            // doubled.
                            string filteSql = "";
                            if (Request.Form["selectid"].ToString() == "All")
                                filteSql = "";
                            else if (Request.Form["selectid"].ToString() == "" || Request.Form["selectid"].ToString() == string.Empty)
                                filteSql = "";
                            else
                                filteSql = " and file_ext='" + Request.Form["selectid"].ToString().Replace("'", "''") + "'";
                            // The same Isphoto=0 and logid<>0 conditions as the default queries
                            // are kept, so the filter only narrows the unfiltered set. This select
                            // query has no order by clause, unlike the default one.
                            sqlcount = "SELECT count(*) FROM sylatec_upfile where Isphoto=0 and logid<>0 " + filteSql + "";
                            sqlSelect = "select * from sylatec_upfile where Isphoto=0 and logid<>0 " + filteSql + "";
                            // The count query runs first so that isFirstLoad can derive PageCount
                            // from RecordCount. The filtered view always restarts on the first
                            // page.
                            AspNetPagerCount(sqlcount);
                            isFirstLoad(sqlSelect);
                            #region DropDownList1

                            this.DropDownList1.Items.Clear();
                            for (int i = 0; i < PageCount; i++)
                            {
                                int j = 1 + i;
                                this.DropDownList1.Items.Add(j.ToString());
                            }

                            #endregion
                            break;
                    }
                }
            
          
    
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent attaches the Load and SelectedIndexChanged handlers before
        /// base.OnInit, so they are in place when the page raises those events.
        /// </summary>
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
            this.DropDownList1.SelectedIndexChanged += new System.EventHandler(this.Page_SelectIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        #region 公用
        /// <summary>
        /// These properties are backed by ViewState, so they keep the current filter queries across
        /// postbacks. They return null until they are first assigned.
        /// </summary>
        private string sqlcount { get { return (string)ViewState["sqlcount"]; } set { ViewState["sqlcount"] = value; } }
        private string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"] = value; } }
        /// <summary>
        /// These three fields only carry values between steps of a single delete request.
        /// </summary>
        private string imagefileMax;
        private string imagefileMin;
        private int logid;
        /// <summary>
        /// Each non-empty virtual path is mapped to a disk path and deleted. The return value
        /// reflects only the last attempt. For example, if the large file deletes but the preview
        /// throws, the result is false; if both paths are empty, nothing is tried and the result is
        /// false.
        /// </summary>
        private bool delete_imagefile(string Max, string Min)
        {
            bool result = false;
            string MaxPath = Server.MapPath(Max);
            string MinPath = Server.MapPath(Min);
            if (Max == "" || Max == string.Empty)
            {}
            else
            {
                try
                {
                    System.IO.File.Delete(MaxPath);
                    result = true;
                }
                catch (Exception error)
                {
                    result = false;
                }
            }
            if (Min == "" || Min == string.Empty)
            { }
            else
            {
                try
                {
                    System.IO.File.Delete(MinPath);
                    result = true;
                }
                catch (Exception error)
                {
                    result = false;
                }
            }
            return result;
        }
        //附件类型
        private void isTypeBindData()
        {
            // Only extensions of attachments that match the listing's own conditions are offered,
            // and each one appears once.
            string strsql = "select distinct file_ext from sylatec_upfile where Isphoto=0 and logid<>0 ";
            DataSet ds = accdb.ExceExecuteNonQuery(strsql, "sylatec_upfile");
            this.types.InnerHtml = "";
            if (ds.Tables["sylatec_upfile"].Rows.Count > 0)
            {
                string value = "";

                this.types.InnerHtml += "<table width='98%' border='0' cellpadding='0' cellspacing='1' bgcolor='#e6e6e6' class='content'>";
                this.types.InnerHtml += "<tr bgcolor='#f6f6f6' class='table_style_color1'>";
                this.types.InnerHtml += "<td height='20' class='table_font_left'>";
                // The literal All matches the check in the "4" branch of Page_Load that clears the
                // filter.
                this.types.InnerHtml += "<a href='#' class='color' onclick=\"btnAup('All')\" runat='server'>All</a> ";
                for (int i = 0; i < ds.Tables["sylatec_upfile"].Rows.Count; i++)
                {
                    value = ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString();
                    // The extension is JavaScript-string-encoded and then HTML-encoded, because it
                    // sits inside a quoted script argument inside an HTML attribute. The link text
                    // is only HTML-encoded.
                    this.types.InnerHtml += "| <a href='#' class='color' onclick=\"btnAup('" + Server.HtmlEncode(HttpUtility.JavaScriptStringEncode(value)) + "')\" runat='server'>" + Server.HtmlEncode(value) + "</a> ";
                }
                this.types.InnerHtml += "</td>";
                this.types.InnerHtml += "</tr>";
                this.types.InnerHtml += "</table>";
            }
            else
                this.types.InnerHtml = "";
        }
        /// <summary>
        /// The paging fields are per request; the handlers restore CurrentPage and PageCount from
        /// ViewState before they use them.
        /// </summary>
        private int PageSize;                 //定义每页的记录数

        private int RecordCount;                //定义表里的记录数

        private int PageCount;                //定义总共的页数

        private int CurrentPage;                //定义当前的页数
        /// <summary>
        /// 求出数据库表中的总记录数
        /// </summary>
        private void AspNetPagerCount(string sql)
        {
            // For a null or empty query, the unfiltered attachments are counted. Otherwise the
            // given query is run through ExceExecuteScalar, so the caller must pass a count query.
            // In this page that query is sqlcount.
            int total = 0;
            if (sql == "" || sql == null)
            {
                string mystring = "select Count(*) from sylatec_upfile where Isphoto=0 and logid<>0 ";
                total = accdb.ExceExecuteScalar(mystring);
            }
            else
            {
                DataSet ds = accdb.ExceExecuteNonQuery(sql, "sylatec_upfile");
                total = accdb.ExceExecuteScalar(sql);
            }
            RecordCount = total;            
        }
        /// <summary>
        /// 首次进入页面加载数据的处理
        /// </summary>
        private void isFirstLoad(string sql)
        {
            // BindDataList runs before CurrentPage and PageCount are assigned here, so it sees
            // their current per-request values.
            PageSize = 20;
            sqlSelect = sql;
            BindDataList(sql);
            CurrentPage = 0;
            this.ViewState["PageIndex"] = 0;   //设置页码的初始值
            this.lblRecordCount.Text = RecordCount.ToString();
            // PageCount rounds up. For example, 45 records at 20 per page give 45 / 20 = 2 with
            // remainder 5, which makes 3 pages, while 40 records give exactly 2 pages and 0
            // records give 0 pages, which leaves the drop-down empty.
            int mo = RecordCount % PageSize;
            if (mo == 0)
                PageCount = RecordCount / PageSize;
            else
            {
                PageCount = RecordCount / PageSize;
                PageCount = PageCount + 1;
            }
            this.lblPageCount.Text = PageCount.ToString();
            this.ViewState["PageCount"] = PageCount;
        }
        //bind images
        private string getimages(string ext)
        {
            string tempext = "";
            // Lowercasing lets ".JPG" match ".jpg". Several extensions share one icon: the archive
            // types use rar.gif and the media types use avi.gif. Any unlisted extension falls back
            // to qt.gif.
            switch (ext.ToLower())
            {   
                case ".jpg":
                    tempext = "<IMG height=60 src='images/filestype/jpg.gif' width=80 border=0 alt='JPG文件'>";
                    break;
                case ".gif":
                    tempext = "<IMG height=60 src='images/filestype/gif.gif' width=80 border=0 alt='GIF文件'>";
                    break;
                case ".bmp":
                    tempext = "<IMG height=60 src='images/filestype/bmp.gif' width=80 border=0 alt='BMP文件'>";
                    break;
                case ".png":
                    tempext = "<IMG height=60 src='images/filestype/png.gif' width=80 border=0 alt='PNG文件'>";
                    break;
                case ".psd":
                    tempext = "<IMG height=60 src='images/filestype/psd.gif' width=80 border=0 alt='PSD文件'>";
                    break;
                case ".rar":
                    tempext = "<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
                    break;
                case ".zip":
                    tempext = "<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
                    break;
                case ".arj":
                    tempext = "<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
                    break;
                case ".sit":
                    tempext = "<IMG height=60 src='images/filestype/rar.gif' width=80 border=0 alt='压缩文件'>";
                    break;
                case ".xsl":
                    tempext = "<IMG height=60 src='images/filestype/xsl.gif' width=80 border=0 alt='XSL文件'>";
                    break;
                case ".doc":
                    tempext = "<IMG height=60 src='images/filestype/doc.gif' width=80 border=0 alt='DOC文件'>";
                    break;
                case ".mp3":
                    tempext = "<IMG height=60 src='images/filestype/mp3.gif' width=80 border=0 alt='MP3文件'>";
                    break;
                case ".rm":
                    tempext = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
                    break;
                case ".ram":
                    tempext = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
                    break;
                case ".wmv":
                    tempext = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
                    break;
                case ".avi":
                    tempext = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
                    break;
                case ".media":
                    tempext = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
                    break;
                case ".mpg":
                    tempext = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
                    break;
                case ".wma":
                    tempext = "<IMG height=60 src='images/filestype/avi.gif' width=80 border=0 alt='媒体文件'>";
                    break;
                case ".swf":
                    tempext = "<IMG height=60 src='images/filestype/swf.gif' width=80 border=0 alt='FLASH文件'>";
                    break;
                default:
                    tempext = "<IMG height=60 src='images/filestype/qt.gif' width=80 border=0 alt='其他文件'>";
                    break;    
            
            }
            return tempext;
        }
        /// <summary>
        /// 将数据源，分配到数据列表中
        /// </summary>
        /// <param name="sql">查询语句</param>
        private void BindDataList(string sql)
        {
            this.lblPageSize.Text = PageSize.ToString();     //显示当前每页的记录数
            // rows is the offset of the first record on the current page and is passed with
            // PageSize to the paging overload. For example, CurrentPage 2 with 20 per page gives
            // 40.
            int rows = CurrentPage * PageSize;
            DataSet ds;
            if (sql == "")
            {
                string msql = "select * from sylatec_upfile  where Isphoto=0 and logid<>0  order by addtime desc";
                ds = accdb.ExceExecuteNonQuery(msql, rows, PageSize, "sylatec_upfile");
            }
            else
                ds = accdb.ExceExecuteNonQuery(sql, rows, PageSize, "sylatec_upfile");
            if (ds.Tables["sylatec_upfile"].Rows.Count > 0)
            {
                this.contents.InnerHtml = "";
                // The number of rows bound on this page is stored in ViewState.
                this.ViewState["contents"] = ds.Tables["sylatec_upfile"].Rows.Count;
                string images = "";
                for (int i = 0; i < ds.Tables["sylatec_upfile"].Rows.Count; i++)
                {
                    images = getimages(ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString());

                    string fileid = ds.Tables["sylatec_upfile"].Rows[i]["fileid"].ToString();
                    this.contents.InnerHtml += "<DIV class='filepic'>";
                    this.contents.InnerHtml += "<TABLE cellSpacing='1' cellPadding='0' width='90px' bgColor='#e6e6e6' border='0'>";
                    this.contents.InnerHtml += "<TR>";
                    this.contents.InnerHtml += "<TD class='font11_black' align='center' bgColor='#ffffff' colSpan='2' height='70px'>";
                    this.contents.InnerHtml += "<DIV class='fileimg'>";
                    // The title and the stored path are HTML-encoded before they go into the
                    // attribute text. The link opens the stored file path in a new window, with
                    // the type icon as its content.
                    this.contents.InnerHtml += "<A title='" + Server.HtmlEncode(ds.Tables["sylatec_upfile"].Rows[i]["file_title"].ToString()) + "' href='" + Server.HtmlEncode(ds.Tables["sylatec_upfile"].Rows[i]["File_path"].ToString()) + "' target=_blank>" + images + "</A>";
                    this.contents.InnerHtml += "</DIV>";
                    this.contents.InnerHtml += "</TD>";
                    this.contents.InnerHtml += "</TR>";
                    this.contents.InnerHtml += "<TR>";
                    this.contents.InnerHtml += "<TD class='font11_black' align='center' bgColor='#f6f6f6' colSpan='2' height='18px'>";
                    string logaddtime = ds.Tables["sylatec_upfile"].Rows[i]["addtime"].ToString();
                    // addtime is parsed as a date and printed as yyyy-MM-dd, so a value that
                    // cannot be parsed throws here.
                    this.contents.InnerHtml += Convert.ToDateTime(logaddtime).ToString("yyyy-MM-dd");
                    this.contents.InnerHtml += "</TD>";
                    this.contents.InnerHtml += "</TR>";
                    this.contents.InnerHtml += "<TR>";
                    this.contents.InnerHtml += "<TD class='font11_black' align='center' bgColor='#f6f6f6' colSpan='2' height='18px'>";
                    // A stored size of "0" is shown as 1K, so small files never show a zero size.
                    // Other values are printed as stored, with a K suffix.
                    if (ds.Tables["sylatec_upfile"].Rows[i]["file_size"].ToString() == "0")
                    {
                        this.contents.InnerHtml += "size: &nbsp;&nbsp;1K";
                    }
                    else
                        this.contents.InnerHtml += "size: &nbsp;&nbsp;" + ds.Tables["sylatec_upfile"].Rows[i]["file_size"].ToString() + "K";
                    this.contents.InnerHtml += "</TD>";
                    this.contents.InnerHtml += "</TR>";
                    this.contents.InnerHtml += "<TR>";
                    this.contents.InnerHtml += "<TD align='center' class='font11_black' bgColor='#f6f6f6' height='20px'>";
                    // Each checkbox in the checkbox_log group carries the row's fileid, and this
                    // group is what the client functions wired in Page_Load receive.
                    this.contents.InnerHtml += "<input type='checkbox' name='checkbox_log' value='" + fileid + "'>";
                    this.contents.InnerHtml += "复选按钮";
                    this.contents.InnerHtml += "</TD>";
                    this.contents.InnerHtml += "</TR>";
                    this.contents.InnerHtml += "</TABLE></DIV>";
                }
            }
            else
                this.contents.InnerHtml = "";

            //设置按钮是否可用，增强用户体验功能
            this.lbnNextPage.Enabled = true;
            // Both buttons are enabled first, and the checks below then disable them at the ends.
            // On a single page, CurrentPage 0 equals PageCount - 1, so both end up disabled.
            this.lbnPrevPage.Enabled = true;

            //现在的页数是否已到最后一页了？
            if (CurrentPage == PageCount - 1)
                this.lbnNextPage.Enabled = false;

            //现在的页数是否是首页？
            if (CurrentPage == 0)
                this.lbnPrevPage.Enabled = false;

            // The label shows pages numbered from 1, while CurrentPage counts from 0.
            this.lblCurrentPage.Text = (CurrentPage + 1).ToString();
        }

        /// <summary>
        /// 首、上、下、末 页面按钮功能实现
        /// </summary>
        public void Page_OnClick(Object sender, CommandEventArgs e)
        {
            // The page index and page count come back from ViewState, where isFirstLoad and the
            // earlier handlers stored them.
            CurrentPage = (int)this.ViewState["PageIndex"];
            PageCount = (int)this.ViewState["PageCount"];
            // "next" and "prev" stay within 0 to PageCount - 1. "first" and "last" jump directly
            // to the ends. An unrecognised command name keeps the current page and only rebinds
            // it.
            switch (e.CommandName)
            {
                case "next": //下一页
                    if (CurrentPage < PageCount - 1) CurrentPage++;
                    break;
                case "prev": //上一页
                    if (CurrentPage > 0) CurrentPage--;
                    break;
                case "first": //首页
                    CurrentPage = 0;
                    break;
                case "last":  //尾页
                    CurrentPage = PageCount - 1;
                    break;
            }
            // The new index is saved before rebinding, so the next click starts from this page.
            this.ViewState["PageIndex"] = CurrentPage;
            BindDataList(sqlSelect);
        }
        /// <summary>
        /// 选择页索引的事件处理
        /// </summary>
        public void Page_SelectIndexChanged(Object sender, EventArgs e)
        {
            // Because the drop-down items are numbered from 1 in order, the selected index is
            // already the zero-based page. For example, choosing "3" gives page index 2 and an
            // offset of 40.
            CurrentPage = this.DropDownList1.SelectedIndex;
            PageCount = (int)this.ViewState["PageCount"];
            this.ViewState["PageIndex"] = CurrentPage;
            BindDataList(sqlSelect);
        }
        #endregion
    }
}
