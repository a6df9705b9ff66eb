/*
 * Serves an admin page that lists non-draft articles 25 per page, with keyword and category
 * filtering, bulk delete and bulk category move. Page_Load first checks the admin id in a login
 * cookie against the admin table. On the first request it counts records, binds page one and fills
 * the page-number and category dropdowns. Paging state lives in ViewState: PageIndex and PageCount
 * are read back by the paging handlers, sqlSelect holds the last search query, and countSize tells
 * them whether to rebind that search or the unfiltered list. Each bind queries one page of rows,
 * then adds an article_type column that maps category ids to names before binding DataGrid1.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Web;
using System.Web.Mail;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using DataBaseAccess;

namespace sylatec
{
    public class Article_List : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid DataGrid1;
        /// <summary>
        /// Zero means the unfiltered list is showing, and selectContent increments it after a
        /// search so the paging handlers rebind sqlSelect instead. It is kept in ViewState so it
        /// survives postbacks, and Convert.ToInt32 turns a missing entry into 0.
        /// </summary>
        private int countSize { get { return Convert.ToInt32(ViewState["countSize"]); } set { ViewState["countSize"] = value; } }
        /// <summary>
        /// These fields are not persisted and start at zero on every request; Page_OnClick reloads
        /// CurrentPage and PageCount from ViewState before using them.
        /// </summary>
        private int PageSize, RecordCount, PageCount, CurrentPage;
        protected System.Web.UI.WebControls.Label lblRecordCount;
        protected System.Web.UI.WebControls.LinkButton LinkFirst;
        protected System.Web.UI.WebControls.LinkButton lbnPrevPage;
        protected System.Web.UI.WebControls.LinkButton lbnNextPage;
        protected System.Web.UI.WebControls.LinkButton Linklast;
        protected System.Web.UI.WebControls.Label lblCurrentPage;
        protected System.Web.UI.WebControls.Label lblPageCount;
        protected System.Web.UI.WebControls.Label lblPageSize;
        protected System.Web.UI.WebControls.DropDownList dropPage;
        protected System.Web.UI.WebControls.TextBox txtKeyWord;
        protected System.Web.UI.WebControls.DropDownList dropTitile1;
        protected System.Web.UI.WebControls.DropDownList dropTitile2;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.DropDownList dropTiaoJian;
        protected System.Web.UI.WebControls.LinkButton lBtnAll;
        protected System.Web.UI.WebControls.LinkButton Linkbutton1;
        protected System.Web.UI.WebControls.LinkButton lBtnDel;
        protected System.Web.UI.WebControls.LinkButton lBtnMove;

        /// <summary>
        /// Every query on the page goes through this one data-access object.
        /// </summary>
        AccessDataBase access = new AccessDataBase();
        public static int lunsum = 0;

        /// <summary>
        /// Holds the full query of the last search so that later page changes can rerun it through
        /// BindDataList(string).
        /// </summary>
        private string sqlSelect { get { return (string)ViewState["sqlSelect"]; } set { ViewState["sqlSelect"] = value; } }
        protected System.Web.UI.WebControls.Label Message;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.LinkButton Linkbutton4;
        protected System.Web.UI.WebControls.LinkButton Linkbutton5;
        protected System.Web.UI.WebControls.DropDownList Dropdownlist1;
        protected System.Web.UI.WebControls.DropDownList dropTitile3;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.Cookies["login"] != null)
            {
                HttpCookie cook = Request.Cookies["login"];
                // The cookie value is HTML-decoded and converted to an int, and Convert.ToInt32
                // throws on a non-numeric value. Any matching row count above zero is accepted as
                // logged in.
                int sum = access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(cook.Value.ToString())));
                if (sum > 0)
                {

                    // Set on every request, postbacks included, because the field is not
                    // persisted.
                    PageSize = 25;
                    lblPageSize.Text = PageSize.ToString();
                    Message.Text = "";//设置内容提示为空
                    if (!this.Page.IsPostBack)
                    {
                        // A fresh load always starts in unfiltered mode.
                        countSize = 0;
                        // Order matters here. AspNetPagerCount sets RecordCount, isFirstLoad needs
                        // RecordCount to compute PageCount, and the loop below needs PageCount to
                        // fill dropPage.
                        AspNetPagerCount();
                        isFirstLoad();

                        // Adds one entry per page with a 1-based label, so the dropdown's
                        // SelectedIndex equals the 0-based page index used by
                        // Page_SelectIndexChanged.
                        for (int i = 0; i < PageCount; i++)
                        {
                            int j = 1 + i;
                            dropPage.Items.Add(j.ToString());
                        }

                        // Category names are appended to all three category dropdowns in the same
                        // order. selectContent treats dropTitile1 indexes 0 and 1 specially and
                        // looks up any other index by its text as a category name.
                        DataSet ds_class = access.ExceExecuteNonQuery("select * from sylatec_article_class", "sylatec_ article_class");//显示文章类别
                        if (ds_class.Tables[0].Rows.Count > 0)
                        {
                            for (int k = 0; k < ds_class.Tables[0].Rows.Count; k++)
                            {
                                dropTitile1.Items.Add(ds_class.Tables[0].Rows[k]["class_name"].ToString());
                                dropTitile2.Items.Add(ds_class.Tables[0].Rows[k]["class_name"].ToString());
                                this.dropTitile3.Items.Add(ds_class.Tables[0].Rows[k]["class_name"].ToString());
                            }
                        }
                        else
                        {
                            // With no categories, only the move-target list is disabled.
                            dropTitile2.Enabled = false;
                        }
                    }
                    // Clearing the box on focus removes the placeholder text that selectContent
                    // compares against to detect that no keyword was entered.
                    this.txtKeyWord.Attributes["onfocus"] = "this.value='';";
                    // If the client-side confirm returns false the postback is cancelled, so the
                    // delete handler runs only after the user agrees.
                    this.lBtnDel.Attributes.Add("onclick", "return confirm('您确认要删除已选记录吗?');");

                    this.Linkbutton4.Attributes.Add("onclick", "return confirm('您确认要删除已选记录吗?');");
                }
                else
                {
                    // A cookie whose admin id matches no row is sent back to the login page.
                    Response.Redirect("admin_login.aspx");
                }
            }
            else
            {
                Response.Redirect("admin_login.aspx");
            }
        }
        #region 数据绑定、分页事件


        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent attaches all the event handlers before base.OnInit runs.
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

            this.Button2.Click += new System.EventHandler(this.Button2_Click);
            this.Linkbutton4.Click += new System.EventHandler(this.Linkbutton4_Click);
            this.Linkbutton5.Click += new System.EventHandler(this.Linkbutton5_Click);
            this.DataGrid1.ItemCreated += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
            this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
            this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
            this.lBtnDel.Click += new System.EventHandler(this.lBtnDel_Click);
            this.lBtnMove.Click += new System.EventHandler(this.lBtnMove_Click);
            this.dropPage.SelectedIndexChanged += new System.EventHandler(this.Page_SelectIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL string literal, and
        /// turns null into an empty string. For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        
        //绑定列表数据
        private void BindDataList()
        {
            // Gives the offset of the page's first row: page index 2 with PageSize 25 gives 50.
            // This offset and PageSize are passed to the paged query overload, and the result
            // table is named ss.
            int recordNumber = CurrentPage * PageSize;

            DataGrid1.DataSource = null;

            // Uses the same a_isdraft filter as the count in AspNetPagerCount, so the page count
            // agrees with the rows paged here, newest first.
            string articleSQL = "select a_id,A_topic,A_addtime,a_type_id from sylatec_article where a_isdraft=0 order by a_addtime desc";
            DataSet ds = access.ExceExecuteNonQuery(articleSQL, recordNumber, PageSize, "ss");

            // The extra column is filled in memory below so the grid can show a category name.
            ds.Tables[0].Columns.Add(new DataColumn("article_type", Type.GetType("System.String")));
            DataSet ds_class = access.ExceExecuteNonQuery("select * from sylatec_article_class", "sylatec_article_class");
            if (ds_class.Tables[0].Rows.Count > 0)
            {
                // Each article is compared with every category row, and a match copies that
                // category's name. An id of 0 gets the uncategorized label, and an id with no
                // match leaves the column null. For example, a_type_id 3 with class rows 1 and 3
                // gets the name of class 3.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    for (int j = 0; j < ds_class.Tables[0].Rows.Count; j++)
                    {
                        if (Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString()) == 0)
                        {
                            ds.Tables[0].Rows[i]["article_type"] = "未分类";
                        }
                        else if (Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString()) == Convert.ToInt32(ds_class.Tables[0].Rows[j]["class_id"].ToString()))
                        {
                            ds.Tables[0].Rows[i]["article_type"] = ds_class.Tables[0].Rows[j]["class_name"].ToString();
                        }
                    }
                }
            }
            else
            {
                // With no categories, only rows with id 0 get a label.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    if (Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString()) == 0)
                        ds.Tables[0].Rows[i]["article_type"] = "未分类";
                }
            }

            DataGrid1.DataSource = ds.Tables["ss"].DefaultView;

            // DataKeyField makes DataKeys hold each row's a_id, which the edit, delete and move
            // handlers read by ItemIndex.
            DataGrid1.DataKeyField = "a_id";
            DataGrid1.DataBind();

            //控制导航按钮
            lbnNextPage.Enabled = true;
            lbnPrevPage.Enabled = true;

            // The last page index is PageCount-1. With a single page, both Next and Previous end
            // up disabled.
            if (CurrentPage == PageCount - 1)
            {

                lbnNextPage.Enabled = false; ;
            }

            if (CurrentPage == 0)
            {
                lbnPrevPage.Enabled = false;

            }

            lblCurrentPage.Text = (CurrentPage + 1).ToString();


            // Gives the rows client ids tr0, tr1 and so on, so the checkme script can act on the
            // row whose checkbox was clicked.
            for (int x = 0; x < DataGrid1.Items.Count; x++)
            {
                CheckBox cbi = (CheckBox)DataGrid1.Items[x].FindControl("Checkbox1");
                DataGrid1.Items[x].Attributes.Add("id", "tr" + x);
                cbi.Attributes.Add("onclick", "checkme(this,tr" + x + ");");
            }
        }

        //绑定带查询关键字的数据列表
        private void BindDataList(string sql)
        {
            // Works like the parameterless overload, except that the caller's query supplies the
            // rows. That query must return a_id and a_type_id.
            lblPageSize.Text = PageSize.ToString();
            int recordNumber = CurrentPage * PageSize;

            DataGrid1.DataSource = null;

            // The same offset and page size are applied to the caller's query.
            DataSet ds = access.ExceExecuteNonQuery(sql, recordNumber, PageSize, "ss");
            ds.Tables[0].Columns.Add(new DataColumn("article_type", Type.GetType("System.String")));
            DataSet ds_class = access.ExceExecuteNonQuery("select * from sylatec_article_class","sylatec_article_class");
            if (ds_class.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    for (int j = 0; j < ds_class.Tables[0].Rows.Count; j++)
                    {
                        if (Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString()) == 0)
                        {
                            ds.Tables[0].Rows[i]["article_type"] = "未分类";
                        }
                        else if (Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString()) == Convert.ToInt32(ds_class.Tables[0].Rows[j]["class_id"].ToString()))
                        {
                            ds.Tables[0].Rows[i]["article_type"] = ds_class.Tables[0].Rows[j]["class_name"].ToString();
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    if (Convert.ToInt32(ds.Tables[0].Rows[i]["a_type_id"].ToString()) == 0)
                        ds.Tables[0].Rows[i]["article_type"] = "未分类";
                }
            }

            DataGrid1.DataSource = ds.Tables["ss"].DefaultView;

            DataGrid1.DataKeyField = "a_id";
            DataGrid1.DataBind();

            //控制导航按钮
            lbnNextPage.Enabled = true;
            lbnPrevPage.Enabled = true;

            if (CurrentPage == PageCount - 1)
            {

                lbnNextPage.Enabled = false; ;
            }

            if (CurrentPage == 0)
            {
                lbnPrevPage.Enabled = false;

            }

            lblCurrentPage.Text = (CurrentPage + 1).ToString();

            for (int x = 0; x < DataGrid1.Items.Count; x++)
            {
                CheckBox cbi = (CheckBox)DataGrid1.Items[x].FindControl("Checkbox1");
                DataGrid1.Items[x].Attributes.Add("id", "tr" + x);
                cbi.Attributes.Add("onclick", "checkme(this,tr" + x + ");");
            }
        }

        //分页
        private void AspNetPagerCount()
        {

            int sum = 0;
            // Counts the same row set as the unfiltered list, and the result feeds the PageCount
            // calculation in isFirstLoad.
            string sqlu = "select count(*) from sylatec_article where a_isdraft=0";
            sum = access.ExceExecuteScalar(sqlu);
            RecordCount = sum;
        }

        private void AspNetPagerCount(string sql)
        {

            // Runs the search query unpaged and uses its row count as the record count.
            DataSet ds = access.ExceExecuteNonQuery(sql, "ss");

            RecordCount = ds.Tables["ss"].Rows.Count;
        }


        /// <summary>
        /// Attached to both ItemCreated and ItemDataBound. It filters out header and footer items
        /// but takes no action on the rest.
        /// </summary>
        private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Header)
            {
                if (e.Item.ItemType != ListItemType.Footer)
                {
                }
            }
        }

        /// <summary>
        /// Handles the first, prev, next and last commands. The page index and count are restored
        /// from ViewState because the fields start at zero on each postback. Next and prev stay
        /// within bounds: with PageCount 4 and PageIndex 3, next leaves the index at 3. dropPage is
        /// kept in step with the new index.
        /// </summary>
        public void Page_OnClick(Object sender, CommandEventArgs e)
        {
            CurrentPage = (int)(this.ViewState["PageIndex"]);
            PageCount = (int)(this.ViewState["PageCount"]);
            switch (e.CommandName)
            {
                case "next":
                    if (CurrentPage < PageCount - 1)
                    {
                        CurrentPage++;
                        dropPage.SelectedIndex = CurrentPage;
                    }
                    break;
                case "prev":
                    if (CurrentPage > 0)
                    {
                        CurrentPage--;
                        dropPage.SelectedIndex = CurrentPage;
                    }
                    break;
                case "first":
                    CurrentPage = 0;
                    dropPage.SelectedIndex = CurrentPage;
                    break;
                case "last":
                    CurrentPage = PageCount - 1;
                    dropPage.SelectedIndex = CurrentPage;
                    break;
            }

            // The index is saved before binding so the next postback continues from here, and
            // countSize chooses which query gets bound.
            this.ViewState["PageIndex"] = CurrentPage;
            if (countSize == 0)
                BindDataList();
            else
                BindDataList(sqlSelect);
        }

        public void Page_SelectIndexChanged(Object sender, EventArgs e)
        {
            if (countSize == 0)
            {
                // The dropdown's 0-based index is used directly as the page index.
                CurrentPage = dropPage.SelectedIndex;
                this.ViewState["PageIndex"] = CurrentPage;
                BindDataList();
            }
            else
            {
                CurrentPage = dropPage.SelectedIndex;
                this.ViewState["PageIndex"] = CurrentPage;
                BindDataList(sqlSelect);
            }
        }

        /// <summary>
        /// Binds page 0 of the unfiltered list, then derives the page count from RecordCount, which
        /// AspNetPagerCount must have set beforehand.
        /// </summary>
        private void isFirstLoad()
        {
            BindDataList();
            CurrentPage = 0;
            this.ViewState["PageIndex"] = 0;
            lblRecordCount.Text = RecordCount.ToString();
            // This is ceiling division. With 60 records at 25 per page, mod is 10, so 60/25 = 2
            // plus 1 gives 3 pages; 50 records give exactly 2, and 0 records give 0 pages.
            int mod = RecordCount % PageSize;

            if (mod == 0)
            {
                PageCount = RecordCount / PageSize;
            }
            else
            {
                PageCount = RecordCount / PageSize;
                PageCount++;
            }
            lblPageCount.Text = PageCount.ToString();
            // Stored so Page_OnClick can read it back on later postbacks.
            this.ViewState["PageCount"] = PageCount;
        }

        /// <summary>
        /// Binds the first page of a search query, then counts its rows and rebuilds dropPage to
        /// match. Callers reset CurrentPage and PageIndex to 0 first, because the bind uses
        /// CurrentPage to compute the offset.
        /// </summary>
        private void isFirstLoadBinder(string sql)
        {

            BindDataList(sql); //再次绑定已查询到的sql

            AspNetPagerCount(sql);//统计总页数

            lblRecordCount.Text = RecordCount.ToString();
            int mod = RecordCount % PageSize;

            if (mod == 0)
            {
                PageCount = RecordCount / PageSize;
            }
            else
            {
                PageCount = RecordCount / PageSize;
                PageCount++;
            }
            lblPageCount.Text = PageCount.ToString();
            this.ViewState["PageCount"] = PageCount;
            //绑定页数
            dropPage.Items.Clear();
            dropPage.Visible = true;

            for (int i = 0; i < PageCount; i++)
            {
                int j = 1 + i;
                dropPage.Items.Add(j.ToString());
            }

            dropPage.SelectedIndex = 0;
        }

        #endregion

        #region 编辑

        //编辑管理
        public void ImgBtnEdit_Click(string a_id)
        {
            // The article key is URL-encoded into the query string of the update page.
            Response.Redirect("Article_update.aspx?a_id=" + Server.UrlEncode(a_id));
        }

        private void DataGrid1_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // ItemIndex indexes DataKeys and gives the a_id of the clicked row.
            if (e.CommandName == "update")
                this.ImgBtnEdit_Click(this.DataGrid1.DataKeys[e.Item.ItemIndex].ToString());
        }

        #endregion

        #region  DataGrid1_Delete(删除)
        /// <summary>
        /// 删除文件
        /// </summary>
        private bool delete_imagefile(string Max)
        {

            bool isdel = false;
            // The path is mapped on the server. An empty path returns false without deleting
            // anything.
            string delimgmenu = Server.MapPath(Max);

            if (Max == "" || Max == string.Empty)
            {

            }
            else
            {
                // Any exception from File.Delete makes the result false. File.Delete does not
                // throw for a missing file, so a missing file still returns true.
                try
                {
                    File.Delete(delimgmenu);
                    isdel = true;
                }
                catch (Exception e)
                {
                    isdel = false;
                }
            }
            return isdel;
        }

        private void lBtnDel_Click(object sender, System.EventArgs e)
        {
            try
            {
                // For each checked row, deletes from disk the attachment files with Isphoto 0,
                // deletes their records, and then deletes the article. Both branches below delete
                // the article, and the result of delete_imagefile is not checked.
                foreach (DataGridItem i in DataGrid1.Items)
                {

                    CheckBox c = (CheckBox)i.FindControl("CheckBox1");

                    if (c != null)
                    {
                        if (c.Checked)
                        {//删除附件文件、附件记录及文章
                            string sql_del = "select file_path from sylatec_upfile where logid=" + Convert.ToInt32(this.DataGrid1.DataKeys[i.ItemIndex].ToString()) + " and Isphoto=" + 0 + "";
                            DataSet ds = access.ExceExecuteNonQuery(sql_del, "sylatec_upfile");
                            for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                            {
                                delete_imagefile(ds.Tables[0].Rows[j]["file_path"].ToString());
                            }
                            string sql_del1 = "delete * from sylatec_upfile where logid=" + Convert.ToInt32(this.DataGrid1.DataKeys[i.ItemIndex].ToString()) + " and Isphoto=" + 0 + "";
                            //删除图片附件成功时删除信息记录
                            bool isdel_upfile = access.ExceExecuteNonQuery(sql_del1);
                            if (isdel_upfile)
                            {

                                access.ExceExecuteNonQuery("delete * from sylatec_article where a_id=" + Convert.ToInt32(this.DataGrid1.DataKeys[i.ItemIndex].ToString()) + "", "sylatec_article");
                            }
                            //直接删除图片记录，无实际图片或附件
                            else
                            {
                                access.ExceExecuteNonQuery("delete * from sylatec_article where a_id=" + Convert.ToInt32(this.DataGrid1.DataKeys[i.ItemIndex].ToString()) + "", "sylatec_article");
                            }
                        }
                    }
                }

                // Rebinds the listing chosen in dropTitile1, starting from page 0. Index 0 uses
                // the unfiltered count and bind, index 1 shows uncategorized articles, and any
                // other index shows the category named by its text. countSize is left unchanged
                // here.
                if (dropTitile1.SelectedIndex == 0)
                {
                    AspNetPagerCount();
                    isFirstLoad();
                    dropPage.Items.Clear();
                    for (int i = 0; i < PageCount; i++)
                    {
                        int j = 1 + i;
                        dropPage.Items.Add(j.ToString());
                    }
                    dropPage.SelectedIndex = 0;
                }
                else
                {
                    string sql = "";
                    if (dropTitile1.SelectedIndex == 1)
                        sql = "select * from sylatec_article where a_type_id=0 and a_isdraft=0";
                    else
                        sql = "select * from sylatec_article where a_type_id=(select class_id from sylatec_article_class where class_name='" + SqlQuote(dropTitile1.SelectedValue) + "') and a_isdraft=0";

                    CurrentPage = 0;
                    this.ViewState["PageIndex"] = 0;
                    isFirstLoadBinder(sql);
                }

            }
            catch (Exception)
            {
                // Any failure during deletion or rebinding stores a message in application state
                // and redirects to the error page.
                Application["error"] = "系统未知错误，请和管理员联系";
                Response.Redirect("/error.aspx");
            }
        }

        #endregion


        #region 按关键字搜索
        /// <summary>
        /// Builds a WHERE clause from the keyword, the field selector dropTiaoJian and the category
        /// selector dropTitile1. It stores the full query in sqlSelect and binds its first page.
        /// When the box still holds the placeholder text 请输入关键字, no keyword is used and only the
        /// category applies.
        /// </summary>
        private void selectContent()
        {
            string keyword = this.txtKeyWord.Text.Trim();
            string title = dropTitile1.SelectedValue;           
            string sqlWhere = "";

            if (keyword.Equals("请输入关键字"))
            {
                if (dropTitile1.SelectedIndex == 1)
                    sqlWhere = " a_type_id=0 and a_isdraft=0";
                else
                {
                    if (dropTitile1.SelectedIndex == 0)
                    {
                        // Index 0 with no keyword returns to unfiltered mode and returns early,
                        // leaving sqlSelect unchanged.
                        countSize = 0;//无搜索条件提交刷新
                        AspNetPagerCount();
                        isFirstLoad();//再加载第一次搜索数据
                        dropPage.Items.Clear();//绑定下拉页数
                        for (int i = 0; i < PageCount; i++)
                        {
                            int j = 1 + i;
                            dropPage.Items.Add(j.ToString());
                        }
                        return;
                    }
                    else
                        sqlWhere = " a_type_id=(select class_id from sylatec_article_class where class_name='" + SqlQuote(title) + "') and a_isdraft=0";
                }
            }
            else
            {
                // Index 0 searches title or text, 1 searches the title only, and 2 the text only.
                // For example, keyword abc with field index 1 and category index 0 produces
                // a_topic like '%abc%' and a_isdraft=0.
                if (dropTiaoJian.SelectedIndex == 0)
                    sqlWhere = "(a_topic like '%" + SqlQuote(keyword) + "%' or a_text like '%" + SqlQuote(keyword) + "%')";
                else if (dropTiaoJian.SelectedIndex == 1)
                    sqlWhere = "a_topic like '%" + SqlQuote(keyword) + "%'";
                else if (dropTiaoJian.SelectedIndex == 2)
                    sqlWhere = "a_text like '%" + SqlQuote(keyword) + "%'";

                if (dropTitile1.SelectedIndex == 1)
                    sqlWhere += " and a_type_id=0 and a_isdraft=0";            
                else if (dropTitile1.SelectedIndex == 0)
                    sqlWhere += " and a_isdraft=0";
                else
                    sqlWhere += " and a_type_id=(select class_id from sylatec_article_class where class_name='" + SqlQuote(title) + "') and a_isdraft=0";
            }

            // Sorted newest first, like the unfiltered list.
            sqlSelect="select * from sylatec_article where " + sqlWhere + " order by a_addtime desc";

            CurrentPage = 0;
            this.ViewState["PageIndex"] = 0;
            isFirstLoadBinder(sqlSelect);//根据匹配sql第一次加载数据
            // Any nonzero value makes paging rebind sqlSelect, and repeated searches keep
            // incrementing it.
            countSize++;//0 不提交查询关键字 1 提交查询信息            
        }

        private void Button2_Click(object sender, System.EventArgs e)
        {
            selectContent();
        }
        #endregion

        /// <summary>
        /// Moves each checked article to the chosen category. The target comes from dropTitile3
        /// when the sender is Linkbutton5 and from dropTitile2 otherwise, and the class id is
        /// looked up by that name for each row. A failed update redirects to the error page at
        /// once, so later rows are not moved.
        /// </summary>
        private void lBtnMove_Click(object sender, System.EventArgs e)
        {

            foreach (DataGridItem i in DataGrid1.Items)
            {

                CheckBox c = (CheckBox)i.FindControl("CheckBox1");

                if (c != null)
                {
                    if (c.Checked)
                    {
                        int articleClass_id = access.ExceExecuteScalar("select class_id from sylatec_article_class where class_name='" + SqlQuote((sender == Linkbutton5 ? dropTitile3 : dropTitile2).SelectedValue) + "'");
                        string sql_move = "update sylatec_article set a_type_id=" + articleClass_id + " where a_id=" + Convert.ToInt32(this.DataGrid1.DataKeys[i.ItemIndex].ToString()) + "";

                        if (access.ExceExecuteNonQuery(sql_move))
                        {
                            //移动成功
                        }
                        else//不成功时
                        {
                            Application["error"] = "移动分类";
                            Response.Redirect("/error.aspx");
                        }
                    }
                }
            }

            // Refreshes the listing from page 0 in the same way as after a delete.
            if (dropTitile1.SelectedIndex == 0)
            {
                AspNetPagerCount();
                isFirstLoad();
                dropPage.Items.Clear();
                for (int i = 0; i < PageCount; i++)
                {
                    int j = 1 + i;
                    dropPage.Items.Add(j.ToString());
                }
                dropPage.SelectedIndex = 0;
            }
            else
            {
                string sql = "";
                if (dropTitile1.SelectedIndex == 1)
                    sql = "select * from sylatec_article where a_type_id=0 and a_isdraft=0";
                else
                    sql = "select * from sylatec_article where a_type_id=(select class_id from sylatec_article_class where class_name='" + SqlQuote(dropTitile1.SelectedValue) + "') and a_isdraft=0";

                CurrentPage = 0;
                this.ViewState["PageIndex"] = 0;
                isFirstLoadBinder(sql);
            }

        }       

        private void Linkbutton4_Click(object sender, System.EventArgs e)
        {
            // Passes Linkbutton4 as the sender. lBtnDel_Click does not read the sender, so both
            // links delete in the same way.
            lBtnDel_Click(Linkbutton4, new EventArgs());
        }

        private void Linkbutton5_Click(object sender, System.EventArgs e)
        {
            // Passing Linkbutton5 as the sender is what makes lBtnMove_Click take the target
            // category from dropTitile3.
            lBtnMove_Click(Linkbutton5, new EventArgs());
        }
    }
}
