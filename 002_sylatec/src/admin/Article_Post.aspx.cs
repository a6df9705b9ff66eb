/*
 * Admin page for writing an article. It checks the login cookie against the admin table, fills the
 * class drop-down, lets the admin upload files into a month folder, and saves the article either
 * as published or as a draft. Each upload happens on its own postback before saving: it inserts a
 * sylatec_upfile row, appends an image tag or link to the body box x, and records the new fileid
 * in a list kept in ViewState. When either save button inserts the article, every recorded fileid
 * is pointed at the new article's id through logid, and the list is emptied. Page_Load must run on
 * every request before the click handlers, because it sets int_admin, which the inserts store as
 * the author.
 */
using System; 
using System.IO; 
using System.Data; 
using System.Web; 
using System.Collections; 
using System.Web.Security; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.HtmlControls; 
using System.Data.OleDb;
using DataBaseAccess;
using sylatec.Upload;
 
namespace sylatec.admin
{ 
 /// <summary> 
 /// Article_Post 的摘要说明 
 /// </summary> 
 public class Article_Post : System.Web.UI.Page 
 { 
  protected System.Web.UI.WebControls.TextBox txtTitle; 
  protected System.Web.UI.WebControls.DropDownList DropDownList2; 
  protected System.Web.UI.WebControls.CheckBox chkRevert; 
  protected System.Web.UI.WebControls.CheckBox chkTop; 
  protected System.Web.UI.WebControls.CheckBox chkBrowse; 
  protected System.Web.UI.WebControls.CheckBox chkFine; 
  protected System.Web.UI.WebControls.CheckBox chkEncrypt; 
  protected System.Web.UI.WebControls.Button btnOK; 
  protected System.Web.UI.WebControls.Button btnDraft; 
  protected System.Web.UI.WebControls.TextBox x; 
        protected global::System.Web.UI.WebControls.Label lblpwd;
        protected global::System.Web.UI.WebControls.TextBox txtpwd;
        protected global::System.Web.UI.WebControls.Label Message;
        protected global::System.Web.UI.WebControls.DropDownList dropTitile;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile m_file;

        /// <summary>
        /// Database helper used for every query here. The ExceExecuteNonQuery overload that takes a
        /// table name gives back a DataSet, the one-argument overload is used as a bool for writes,
        /// and ExceExecuteScalar gives an int.
        /// </summary>
        DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();

  /// <summary>
  /// Set by Button1_Click for the current upload only; page fields are rebuilt on each request and
  /// hold nothing from earlier postbacks.
  /// </summary>
  string fileExtension=""; 
  string filename=""; 
  string serverPath=""; 
  /// <summary>
  /// Admin id found by Page_Load on this request; it stays 0 when that lookup did not run or
  /// failed, and that value then goes into a_author_id.
  /// </summary>
  int int_admin; 
  int size=0; 

