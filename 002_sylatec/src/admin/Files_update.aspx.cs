/*
 * Edits an existing file-library record in the admin area. Every request, postbacks included,
 * first checks the login cookie against the admin table; on the first request only, it fills the
 * class dropdown and loads the sylatec_files_log row named by the a_id query value, along with its
 * attached upload rows. Five parallel ArrayLists kept in ViewState carry the attached files across
 * postbacks: BindDataPage seeds them with the existing rows, and each upload appends a new entry
 * and a new sylatec_upfile id. ok_Click then validates the form, updates the log row and links
 * every listed upload id to it, while reset_Click clears the form and the lists.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using sylatec.Upload;
using System.IO;
using System.Drawing.Imaging;
using DataBaseAccess;

namespace sylatec.admin
{
    public class Files_update : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlTextArea TEXTAREA1;
        protected System.Web.UI.WebControls.Button reset;
        protected System.Web.UI.WebControls.Button ok;
        protected System.Web.UI.WebControls.CheckBox CheckBox1;
        protected System.Web.UI.WebControls.CheckBox Checkbox2;
        protected System.Web.UI.WebControls.CheckBox Checkbox3;
        protected System.Web.UI.WebControls.TextBox textfield;
        protected System.Web.UI.WebControls.Button btnUpload;
        protected System.Web.UI.WebControls.DropDownList dropTitile1;
        protected System.Web.UI.HtmlControls.HtmlInputFile Fileupdate;
        protected System.Web.UI.HtmlControls.HtmlGenericControl imageupfile;
        /// <summary>
        /// The five list properties read and write ViewState directly, so an ArrayList created on
        /// first load is carried across postbacks and changes made through Add or Clear are kept.
        /// For a given file, the same index refers to that file in each list; the id list also
        /// gains an entry in sub_imageupfile_save.
        /// </summary>
        private System.Collections.ArrayList arrayfilename { get { return (System.Collections.ArrayList)ViewState["arrayfilename"]; } set { ViewState["arrayfilename"] = value; } }
        private System.Collections.ArrayList arraysize { get { return (System.Collections.ArrayList)ViewState["arraysize"]; } set { ViewState["arraysize"] = value; } }
        private System.Collections.ArrayList arrayfileExtension { get { return (System.Collections.ArrayList)ViewState["arrayfileExtension"]; } set { ViewState["arrayfileExtension"] = value; } }
        private System.Collections.ArrayList arrayfileMaxfile_id { get { return (System.Collections.ArrayList)ViewState["arrayfileMaxfile_id"]; } set { ViewState["arrayfileMaxfile_id"] = value; } }
        private System.Collections.ArrayList arrayfileYname { get { return (System.Collections.ArrayList)ViewState["arrayfileYname"]; } set { ViewState["arrayfileYname"] = value; } }
        /// <summary>
        /// Physical folder that the last upload was saved into, as built by createfile.
        /// </summary>
        private string ServerFilePath;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtTime;
        protected System.Web.UI.WebControls.TextBox txtpwd;
        protected System.Web.UI.WebControls.Label lblPwd;
        /// <summary>
        /// Full client path of the last upload as reported by the upload component; it is used to
        /// derive the extension and the display name.
        /// </summary>
        private string fileName;

        /// <summary>
        /// One database helper per page instance; it serves every query the page runs.
        /// </summary>
        DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();
      
        /// <summary>
        /// Runs on every request, so the admin check guards postbacks as well as the first view;
        /// the form is loaded only when the request is not a postback.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面

            if (Request.Cookies["login"] != null)
            {
                // The cookie value is HTML-decoded and converted to an int admin id; a non-numeric
                // value makes Convert.ToInt32 throw, and nothing here catches it.
                HttpCookie getcookie = Request.Cookies["login"];

                // A count above zero means the id exists in sylatec_admin_login; zero redirects to
                // the login page.
                int check = accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(getcookie.Value.ToString())));
                if (check > 0)
                {

                    if (!IsPostBack)
                    {
                        //取文件分类
                        string strSelClass = "select class_name from sylatec_files_class";
                        // Each class_name is added in table order after whatever items the markup
                        // declares. ok_Click treats index 0 as 'no class', so the first item must
                        // stay the placeholder.
                        DataSet dsClass = accdb.ExceExecuteNonQuery(strSelClass, "sylatec_files_class");
                        for (int i = 0; i < dsClass.Tables[0].Rows.Count; i++)
                        {
                            this.dropTitile1.Items.Add(dsClass.Tables["sylatec_files_class"].Rows[i]["class_name"].ToString());
                        }
                        // The lists are created only on the first request; postbacks reuse the
                        // instances restored from ViewState.
                        arrayfilename = new System.Collections.ArrayList();
                        arraysize = new System.Collections.ArrayList();
                        arrayfileExtension = new System.Collections.ArrayList();
                        arrayfileMaxfile_id = new System.Collections.ArrayList();
                        arrayfileYname = new System.Collections.ArrayList();

                        //读取显示
                        if (Request.QueryString["a_id"] == null)
                            Response.Redirect("files_List.aspx");
                        else
                            BindDataPage(Convert.ToInt32(Request.QueryString["a_id"].ToString()));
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

        #region Web 窗体设计器生成的代码

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the handlers, including the one that
        /// wires Page_Load to Load, are attached before those events fire.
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
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            this.btnUpload.Load += new System.EventHandler(this.btnUpload_Load);
            this.Checkbox3.CheckedChanged += new System.EventHandler(this.Checkbox3_CheckedChanged);
            this.ok.Click += new System.EventHandler(this.ok_Click);
            this.reset.Click += new System.EventHandler(this.reset_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }


        #endregion

        /// <summary>
        /// Copies the log row into the form controls, then lists each attached upload in the panel
        /// and pushes its data into the ViewState lists, so a later save links those same files
        /// again.
        /// </summary>
        private void BindDataPage(int a_id)
        {
            int id = a_id;
            string strselnews = "select * from sylatec_files_log where fileslog_id=" + id;
            DataSet dsnews = accdb.ExceExecuteNonQuery(strselnews, "sylatec_files_log");
            // If no row has this id, the form stays empty and no uploads are listed.
            if (dsnews.Tables["sylatec_files_log"].Rows.Count > 0)
            {
                    this.textfield.Text = dsnews.Tables["sylatec_files_log"].Rows[0]["fileslog_topic"].ToString();

                    // The stored fileslog_type_id is turned back into a class name because the
                    // dropdown holds names, not ids. When the lookup yields an empty string, a
                    // fixed placeholder value is selected instead.
                    string classname = accdb.ExceExecuteScalar2("select class_name from sylatec_files_class where class_id=" + dsnews.Tables["sylatec_files_log"].Rows[0]["fileslog_type_id"]);
                    if(classname=="")
                        this.dropTitile1.SelectedValue ="未选择" ;
                    else
                        this.dropTitile1.SelectedValue = classname;

                    // Only the value 1 checks the box; 0 or any other number leaves it unchecked.
                    // The two flags that follow use the same rule.
                    int fufei = Convert.ToInt32(dsnews.Tables["sylatec_files_log"].Rows[0]["fileslog_isfufei"].ToString());
                    if (fufei == 1)
                        this.CheckBox1.Checked = true;
                    else
                        this.CheckBox1.Checked = false;
                    int showhide = Convert.ToInt32(dsnews.Tables["sylatec_files_log"].Rows[0]["fileslog_show_hide"].ToString());
                    if (showhide == 1)
                        this.Checkbox2.Checked = true;
                    else
                        this.Checkbox2.Checked = false;
                    // A protected record also shows the password label and box. For other records,
                    // their visibility is left as the markup sets it.
                    int ishide = Convert.ToInt32(dsnews.Tables["sylatec_files_log"].Rows[0]["fileslog_ishide"].ToString());
                    if (ishide == 1)
                    {
                        this.txtpwd.Visible =true;
                        this.lblPwd.Visible = true;
                        this.Checkbox3.Checked = true;
                    }
                    else 
                        this.Checkbox3.Checked = false;
                   this.txtTime.Text = dsnews.Tables["sylatec_files_log"].Rows[0]["addtime"].ToString();
                   // Isphoto=2 selects the rows that sub_imageupfile_save writes for this kind of
                   // file, and logid ties them to this record.
                   string strupfile = "select * from sylatec_upfile where Isphoto=2 and logid=" + id;
                   DataSet dsupfile = accdb.ExceExecuteNonQuery(strupfile, "sylatec_upfile");
                   if (dsupfile.Tables["sylatec_upfile"].Rows.Count > 0)
                   {
                       string uf="";
                       for (int i = 0; i < dsupfile.Tables["sylatec_upfile"].Rows.Count; i++)
                       {
                           uf = dsupfile.Tables["sylatec_upfile"].Rows[i]["file_name"].ToString();

                           this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<table width='95%' class='contentbox' cellpadding='0' cellspacing='0' border='0'>";
                           this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<tr valign=middle class='blue1'>";
                           this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<td align=left>";
                           this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<p>";
                           this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + Server.HtmlEncode(uf) + "----已上传成功文件!";
                           this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</p>";
                           this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</td>";
                           this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</tr>";
                           this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</table>";

                           // The stored file_name is used both as the saved name and as the
                           // display name, because the original client name is not kept in the
                           // table.
                           arrayfilename.Add(dsupfile.Tables["sylatec_upfile"].Rows[i]["file_name"].ToString());
                           arrayfileYname.Add(dsupfile.Tables["sylatec_upfile"].Rows[i]["file_name"].ToString());
                           arraysize.Add(Convert.ToInt32(dsupfile.Tables["sylatec_upfile"].Rows[i]["file_size"].ToString()));
                           arrayfileExtension.Add(dsupfile.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString());
                           // The fileid is stored here as a string, while uploads add an int;
                           // ok_Click converts each entry through ToString, so both forms work.
                           arrayfileMaxfile_id.Add(dsupfile.Tables["sylatec_upfile"].Rows[i]["fileid"].ToString());
                       }
                   }
            }

        }

        /// <summary>
        /// Replaces the panel with the empty-state box shown after a save or reset.
        /// </summary>
        private void sub_imageupfile()
        {
            this.imageupfile.InnerHtml = "";
            this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<table width='95%' height='300' class='contentbox' cellpadding='0' cellspacing='0' border='0'>";
            this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<tr valign=middle>";
            this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<td align=center>";
            this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<p>未上传文件</p>";
            this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</td>";
            this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</tr>";
            this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</table>";
        }

        /// <summary>
        /// Rebuilds the panel from scratch using every display name in arrayfileYname, so the
        /// caller must add the new name first. It also relabels the upload button so further files
        /// can be added.
        /// </summary>
        private void sub_imageupfile_show(string showtimes)
        {
            this.btnUpload.Text = "继续上传";
            this.imageupfile.InnerHtml = "";

            string uf = "";
            int countupload=arrayfileYname.Count;
            for (int i =0 ;i<countupload;i++)
            {
                uf = arrayfileYname[i].ToString();

                this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<table width='95%' class='contentbox' cellpadding='0' cellspacing='0' border='0'>";
                this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<tr valign=middle class='blue1'>";
                this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<td align=left>";
                this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "<p>";
                this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + Server.HtmlEncode(uf)+"----文件上传成功!";
                this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</p>";
                this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</td>";
                this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</tr>";
                this.imageupfile.InnerHtml = this.imageupfile.InnerHtml + "</table>";
            }		
        }

        /// <summary>
        /// Inserts one sylatec_upfile row for a saved upload and records its id. logid and
        /// file_title are left unset here; ok_Click fills them once the record is saved.
        /// </summary>
        private void sub_imageupfile_save(string timecs,string filenamecs,int sizecs,string fileExtensioncs)
        {
            string fileName = filenamecs;
            string s_time = timecs;
            // The virtual path mirrors the physical folder that upMorefile creates, the month
            // folder followed by the fixed files subfolder.
            string a_strFileNName = "/files/uploadfiles/" + s_time + "/files/" + fileName;
            int a_szFilesize = sizecs;
            string fileExtension = fileExtensioncs;

            string addtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // Single quotes in the text values are doubled so they survive inside the SQL
            // literals; the size is the whole-kilobyte figure computed by the caller.
            string strisnews = "insert into sylatec_upfile(file_name,file_path,file_ext,file_size,Isphoto,addtime) values('" + fileName.Replace("'", "''") + "','" + a_strFileNName.Replace("'", "''") + "','" + fileExtension.Replace("'", "''") + "'," + a_szFilesize.ToString() + ",2,'" + addtime + "')";
            accdb.ExceExecuteNonQuery(strisnews);
            //取刚提交保存的文件记录
            string strselfile = "select Max(fileid) from sylatec_upfile";
            // The largest fileid is taken to be the row just inserted and is appended to the id
            // list that ok_Click walks.
            int rFileMaxID = accdb.ExceExecuteScalar(strselfile);
            arrayfileMaxfile_id.Add(rFileMaxID);
        }

        private string gettime()
        {
            // Fourteen digits, year through seconds, used as the stored file name. Two uploads
            // within the same second get the same name.
            string d = DateTime.Now.ToString("yyyyMMddHHmmss");
            return d;
        }

        //保存上传的文件并记录	  
        private bool upMorefile()
        {
            // Handles one upload end to end: it checks the extension, records the names and size,
            // saves the file on disk, redraws the panel and inserts the table row. It returns
            // false after showing an alert when no file was chosen, the extension is refused or
            // any step throws.
            try
            {
                WebbUpload up = new WebbUpload();
                // The upload is fetched by the name of the file input field.
                UploadFile file = up.GetUploadFile("Fileupdate");
                string fileExtension; //文件扩展名
                string filePath;//客户端文件路径
                int fileSize;//文件大小
                string fileType;         //文件类型
                fileName = file.ClientFullPathName;//客户端文件路径
                if (fileName != string.Empty && fileName != null)
                {
                    fileExtension = System.IO.Path.GetExtension(fileName);//返回客户文件扩展名
                    // Lower-casing lets '.EXE' and '.exe' match alike. A match in
                    // Article_Post.a_ServerExt blocks the file before any list has been changed.
                    if (Array.IndexOf(Article_Post.a_ServerExt, fileExtension.ToLower()) >= 0)
                    {
                        this.Page.RegisterStartupScript("Startup", "<script>alert('不允许上传该类型的文件!')</script>");
                        return false;
                    }
                    // From here on, entries are added to the lists one by one. An exception after
                    // the first Add leaves the lists with different lengths.
                    arrayfileExtension.Add(fileExtension);
                    filePath = file.ClientFullPathName;
                    string fileloydname = file.ClientFullPathName.Substring(0, file.ClientFullPathName.LastIndexOf("\\") + 1);//客户文件本地地址
                    // Text after the last backslash is the display name, so 'C:\docs\a.pdf' gives
                    // 'a.pdf'. With no backslash, LastIndexOf returns -1, the start becomes 0 and
                    // the whole string is kept.
                    string fileloyd = file.ClientFullPathName.Substring(file.ClientFullPathName.LastIndexOf("\\") + 1);//客户文件本地原名
                    arrayfileYname.Add(fileloyd);
                    fileType = file.ContentType.ToString();// 上传文件类型
                    // The year-month text names the folder for this upload and is also stored in
                    // ViewState under "time".
                    string dataFile = DateTime.Now.ToString("yyyy-MM");
                    ViewState["time"] = dataFile;

                    string timenow = gettime();
                    // The saved name is the timestamp plus the original extension, for example
                    // fourteen digits followed by '.pdf'.
                    string newFileName = timenow + fileExtension; //文件名称 
                    arrayfilename.Add(newFileName);

                    // Integer division keeps whole kilobytes only: 5000 bytes gives 4, and any
                    // file under 1024 bytes is recorded as 0.
                    fileSize = Convert.ToInt32(file.FileSize.ToString()) / 1024;//文件大小
                    arraysize.Add(fileSize);

                    string serverpath = Server.MapPath("/files/uploadfiles/");
                    // The result is the mapped upload root plus the month folder plus the files
                    // folder and a separator, created if it is missing.
                    ServerFilePath = createfile("files", serverpath + dataFile + "/");
                    file.SaveAs(ServerFilePath + newFileName);
                    // The panel is redrawn before the row is inserted, so it lists this file even
                    // if the insert then fails.
                    sub_imageupfile_show(dataFile);
                    sub_imageupfile_save(dataFile, newFileName, fileSize, fileExtension);
                }
                else
                {
                    this.Page.RegisterStartupScript("Startup", "<script>alert('请选择上传文件!')</script>");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, whether from the upload component, the disk or the database, shows
                // the same alert as an empty selection.
                this.Page.RegisterStartupScript("Startup", "<script>alert('请选择上传文件!')</script>");
                return false;
            }
        }

        /// <summary>
        /// Returns true only for an exact, case-sensitive match of the text from the last dot
        /// onward, so '.JPG' gives false. A name with no dot makes Substring(-1) throw.
        /// </summary>
        private bool Check_FileType(string upfile)
        {
            //图片格式限制，可根据自己需求修改，新增或减少都行
            String[] filtname = { ".gif", ".jpg", ".jpeg", ".bmp", ".png" };
            int pad = upfile.LastIndexOf(".");
            //获取后缀名
            String filtstr = upfile.Substring(pad);
            //判断文件的后缀名是不是图片格式
            if (filtstr != string.Empty)
            {
                for (int i = 0; i < filtname.Length; i++)
                {
                    if (filtstr.Equals(filtname[i]))
                    {
                        return true;
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Returns serverpath + name + the directory separator and creates that folder when it is
        /// missing. Errors are swallowed and the path is still returned, so a failure only shows up
        /// when the file is saved there.
        /// </summary>
        private string createfile(string name, string serverpath)
        {
            string path = "";
            try
            {
                //构造创建文件时的文件路径
                path = serverpath + name + System.IO.Path.DirectorySeparatorChar.ToString();
                //如果不存在path路径
                if (!System.IO.Directory.Exists(path))
                {
                    //以path为路径创建文件夹
                    System.IO.Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
            }

            return path;
        }


        //保存数据
        private void ok_Click(object sender, System.EventArgs e)
        {
            // Validates in this order: title, at least one attached file, date, then class. Each
            // failure except the class lookup shows its own alert and stops before any database
            // write.
            try
            {
                // Counts ids, so files loaded from the record and files uploaded in this session
                // both count toward the 'at least one file' rule.
                int countfilemust = arrayfileMaxfile_id.Count;

                string tops = this.textfield.Text.Trim();// 得到标题
                if (tops == "" || tops == string.Empty)
                {
                    this.Page.RegisterStartupScript("Startup", "<script>alert('请输入保存文件的标题!')</script>");
                    return;
                }

                if (countfilemust == 0)
                {
                    this.Page.RegisterStartupScript("Startup", "<script>alert('请上传要保存的文件!')</script>");
                    return;
                }

                int fufei = 0;
                if (this.CheckBox1.Checked == true)
                    fufei = 1;
                else
                    fufei = 0;

                int showhide = 0;
                if (this.Checkbox2.Checked == true)
                    showhide = 1;
                else
                    showhide = 0;

                int ispwd = 0;
                string PwdMD5 = "";
                if (this.Checkbox3.Checked == true)
                {
                    if (this.txtpwd.Text.Length == 0)
                        PwdMD5 = "";
                    else
                        PwdMD5 = FormsAuthentication.HashPasswordForStoringInConfigFile(this.txtpwd.Text.Trim(), "MD5").ToUpper(); 

                    ispwd = 1;
                }
                else
                    ispwd = 0;

                string fileslog_topic = this.textfield.Text;
                string addtime = this.txtTime.Text.Trim();
                try
                {
                    // The parse result is only a check; the trimmed text itself is what gets
                    // written to addtime.
                    Convert.ToDateTime(this.txtTime.Text.Trim());
                }
                catch (Exception)
                {
                    this.Page.RegisterStartupScript("a", "<script>alert('请输入正确的日期格式');</script>");
                    return;
                }
                int ClassId = 0;
                // Index 0 is the placeholder and saves class id 0. Any other choice is looked up
                // by name, and a result of 0 or less ends the method without a message.
                if (this.dropTitile1.SelectedIndex ==0)
                    ClassId = 0;
                else
                {
                    string strselclass = "select class_id from sylatec_files_class where class_name='" + this.dropTitile1.SelectedValue.Replace("'", "''") + "'";
                     ClassId = accdb.ExceExecuteScalar(strselclass);
                     if (ClassId <= 0)
                         return;
                }

                // Checked with an empty password box keeps the stored password column untouched
                // and sets only the hidden flag. Unchecked also leaves that column out. Only a
                // checked box with text writes the uppercase MD5 hash.
                if ((ispwd == 1 && PwdMD5 == "") || (ispwd == 0)) //如果不用加密登录 或 已经加密
                {
                    // The record id comes from the query string, so a_id must still be present on
                    // the postback URL.
                    int fileslog_idss = Convert.ToInt32(Request.QueryString["a_id"].ToString());
     
                            string strisnews = "update sylatec_files_log set fileslog_topic='"+ fileslog_topic.Replace("'", "''") + "',fileslog_ishide="+ispwd+",fileslog_isfufei="+ fufei + ",fileslog_show_hide="+ showhide + ",fileslog_type_id="+ ClassId + ",addtime='"+ addtime.Replace("'", "''") + "' where fileslog_id=" + fileslog_idss;
                            accdb.ExceExecuteNonQuery(strisnews);

                            // Each listed upload, whether existing or new, has its logid set to
                            // this record and its title set to the record title; reattaching an
                            // existing file just rewrites the same values.
                            for (int i = 0; i < countfilemust; i++)	//更新上传的文件记录相关
                            {
                                int fileMaxId = Convert.ToInt32(arrayfileMaxfile_id[i].ToString());
                                string stupfile = "update sylatec_upfile set logid=" + fileslog_idss + ",file_title='"+ fileslog_topic.Replace("'", "''") + "' where fileid=" + fileMaxId;
                                accdb.ExceExecuteNonQuery(stupfile);
                            }
                }
                else
                      {
                        int fileslog_idss = Convert.ToInt32(Request.QueryString["a_id"].ToString());
     
                            string strisnews = "update sylatec_files_log set fileslog_topic='"+ fileslog_topic.Replace("'", "''") + "',fileslog_ishide="+ispwd+",fileslog_isfufei="+ fufei + ",fileslog_show_hide="+ showhide + ",fileslog_type_id="+ ClassId + ",addtime='" + addtime.Replace("'", "''") + "',fileslog_ispassword='" + PwdMD5 + "' where fileslog_id=" + fileslog_idss;
                            accdb.ExceExecuteNonQuery(strisnews);
                              

                            for (int i = 0; i < countfilemust; i++)	//更新上传的文件记录相关
                            {
                                int fileMaxId = Convert.ToInt32(arrayfileMaxfile_id[i].ToString());
                                string stupfile = "update sylatec_upfile set logid=" + fileslog_idss + ",file_title='" + fileslog_topic.Replace("'", "''") + "' where fileid=" + fileMaxId;
                                accdb.ExceExecuteNonQuery(stupfile);
                            }
                }
                
                    // On success the title, class, check boxes, button text and the name, size,
                    // extension and id lists are reset, and the panel shows the empty state.
                    this.Page.RegisterStartupScript("Startup", "<script>alert('修改文件记录成功!')</script>");
                    this.textfield.Text = "";
                    this.dropTitile1.SelectedIndex =0;
                    arrayfilename.Clear();
                    arraysize.Clear();
                    arrayfileExtension.Clear();
                    arrayfileMaxfile_id.Clear();
                    this.CheckBox1.Checked = false;
                    this.Checkbox2.Checked = false;
                    this.Checkbox3.Checked = false;
                    this.btnUpload.Text = "上传";
                    sub_imageupfile();
            }
                catch (Exception ex)
                {
                    // Any exception from validation, parsing or SQL ends up here, and only a
                    // generic failure message is shown.
                    accdb.MessageBox("修改文件记录失败");
                }
        }

        /// <summary>
        /// Clears the form and all five ViewState lists without touching the database. Rows already
        /// inserted by uploads remain, but they no longer appear in the lists that ok_Click would
        /// link.
        /// </summary>
        private void reset_Click(object sender, System.EventArgs e)
        {
            this.textfield.Text = "";
            this.dropTitile1.SelectedIndex =0;
            arrayfilename.Clear();
            arraysize.Clear();
            arrayfileExtension.Clear();
            arrayfileMaxfile_id.Clear();
            arrayfileYname.Clear();
            this.CheckBox1.Checked = false;
            this.Checkbox2.Checked = false;
            this.Checkbox3.Checked = false;
            this.btnUpload.Text = "上传";
            sub_imageupfile();
        }

        //保存上传文件
        private void btnUpload_Click(object sender, System.EventArgs e)
        {
            // The bool result is ignored because upMorefile reports each outcome to the user
            // itself.
            upMorefile();
        }

        //设置上传进度条显示
        private void btnUpload_Load(object sender, System.EventArgs e)
        {
            //获取试试提交按钮
            Button saveButton = sender as Button;
            //创建进度条
            WebbUpload up = new WebbUpload();
            //创建并显示进度条
            up.RegisterProgressBar(saveButton);
        }

        /// <summary>
        /// Shows or hides the password label and box. Unchecking also empties the box, so no
        /// earlier text is carried into a later save.
        /// </summary>
        private void Checkbox3_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.Checkbox3.Checked == true)
            {
                     this.lblPwd.Visible = true;
                     this.txtpwd.Visible = true;
            }
            else
            {
                     this.lblPwd.Visible = false;
                     this.txtpwd.Visible = false;
                     this.txtpwd.Text="";
            }
            
        }
}
}
