/*
 * Lets a logged-in administrator edit one photo record from the sylatec_photo_log table and add
 * more pictures to it. On first load it fills the class list, the form fields and the gallery for
 * the a_id query value. Each upload stores the original under a year-month "max" folder, writes a
 * JPEG thumbnail under "min", inserts a sylatec_upfile row and remembers that row's id in
 * ViewState. Pressing ok rewrites the log record and links every remembered file id to it. The
 * ViewState lists carry the gallery across postbacks.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using sylatec.Upload;

namespace sylatec.admin
{
	public class Photo_update : System.Web.UI.Page
	{
        protected System.Web.UI.HtmlControls.HtmlTextArea TEXTAREA1;
        protected Button reset;
        protected Button ok;
        protected CheckBox CheckBox1;
        protected CheckBox Checkbox2;
        protected CheckBox Checkbox3;
        protected TextBox textfield;
        protected Button btnUpload;
        protected DropDownList dropTitile1;
        protected System.Web.UI.HtmlControls.HtmlInputFile Fileupdate;
        protected System.Web.UI.HtmlControls.HtmlGenericControl imageupfile;
        protected TextBox txtTime;
        protected TextBox txtpwd;
        protected Label lblPwd;
        /// <summary>
        /// Shared by every query on the page. All SQL in this class is assembled by string
        /// concatenation and passed to this object.
        /// </summary>
        private DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();
        /// <summary>
        /// The four ViewState-backed lists survive postbacks and are created only on the first
        /// load. Each upload appends to all four, as does each existing file that BindDataPage
        /// reads in.
        /// </summary>
        private System.Collections.ArrayList arrayfilename { get { return (System.Collections.ArrayList)ViewState["arrayfilename"]; } set { ViewState["arrayfilename"] = value; } }
        private System.Collections.ArrayList arraysize { get { return (System.Collections.ArrayList)ViewState["arraysize"]; } set { ViewState["arraysize"] = value; } }
        private System.Collections.ArrayList arrayfileExtension { get { return (System.Collections.ArrayList)ViewState["arrayfileExtension"]; } set { ViewState["arrayfileExtension"] = value; } }
        /// <summary>
        /// Holds sylatec_upfile ids: strings when read by BindDataPage, ints when added after an
        /// insert. ok_Click converts each entry through ToString before use.
        /// </summary>
        private System.Collections.ArrayList arrayfileMaxfile_id { get { return (System.Collections.ArrayList)ViewState["arrayfileMaxfile_id"]; } set { ViewState["arrayfileMaxfile_id"] = value; } }
        /// <summary>
        /// Physical folder paths for the original and the thumbnail, as returned by createfile
        /// during the latest upload.
        /// </summary>
        private string ServerFilePath;
        private string ServersmallFilePath;
        private string fileName;//上传文件在客户端的完整路径名
        /// <summary>
        /// upMorefile branches on this value, but both branches do the same save-then-shrink steps.
        /// </summary>
        public int isworter = 1;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // 读取cookie，判断管理员是否已经登陆
            if (Request.Cookies["login"] != null)
            {
                // 取得cookie

                HttpCookie cookie = Request.Cookies["login"];
                // The login cookie holds an admin id. A non-numeric value makes Convert.ToInt32
                // throw here, before any redirect.
                int admin_id = System.Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString()));
                string str_select = "select count(*) from sylatec_admin_login where admin_id="+admin_id;
                // The page continues only if a login row exists for that id; otherwise the visitor
                // is sent to the login page.
                int count=accdb.ExceExecuteScalar(str_select);

                if (count > 0)
                {
                    if (!IsPostBack)
                    {
                        //绑定类型
                        string sql = "select class_name from sylatec_photo_class";
                        // The table name passed here differs from the queried table, so the result
                        // is read as Tables[0] rather than by name.
                        DataSet ds = accdb.ExceExecuteNonQuery(sql, "sylatec_ article_class");
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // Class names are appended after any items already in the list.
                            // ok_Click treats index 0 as "no class", so the first item must be one
                            // that did not come from this loop.
                            dropTitile1.Items.Add(ds.Tables[0].Rows[i]["class_name"].ToString());
                        }
                        // Fresh lists are made only on the first request. Postbacks reuse whatever
                        // ViewState restored, so uploads from earlier postbacks are kept.
                        arrayfilename = new System.Collections.ArrayList();
                        arraysize = new System.Collections.ArrayList();
                        arrayfileExtension = new System.Collections.ArrayList();
                        arrayfileMaxfile_id = new System.Collections.ArrayList();
                        // Without an a_id there is no record to edit, so the user goes back to the
                        // photo list.
                        if (Request.QueryString["a_id"]==null)
                        {
                            Response.Redirect("Photo_List.aspx");
                        }else
                        {
                            BindDataPage(System.Convert.ToInt32(Request.QueryString["a_id"].ToString()));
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

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs first so the handlers, including Page_Load on the Load
			// event, are attached before the base class raises any events.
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

        /*由于使用的是System.Drawing.Image.GetThumbnailImageAbort所需要的回调的类型，
	       但该回调将永远不会执行你可以简单的返回 true*/	
	   public bool ThumbnailCallback()
	   { 
		   // Returns false. Passed as the abort delegate to every GetThumbnailImage call in
		   // ReducedImages.
		   return false; 
	   }


        //图片按比例缩小到指定的宽度和高度

        /// <summary>
        /// 按比例缩小图片
        /// </summary>
        /// <returns></returns>
        private bool ReducedImages(int Width, int Height,string targetFilePath,string fileName)
        {
            // Fits the image into Width x Height while keeping its shape, then saves it as JPEG at
            // targetFilePath. The ratio test uses integer division. With the 80x60 limits
            // upMorefile passes, Width / Height is 1. A 1000x300 image gives 3, takes the wide
            // branch, and becomes 80x24.
            try
            {
                System.Drawing.Image image = System.Drawing.Image.FromFile(fileName);
                System.Drawing.Image thumbnailImage;
                System.Drawing.Image.GetThumbnailImageAbort callback = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);


                if (image.Width > Width || image.Height > Height)
                {
                    int smallerWidth, smallerHeight;// <=限定的宽和高
                    // A 300x400 image gives 0 <= 1, so smallerWidth = 300*60/400 = 45, giving a
                    // 45x60 thumbnail.
                    if (image.Width / image.Height <= Width / Height)
                    {
                        //说明原图宽度比较小,根据高度进行判断
                        smallerWidth = (image.Width * Height) / image.Height; if (smallerWidth > Width)
                        { //重新计算高度（原因是根据高度计算的宽度超出了限定的宽度）
                            // Because the ratio test truncates, a 150x100 image also lands in this
                            // branch. Its width from height is 150*60/100 = 90, which is over 80,
                            // so the height is recomputed as 100*80/150 = 53, giving 80x53.
                            smallerHeight = (image.Height * Width) / image.Width;
                            thumbnailImage = image.GetThumbnailImage(Width, smallerHeight, callback, IntPtr.Zero);
                            thumbnailImage.Save(targetFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                            thumbnailImage.Dispose();
                            image.Dispose();

                        }
                        else
                        {
                            thumbnailImage = image.GetThumbnailImage(smallerWidth, Height, callback, IntPtr.Zero);
                            thumbnailImage.Save(targetFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                            thumbnailImage.Dispose();
                            image.Dispose();
                        }

                        return true;
                    }
                    else
                    {
                        // (image.Width/image.Height >= Width/Height)说明原 图宽度相对较宽,根据宽度进行判断
                        smallerHeight = (image.Height * Width) / image.Width;
                        thumbnailImage = image.GetThumbnailImage(Width, smallerHeight, callback, IntPtr.Zero);
                        thumbnailImage.Save(targetFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        thumbnailImage.Dispose();
                        image.Dispose();

                        return true;

                    }

                }
                else
                {
                    // Images already within the limits are copied at their own size, still
                    // re-encoded as JPEG.
                    thumbnailImage = image.GetThumbnailImage(image.Width, image.Height, callback, IntPtr.Zero);
                    thumbnailImage.Save(targetFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                    thumbnailImage.Dispose();
                    image.Dispose();

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure while loading, resizing or saving is shown through accdb.MessageBox,
                // and false is returned. upMorefile ignores the result.
                accdb.MessageBox(ex.Message);
                return false;
            }

        }

        //绑定显示数据
        private void BindDataPage(int a_id)
        {
            // Loads the record named by a_id into the form. If no row matches, nothing is shown
            // and the file lists stay empty.
            string sql = "select * from sylatec_photo_log where photolog_id=" + a_id;
            DataSet ds = accdb.ExceExecuteNonQuery(sql, "sylatec_photo_log");
            if (ds.Tables["sylatec_photo_log"].Rows.Count > 0)
            {
                textfield.Text = ds.Tables["sylatec_photo_log"].Rows[0]["photolog_topic"].ToString();
                // ExceExecuteScalar2 returns the class name as text. When it comes back empty, the
                // fixed "unselected" item is chosen, so the list must contain an item with that
                // value.
                string str=accdb.ExceExecuteScalar2("select class_name from sylatec_photo_class where class_id="+ds.Tables["sylatec_photo_log"].Rows[0]["photolog_type_id"]);
                if (str=="")
                {
                    dropTitile1.SelectedValue = "未选择";
                }
                else
                {
                    dropTitile1.SelectedValue = str;
                }
                // The three flag columns are expected to hold numbers; 1 ticks the matching box
                // and anything else clears it.
                int isfufei=System.Convert.ToInt32(ds.Tables["sylatec_photo_log"].Rows[0]["photolog_isfufei"].ToString());
                if (isfufei == 1)
                {
                    CheckBox1.Checked = true;
                }
                else
                    CheckBox1.Checked = false;

                int isdir = System.Convert.ToInt32(ds.Tables["sylatec_photo_log"].Rows[0]["photolog_show_hide"].ToString());
                if (isdir == 1)
                {
                    Checkbox2.Checked = true;
                }
                else
                    Checkbox2.Checked = false;
                int ishide = System.Convert.ToInt32(ds.Tables["sylatec_photo_log"].Rows[0]["photolog_ishide"].ToString());
                if (ishide == 1)
                {
                    Checkbox3.Checked = true;

                    // A hidden record also reveals the password box. The stored hash is not loaded
                    // back into it.
                    txtpwd.Visible = true;
                    lblPwd.Visible = true;
                }
                else
                    Checkbox3.Checked = false;

                txtTime.Text = ds.Tables["sylatec_photo_log"].Rows[0]["addtime"].ToString();
                // Existing pictures of this record are rows with Isphoto=1 and this logid.
                string sql2 = "select * from sylatec_upfile where Isphoto=1 and logid=" + a_id;
                DataSet ds2 = accdb.ExceExecuteNonQuery(sql2, "sylatec_upfile");
                if (ds2.Tables["sylatec_upfile"].Rows.Count > 0)
                {

                    for (int j = 0; j < ds2.Tables["sylatec_upfile"].Rows.Count; j++)
                    {
                        // The stored preview column already holds the thumbnail's virtual path, so
                        // it is used directly as the img src.
                        string filename = ds2.Tables["sylatec_upfile"].Rows[j]["preview"].ToString();
                        //整体效果HTML代码显示
                        imageupfile.InnerHtml += "<div class='filepic'>";
                        imageupfile.InnerHtml += "<table width='90' border='0' cellpadding='0' cellspacing='1' bgcolor='#E6E6E6'>";
                        imageupfile.InnerHtml += "<tr>";
                        imageupfile.InnerHtml += "<td height='70' colspan='2' align='center' bgcolor='#FFFFFF'><div class='fileimg'>";
                        imageupfile.InnerHtml += "<img src='" + filename + "' border='0' />";
                        imageupfile.InnerHtml += "<div></td></tr></table>";
                        imageupfile.InnerHtml += "</div>";
                        // Existing files join the same lists as new uploads. Their ids are
                        // therefore re-linked and re-titled when ok is pressed.
                        arrayfilename.Add(ds2.Tables["sylatec_upfile"].Rows[j]["file_name"].ToString());
                        arraysize.Add(System.Convert.ToInt32(ds2.Tables["sylatec_upfile"].Rows[j]["file_size"].ToString()));
                        arrayfileExtension.Add(ds2.Tables["sylatec_upfile"].Rows[j]["file_ext"].ToString());
                        arrayfileMaxfile_id.Add(ds2.Tables["sylatec_upfile"].Rows[j]["fileid"].ToString());
                    }

                }
            }
 
        }

        //子过程，显示多个的选择
        private void sub_imageupfile()
        {
            // Replaces the gallery with a placeholder table saying no photo has been uploaded. It
            // is used after saving or resetting, once the lists are cleared.
            imageupfile.InnerHtml = "";

            //整体效果HTML代码显示
            imageupfile.InnerHtml += "<table width='95%' height='300' class='contentbox' cellpadding='0' cellspacing='0' border='0'>";
            imageupfile.InnerHtml += "<tr valign=middle>";
            imageupfile.InnerHtml += "<td align=center>";
            imageupfile.InnerHtml += "<p>未上传照片</p>";
            imageupfile.InnerHtml += "</td>";
            imageupfile.InnerHtml += "</tr>";
            imageupfile.InnerHtml += "</table>";

        }

        //子过程，显示多个的选择
        private void sub_imageupfile_show(string showtimes)
        {
            // Rebuilds the whole gallery from arrayfilename after each upload. The button text
            // switches to the "continue uploading" label.
            btnUpload.Text = "继续上传";
            imageupfile.InnerHtml = "";

            int colCounti = arrayfilename.Count;
            string imageurl="";
            string imageurlmin="";
            for (int i = 0; i < colCounti; i++)
            {
                imageurl = arrayfilename[i].ToString();
                // The thumbnail path is derived from the file name. Characters 0–4 and 4–6 of the
                // timestamp name are the year and month, which match the yyyy-MM folder the file
                // was saved in.
                imageurlmin = "/files/uploadfiles/" + imageurl.Substring(0, 4) + "-" + imageurl.Substring(4, 2) + "/min/" + imageurl;

                //整体效果HTML代码显示
                imageupfile.InnerHtml += "<div class='filepic'>";
                imageupfile.InnerHtml += "<table width='100' border='0' cellpadding='0' cellspacing='1' bgcolor='#E6E6E6'>";
                imageupfile.InnerHtml += "<tr>";
                imageupfile.InnerHtml += "<td height='80' colspan='2' align='center' bgcolor='#FFFFFF'><div class='fileimg'>";
                imageupfile.InnerHtml += "<img src='"+imageurlmin+"' border='0' />";
                imageupfile.InnerHtml += "<div></td></tr></table>";
                imageupfile.InnerHtml += "</div>";

            }
        }

        /// <summary>
        /// Records one uploaded picture in sylatec_upfile. The max and min virtual paths mirror the
        /// folders upMorefile wrote to. The row is inserted without a logid; ok_Click sets that
        /// later.
        /// </summary>
        private void sub_imageupfile_save(string timecs, string filenamecs, int sizecs, string fileExtensioncs)
        {
            string filename = filenamecs;
            string thetimes = timecs;
            string photomax = "/files/uploadfiles/"+thetimes+"/max/" + filename;
            string photmin = "/files/uploadfiles/"+thetimes+"/min/" + filename;
            int size = sizecs;
            string fileExtension = fileExtensioncs;
            string thedatetime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


            string sqlin = "insert into sylatec_upfile(file_name,file_path,file_ext,file_size,Isphoto,addtime,preview) values('" + filename + "','" + photomax + "','" + fileExtension + "'," + size + ",1,'" + thedatetime + "','" + photmin + "')";
            accdb.ExceExecuteNonQuery(sqlin);
            // The largest fileid is taken as the id of the row just inserted and remembered so
            // ok_Click can link it.
            string sql = "select Max(fileid) from sylatec_upfile";
            int maxfileid = accdb.ExceExecuteScalar(sql);
            arrayfileMaxfile_id.Add(maxfileid);


     

          

        }


        #region 上传文件
        //显示现在的时间
        private string gettime()
        {
            // A 14-digit local timestamp down to the second. upMorefile uses it as the stored file
            // name.
            string   time = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            return time;
        }




        //子过程，功能：判断上传文件，并进行文件上传操作，保存到新建的文件目录下
        private bool upMorefile()
        {
            // Handles one upload per click. It validates the extension, saves the original and a
            // thumbnail, redraws the gallery, and inserts the database row, in that order. It
            // returns false after showing an alert when no file is chosen, the type is rejected,
            // or anything throws.
            try
            {
                string filetitle;
                WebbUpload webu = new WebbUpload();
                // WebbUpload reads the posted file from the form field named "Fileupdate". The
                // page's file control has the same id.
                UploadFile file = webu.GetUploadFile("Fileupdate");//获取上传的文件
                
                fileName = file.ClientFullPathName;//获取上传文件在客户端的完整路径
                if (fileName != null && fileName != string.Empty)
                {

                    string fileExtension = System.IO.Path.GetExtension(fileName);
                    // The extension is added to the list before Check_FileType runs.
                    arrayfileExtension.Add(fileExtension);//保存遍历的文件类型
                    filetitle = file.ClientFullPathName;
                    //获取上载文件的客户端目录路径
                    string ClientFilePath = file.ClientFullPathName.Substring(0, file.ClientFullPathName.LastIndexOf("\\") + 1);

                    string ContentType = file.ContentType.ToString();//获取上传文件的类型
                    // Year-month folder name, also kept in ViewState["time"].
                    string timecs=DateTime.Now.ToString("yyyy-MM");
                    this.ViewState["time"] = timecs;




                    if (Check_FileType(fileExtension))
                    {


                        string time = gettime();
                        // The new name is the timestamp plus the original extension, so the
                        // client's file name is not reused on the server.
                        string newFileName = time + fileName.Substring(fileName.LastIndexOf("."));
                        arrayfilename.Add(newFileName);//保存遍历的文件名
                        // Size is stored in whole kilobytes with integer division, so a 1500-byte
                        // file records 1.
                        int size = Convert.ToInt32(file.FileSize.ToString()) / 1024;
                        arraysize.Add(size);//保存遍历的文件大小

                        // Both folders are created if missing: .../uploadfiles/yyyy-MM/max/ for
                        // originals and .../min/ for thumbnails.
                        string MainServerPath = this.Server.MapPath("/files/uploadfiles/"); //主路径文件夹路径
                        ServerFilePath = createfile("max", MainServerPath + timecs + "/");
                        ServersmallFilePath = createfile("min", MainServerPath + timecs + "/");
                        if (isworter == 1)
                        {
                            file.SaveAs(ServerFilePath + newFileName); //保存到服务器
                            this.Dispose();
                            // The thumbnail is made from the copy just saved on the server, so
                            // SaveAs must run first.
                            ReducedImages(80, 60, ServersmallFilePath + newFileName, ServerFilePath + newFileName);
                            this.Dispose();

                        }
                        else
                        {
                            file.SaveAs(ServerFilePath + newFileName); //保存到服务器
                            this.Dispose();
                            ReducedImages(80, 60, ServersmallFilePath + newFileName, ServerFilePath + newFileName);
                            this.Dispose();

                        }
                        // The gallery is redrawn before the row is inserted. The lists already
                        // include the new name from the steps above.
                        sub_imageupfile_show(timecs);
                        sub_imageupfile_save(timecs, newFileName, size, fileExtension);//保存数据库


                    }
                    else
                    {
                        this.Page.RegisterStartupScript("Startup", "<script>alert('请上传照片!')</script>");
                        return false;
                    }

                }
                else
                {
                    this.Page.RegisterStartupScript("Startup", "<script>alert('请选择上传文件!')</script>");

                    return false;
                }

                return true;


            }
            catch (Exception)
            {
                // Every exception in this method, whether from the upload helper, file saving or
                // the database, ends here with the "please select a file" alert.
                this.Page.RegisterStartupScript("Startup", "<script>alert('请选择上传文件!')</script>");
                return false;
            }

        }

        //过程，判断上传文件是否有效
        private bool Check_FileType(string upfile)
        {
            // Receives the extension from Path.GetExtension, so the dot is at position 0 and the
            // whole string is compared. A file with no extension passes an empty string;
            // LastIndexOf then returns -1, Substring throws, and upMorefile's catch shows its
            // alert.
            int fi = upfile.LastIndexOf(".");//获取文件扩展名的位置 
            string str_FileName = upfile.Substring(fi, upfile.Length);//获取文件名
            string[] filesType = { ".gif", ".jpg", ".jpeg", ".bmp", ".png" };
            if (str_FileName != null && str_FileName != String.Empty)//判断被遍历的文件扩展名是否为空
            {
                for (int i = 0; i < filesType.Length; i++)//在数组中就行遍历查找
                {
                    //判断用户上传的.type类型是否与指定数组的类型是否匹配
                    if (str_FileName.Equals(filesType[i], StringComparison.OrdinalIgnoreCase))
                    {
                        return true;

                    }
                }
            }
            return false;

        }

        //子过程，创建文件夹和文件
        private string createfile(string name, string serverpath)
        {
            // Returns serverpath + name + a directory separator and creates that folder when
            // absent. Errors are swallowed and the path is returned anyway, so a failure shows up
            // later when the file is saved.
            string path = "";
            try
            {
                //创建文件夹(也可引用一个类，这里写了个通用过程

                path = serverpath + name + System.IO.Path.DirectorySeparatorChar;
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

            }
            catch (Exception)
            {
            }
            return path;
        }
        #endregion

		/// <summary>
		/// Saves the edited record. It needs a non-empty title, at least one remembered file id, a
		/// parseable date, and either the first dropdown item or a class name found in
		/// sylatec_photo_class. An unknown class name returns without any message.
		/// </summary>
		private void ok_Click(object sender, System.EventArgs e)
		{
            try
            {
                int count = arrayfileMaxfile_id.Count;
                string title = textfield.Text.Trim();
                if (title == ""||title==string.Empty)
                {
                    this.Page.RegisterStartupScript("Startup", "<script>alert('请输入保存照片的标题!')</script>");
                    return;
                }
                if (count==0)
                {
                    this.Page.RegisterStartupScript("Startup", "<script>alert('请上传要保存的照片!')</script>");
                    return;
                }
                
                int isfufei = 0;
                if (CheckBox1.Checked == true)
                {
                    isfufei = 1;
                }
                else
                {
                    isfufei = 0;
                }

                int isdir = 0;
                if (Checkbox2.Checked == true)
                {
                    isdir = 1;

                }
                else
                {
                    isdir = 0;
                }

                int ispassword = 0;
                string password="";
                if (Checkbox3.Checked == true)
                {
                    ispassword = 1;
                    if (txtpwd.Text.Length==0)
                    {
                        password="";
                    }else
                        password = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(txtpwd.Text.Trim(),"MD5").ToUpper();
                }
                else
                    ispassword = 0;


                // Single quotes are doubled so the title and date can sit inside SQL string
                // literals.
                string thetext = textfield.Text.Replace("'", "''");
                string time = txtTime.Text.Trim().Replace("'", "''");

               
                try
                {
                    // This call only validates the date; the stored value is the original text,
                    // not the parsed date.
                    System.Convert.ToDateTime(txtTime.Text.Trim());
                }
                catch (Exception)
                {
                    this.Page.RegisterStartupScript("a", "<script>alert('请输入正确的日期格式');</script>");
                    return;
                }

                int class_id = 0;

                if (dropTitile1.SelectedIndex == 0)
                {
                    class_id = 0;
                }
                else
                {
                    string sqlbijiao = "select class_id from sylatec_photo_class where class_name='" + dropTitile1.SelectedValue.Replace("'", "''") + "'";
                    class_id = accdb.ExceExecuteScalar(sqlbijiao);

                    if (class_id <= 0)
                        return;
                }
                //把记录列表的内容进行更新保存



                if (ispassword == 1 && password == "" || ispassword == 0)
                {
                    int photolog_id = System.Convert.ToInt32(Request.QueryString["a_id"].ToString());
                    string strin = "update sylatec_photo_log set photolog_topic='" + thetext + "',photolog_ishide=" + ispassword + ",photolog_isfufei=" + isfufei + ",photolog_show_hide=" + isdir + ",photolog_type_id=" + class_id + ",addtime='" + time + "' where photolog_id=" + photolog_id;
                    accdb.ExceExecuteNonQuery(strin);
                    //根据文件名，保存到材料表中
                    for (int i = 0; i < count; i++)
                    {
                        // Every remembered id is re-linked to this record and given the new title.
                        // This covers files loaded by BindDataPage as well as new uploads.
                        int ids = System.Convert.ToInt32(arrayfileMaxfile_id[i].ToString());
                        string sql = "update sylatec_upfile set logid=" + photolog_id + ",file_title='" + thetext + "' where fileid=" + ids;
                        accdb.ExceExecuteNonQuery(sql);
                    }

                }
                else
                {
                    int photolog_id = System.Convert.ToInt32(Request.QueryString["a_id"].ToString());
                    string strin = "update sylatec_photo_log set photolog_topic='" + thetext + "',photolog_ishide=" + ispassword + ",photolog_isfufei=" + isfufei + ",photolog_show_hide=" + isdir + ",photolog_type_id=" + class_id + ",addtime='" + time + "',photolog_ispassword='" + password + "' where photolog_id=" + photolog_id;
                    accdb.ExceExecuteNonQuery(strin);
                    //根据文件名，保存到材料表中
                    for (int i = 0; i < count; i++)
                    {
                        int ids = System.Convert.ToInt32(arrayfileMaxfile_id[i].ToString());
                        string sql = "update sylatec_upfile set logid=" + photolog_id + ",file_title='" + thetext + "' where fileid=" + ids;
                        accdb.ExceExecuteNonQuery(sql);
                    }

                }



                this.Page.RegisterStartupScript("Startup", "<script>alert('修改照片记录成功!')</script>");

                // After success the form and all four lists are cleared and the placeholder is
                // shown. txtTime and txtpwd keep their text.
                textfield.Text = "";
                dropTitile1.SelectedIndex = 0;
                arrayfilename.Clear();
                arraysize.Clear();
                arrayfileExtension.Clear();
                arrayfileMaxfile_id.Clear();
                CheckBox1.Checked = false;
                Checkbox2.Checked = false;
                Checkbox3.Checked = false;
                btnUpload.Text = "上传";
                sub_imageupfile();
            }
            catch (Exception)
            {
                // Any exception, including a failed update part-way through the file loop, shows a
                // single failure message. Updates that already ran are not undone here.
                accdb.MessageBox("修改照片记录失败");
            }

		}

		/// <summary>
		/// Clears the form and the page's lists without touching the database. Rows that
		/// sub_imageupfile_save has already inserted remain in sylatec_upfile.
		/// </summary>
		private void reset_Click(object sender, System.EventArgs e)
		{
            textfield.Text = "";
            dropTitile1.SelectedIndex = 0;
            arrayfilename.Clear();
            arraysize.Clear();
            arrayfileExtension.Clear();
            arrayfileMaxfile_id.Clear();
            CheckBox1.Checked = false;
            Checkbox2.Checked = false;
            Checkbox3.Checked = false;
            btnUpload.Text = "上传";
            sub_imageupfile();

		}

		private void btnUpload_Click(object sender, System.EventArgs e)
		{
			// The true/false result is not used; upMorefile shows its own alerts.
			upMorefile();
		}

		private void btnUpload_Load(object sender, System.EventArgs e)
		{
			// Runs on every load of the upload button and has WebbUpload attach its progress-bar
			// attribute to it.
			Button btn = sender as Button;
			WebbUpload webUpload = new WebbUpload();
			webUpload.RegisterProgressBar(btn); // Add attribute to Upload button
		}

		private void Checkbox3_CheckedChanged(object sender, System.EventArgs e)
		{
            // Shows the password label and box only while the hide option is ticked. Unticking
            // also empties the box, so ok_Click sees no password.
            if (Checkbox3.Checked == true)
            {
                lblPwd.Visible = true;
                txtpwd.Visible = true;
            }
            else
            {
                lblPwd.Visible = false;
                txtpwd.Visible = false;
                txtpwd.Text = "";
            }

		}

	}
}