  /// <summary>
  /// Fileids of files uploaded since the last save. Keeping them in ViewState lets ids added on
  /// upload postbacks still be present on the later save postback. The list is created only on the
  /// first GET, so it is null if the page was never loaded that way.
  /// </summary>
  System.Collections.ArrayList arrayfileMaxfile_id { get { return (System.Collections.ArrayList)ViewState["arrayfileMaxfile_id"]; } set { ViewState["arrayfileMaxfile_id"]=value; } }

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置为设置每页上的用户控件初始化的用户代码
            if (Request.Cookies["login"] != null)
            {
                HttpCookie mycookies = Request.Cookies["login"];
                try
                {
                    // The cookie value is HTML-decoded, converted to an int and looked up as
                    // admin_id, and a result above 0 counts as logged in. A non-numeric value
                    // throws into the empty catch below, so neither the page setup nor the
                    // redirect runs.
                    int_admin = access.ExceExecuteScalar("select admin_id from sylatec_admin_login where admin_id=" + System.Convert.ToInt32(Server.HtmlDecode(mycookies.Value.ToString())));
                    if (int_admin > 0)
                    {
                        Message.Text = "";
                        if (!Page.IsPostBack)
                        {
                            // Created only on the first load; later postbacks get the same list
                            // back from ViewState.
                            arrayfileMaxfile_id = new System.Collections.ArrayList();

                            // Class names are added in table order as text-only items, so the
                            // selected value is the name itself, which the save handlers use to
                            // look up class_id.
                            DataSet ds_class = access.ExceExecuteNonQuery("select * from sylatec_article_class", "sylatec_ article_class");

                            int icount = ds_class.Tables[0].Rows.Count;
                            for (int i = 0; i < icount; i++)
                            {

                                dropTitile.Items.Add(ds_class.Tables[0].Rows[i]["class_name"].ToString());

                            }


                        }
                    }

                    else
                        Response.Redirect("admin_login.aspx");
                }
                catch (Exception)
                {
                }
            }
            else
            {
                Response.Redirect("admin_login.aspx");
            }
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent runs before base.OnInit so the button and Load handlers are wired
        /// before those events are raised.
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
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            this.Button1.Load += new System.EventHandler(this.Button1_Load);
            this.chkEncrypt.CheckedChanged += new System.EventHandler(this.chkEncrypt_CheckedChanged);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnDraft.Click += new System.EventHandler(this.btnDraft_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
        #region 按钮插入文章
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Nothing is written when the title is blank after trimming. The alert script goes
            // into Message.Text and runs when the page renders.
            if (txtTitle.Text.Trim().Length == 0)
            {
                Message.Text = "<script language='javascript'> alert('请选择输入文章标题');</script>";
            }

            else
            {

                // Single quotes are doubled because the values are joined straight into the SQL
                // text below; the class name lookup does the same.
                string txtTitle_str = txtTitle.Text.Trim().Replace("'", "''");
                string x_str = x.Text.Trim().Replace("'", "''");

                //文章类别 
                int txtTitle_class_type;
                // Index 0 maps to class id 0 without a query, and any other choice is looked up by
                // its name.
                if (dropTitile.SelectedIndex == 0)
                {
                    txtTitle_class_type = 0;
                }
                else
                {
                    txtTitle_class_type = access.ExceExecuteScalar("select class_id from sylatec_article_class where class_name='" + dropTitile.SelectedValue.Replace("'", "''") + "'");

                }


                //=====加密文章======= 
                int chkIsPassorf;
                string txtpwd_temp = "";

                if (chkEncrypt.Checked)
                {
                    chkIsPassorf = 1;
                    // Length is checked before Trim, so a box holding only spaces passes this
                    // check and the trimmed empty string is hashed. An empty box stops the save
                    // before any insert and leaves the form as it was.
                    if (txtpwd.Text.Length == 0)
                    {
                        this.Page.RegisterStartupScript("Startup", "<script>alert('文章密码不能为空')</script>");
                        return;
                    }
                    else
                    {
                        // Only the MD5 hash, 32 uppercase hex characters, is stored in
                        // a_ispassword, while the flag 1 goes into a_ishide. With encryption off,
                        // the hash field stays an empty string and the flag is 0.
                        txtpwd_temp = FormsAuthentication.HashPasswordForStoringInConfigFile(txtpwd.Text.Trim(), "MD5").ToUpper();
                    }
                }
                else
                {
                    chkIsPassorf = 0;
                }



                //键入时间 
                string x_Time = "";
                //============置顶============================== 
                int chkTop_update; if (chkTop.Checked) chkTop_update = 1; else chkTop_update = 0;
                //============评论============================== 
                int chkRevert_update; if (chkRevert.Checked) chkRevert_update = 0; else chkRevert_update = 1;
                //============推荐============================== 
                int chkBrowse_update; if (chkBrowse.Checked) chkBrowse_update = 1; else chkBrowse_update = 0;
                //==============精============================== 
                int chkFine_update; if (chkFine.Checked) chkFine_update = 1; else chkFine_update = 0;


                //================插入表达式========================
                string sql = "insert into sylatec_article(a_topic,a_text,a_author_id,a_view_num,a_text_num,a_text_word,a_ishide,a_istop,a_ispassword,a_iscomment,a_type_id,a_isdraft,a_abstract,a_isfufei,a_show_hide) values('" + txtTitle_str + "','" + x_str + "'," + int_admin + "," + 0 + "," + 0 + "," + 0 + "," + chkIsPassorf + "," + chkTop_update + ",'" + txtpwd_temp + "'," + chkRevert_update + "," + txtTitle_class_type + ",0,'" + x_Time + "'," + chkBrowse_update + "," + chkFine_update + ")";

                // The values follow the column list by position. The three counters start at 0,
                // a_isdraft is 0 here and a_abstract gets the empty x_Time. The comment flag is
                // stored inverted, so a checked box gives 0, and chkBrowse and chkFine fill
                // a_isfufei and a_show_hide.
                if (access.ExceExecuteNonQuery(sql))
                {



                    //判断表头或文章是否有图片,有图片要标记logid 

                    string sql_maxid = "select max(a_id) from sylatec_article";
                    // The largest a_id, read right after the insert succeeds, is taken as the id
                    // of the article just written.
                    int intsql_maxid = access.ExceExecuteScalar(sql_maxid);

                    // Each fileid recorded by Button1_Click gets this article id in logid, tying
                    // the uploaded files to the article.
                    for (int key = 0; key < arrayfileMaxfile_id.Count; key++)
                    {
                        string sql_uppic = "update sylatec_upfile set logid=" + intsql_maxid + " where fileid=" + System.Convert.ToInt32(arrayfileMaxfile_id[key].ToString()) + "";

                        access.ExceExecuteNonQuery(sql_uppic);


                    }
                    // Emptying the list stops the same files from being linked again to the next
                    // article saved from this page.
                    arrayfileMaxfile_id.Clear();


                    Message.Text = "<script language='javascript'> alert('保存正式记录成功');</script>";
                    // The title, body and check boxes are reset for a new article; the class
                    // choice and the password text are left as they were.
                    txtTitle.Text = x.Text = "";
                    chkBrowse.Checked = chkEncrypt.Checked = chkFine.Checked = chkRevert.Checked = chkTop.Checked = false;
                }


            }
        }
        #endregion
        #region 保存到草稿箱
        private void btnDraft_Click(object sender, System.EventArgs e)
        {
            if (txtTitle.Text.Trim().Length == 0)
            {
                Message.Text = "<script language='javascript'> alert('请选择输入文章标题');</script>";
            }

            else
            {

                string txtTitle_str = txtTitle.Text.Trim().Replace("'", "''");
                string x_str = x.Text.Trim().Replace("'", "''");

                //文章类别 
                int txtTitle_class_type;
                if (dropTitile.SelectedIndex == 0)
                {
                    txtTitle_class_type = 0;
                }
                else
                {
                    txtTitle_class_type = access.ExceExecuteScalar("select class_id from sylatec_article_class where class_name='" + dropTitile.SelectedValue.Replace("'", "''") + "'");

                }


                //=====加密文章======= 
                int chkIsPassorf;
                string txtpwd_temp = "";

                if (chkEncrypt.Checked)
                {
                    chkIsPassorf = 1;
                    if (txtpwd.Text.Length == 0)
                    {
                        this.Page.RegisterStartupScript("Startup", "<script>alert('文章密码不能为空')</script>");
                        return;
                    }
                    else
                    {
                        txtpwd_temp = FormsAuthentication.HashPasswordForStoringInConfigFile(txtpwd.Text.Trim(), "MD5").ToUpper();
                    }
                }
                else
                {
                    chkIsPassorf = 0;
                }



                //键入时间 
                string x_Time = "sss";
                //============置顶============================== 
                int chkTop_update; if (chkTop.Checked) chkTop_update = 1; else chkTop_update = 0;
                //============评论============================== 
                int chkRevert_update; if (chkRevert.Checked) chkRevert_update = 0; else chkRevert_update = 1;
                //============推荐============================== 
                int chkBrowse_update; if (chkBrowse.Checked) chkBrowse_update = 1; else chkBrowse_update = 0;
                //==============精============================== 
                int chkFine_update; if (chkFine.Checked) chkFine_update = 1; else chkFine_update = 0;

                //===================iscomment 0为允许评论,1为不允许评论 


                //置顶 
                int chkTop_sql; if (chkTop.Checked) { chkTop_sql = 1; } else { chkTop_sql = 0; }


                //================插入表达式========================
                string sql = "insert into sylatec_article(a_topic,a_text,a_author_id,a_view_num,a_text_num,a_text_word,a_ishide,a_istop,a_ispassword,a_iscomment,a_type_id,a_isdraft,a_abstract,a_isfufei,a_show_hide) values('" + txtTitle_str + "','" + x_str + "'," + int_admin + "," + 0 + "," + 0 + "," + 0 + "," + chkIsPassorf + "," + chkTop_sql + ",'" + txtpwd_temp + "'," + chkRevert_update + "," + txtTitle_class_type + ",1,'" + x_Time + "'," + chkBrowse_update + "," + chkFine_update + ")";

                // Same insert as btnOK_Click except that a_isdraft is 1 and a_abstract gets the
                // fixed x_Time string; chkTop_sql carries the same value as chkTop_update.
                if (access.ExceExecuteNonQuery(sql))
                {

                    //判断表头或文章是否有图片,有图片要标记logid 

                    string sql_maxid = "select max(a_id) from sylatec_article";
                    int intsql_maxid = access.ExceExecuteScalar(sql_maxid);

                    for (int key = 0; key < arrayfileMaxfile_id.Count; key++)
                    {
                        string sql_uppic = "update sylatec_upfile set logid=" + intsql_maxid + " where fileid=" + System.Convert.ToInt32(arrayfileMaxfile_id[key].ToString()) + "";

                        access.ExceExecuteNonQuery(sql_uppic); 

                    }
                    arrayfileMaxfile_id.Clear();



                    Message.Text = "<script language='javascript'> alert('保存为草稿箱记录成功');</script>";
                    txtTitle.Text = x.Text = "";
                    chkBrowse.Checked = chkEncrypt.Checked = chkFine.Checked = chkRevert.Checked = chkTop.Checked = false;

                    // Unlike the publish handler, this one also hides the password label and box
                    // to match the now unchecked encryption box, though txtpwd keeps its text.
                    lblpwd.Visible = txtpwd.Visible = false;

                }


            }


        }
        #endregion
        #region 是否加密
        private void chkEncrypt_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkEncrypt.Checked)
            {
                lblpwd.Visible = true;
                txtpwd.Visible = true;

            }
            else
            {
                lblpwd.Visible = false;
                txtpwd.Visible = false;
                // Clearing the text means re-checking the box starts with an empty password, which
                // the save handlers refuse until one is typed.
                txtpwd.Text = "";
            }
        }
        #endregion
        #region 上传按钮单击
        private void Button1_Click(object sender, System.EventArgs e)
        {

            try
            {
                // Server.MapPath turns the site-root folder into the physical base, and the month
                // folder name uses the yyyy-MM pattern, so uploads are grouped one folder per
                // month.
                string savepath = Server.MapPath(@"/files/uploadfiles/");

                string serverpath = System.DateTime.Now.ToString("yyyy-MM"); //serverPath组成部分，以年-月组成文件夹 

                WebbUpload webUp = new WebbUpload(); //建立Upload组件实例 

                //获取要上传文件 .GetUploadFile(文件 Html Control Name) 
                UploadFile Up = webUp.GetUploadFile("m_file");

                // A null result is treated as no file chosen and only shows an alert.
                if (Up != null)
                {
                    //计算文件大小，返回值是以K为单位 
                    size = System.Convert.ToInt32(Up.FileSize.ToString()) / 1024;

                    //生成文件夹 
                    string path = createfile("files", savepath + serverpath + "/");

                    //设置文件名称,文件名为时间格式 
                    string time_image_now = DateTime.Now.ToString("yyyyMMddHHmmss"); //目前时间用来做新文件名称 

                    fileExtension = Path.GetExtension(Up.ClientFullPathName); //获取上传文件后缀名 
                    // The lowercased extension is matched against a_ServerExt, and a match alerts
                    // and returns before anything is saved or inserted. A name with no extension
                    // gives an empty string, which matches nothing and goes on.
                    if (Array.IndexOf(a_ServerExt, fileExtension.ToLower()) >= 0)
                    {
                        Message.Text = "<script language='javascript'>alert('不能上传该类型的文件');</script>";
                        return;
                    }
                    // The stored name is the timestamp to the second plus the client's extension
                    // with its original casing.
                    filename = time_image_now + fileExtension;

                    //文件路径 
                    serverPath = @"/files/uploadfiles/" + serverpath + "/files/";

                    //保存文件 
                    Up.SaveAs(path + filename);

                    // serverPath is the URL form of the folder that path points to on disk. The
                    // row stores the name, URL path plus name, extension and size in KB, with
                    // Isphoto always 0.
                    string sql = "insert into sylatec_upfile(file_name,file_path,file_ext,file_size,Isphoto) values('" + filename.Replace("'", "''") + "','" + serverPath + filename.Replace("'", "''") + "','" + fileExtension.Replace("'", "''") + "'," + size + "," + 0 + ")";

                    if (access.ExceExecuteNonQuery(sql))
                    {
                        //记录上传文件编号,判断是否是图片文件 
                        string sql_maxfileid = "select max(fileid) from sylatec_upfile";
                        // max(fileid) right after the insert is taken as this file's id and kept
                        // in arrayfileMaxfile_id until a save handler links it to the article.
                        int int_max_fileid = access.ExceExecuteScalar(sql_maxfileid);
                        
                        arrayfileMaxfile_id.Add(int_max_fileid);
                        // Images are embedded in the body as an img tag and other files as a link,
                        // both using the URL path. The markup is appended to x, so it becomes part
                        // of a_text on save.
                        if (Check_FileType(fileExtension))
                        {
                            x.Text += "<br/>";
                            x.Text += "<img src='" + serverPath + Path.GetFileName(time_image_now + fileExtension) + "'/>";

                        }
                        else
                        {   x.Text += "文件保存路径:<br/>";
                            x.Text += "<a href='" + serverPath + Path.GetFileName(time_image_now + fileExtension) + "'>文件名:" + Path.GetFileName(time_image_now + fileExtension) + "</a><p>";
                        }


                    }



                }
                else//没有选择文件时提示 
                {
                    Message.Text = "<script language='javascript'>alert('请选择上传的文件');</script>";
                }

            }
            catch (Exception)
            {
                // Any exception in the upload, from the file save or the database helper alike,
                // puts a message in Application state, which every session shares, and sends the
                // browser to /error.aspx.
                Application["error"] = "系统未知错误，请和管理员联系";
                Response.Redirect("/error.aspx");
            }


        }
        #endregion
        #region 生成文件夹
        /// <summary>
        /// Returns serverpath + name + the platform separator and makes sure that folder exists. An
        /// exception while creating it is swallowed and the path is returned anyway, so a failure
        /// there shows up later at SaveAs.
        /// </summary>
        private string createfile(string name, string serverpath)
        {
            string path = "";

            try
            {
                //设置生成文件存放目录 
                //创建 生成目录 
                path = serverpath + name + Path.DirectorySeparatorChar;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception)
            {
            }
            return path;

        }
        #endregion

        #region 是否为image
        //服务器当作程序运行的文件类型,不允许上传(文章修改、公告发布、文件发布和修改也用)
        internal static readonly string[] a_ServerExt = { ".aspx", ".ashx", ".asmx", ".asax", ".ascx", ".master", ".config", ".soap", ".rem", ".svc" };
        /// <summary>
        /// Takes a file name or bare extension and returns true only for gif, jpg, jpeg, bmp or
        /// png, ignoring case. For example, ".JPG" gives pos 0, TheType ".JPG", s ".jpg" and true,
        /// while a string with no dot returns false at once.
        /// </summary>
        private bool Check_FileType(string upfile)
        {
            int pos = upfile.LastIndexOf(".");
            if (pos < 0)
                return false;
            //扩展名 
            string TheType = upfile.Substring(pos);

            string s = TheType.ToLower();
            string[] a_FileExt =
new string[5] {		".gif",
".jpg",
".jpeg",
".bmp",".png" };

            if (s != string.Empty)
                for (int i = 0; i < a_FileExt.Length; i++)
                    if (s.Equals(a_FileExt[i]))
                        return true;
            return false;
        }

        #endregion

        //==============给上传文件的进度条使用========================
        private void Button1_Load(object sender, System.EventArgs e)
        {
            //注册 FileControl Button --> WebbUpload 进度条 
            Button ProgressButton = sender as Button;
            // A fresh WebbUpload instance is used only to register this button with the upload
            // progress bar; this runs on every load of the button, postbacks included.
            WebbUpload webUp = new WebbUpload();
            webUp.RegisterProgressBar(ProgressButton);
        }
      } 
} 
