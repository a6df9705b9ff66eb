/*
 * Builds the public photo page in two views chosen by the view query value: 0 pages through single
 * photos as thumbnails, and 1 lists albums with category, photo count and date, each of which
 * expands to its thumbnails. Page_Load redirects home unless the StateOpenClose cookie is present
 * and not "close". It then reads paging and category values from the query string and form, and
 * remembers an album unlocked by a matching MD5 password. Every render goes through
 * SelectType_SelectedIndexChanged, which builds the category filter, runs PageCount to set the
 * page size and pager, fills divContent and loads the skin. The last dropdown entry, "未分类",
 * carries a value one above the largest class_id and stands for albums with photolog_type_id 0.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using DataBaseAccess;

namespace sylatec
{
    public class photo : System.Web.UI.Page
    {//1开始
        /// <summary>
        /// Every query on this page goes through this helper.
        /// </summary>
        AccessDataBase access = new AccessDataBase();
        /// <summary>
        /// Used to strip HTML from album topics before they are placed in the list markup.
        /// </summary>
        MyFunctionsClass Myf = new MyFunctionsClass();
        /// <summary>
        /// These four values are filled by SetSetupInfo from the first sylatec_setup row, which
        /// runs during LoadSkin.
        /// </summary>
        public string strTitle = "";
        public string strName = "";
        public string strKeys = "";
        public string strCopyright = "";

        /// <summary>
        /// The two halves of the default skin template, split at its $content$ marker by LoadSkin.
        /// </summary>
        public string strSkinTop = "";
        public string strSkinBottom = "";
        /// <summary>
        /// 0 renders photo thumbnails and any other value renders album titles; PageCount sets a
        /// page size only for 0 and 1.
        /// </summary>
        private int dView = 0;
        /// <summary>
        /// Offset of the first record on the current page, for example page 3 at 10 per page gives
        /// 20.
        /// </summary>
        private int sum = 0;
        private int dPages = 0;
        private int dRecordCount = 0;
        /// <summary>
        /// One-based page number taken from the page query value, 1 when absent.
        /// </summary>
        private int dCurrentPage = 1;
        /// <summary>
        /// Stays 0 until PageCount reads the configured page size for the current view.
        /// </summary>
        private int dPerPage = 0;
        /// <summary>
        /// Filter fragment appended to the list queries; the view 0 form begins with " AND" and the
        /// view 1 form begins with " Where".
        /// </summary>
        private string strSqlWhere = "";
        protected System.Web.UI.WebControls.DropDownList SelectType;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label LabelPageList;
        protected System.Web.UI.WebControls.HyperLink LinkView0;
        protected System.Web.UI.WebControls.HyperLink LinkView1;
        protected System.Web.UI.WebControls.HyperLink LinkView2;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divContent;
        /// <summary>
        /// Category value from the type query string, later overwritten with the dropdown's
        /// selected value.
        /// </summary>
        private int dType = 0;
        /// <summary>
        /// Largest class_id seen by photo_Class. Being static, it is shared by every request in the
        /// application and only ever rises; type + 1 is the value of the "未分类" entry.
        /// </summary>
        private static int type = 0;
        /// <summary>
        /// Becomes 1 when typeidtemp is present so the first load preselects that category, then is
        /// reset to 0.
        /// </summary>
        private int typeSum = 0;
        /// <summary>
        /// Skin folder prefix from SkinImg, such as "skin/Skin1_css/", put in front of every icon
        /// path in the album list.
        /// </summary>
        public string imgsrc = "";
        /// <summary>
        /// Posted type_id, where 0 means none and 99999 marks the uncategorized albums;
        /// show_photologTitle clears it after use.
        /// </summary>
        private int inta_type_id = 0;
        /// <summary>
        /// Id of the album whose password matched in this request; it is cleared once that album
        /// has been rendered.
        /// </summary>
        private string strPhotologID = "";
        private int Request_typeid = 0;
        /// <summary>
        /// Site root read by PoweredUrl and used as the redirect prefix.
        /// </summary>
        public string strsite_url = "";

        /// <summary>
        /// Slideshow link for the selected category, set on every render.
        /// </summary>
        public string strLinkView2 = "";
        private void Page_Load(object sender, System.EventArgs e)
        {   //2开始
            // This must run before the cookie check so the redirect below can carry the configured
            // site URL.
            PoweredUrl();
            if ((Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close"))
            {
                Response.Redirect(strsite_url + "default.aspx");
            }
            else
            {
                // The presence test reads QueryString while the value comes from Request's
                // indexer, which searches the query string first, so both see the same entry.
                if (Request.QueryString["view"] != null)
                    dView = Convert.ToInt32(Request["view"].ToString());

                if (Request.QueryString["page"] != null)
                    dCurrentPage = Convert.ToInt32(Request["page"].ToString());

                if (Request.QueryString["type"] != null)
                    dType = Convert.ToInt32(Request["type"].ToString());

                if (Request.QueryString["typeidtemp"] != null)
                {
                    Request_typeid = Convert.ToInt32(Request.QueryString["typeidtemp"].ToString());

                    // Records that a category came from a typeidtemp link, so the dropdown is
                    // preselected on the first load.
                    typeSum++;
                }
                // An empty posted type_id leaves inta_type_id at 0, which means no category
                // override.
                if (Request.Form["type_id"] != null)
                {
                    if (Request.Form["type_id"].Length != 0)
                        inta_type_id = Convert.ToInt32(Request.Form["type_id"].ToString());
                }
                //读者存储文章密码，如果是私有文章，就存储私有文章ID
                string strSql, strmesspwd;
                if (Request.Form["txtmesspwd"] != null)
                {
                    if (Request.Form["txtmesspwd"].Length != 0)
                    {
                        strmesspwd = Request.Form["txtmesspwd"];
                        // The posted password is hashed to upper-case hex MD5 and counted against
                        // the album named by txtmessid; txtmessid must be numeric or
                        // Convert.ToInt32 throws.
                        strSql = "select count(*) from sylatec_photo_log where photolog_ispassword='" + FormsAuthentication.HashPasswordForStoringInConfigFile(strmesspwd, "MD5").ToUpper() + "' and photolog_id=" + Convert.ToInt32(Request.Form["txtmessid"].ToString());

                        if (access.ExceExecuteScalar(strSql) > 0)
                        {

                            // On a match the album id is kept for this request's list rendering
                            // and also stored in a photoid cookie and session entry.
                            strPhotologID = Request.Form["txtmessid"].ToString();
                            //取得私有文章ID
                            HttpCookie cookie = new HttpCookie("photoid");
                            cookie.Value = strPhotologID;
                            Response.Cookies.Add(cookie);
                            Session["photoid"]=cookie.Value;

                        }
                    }
                }

                //如果没有发出Post请求
                if (!Page.IsPostBack)
                {
                    // photo_Class has to run first because it fills the items and computes type,
                    // which the preselection below relies on.
                    photo_Class();
                    if (typeSum > 0)
                    {
                        // typeidtemp=0 means uncategorized: for example, with a largest class_id
                        // of 7, item "8" is selected and the 99999 marker makes PageCount and
                        // show_photologTitle filter on photolog_type_id=0.
                        if (Request_typeid == 0)
                        {
                            Request_typeid = type + 1;
                            inta_type_id = 99999;

                        }
                        SelectType.SelectedIndex = SelectType.Items.IndexOf(SelectType.Items.FindByValue(Request_typeid.ToString()));
                    }
                    typeSum = 0;
                    // The handler is called directly because a first request raises no change
                    // event, and it performs the whole render.
                    SelectType_SelectedIndexChanged(SelectType, new System.EventArgs());
                }
                else
                { //如果发出Post请求，强行使Type显示为第一页
                    SelectType_SelectedIndexChanged(SelectType, new System.EventArgs());
                    // The page is reset to 1 after this render, so if the dropdown's change event
                    // runs later in the postback, that second render starts on the first page.
                    dCurrentPage = 1;
                }
                //首页图片路径
                imgsrc = SkinImg();
            }
        }//2结束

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
            this.SelectType.SelectedIndexChanged += new System.EventHandler(SelectType_SelectedIndexChanged);
            this.Load += new System.EventHandler(Page_Load);

        }
        #endregion

        /// <summary>
        /// With an empty setup table strsite_url stays "", and the redirect becomes the relative
        /// default.aspx.
        /// </summary>
        private void PoweredUrl()
        {
            string strSql = "select * from sylatec_setup";
            DataSet ds2 = access.ExceExecuteNonQuery(strSql, "sylatec_setup");
            if (ds2.Tables[0].Rows.Count > 0)
                strsite_url = ds2.Tables[0].Rows[0]["site_url"].ToString();
        }
        /// <summary>
        /// Relies on PageCount having already set dPerPage, because both list methods use it for
        /// their paging offset.
        /// </summary>
        private void ViewPage()
        {//3开始
            if (dView == 0)
                divContent.InnerHtml = show_photolist();
            else
                divContent.InnerHtml = show_photologTitle();
        }//3结束
        //处理分页应用
        private void PageCount()
        {
            // Chooses a filter and page size for the current view, counts the matching records,
            // and writes a pager of at most nine page links plus back and forward arrows into
            // LabelPageList.
            string StrSqlCount = "";
            string strToPage = "";
            int k = 0;
            int i;
            string sqlwhere = "";
            // A posted category wins over the query string, and the dropdown is forced to match so
            // the pager URLs carry the same type.
            if (inta_type_id != 0)
            {
                if (inta_type_id == 99999)
                {
                    sqlwhere = " and photolog_type_id=0";
                    SelectType.SelectedValue = (type + 1).ToString();
                }
                else
                {
                    sqlwhere = " and photolog_type_id=" + inta_type_id;
                    SelectType.SelectedValue = inta_type_id.ToString();
                }
            }
            else
            {
                // Without a posted category, the uncategorized filter applies when the type value
                // equals type + 1.
                if (dType == (type + 1))
                    sqlwhere = " and photolog_type_id=0";
                else
                    sqlwhere = "";
            }
            // Each pager link appends its page number to this URL, keeping the current category
            // and view.
            string typeUrl = "photo.aspx?type=" + SelectType.SelectedValue + "&view=" + dView.ToString() + "&page=";

            switch (dView)
            {
                // Counts visible photos with the same join and strSqlWhere that show_photolist
                // uses, so the page count matches what that list can show.
                case 0:
                    DataSet ds1 = access.ExceExecuteNonQuery("select photo_num from sylatec_setup where id=1", "sylatec_setup");
                    dPerPage = Convert.ToInt32(ds1.Tables[0].Rows[0]["photo_num"].ToString());
                    
                    StrSqlCount = "SELECT Count(*) from sylatec_upfile f INNER JOIN sylatec_photo_log l ON f.logid = l.photolog_id  WHERE f.Isphoto=1 and l.photolog_ishide=0 " + strSqlWhere;
                    break;

                case 1:
                    DataSet ds2 = access.ExceExecuteNonQuery("select photo_list_num from sylatec_setup where id=1", "sylatec_setup");
                    dPerPage = Convert.ToInt32(ds2.Tables[0].Rows[0]["photo_list_num"].ToString());
                    // With no override, strSqlWhere is used as is because in view 1 it carries its
                    // own Where; otherwise "1=1" gives the " and" fragment a WHERE to follow.
                    if (sqlwhere == "")
                        StrSqlCount = "SELECT count(*) as RecordCound FROM sylatec_photo_log " + strSqlWhere;

                    else
                        StrSqlCount = "SELECT count(*) as RecordCound FROM sylatec_photo_log where 1=1" + sqlwhere;
                    break;
                // View 2 sets no count query and leaves dPerPage at 0.
                case 2:
                    break;
                default:
                    break;
            }


            dRecordCount = access.ExceExecuteScalar(StrSqlCount);
            // For example, 100 records at 5 per page gives 20 pages, and 101 records gives 21.
            dPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dRecordCount) / Convert.ToDouble(dPerPage)));
            // Index of the group of nine pages that holds the current page; for example, page 12
            // falls in group 2, which covers pages 10 to 18.
            k = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dCurrentPage) / 9));

            sum = (dCurrentPage - 1) * dPerPage; //当前页的记录数

            // Tracing 20 pages with page 12 current: pages 10 to 18 are listed, "<<" points to
            // page 9, and the loop stops at page 19 after adding a ">>" link to it.
            for (i = 1; i <= dPages; i++)
            {
                if (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(i) / 9)) == k)
                {
                    // The back arrow goes in front of the first page of any group after the first,
                    // and it links to the last page of the previous group.
                    if (k > 1)
                        if ((k - 1) * 9 == i - 1)
                            strToPage += "<a href=\"" + typeUrl + (i - 1).ToString() + "\">&lt&lt</a> ";
                    if (strToPage != "")
                        strToPage += " ";

                    // The current page is written as a styled number whose link goes nowhere.
                    if (i == dCurrentPage)
                        strToPage += "<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>" + i.ToString() + "</font></a>";

                    else
                        strToPage += "<a href=\"" + typeUrl + i.ToString() + "\">" + i.ToString() + "</a>";
                }

                // The first page beyond the current group becomes the forward arrow, and the loop
                // stops there.
                if (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(i) / 9)) > k)
                {
                    strToPage += " <a href=\"" + typeUrl + i.ToString() + "\">&gt;&gt;</a>";
                    break;
                }
            }

            LabelPageList.Text = strToPage;
        }

        ///加载分类管理
        private void photo_Class()
        {//４开始
            // Rebuilds the category dropdown on each call: a placeholder, one entry per class in
            // sort order, then the uncategorized entry.
            string strSql = "select * from sylatec_photo_class order by class_id_sort";
            DataSet ds1 = access.ExceExecuteNonQuery(strSql, "sylatec_article_class");

            SelectType.Items.Clear();
            // The placeholder's value "0" means no category filter.
            SelectType.Items.Add("请选择相册分类");
            SelectType.Items[0].Value = "0";//下拉列表无值
            SelectType.SelectedIndex = 0;
            int j = 0;

            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                // Keeps the largest class_id so the uncategorized entry can take a value no real
                // class uses.
                if (type < Convert.ToInt32(ds1.Tables[0].Rows[i]["class_id"].ToString()))
                    type = Convert.ToInt32(ds1.Tables[0].Rows[i]["class_id"].ToString());
                SelectType.Items.Add(ds1.Tables[0].Rows[i]["class_name"].ToString());
                SelectType.Items[i + 1].Value = ds1.Tables[0].Rows[i]["class_id"].ToString();
                //i ==dType则表示活动类型上次的选择状态
                if (ds1.Tables[0].Rows[i]["class_id"].ToString() == dType.ToString())
                    SelectType.SelectedIndex = i + 1;
                // After the loop, j equals the number of classes, so j + 1 is the index of the
                // entry added next.
                j++;

            }
            // This entry must stay last, because the view 0 filter treats the last index as
            // uncategorized.
            SelectType.Items.Add("未分类");
            SelectType.Items[j + 1].Value = (type + 1).ToString();
            if (dType == type + 1)
                SelectType.SelectedIndex = j + 1;


        }//4结束

        private void LoadSkin()
        {
            //3开始
            string strSql = "select skin_aux from sylatec_skin where isdefault=1";
            DataSet ds = access.ExceExecuteNonQuery(strSql, "sylatec_skin");
            // Doubled single quotes in the stored template are turned back into single quotes.
            string strCss = ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''", "'");
            // SetSetupInfo must run before the substitution so strCopyright is filled.
            SetSetupInfo();
            strCss = Regex.Replace(strCss, @"\${1}(copyright){1}\${1}", strCopyright, RegexOptions.IgnoreCase);
            string[] strArr;
            Regex Regext = new Regex(@"\$COntent\$", RegexOptions.IgnoreCase);

            strArr = Regext.Split(strCss);
            strSkinTop = strArr[0];
            // The template must contain "$content$"; if it does not, Split returns a single
            // element and reading the second one throws.
            strSkinBottom = strArr[1];
            //3结束
        }


        /// <summary>
        /// 显示动态相册列表
        /// </summary>
        /// <returns>返回相册字符串</returns>
        private string show_photolist()
        {
            // Renders one page of visible photos, newest first, as thumbnails that each link to
            // photo_read.aspx.
            string strphoto = "";
            // strSqlWhere must be in its view 0 form here, starting with " AND", because it
            // follows an existing WHERE clause.
            string strSql = "SELECT f.*, l.photolog_ishide from sylatec_upfile f INNER JOIN sylatec_photo_log l ON f.logid = l.photolog_id  WHERE f.Isphoto=1 and l.photolog_ishide=0 " + strSqlWhere;

            strSql += " order by f.addtime desc";
            // The start row is (page - 1) × page size; for example, page 2 at 12 per page reads
            // rows 12 to 23.
            DataSet ds = access.ExceExecuteNonQuery(strSql, (dCurrentPage - 1) * dPerPage, dPerPage, "sylatec_upfile");
            string strFilePath = "", strPreviewPath = "";
            if (ds.Tables["sylatec_upfile"].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables["sylatec_upfile"].Rows.Count; i++)
                {
                    strFilePath = ds.Tables["sylatec_upfile"].Rows[i]["file_path"].ToString();
                    strPreviewPath = ds.Tables["sylatec_upfile"].Rows[i]["preview"].ToString();
                    strphoto += "<div class='photo_pic'>";
                    strphoto += "<span class='photo'>";
                    strphoto += "<a href='photo_read.aspx?id=" + ds.Tables["sylatec_upfile"].Rows[i]["logid"].ToString() + "&photoid=" + ds.Tables["sylatec_upfile"].Rows[i]["fileid"].ToString() + "' target='_blank'>";
                    strphoto += "<img src='" + strPreviewPath + "'>";
                    strphoto += "</a>";
                    strphoto += "</span>";
                    strphoto += "</div>";
                }
            }
            return strphoto;

        }

        /// <summary>
        /// 显示动态标题列表
        /// </summary>
        /// <returns>返回相册标题</returns>
        private string show_photologTitle()
        {
            // Renders one page of albums, newest first. Locked albums show a password box unless
            // this request unlocked them; open albums show the photo count, date and a hidden
            // block of thumbnails.
            string strphotolog = "";
            string strSql = "";
            // Chooses the same category filter as PageCount, so the list agrees with the pager
            // count.
            if (inta_type_id != 0)
            {
                if (inta_type_id == 99999)
                    strSql = "SELECT * FROM sylatec_photo_log where photolog_type_id=0";
                else
                    strSql = "select * from sylatec_photo_log where photolog_type_id=" + inta_type_id;
                // The posted category is used once and then cleared.
                inta_type_id = 0;
            }
            else
            {
                if (dType == type + 1)
                    strSql = "SELECT * FROM  sylatec_photo_log where photolog_type_id=0";
                else
                    strSql = "select * from sylatec_photo_log " + strSqlWhere;
            }
            strSql += " order by addtime desc";

            DataSet ds = access.ExceExecuteNonQuery(strSql, (dCurrentPage - 1) * dPerPage, dPerPage, "sylatec_article");

            // Two computed columns hold each album's category name and photo count for the
            // rendering loop.
            ds.Tables[0].Columns.Add(new DataColumn("photolog_type", typeof(string)));
            ds.Tables[0].Columns.Add(new DataColumn("photo_count", typeof(string)));

            DataSet ds1 = access.ExceExecuteNonQuery("select * from sylatec_photo_class", "sylatec_photo_class");
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // A type id of 0 is named "未分类". Names are only set inside this inner loop, so
                // with no class rows the column stays empty.
                for (int j = 0; j < ds1.Tables[0].Rows.Count; j++)
                {
                    if (Convert.ToInt32(ds.Tables[0].Rows[i]["photolog_type_id"].ToString()) == 0)
                        ds.Tables[0].Rows[i]["photolog_type"] = "未分类";
                    else if (Convert.ToInt32(ds.Tables[0].Rows[i]["photolog_type_id"].ToString()) == Convert.ToInt32(ds1.Tables[0].Rows[j]["class_id"].ToString()))
                        ds.Tables[0].Rows[i]["photolog_type"] = ds1.Tables[0].Rows[j]["class_name"].ToString();
                }
                // Runs one count query per album row to get its number of photos.
                ds.Tables[0].Rows[i]["photo_count"] = access.ExceExecuteScalar2("Select count(*) from sylatec_upfile Where isphoto=1 AND logid=" + ds.Tables[0].Rows[i]["photolog_id"].ToString());
            }
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                #region 私有区域
                // A photolog_ishide value of "1" renders a locked or unlocked entry, "0" renders
                // an open entry, and any other value renders nothing.
                if (ds.Tables[0].Rows[i]["photolog_ishide"].ToString() == "1")
                {

                    // When no album was unlocked in this request, the entry shows the lock icon
                    // and a hidden password box keyed by the album id.
                    if (strPhotologID == "" || strPhotologID.Length == 0)
                    {
                        strphotolog += "<div class='table_width'>";
                        strphotolog += "<img src='" + imgsrc + "img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["photolog_type_id"].ToString() + ")'>" + ds.Tables[0].Rows[i]["photolog_type"].ToString() + "</a></span><span class='font11_color'>]</span><a href='javascript:HideDiv(article" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + ")'>" + Myf.stripHtml(ds.Tables[0].Rows[i]["photolog_topic"].ToString()) + " &nbsp;<img src='" + imgsrc + "img/ico_lock.gif' align='absmiddle'></a>";
                        strphotolog += "</div>";
                        strphotolog += "<div class='pass_bg' id='article" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "' style='display:none'>";
                        strphotolog += "<input id='" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/>";
                        strphotolog += "<img id='" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "'style='CURSOR: hand' src='" + imgsrc + "img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "')\">";
                        strphotolog += "</div>";
                    }
                    else if (ds.Tables[0].Rows[i]["photolog_ishide"].ToString() == "1" && ds.Tables[0].Rows[i]["photolog_id"].ToString().Equals(strPhotologID))
                    {    //对私有区域的登录
                        // The album whose password matched is rendered like an open album, with
                        // its photos.
                        strphotolog += "<div class='table_width'>";
                        strphotolog += "<img src='" + imgsrc + "img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["photolog_type_id"].ToString() + ")'>" + ds.Tables[0].Rows[i]["photolog_type"].ToString() + "</a></span><span class='font11_color'>]</span>" + Myf.stripHtml(ds.Tables[0].Rows[i]["photolog_topic"].ToString());
                        strphotolog += " (" + ds.Tables[0].Rows[i]["photo_count"].ToString() + "张) ";
                        strphotolog += "&nbsp;|&nbsp;";
                        strphotolog += " " + ds.Tables[0].Rows[i]["addtime"].ToString() + "<img src='" + imgsrc + "img/photo+.gif' width='16' height='16' align='absmiddle' id='imgViewLog" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "'>";
                        strphotolog += " <a href='javascript:void(null);' onclick=\"GetShowTags(" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + ")\" >展开查看</a>";
                        strphotolog += "<div id='photolog" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "' style='display:none;'>";
                        strphotolog += LoadRecord(ds.Tables[0].Rows[i]["photolog_id"].ToString());
                        strphotolog += "</div>";
                        strphotolog += "</div>";
                        // The id is cleared once this album is rendered, so later hidden rows take
                        // the locked branch.
                        strPhotologID = "";
                    }
                    else
                    {
                        // Other locked albums keep the password box.
                        strphotolog += "<div class='table_width'>";
                        strphotolog += "<img src='" + imgsrc + "img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["photolog_type_id"].ToString() + ")'>" + ds.Tables[0].Rows[i]["photolog_type"].ToString() + "</a></span><span class='font11_color'>]</span><a href='javascript:HideDiv(article" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + ")'>" + Myf.stripHtml(ds.Tables[0].Rows[i]["photolog_topic"].ToString()) + " &nbsp;<img src='" + imgsrc + "img/ico_lock.gif' align='absmiddle'></a>";
                        strphotolog += "</div>";
                        strphotolog += "<div class='pass_bg' id='article" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "' style='display:none'>";
                        strphotolog += "<input id='" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/>";
                        strphotolog += "<img id='" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "'style='CURSOR: hand' src='" + imgsrc + "img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "')\">";
                        strphotolog += "</div>";
                    }

                }
                #endregion
                #region 公开区域
                else if (ds.Tables[0].Rows[i]["photolog_ishide"].ToString() == "0")
                {
                    // Open albums show the count and date, plus a hidden block of thumbnails that
                    // GetShowTags can expand.
                    strphotolog += "<div class='table_width'>";
                    strphotolog += "<img src='" + imgsrc + "img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid(" + ds.Tables[0].Rows[i]["photolog_type_id"].ToString() + ")'>" + ds.Tables[0].Rows[i]["photolog_type"].ToString() + "</a></span><span class='font11_color'>]</span>" + Myf.stripHtml(ds.Tables[0].Rows[i]["photolog_topic"].ToString());
                    strphotolog += " (" + ds.Tables[0].Rows[i]["photo_count"].ToString() + "张) ";
                    strphotolog += "&nbsp;|&nbsp;";
                    strphotolog += " " + ds.Tables[0].Rows[i]["addtime"].ToString() + "<img src='" + imgsrc + "img/photo+.gif' width='16' height='16' align='absmiddle' id='imgViewLog" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "'>";
                    strphotolog += " <a href='javascript:void(null);' onclick=\"GetShowTags(" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + ")\" >展开查看</a>";
                    strphotolog += "<div id='photolog" + ds.Tables[0].Rows[i]["photolog_id"].ToString() + "' style='display:none;'>";
                    strphotolog += LoadRecord(ds.Tables[0].Rows[i]["photolog_id"].ToString());
                    strphotolog += "</div>";
                    strphotolog += "</div>";
                }
                #endregion
            }
            return strphotolog;

        }

        /// <summary>
        /// 函数说明：SkinImg得到皮肤路径
        /// 功　　能：得到皮肤路径
        /// </summary>
        /// <returns>返回图片相对路径</returns>
        private string SkinImg()
        {
            //3开始
            string strSql = "select skin_aux from sylatec_skin where isdefault=1";
            // Takes the folder of the default skin's stylesheet and returns it as a relative path
            // ending in a slash.
            DataSet ds = access.ExceExecuteNonQuery(strSql, "sylatec_skin");
            string strCss = ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''", "'");
            string strImg = "";
            //这里缩小CSS，首页<a href="/skin/Skin1_css/skin1_all.css" rel="stylesheet" type="text/css">
            string url = "href=\"(?<NeedData>.*?)/*?.css\"";
            // The lazy group captures the href up to the ".css" ending; for
            // href="/skin/Skin1_css/skin1_all.css" it captures "/skin/Skin1_css/skin1_all".
            MatchCollection mc = Regex.Matches(strCss, url);

            foreach (Match m in mc)
            {
                // When the template holds several stylesheet links, the last one decides the
                // result.
                strImg = m.Groups["NeedData"].Value;
            }
            // For the capture above, LastIndexOf("/") is 15, and Substring(1, 15) gives
            // "skin/Skin1_css/". If there is no match, the string is empty and Substring throws.
            return strImg.Substring(1, strImg.LastIndexOf("/"));
            //3结束
        }

        /// <summary>
        /// 按所选相册分类刷新列表、分页和链接
        /// </summary>
        private void SelectType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Performs a full render for the selected category, whether it is called from
            // Page_Load or raised by the dropdown.
            imgsrc = SkinImg();
            switch (dView)
            {
                case 0:
                    // In view 0 the last entry means uncategorized, so the fragment filters on
                    // type id 0 rather than on its synthetic value.
                    if (SelectType.SelectedIndex == SelectType.Items.Count - 1)
                        strSqlWhere = " AND photolog_type_id=0";
                    else if (SelectType.SelectedIndex != 0)
                        strSqlWhere = " AND photolog_type_id=" + SelectType.Items[SelectType.SelectedIndex].Value;
                    else
                        strSqlWhere = "";
                    break;
                case 1:
                    // In view 1 the synthetic uncategorized value passes through unchanged;
                    // PageCount and show_photologTitle catch it by comparing dType with type + 1.
                    if (SelectType.SelectedIndex != 0)
                        strSqlWhere = " Where photolog_type_id=" + SelectType.Items[SelectType.SelectedIndex].Value;
                    else
                        strSqlWhere = "";
                    break;
                case 2:
                    break;
            }
            // dType takes the selected value so the view links and the uncategorized checks follow
            // the dropdown.
            dType = Convert.ToInt32(SelectType.Items[SelectType.SelectedIndex].Value);
            // PageCount must come before ViewPage: it sets dPerPage and reads inta_type_id before
            // show_photologTitle clears it.
            PageCount();
            ViewPage();
            LoadSkin();
            // The view switch links keep the current category and page.
            LinkView0.NavigateUrl = "photo.aspx?view=0&type=" + dType.ToString() + "&page=" + dCurrentPage;
            LinkView1.NavigateUrl = "photo.aspx?view=1&type=" + dType.ToString() + "&page=" + dCurrentPage;
            strLinkView2 = "playphoto.aspx?type=" + dType.ToString();
            // Data binding runs last so the page's binding expressions see the values set above.
            this.DataBind();
        }

        /// <summary>
        /// 函数说明：SetSetupInfo 载入基本设置信息
        /// 功　　能：加载网站的基本设置信息，如网站的搜索引擎信息
        /// </summary>
        private void SetSetupInfo()
        {
            //开始
            DataSet ds4 = access.ExceExecuteNonQuery("SELECT * FROM sylatec_setup", "table01");
            if (ds4 != null)
            {
                strName = ds4.Tables[0].Rows[0]["site_name"].ToString();
                strTitle = strName + "-" + ds4.Tables[0].Rows[0]["site_title"].ToString() + "|sylatec V1.0";
                strKeys = ds4.Tables[0].Rows[0]["site_keyword"].ToString();
                DataSet ds5;
                ds5 = access.ExceExecuteNonQuery("select * from sylatec_logion", "sylatec_logion");
                if (ds5 != null)
                {
                    if (Convert.ToInt32(ds5.Tables[0].Rows[0]["isupfile"].ToString()) == 0)
                        strCopyright = " <div align='center'>SYLATEC  <a href='http://forum.product.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>SAMPLE SOFT CO.</a><br/>" + ds4.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                    if (Convert.ToInt32(ds5.Tables[0].Rows[0]["isupfile"].ToString()) == 1)
                        strCopyright = " <div align='center'>SYLATEC  <a href='http://forum.product.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>SAMPLE SOFT CO.</a><br/>" + ds4.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                    if (Convert.ToInt32(ds5.Tables[0].Rows[0]["isupfile"].ToString()) == 2)
                        strCopyright = ds4.Tables[0].Rows[0]["site_copyright"].ToString();
                }
            }
            //结束
        }
        //开始
        private string LoadRecord(string logid)
        {
            // Returns every photo of one album, newest first, with no paging, in the same
            // thumbnail markup that show_photolist uses.
            string strRecord = "";
            // A zero or negative id returns an empty string without running a query.
            if (Convert.ToInt32(logid) > 0)
            {
                string str = "select f.* from sylatec_upfile f where f.logid=" + logid + "  and f.isphoto=1 ";

                str += " order by f.addtime desc";
                DataSet ds = access.ExceExecuteNonQuery(str, "sylatec_upfile");
                string strFilePath = "", strPreviewPath = "";
                if (ds.Tables["sylatec_upfile"].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables["sylatec_upfile"].Rows.Count; i++)
                    {
                        strFilePath = ds.Tables["sylatec_upfile"].Rows[i]["file_path"].ToString();
                        strPreviewPath = ds.Tables["sylatec_upfile"].Rows[i]["preview"].ToString();
                        strRecord += "<div class='photo_pic'>";
                        strRecord += "<span class='photo'>";
                        strRecord += "<a href='photo_read.aspx?id=" + ds.Tables["sylatec_upfile"].Rows[i]["logid"].ToString() + "&photoid=" + ds.Tables["sylatec_upfile"].Rows[i]["fileid"].ToString() + "' target='_blank'>";
                        strRecord += "<img src='" + strPreviewPath + "'>";
                        strRecord += "</a>";
                        strRecord += "</span>";
                        strRecord += "</div>";

                    }
                }
            }
            return strRecord;
        }
        //结束
    }//1结束

}
