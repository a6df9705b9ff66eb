/*
 * Renders a paged list of file entries from sylatec_files_log, filtered by a class drop-down, with
 * each entry's uploaded media files in a hidden sub-table. Page_Load reads the site URL, requires
 * the StateOpenClose cookie to be open, takes paging and filter values from the query string and
 * form, and checks a posted entry password. It then sends every request through
 * SelectType_SelectedIndexChanged. That handler sets the filter and runs PageCount, which fixes
 * dPerPage at 15 and sets the page links and the start of sum. It then runs ViewPage, whose
 * show_fileslogTitle builds the entry HTML and calls LoadRecord per entry, and finally LoadSkin
 * and DataBind.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace sylatec
{
public class files : System.Web.UI.Page
{
    #region 定义变量
    /// <summary>
    /// Highest class_id that file_class has read; the last drop-down item uses type + 1 as its
    /// value. Being static, it is shared by every request of the application, and file_class only
    /// ever raises it.
    /// </summary>
    private static int type = 0;
    /// <summary>
    /// It is raised when this request came by a typeidtemp link and read on the first load.
    /// </summary>
    private int typeSum = 0;
    DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();
    MyFunctionsClass Myf = new MyFunctionsClass();
    public string strTitle = "";
    public string strName = "";
    public string strKeys = "";
    public string strCopyright = "";
    public string strSkinTop = "";
    public string strSkinBottom = "";
    protected System.Web.UI.WebControls.Label LabelPageList;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divContent;
    protected HyperLink LinkView0;
    protected HyperLink LinkView1;
    protected HyperLink LinkView2;

    /// <summary>
    /// Passed through into the page-link URLs and LinkView1; nothing else here reads it.
    /// </summary>
    int dView = 1;
    /// <summary>
    /// Running file number for LoadRecord: PageCount starts it at (dCurrentPage - 1) * dPerPage,
    /// and each listed file adds one before it is shown.
    /// </summary>
    int sum = 0;
    /// <summary>
    /// Page count set by PageCount, e.g. 31 records at 15 per page give 3.
    /// </summary>
    int dPages = 0;
    int dRecordCount = 0;
    int dCurrentPage = 1;
    /// <summary>
    /// PageCount overwrites this with 15 before show_fileslogTitle uses it for paging, so 36 never
    /// takes effect on this path.
    /// </summary>
    int dPerPage = 36;
    /// <summary>
    /// Filter from the drop-down, set by SelectType_SelectedIndexChanged: empty for the prompt
    /// item, otherwise a where clause on fileslog_type_id.
    /// </summary>
    string strSqlWhere = "";
    /// <summary>
    /// Starts from the type query value and is later replaced by the drop-down's selected value;
    /// when it equals type + 1 it means the unclassified item.
    /// </summary>
    int dType = 0;  //类型
    #endregion
    /// <summary>
    /// Skin folder prefix from SkinImg; image URLs are built as strsite_url + imgsrc + "img/...".
    /// </summary>
    public string imgsrc = "";
    protected System.Web.UI.WebControls.DropDownList SelectType;
    /// <summary>
    /// Posted type_id, where 0 means none and 99999 marks unclassified. show_fileslogTitle resets
    /// it to 0 once it has built its query.
    /// </summary>
    int inta_type_id = 0;
    /// <summary>
    /// Id of the hidden entry whose posted password matched on this request, or empty.
    /// show_fileslogTitle clears it after showing that entry.
    /// </summary>
    string strFileslogID = "";
    /// <summary>
    /// Class id from the typeidtemp query value, used to preselect the drop-down on first load.
    /// </summary>
    int Request_typeid = 0;
    /// <summary>
    /// Site root URL from sylatec_setup, put in front of redirects and image paths; it stays empty
    /// if that table has no rows.
    /// </summary>
    public string strsite_url = "";

    void Page_Load(Object sender, EventArgs e)
    {
        // Runs first so that the redirect below and all image paths have the site URL.
        PoweredUrl();
        // Only a present, non-empty cookie whose value is not "close" lets the list render;
        // anything else is sent back to default.aspx.
        if (Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close")
            Response.Redirect(strsite_url + "default.aspx");
        else
        {
            // Each numeric query or form value goes through Convert.ToInt32, which throws a
            // FormatException on non-numeric text.
            if (Request.QueryString["view"] != null)
                dView = Convert.ToInt32(Request["view"].ToString());
            if (Request.QueryString["page"] != null)
                dCurrentPage = Convert.ToInt32(Request["page"].ToString());
            if (Request.QueryString["type"] != null)
                dType = Convert.ToInt32(Request["type"].ToString());
            if (Request.QueryString["typeidtemp"] != null)
            {
                Request_typeid = Convert.ToInt32(Request.QueryString["typeidtemp"].ToString());
                typeSum++;
            }
            // An empty posted type_id is ignored, so inta_type_id stays 0 and the drop-down or the
            // query type decides the filter.
            if (Request.Form["type_id"] != null && Request.Form["type_id"] != "")
                inta_type_id = Convert.ToInt32(Request.Form["type_id"].ToString());
            // The entered password is MD5-hashed, upper-cased and compared with
            // fileslog_ispassword of the entry named by txtmessid. A count above zero unlocks that
            // entry for this response through strFileslogID.
            if (Request.Form["txtmesspwd"] != null && Request.Form["txtmesspwd"] != "")
            {
                string strPwd = Request.Form["txtmesspwd"];
                string strsql = "select count(*) from sylatec_files_log where fileslog_ispassword='" + FormsAuthentication.HashPasswordForStoringInConfigFile(strPwd, "MD5").ToUpper() + "' and fileslog_id=" + Convert.ToInt32(Request.Form["txtmessid"].ToString()) + "";
                if (access.ExceExecuteScalar(strsql) > 0)
                    strFileslogID = Request.Form["txtmessid"].ToString();
            }
            if (!IsPostBack)
            {
                // file_class must run before the drop-down is preselected below, because it clears
                // and rebuilds the items and sets type, which the unclassified value depends on.
                imgsrc = SkinImg();
                file_class();
                if (typeSum > 0)
                {
                    if (Request_typeid == 0)
                    {
                        // Type id 0 from a typeidtemp link means "unclassified". It selects the
                        // synthetic type + 1 list item, and 99999 marks it so that PageCount and
                        // show_fileslogTitle filter on fileslog_type_id=0.
                        Request_typeid = type + 1;
                        inta_type_id = 99999;
                    }
                    // Chooses the item whose value equals Request_typeid.
                    SelectType.SelectedIndex = SelectType.Items.IndexOf(SelectType.Items.FindByValue(Request_typeid.ToString()));
                }
                typeSum = 0;
                // The handler is called directly so that the list, page links and skin are built
                // on every request, not only when the selection changes.
                SelectType_SelectedIndexChanged(SelectType, new System.EventArgs());
            }
            else
            {
                // On postback file_class is not called, so the drop-down keeps the items and
                // selection it came back with, and that selection drives the filter.
                imgsrc = SkinImg();
                SelectType_SelectedIndexChanged(SelectType, new System.EventArgs());
                // This reset runs after the list and page links are built, so it affects nothing
                // shown on this request. The page links carry their own page number.
                dCurrentPage = 1;
            }
        }
    }

    #region Web 窗体设计器生成的代码
    override protected void OnInit(EventArgs e)
    {
        // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
        InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        this.SelectType.SelectedIndexChanged += new System.EventHandler(this.SelectType_SelectedIndexChanged);
        this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion

    #region 分页/浏览/皮肤
    private void PoweredUrl()
    {
        // Only the first row of sylatec_setup is used.
        string strsql = "select * from sylatec_setup";
        DataSet ds = access.ExceExecuteNonQuery(strsql, "sylatec_setup");
        if (ds.Tables[0].Rows.Count > 0)
            strsite_url = ds.Tables[0].Rows[0]["site_url"].ToString();
    }

    void ViewPage()
    {
        // The string from show_fileslogTitle is placed into the div as markup, not as text.
        divContent.InnerHtml = show_fileslogTitle();
    }

    void PageCount()
    {
        string strSQL = "";
        string strTemp = "";
        int showPage = 0;
        string typestr = "";
        // A posted type_id takes precedence over the type query value. The drop-down selection is
        // forced to match it so that the page links below carry that class.
        if (inta_type_id != 0)
        {
            if (inta_type_id == 99999)
            {
                typestr = " and fileslog_type_id=0";
                SelectType.SelectedValue = (type + 1).ToString();
            }
            else
            {
                typestr = " and fileslog_type_id=" + inta_type_id;
                SelectType.SelectedValue = inta_type_id.ToString();
            }
        }
        else
        {
            // A chosen type equal to type + 1 is the "unclassified" item, so only
            // rows with type id 0 are counted.
            if (dType == (type + 1))
                typestr = " and fileslog_type_id=0";
            else
                typestr = "";
        }
        // The links carry the current drop-down value, so following one sets dType from the query
        // and keeps the filter.
        string strUrlFile = "files.aspx?type=" + SelectType.SelectedValue + "&view=" + dView + "&page=";
        // 15 entries per page. show_fileslogTitle reads this value, so PageCount must run before
        // ViewPage.
        dPerPage = 15;
        // With no special filter the count uses strSqlWhere from the drop-down; otherwise the 1=1
        // base lets typestr be appended with its leading "and".
        if (typestr == "")
            strSQL = "SELECT count(*) as RecordCound FROM sylatec_files_log " + strSqlWhere;
        else
            strSQL = "SELECT count(*) as RecordCound FROM sylatec_files_log where 1=1" + typestr;
        dRecordCount = access.ExceExecuteScalar(strSQL);
        // Pages round up: 31 records give ceil(31 / 15) = 3, and zero records give 0 pages and an
        // empty link list.
        dPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dRecordCount) / Convert.ToDouble(dPerPage)));
        // Links are shown in groups of nine, and showPage is the group that holds the current
        // page: page 12 is in group ceil(12 / 9) = 2.
        showPage = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dCurrentPage) / 9));
        // Starting number for the file counter in LoadRecord: page 2 gives 15, so the first file
        // shown reads (16).
        sum = (dCurrentPage - 1) * dPerPage;
        // Trace for page 12 of 30: pages 1 to 9 are skipped. Page 10 opens the group with a <<
        // link to page 9, and pages 10 to 18 are listed with 12 not linked. Page 19, the first of
        // group 3, adds a >> link and ends the loop.
        for (int i = 1; i <= dPages; i++)
        {
            if (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(i) / 9)) == showPage)
            {
                // Only the first page of a group after the first gets the back link, which points
                // to the last page of the previous group.
                if (showPage > 1 && (showPage - 1) * 9 == i - 1)
                    strTemp = "<a href=\"" + strUrlFile + (i - 1).ToString() + "\">&lt&lt</a> ";
                if (strTemp != "")
                    strTemp += " ";
                // The current page is rendered in grey as a link that goes nowhere.
                if (i == dCurrentPage)
                    strTemp = strTemp + "<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>" + i.ToString() + "</font></a>";
                else
                    strTemp = strTemp + "<a href=\"" + strUrlFile + i.ToString() + "\">" + i.ToString() + "</a>";
            }
            if (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(i) / 9)) > showPage)
            {
                strTemp = strTemp + " <a href=\"" + strUrlFile + i.ToString() + "\">&gt;&gt;</a>";
                break;
            }
        }
        LabelPageList.Text = strTemp;
    }

    void LoadSkin()
    {
        // The default skin's template holds the page frame; doubled quotes in storage are turned
        // back into single quotes.
        string strsql = "select skin_aux from sylatec_skin where isdefault=1";
        DataSet ds = access.ExceExecuteNonQuery(strsql, "sylatec_skin");
        string strHtml = ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''", "'");
        //标题
        SetSetupInfo();
        strHtml = System.Text.RegularExpressions.Regex.Replace(strHtml, @"\${1}(copyright){1}\${1}", this.strCopyright, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        string[] strSkin;
        string patterns = @"\$COntent\$";
        Regex reg = new Regex(patterns, RegexOptions.IgnoreCase);
        // Splits the template at the $content$ marker, in any case. At least one marker is needed,
        // since strSkinBottom takes the part after the first one, and text after a second marker
        // is dropped.
        strSkin = reg.Split(strHtml);

        this.strSkinTop = strSkin[0];
        this.strSkinBottom = strSkin[1];
    }

    void file_class()
    {
        // Rebuilds the drop-down from sylatec_files_class in class_id_sort order.
        string strsql = "select * from sylatec_files_class order by class_id_sort";
        DataSet ds = access.ExceExecuteNonQuery(strsql, "sylatec_article_class");
        SelectType.Items.Clear();
        // Item 0, with value 0, is the prompt and means no filter.
        SelectType.Items.Add("请选择选择分类");
        SelectType.Items[0].Value = "0";
        SelectType.SelectedIndex = 0;
        int k = 0;
        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
        {
            // Tracks the largest class_id so that the unclassified item gets a value above every
            // real id: ids 1, 3 and 7 give type 7 and a last item valued 8.
            if (type < Convert.ToInt32(ds.Tables[0].Rows[i]["class_id"].ToString()))
                type = Convert.ToInt32(ds.Tables[0].Rows[i]["class_id"].ToString());
            SelectType.Items.Add(ds.Tables[0].Rows[i]["class_name"].ToString());
            // Uses item i + 1 because item 0 is the prompt.
            SelectType.Items[i + 1].Value = ds.Tables[0].Rows[i]["class_id"].ToString();
            // Preselects the class named by dType, comparing the two as strings.
            if (ds.Tables[0].Rows[i]["class_id"].ToString() == dType.ToString())
                SelectType.SelectedIndex = i + 1;
            k++;
        }
        // k equals the row count, so k + 1 is the index of this appended item.
        SelectType.Items.Add("未分类");
        SelectType.Items[k + 1].Value = (type + 1).ToString();
        if (dType == type + 1)
            SelectType.SelectedIndex = k + 1;
    }

    private string show_fileslogTitle()
    {
        string strHtml = "";
        string strsql = "";
        // Uses the same precedence as PageCount, so the count and the listed rows share one
        // filter.
        if (inta_type_id != 0)
        {
            if (inta_type_id == 99999)
                strsql = "SELECT * FROM sylatec_files_log where fileslog_type_id=0";
            else
                strsql = "select * from sylatec_files_log where fileslog_type_id=" + inta_type_id;
            // Cleared so that later calls in this request fall back to dType and the drop-down.
            inta_type_id = 0;
        }
        else
        {
            if (dType == (type + 1))
                strsql = "SELECT * FROM  sylatec_files_log where fileslog_type_id=0";
            else
                strsql = "select * from sylatec_files_log " + strSqlWhere;
        }
        // Newest entries first.
        strsql += " order by addtime desc";
        // Passes (dCurrentPage - 1) * dPerPage and dPerPage to fetch one page of entries, e.g. 30
        // and 15 for page 3.
        DataSet ds = access.ExceExecuteNonQuery(strsql, (dCurrentPage - 1) * dPerPage, dPerPage, "sylatec_files_log");
        // Two extra string columns hold the class name and the file count for the HTML below.
        ds.Tables[0].Columns.Add(new DataColumn("filelog_type", System.Type.GetType("System.String")));
        ds.Tables[0].Columns.Add(new DataColumn("file_count", System.Type.GetType("System.String")));
        string strsqltemp = "select * from sylatec_files_class";
        DataSet ds1 = access.ExceExecuteNonQuery(strsqltemp, "sylatec_files_class");
        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
        {
            // Every class row is checked for each entry. Type id 0 gets the unclassified label;
            // otherwise the class whose class_id matches supplies the name. With no class rows the
            // label stays empty.
            for (int j = 0; j < ds1.Tables[0].Rows.Count; j++)
                if (Convert.ToInt32(ds.Tables[0].Rows[i]["fileslog_type_id"].ToString()) == 0)
                    ds.Tables[0].Rows[i]["filelog_type"] = "未分类";
                else
                    if (Convert.ToInt32(ds.Tables[0].Rows[i]["fileslog_type_id"].ToString()) == Convert.ToInt32(ds1.Tables[0].Rows[j]["class_id"].ToString()))
                    ds.Tables[0].Rows[i]["filelog_type"] = ds1.Tables[0].Rows[j]["class_name"].ToString();
            // Counts the entry's rows in sylatec_upfile with isphoto=2, the same set that
            // LoadRecord lists.
            ds.Tables[0].Rows[i]["file_count"] = access.ExceExecuteScalar2("Select count(*) from sylatec_upfile Where isphoto=2 AND logid=" + ds.Tables[0].Rows[i]["fileslog_id"].ToString());
        }
        // A hidden entry (fileslog_ishide = "1") shows only a password box unless its id equals
        // strFileslogID. Entries that are not hidden are always listed in full.
        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            if (ds.Tables[0].Rows[i]["fileslog_ishide"].ToString() == "1")
                if (strFileslogID == "" || strFileslogID.Length == 0)
                {
                    strHtml += "<div class='table_width'>";
                    // Locked markup: clicking the topic calls HideDiv on the article<id> div,
                    // which holds the password box and button, both tagged with the entry id.
                    strHtml += "<img src='" + strsite_url + imgsrc + "img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["fileslog_type_id"].ToString() + ")'>" + ds.Tables[0].Rows[i]["filelog_type"].ToString() + "</a></span><span class='font11_color'>]</span><a href='javascript:HideDiv(article" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + ")'>" + Myf.stripHtml(ds.Tables[0].Rows[i]["fileslog_topic"].ToString()) + " &nbsp;<img src='" + strsite_url + imgsrc + "img/ico_lock.gif' align='absmiddle'></a>";
                    strHtml += "</div>";
                    strHtml += "<div class='pass_bg' id='article" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "' style='display:none'>";
                    strHtml += "<input id='" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/>";
                    strHtml += "<img id='" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "'style='CURSOR: hand' src='" + strsite_url + imgsrc + "img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "')\"></div>";
                }
                else
                    if (ds.Tables[0].Rows[i]["fileslog_ishide"].ToString() == "1" && ds.Tables[0].Rows[i]["fileslog_id"].ToString().Equals(strFileslogID))
                {
                    strHtml += " <div class='table_width'>";
                    strHtml += "<img src='" + strsite_url + imgsrc + "img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["fileslog_type_id"].ToString() + ")'>" + ds.Tables[0].Rows[i]["filelog_type"].ToString() + "</a></span><span class='font11_color'>]</span>" + Myf.stripHtml(ds.Tables[0].Rows[i]["fileslog_topic"].ToString());
                    strHtml += "&nbsp;|&nbsp;";
                    strHtml += " (" + ds.Tables[0].Rows[i]["file_count"].ToString() + "个) ";
                    strHtml += "&nbsp;|&nbsp;";
                    strHtml += " " + ds.Tables[0].Rows[i]["addtime"].ToString();
                    strHtml += "<img src='" + strsite_url + imgsrc + "img/photo+.gif' width='16' height='16' align='absmiddle' id='imgViewLog" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "'>";
                    strHtml = strHtml + " <a href='javascript:void(null);' onclick=\"GetShowTags(" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + ")\" >展开查看</a>";
                    strHtml = strHtml + "<div id='photolog" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "' style='display:none;'>";
                    // The file table is built now and placed in the hidden photolog<id> div, whose
                    // id matches the one passed to GetShowTags.
                    strHtml += LoadRecord(Convert.ToInt32(ds.Tables[0].Rows[i]["fileslog_id"].ToString())) + "</div>";
                    strHtml += "</div>";
                    // Cleared after use, so later hidden rows in this loop fall into the locked
                    // first branch.
                    strFileslogID = "";
                }
                else
                {
                    // A hidden entry other than the unlocked one gets the same locked markup as
                    // the first branch.
                    strHtml += "<div class='table_width'>";
                    strHtml += "<img src='" + strsite_url + imgsrc + "img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["fileslog_type_id"].ToString() + ")'>" + ds.Tables[0].Rows[i]["filelog_type"].ToString() + "</a></span><span class='font11_color'>]</span><a href='javascript:HideDiv(article" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + ")'>" + Myf.stripHtml(ds.Tables[0].Rows[i]["fileslog_topic"].ToString()) + " &nbsp;<img src='" + strsite_url + imgsrc + "img/ico_lock.gif' align='absmiddle'></a>";
                    strHtml += "</div>";
                    strHtml += "<div class='pass_bg' id='article" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "' style='display:none'>";
                    strHtml += "<input id='" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/>";
                    strHtml += "<img id='" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "'style='CURSOR: hand' src='" + strsite_url + imgsrc + "img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "')\"></div>";
                }
            else
            {
                // Open entry: class link, topic, file count, add time and the hidden file table.
                strHtml += " <div class='table_width'>";
                strHtml += "<img src='" + strsite_url + imgsrc + "img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["fileslog_type_id"].ToString() + ")'>" + ds.Tables[0].Rows[i]["filelog_type"].ToString() + "</a></span><span class='font11_color'>]</span>" + Myf.stripHtml(ds.Tables[0].Rows[i]["fileslog_topic"].ToString());
                strHtml += "&nbsp;|&nbsp;";
                strHtml += " (" + ds.Tables[0].Rows[i]["file_count"].ToString() + "个) ";
                strHtml += "&nbsp;|&nbsp;";
                strHtml += " " + ds.Tables[0].Rows[i]["addtime"].ToString();
                strHtml += "<img src='" + strsite_url + imgsrc + "img/photo+.gif' width='16' height='16' align='absmiddle' id='imgViewLog" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "'>";
                strHtml = strHtml + " <a href='javascript:void(null);' onclick=\"GetShowTags(" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + ")\" >展开查看</a>";
                strHtml = strHtml + "<div id='photolog" + ds.Tables[0].Rows[i]["fileslog_id"].ToString() + "' style='display:none;'>";
                strHtml = strHtml + LoadRecord(Convert.ToInt32(ds.Tables[0].Rows[i]["fileslog_id"].ToString())) + "</div>";
                strHtml += "</div>";
            }
        return strHtml;
    }

    private string SkinImg()
    {
        string strsql = "select skin_aux from sylatec_skin where isdefault=1";
        DataSet ds = access.ExceExecuteNonQuery(strsql, "sylatec_skin");
        string strHtml = ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''", "'");
        string imghref = "";
        //判断是否有外链接
        string patterns = "href=\"(?<NeedData>.*?)/*?.css\"";
        // Looks for href="....css" in the skin template; when there are several matches, the last
        // one wins.
        MatchCollection mc = Regex.Matches(strHtml, patterns);
        foreach (Match m in mc)
            imghref = m.Groups["NeedData"].Value;
        // Drops the first character and keeps everything up to the last slash, so a capture of
        // /skin/blue/style gives skin/blue/. At least one match is needed, because an empty
        // capture makes LastIndexOf return -1 and Substring then throws.
        return imghref.Substring(1, imghref.LastIndexOf("/"));
    }
    #endregion
    #region

    private void SelectType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        imgsrc = SkinImg();
        // Index 0 is the prompt and gives no where clause; any other item, including the
        // unclassified one, filters on its value.
        if (SelectType.SelectedIndex != 0)
            strSqlWhere = "where fileslog_type_id=" + SelectType.Items[SelectType.SelectedIndex].Value;
        else
            strSqlWhere = "";
        // dType now follows the drop-down and overrides the type query value read in Page_Load.
        dType = Convert.ToInt32(SelectType.Items[SelectType.SelectedIndex].Value);
        // Order matters: PageCount sets dPerPage and sum, which ViewPage and LoadRecord use, and
        // LoadSkin fills the strings that DataBind reads.
        PageCount();
        ViewPage();
        LoadSkin();
        LinkView1.NavigateUrl = "files.aspx?view=1&type=" + dType.ToString() + "&page=" + dCurrentPage;
        // Evaluates the page's data-binding expressions after all the public strings are set.
        this.DataBind();
    }
    #endregion
    #region 更改网站部分信息
    /// <summary>
    /// 更改网站部分信息
    /// </summary>
    private void SetSetupInfo()
    {
        // Only the first setup row is read. The title joins the site name, a dash, the site title
        // and a fixed suffix.
        DataSet dsTitle = access.ExceExecuteNonQuery("SELECT * FROM sylatec_setup", "table01");
        if (dsTitle != null)
        {
            strName = dsTitle.Tables[0].Rows[0]["site_name"].ToString() + "-";
            strTitle = strName + dsTitle.Tables[0].Rows[0]["site_title"].ToString() + "|sylatec V1.0";
            strKeys = dsTitle.Tables[0].Rows[0]["site_keyword"].ToString();
            DataSet dsBottom = access.ExceExecuteNonQuery("select * from sylatec_logion", "sylatec_logion");
            if (dsBottom != null)
            {
                // isupfile in the first sylatec_logion row picks the footer. Values 0 and 1 give a
                // fixed credit line followed by site_copyright, 2 gives site_copyright alone, and
                // any other value leaves strCopyright empty.
                if (Convert.ToInt32(dsBottom.Tables[0].Rows[0]["isupfile"].ToString()) == 0)
                    strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.forum.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>EXAMPLE SOFT CO.</a><br/>" + dsTitle.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                if (Convert.ToInt32(dsBottom.Tables[0].Rows[0]["isupfile"].ToString()) == 1)
                    strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.forum.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>EXAMPLE SOFT CO.</a><br/>" + dsTitle.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                if (Convert.ToInt32(dsBottom.Tables[0].Rows[0]["isupfile"].ToString()) == 2)
                    strCopyright = dsTitle.Tables[0].Rows[0]["site_copyright"].ToString();
            }
        }
    }

    #endregion
    /// <summary>
    /// 判断文件后缀是否符合
    /// </summary>
    bool Check(string file)
    {
        // Extensions that get a play button. The comparison is exact, so LoadRecord lower-cases
        // the extension first, and an empty string never matches.
        string[] TypeArr = { "mp3", "wav", "rm", "ra", "avi", "mpeg", "flash", "wmv", "rmvb", "wma", "swf" };
        for (int i = 0; i < TypeArr.Length; i++)
            if (file != string.Empty && file.Equals(TypeArr[i]))
                return true;
        return false;
    }
    private string LoadRecord(int logid)
    {
        string strHtml = "";
        // Ids of zero or below yield an empty string.
        if (logid > 0)
        {
            imgsrc = SkinImg();
            // Lists only the entry's files with isphoto=2, newest first; this is the same set
            // counted for file_count.
            string strSql = "select f.* from sylatec_upfile f where f.logid=" + logid + "  and f.isphoto=2 ";
            strSql += " order by f.addtime desc";
            DataSet ds = access.ExceExecuteNonQuery(strSql, "sylatec_upfile");
            if (ds.Tables["sylatec_upfile"].Rows.Count > 0)
            {
                strHtml += "<table border='0' cellpadding='0' cellspacing='1' class='table_width'>";
                strHtml += "<tr class='table_style_title'>";
                strHtml += "<td width='40'>类型</td>";
                strHtml += "<td>媒体名称</td>";
                strHtml += "<td width='50'>大小(KB)</td>";
                strHtml += "<td width='40'>播放</td>";
                strHtml += "<td width='40'>下载</td>";
                strHtml += "</tr>";
                for (int i = 0; i < ds.Tables["sylatec_upfile"].Rows.Count; i++)
                {
                    int num = i + 1;
                    // Odd rows (1st, 3rd, ...) use table_style_color1 and even rows use
                    // table_style_color2.
                    if (num % 2 != 0)
                    {
                        strHtml += "<tr class='table_style_color1'>";
                        strHtml += "<td align='center' ><img src='" + strsite_url + imgsrc + "img/flash.gif' width='18' height='18' /></td>";
                        // ++sum keeps numbering across all entries on the page, so the second
                        // entry's files continue after the first entry's.
                        strHtml += "<td >(" + (++sum) + ")" + ds.Tables[0].Rows[i]["file_name"].ToString() + "</td>";
                        strHtml += "<td >" + ds.Tables[0].Rows[i]["file_size"].ToString() + "</td>";
                        string ext = "";
                        if (ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString() != "")
                        {
                            ext = ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString();
                            // Drops the stored extension's first character and lower-cases the
                            // rest, so .MP3 becomes mp3 for Check.
                            ext = ext.Substring(1, ext.Length - 1).ToLower();
                        }
                        if (Check(ext))
                        {
                            strHtml += "<td width='40' align='center'>\n";
                            // Odd rows pass the player URL, with an HTML-encoded file_path, to
                            // MM_openBrWindow. Even rows below use a plain link with target _blank
                            // instead.
                            strHtml += "<img src='" + strsite_url + imgsrc + "img/play.gif' width='50' height='18' style='CURSOR: hand' onclick=\"MM_openBrWindow('fileplay.aspx?file=" + Server.HtmlEncode(ds.Tables["sylatec_upfile"].Rows[i]["file_path"].ToString()) + "')\"/>\n";
                            strHtml += "</td>\n";
                        }
                        else
                        {
                            strHtml += "<td width='40' align='center'><img src='" + strsite_url + imgsrc + "img/play_no.gif' width='50' height='18' /></td>";
                        }
                        // The download link points directly at the stored file_path.
                        strHtml += "<td width='40' align='center'><a href='" + ds.Tables[0].Rows[i]["file_path"].ToString() + "' target='_blank'><img src='" + strsite_url + imgsrc + "img/download.gif' width='50' height='18' /></a></td>";
                        strHtml += "</tr>";
                    }
                    else
                    {
                        strHtml += "<tr class='table_style_color2'>";
                        strHtml += "<td align='center' ><img src='" + strsite_url + imgsrc + "img/flash.gif' width='18' height='18' /></td>";
                        strHtml += "<td >(" + (++sum) + ")" + ds.Tables[0].Rows[i]["file_name"].ToString() + "</td>";
                        strHtml += "<td >" + ds.Tables[0].Rows[i]["file_size"].ToString() + "</td>";
                        string ext = "";
                        if (ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString() != "")
                        {
                            ext = ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString();
                            ext = ext.Substring(1, ext.Length - 1).ToLower();
                        }
                        if (Check(ext))
                        {
                            strHtml += "<td width='40' align='center'>";
                            strHtml += "<a href=fileplay.aspx?file=" + Server.HtmlEncode(ds.Tables["sylatec_upfile"].Rows[i]["file_path"].ToString()) + " target='_blank'>";
                            strHtml += "<img src='" + strsite_url + imgsrc + "img/play.gif' width='50' height='18' />";
                            strHtml += "</a></td>";
                        }
                        else
                        {
                            strHtml += "<td width='40' align='center'><img src='" + strsite_url + imgsrc + "img/play_no.gif' width='50' height='18' /></td>";
                        }
                        strHtml += "<td width='40' align='center'><a href='" + ds.Tables[0].Rows[i]["file_path"].ToString() + "' target='_blank'><img src='" + strsite_url + imgsrc + "img/download.gif' width='50' height='18' /></a></td>";
                        strHtml += "</tr>";
                    }
                }
                // With no files the result is an empty string rather than an empty table.
                strHtml += "</table>";
            }
        }
        return strHtml;
    }
}
}
