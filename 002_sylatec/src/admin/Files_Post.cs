/*
 * Admin page that lets a logged-in administrator upload files one at a time and then save them
 * together as one titled record. Each upload through upMorefile does four things: it saves the
 * file on disk under a month folder, inserts a sylatec_upfile row, remembers that row's id, and
 * adds the client name, server name, size and extension to ArrayLists. Those lists are kept in
 * ViewState so they survive postbacks. ok_Click then inserts one sylatec_files_log row and points
 * every remembered upfile row at it, after which the lists are cleared; reset_Click clears them
 * without saving. Page_Load must create the lists on the first request, because the upload, save
 * and reset handlers all use them.
 */
using System;
using System.IO;
using System.Web;
using System.Data;
using System.Net.Mail;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DataBaseAccess;
using System.Web.Security;
using sylatec.Upload;


namespace sylatec.admin
{
	/// <summary>
	/// Files_Post 的摘要说明。
	/// </summary>
	public class Files_Post : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlTextArea TEXTAREA1;
		protected System.Web.UI.WebControls.Button reset;
		protected System.Web.UI.WebControls.Button ok;
		

		private DataBaseAccess.AccessDataBase accdb = new AccessDataBase();

		protected System.Web.UI.WebControls.CheckBox CheckBox1;
		protected System.Web.UI.WebControls.CheckBox Checkbox2;
		protected System.Web.UI.WebControls.CheckBox Checkbox3;

		
		protected System.Web.UI.WebControls.TextBox textfield;
		
		protected System.Web.UI.WebControls.Button btnUpload;		
		protected System.Web.UI.WebControls.DropDownList dropTitile1;

		protected System.Web.UI.HtmlControls.HtmlInputFile Fileupdate;		
		protected System.Web.UI.HtmlControls.HtmlGenericControl imageupfile;
		
		
        /// <summary>
        /// Administrator id parsed from the login cookie in Page_Load; ok_Click writes it into
        /// file_author_id.
        /// </summary>
        int int_admin;
        /// <summary>
        /// Parallel lists held in ViewState: upMorefile and sub_imageupfile_save append to them,
        /// while ok_Click and reset_Click clear them. Each is null until Page_Load's first
        /// non-postback request creates it.
        /// </summary>
        System.Collections.ArrayList arrayfilename { get { return (System.Collections.ArrayList)ViewState["arrayfilename"]; } set { ViewState["arrayfilename"]=value; } }
        System.Collections.ArrayList arraysize { get { return (System.Collections.ArrayList)ViewState["arraysize"]; } set { ViewState["arraysize"]=value; } }
		System.Collections.ArrayList arrayfileExtension { get { return (System.Collections.ArrayList)ViewState["arrayfileExtension"]; } set { ViewState["arrayfileExtension"]=value; } }
		System.Collections.ArrayList arrayfileMaxfile_id { get { return (System.Collections.ArrayList)ViewState["arrayfileMaxfile_id"]; } set { ViewState["arrayfileMaxfile_id"]=value; } }
        System.Collections.ArrayList arrayfileYname { get { return (System.Collections.ArrayList)ViewState["arrayfileYname"]; } set { ViewState["arrayfileYname"]=value; } }				
        /// <summary>
        /// Physical folder that createfile returns for the current upload; unlike the lists, it is
        /// not kept across requests.
        /// </summary>
        string ServerFilePath;

		protected System.Web.UI.WebControls.TextBox txtpwd;
        protected System.Web.UI.WebControls.Label lblPwd;
        string fileName;

		
		private void Page_Load(object sender, System.EventArgs e)
		{
            // Access requires a "login" cookie whose value converts to an admin id present in
            // sylatec_admin_login; otherwise the browser is sent to admin_login.aspx. A
            // non-numeric cookie value makes Convert.ToInt32 throw.
            if (Request.Cookies["login"] != null)
            {
                HttpCookie cookie = Request.Cookies["login"];
                string sql = "select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString())) + "";
                int_admin = Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString()));
                if (accdb.ExceExecuteScalar(sql) > 0)
                {


                    // Only on the first request are the category dropdown filled from
                    // sylatec_files_class and the empty lists created; on postbacks both come back
                    // from view state.
                    if (!this.IsPostBack)
                    {
                        string cmdtxt = "select class_name from sylatec_files_class";
                        System.Data.DataSet ds = accdb.ExceExecuteNonQuery(cmdtxt, "sylatec_files_class");
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            dropTitile1.Items.Add(ds.Tables["sylatec_files_class"].Rows[i]["class_name"].ToString());

                        }
                        arrayfilename = new System.Collections.ArrayList();

                        arraysize = new System.Collections.ArrayList();
						arrayfileExtension = new System.Collections.ArrayList();
						arrayfileMaxfile_id = new System.Collections.ArrayList();
                        arrayfileYname = new System.Collections.ArrayList();

                        sub_imageupfile();
                    }
                }
                else
                    Response.Redirect("admin_login.aspx");
            }
            else
                Response.Redirect("admin_login.aspx");  
		
		}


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
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			this.btnUpload.Load += new System.EventHandler(this.btnUpload_Load);
			this.Checkbox3.CheckedChanged += new System.EventHandler(this.Checkbox3_CheckedChanged);
			this.ok.Click += new System.EventHandler(this.ok_Click);
			this.reset.Click += new System.EventHandler(this.reset_Click);

			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal; null becomes an
		/// empty string.
		/// </summary>
		private static string SqlText(string value)
		{
			if(value == null)
				return "";
			return value.Replace("'", "''");
		}
		
		/// <summary>
		/// Replaces the status panel with the placeholder table shown before any file has been
		/// uploaded.
		/// </summary>
		private void sub_imageupfile()
		{			
            imageupfile.InnerHtml = "";
			imageupfile.InnerHtml = "<table width='95%' height='300' class='contentbox' cellpadding='0' cellspacing='0' border='0'>";
			imageupfile.InnerHtml = imageupfile.InnerHtml + "<tr valign=middle>";
			imageupfile.InnerHtml = imageupfile.InnerHtml + "<td align=center>";
			imageupfile.InnerHtml = imageupfile.InnerHtml + "<p>未上传文件</p>";
			imageupfile.InnerHtml = imageupfile.InnerHtml + "</td>";
			imageupfile.InnerHtml = imageupfile.InnerHtml + "</tr>";
			imageupfile.InnerHtml = imageupfile.InnerHtml + "</table>";
		}

		
		/// <summary>
		/// Rebuilds the status panel with one HTML-encoded row per client file name in
		/// arrayfileYname, and recaptions the upload button to invite another upload.
		/// </summary>
		private void sub_imageupfile_show( string showtimes)
		{			
			btnUpload.Text	= "继续上传";

			imageupfile.InnerHtml = "";
			string filename = "";		
			int showfilesize = arrayfileYname.Count;
			for(int i=0;i<showfilesize;i++)
			{
				filename = arrayfileYname[i].ToString();								                               
				imageupfile.InnerHtml = imageupfile.InnerHtml + "<table width='95%' class='contentbox' cellpadding='0' cellspacing='0' border='0'>";
                imageupfile.InnerHtml = imageupfile.InnerHtml + "<tr valign=middle class='blue1'>";
				imageupfile.InnerHtml = imageupfile.InnerHtml + "<td align=left>";
				imageupfile.InnerHtml = imageupfile.InnerHtml + "<p>";
				imageupfile.InnerHtml = imageupfile.InnerHtml + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+Server.HtmlEncode(filename)+"----文件上传成功!";
				imageupfile.InnerHtml = imageupfile.InnerHtml + "</p>";
				imageupfile.InnerHtml = imageupfile.InnerHtml + "</td>";
				imageupfile.InnerHtml = imageupfile.InnerHtml + "</tr>";
				imageupfile.InnerHtml = imageupfile.InnerHtml + "</table>";				
			}						
			    
		}
		/// <summary>
		/// Inserts one sylatec_upfile row for a file already saved on disk, with Isphoto fixed at 2
		/// and a path of /files/uploadfiles/&lt;month&gt;/files/&lt;server name&gt;, matching the
		/// folder createfile builds.
		/// </summary>
		private void sub_imageupfile_save(string timecs,string filenamecs, int sizecs, string  fileExtensioncs)
		{
			
			string file_title	= filenamecs; 
			string newtime		= timecs; 
			
			string Path			= "/files/uploadfiles/" + newtime + "/files/" + file_title;
			int file_size		= sizecs;			 
			string file_ext		= fileExtensioncs ;
			string addtime		= DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); 
			string e_sql = "insert into sylatec_upfile(file_name,file_path,file_ext,file_size,Isphoto,addtime) values(";
			e_sql = e_sql + "'" + SqlText(file_title) + "',";
			e_sql = e_sql + "'" + SqlText(Path) + "',";
			e_sql = e_sql + "'" + SqlText(file_ext) + "',";
			e_sql = e_sql + file_size + ",";
			e_sql = e_sql + "2" + ",";
			e_sql = e_sql + "'" + addtime + "')";
			accdb.ExceExecuteNonQuery(e_sql);

			// The new row's id is taken as the highest fileid in the table right after the insert;
			// ok_Click later updates each id collected here.
			string sql			= "select Max(fileid) from sylatec_upfile";
			int intMaxfile_id	= accdb.ExceExecuteScalar(sql);
			arrayfileMaxfile_id.Add(intMaxfile_id);
		}

		/// <summary>
		/// Returns local time as 14 digits (yyyyMMddHHmmss), which upMorefile uses as the
		/// server-side file name.
		/// </summary>
		private string gettime() //将-和：和/去掉
		{
			string strdt = DateTime.Now.ToString("yyyyMMddHHmmss");			
			return strdt;
		}

        /// <summary>
        /// Handles one upload and returns true on success. An empty selection or an extension
        /// listed in Article_Post.a_ServerExt is rejected with an alert and false. Any exception,
        /// including one from the upload component or the save, shows the same alert as an empty
        /// selection and returns false.
        /// </summary>
        private bool upMorefile()
        {
            try
            {
                WebbUpload wu = new WebbUpload();
                UploadFile u = wu.GetUploadFile("Fileupdate");
                fileName = u.ClientFullPathName;
                if (fileName != string.Empty && fileName != null)
                {
                    //获取图片类型
                    string fileExtensioncs = Path.GetExtension(fileName);
                    // The extension is lowercased before the lookup, so entries in a_ServerExt are
                    // matched in lower case.
                    if (Array.IndexOf(Article_Post.a_ServerExt, fileExtensioncs.ToLower()) >= 0)
                    {
                        this.Page.RegisterStartupScript("Startup", "<script>alert('不允许上传该类型的文件!')</script>");
                        return false;
                    }
                    arrayfileExtension.Add(fileExtensioncs);

                    string rootPath = u.ClientFullPathName;
                    // Splits the client path at the last backslash, so C:\docs\a.pdf gives tmpName
                    // a.pdf. When there is no backslash, LastIndexOf returns -1, localPath is
                    // empty and tmpName is the whole name.
                    string localPath = u.ClientFullPathName.Substring(0, u.ClientFullPathName.LastIndexOf("\\") + 1);
                    string tmpName = u.ClientFullPathName.Substring(u.ClientFullPathName.LastIndexOf("\\") + 1);

                    arrayfileYname.Add(tmpName);

                    string filetype = u.ContentType.ToString();

                    // Month folder name in yyyy-MM form, also kept in ViewState.
                    string time = DateTime.Now.ToString("yyyy-MM");

                    ViewState["time"] = time;


                    string newtime = gettime();
                    // Server file name is the gettime digits followed by the original extension,
                    // for example the 14-digit stamp plus .pdf.
                    string ServerName = newtime + fileExtensioncs;
                    arrayfilename.Add(ServerName);

                    // Size is kept in whole kilobytes using integer division: a 1500-byte file
                    // records 1, and anything under 1024 bytes records 0.
                    int l = Convert.ToInt32(u.FileSize.ToString()) / 1024;
                    arraysize.Add(l);

                    // The file lands in <site root>/files/uploadfiles/<month>/files/; createfile
                    // appends the "files" subfolder and creates it when missing.
                    string serverpath = Server.MapPath("/files/uploadfiles/");
                    ServerFilePath = createfile("files", serverpath + time + "/");

                    u.SaveAs(ServerFilePath + ServerName);

                    sub_imageupfile_show(time);
                    // sub_imageupfile_save adds the new row id to arrayfileMaxfile_id, which is
                    // the set of files ok_Click attaches to the saved record.
                    sub_imageupfile_save(time, ServerName, l, fileExtensioncs);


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
                this.Page.RegisterStartupScript("Startup", "<script>alert('请选择上传文件!')</script>");
                return false;
            }

        }

		/// <summary>
		/// 判断上传文件类型是否是在数组里定义的类型
		/// </summary>
		private bool Check_FileType(string upfile)
		{			
			// Takes the text from the last dot onward and compares it case-sensitively with the
			// image extensions, so ".JPG" does not match ".jpg".
			int i=upfile.LastIndexOf(".");
			string forldername=upfile.Substring(i);
			string[]tmp={".gif",".jpg",".jpeg",".bmp",".png"}; 

			if(forldername!=string.Empty)
			{
				foreach(string s in tmp)
				{
					if(forldername.Equals(s))
					{
						return true;
					}
				}
			}				
			return false;
		}
		
		/// <summary>
		/// Builds serverpath + name + directory separator and creates that directory, including
		/// missing parents, when it does not exist. Any exception is caught and the built path is
		/// returned anyway.
		/// </summary>
		private string createfile(string name,string serverpath) //根据路径创建文件夹
		{
			string serverpathname="";
			try
			{
				serverpathname = serverpath + name + Path.DirectorySeparatorChar;
				if(!Directory.Exists(serverpathname))
				{
					Directory.CreateDirectory(serverpathname);
				}
			}
			catch(Exception)
			{	
			
			}
			return serverpathname;
		}
		
		/// <summary>
		/// Saves the batch: it requires a title and at least one uploaded file, turns the three
		/// checkboxes into 0/1 flags and resolves the category. It then inserts one
		/// sylatec_files_log row and points every uploaded sylatec_upfile row at it. Any exception
		/// shows a failure message through accdb.MessageBox.
		/// </summary>
		private void ok_Click(object sender, System.EventArgs e)
		{
			try
			{
				int totalFile		= arrayfileMaxfile_id.Count;				
				string iftopic		= textfield.Text.Trim();
				if(iftopic == "" || iftopic == string.Empty)
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('请输入保存文件的标题!')</script>");
					return;
				}
				if(totalFile == 0)
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('请上传要保存的文件!')</script>");
					return;
				}

				int ispic			= 0;
				if(CheckBox1.Checked==true)
					ispic			= 1;
				else 
					ispic			= 0;

				int isPublic		= 0;
				if(Checkbox2.Checked==true)
					isPublic		= 1;
				else 
					isPublic		= 0;

				// When Checkbox3 is checked a non-empty password is required, and it is stored as
				// the uppercase MD5 hex of the trimmed text; otherwise an empty string is stored.
				int isPassword		= 0;
				string strpwd		= "";
				if(Checkbox3.Checked==true)
				{
					isPassword		= 1;
				    if(txtpwd.Text.Length==0)
				    {
				        this.Page.RegisterStartupScript("Startup","<script>alert('相册密码不能为空')</script>");
						return;
				    }
				    else
					    strpwd	    = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(txtpwd.Text.Trim(),"MD5").ToUpper();
				} 
				else 
					isPassword		= 0;

				string Titile		= textfield.Text;
				string addtime		= DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); 
				int classid			= 0;
				
				// Index 0 is stored as class 0. Any other entry is looked up by its name to get
				// class_id, and the save stops without a message if no row matches.
				if(dropTitile1.SelectedIndex==0)
					classid			= 0;
				else
				{								
					string sqlclassid	= "select class_id from sylatec_files_class where class_name='" + SqlText(dropTitile1.SelectedValue) + "'";								
					classid				= accdb.ExceExecuteScalar(sqlclassid);
					if(classid<=0)
					    return;
				}			

				// Note the pairing of columns to values below: fileslog_ishide gets isPassword,
				// fileslog_isfufei gets ispic, and fileslog_show_hide gets isPublic.
				string e_sql		= "insert into sylatec_files_log(";
				e_sql				= e_sql + "fileslog_topic,";
				e_sql				= e_sql + "fileslog_ishide,";
				e_sql				= e_sql + "fileslog_isfufei,";
				e_sql				= e_sql + "fileslog_show_hide,";
				e_sql				= e_sql + "fileslog_type_id,";
				e_sql				= e_sql + "addtime,";
				e_sql				= e_sql + "file_author_id,";
				e_sql				= e_sql + "fileslog_ispassword";
				e_sql				= e_sql + ") values(";
				e_sql				= e_sql + "'" + SqlText(Titile) + "',";
				e_sql				= e_sql + "" + isPassword + ",";
				e_sql				= e_sql + "" + ispic + ",";
				e_sql				= e_sql + "" + isPublic + ",";
				e_sql				= e_sql + "" + classid + ",";
				e_sql				= e_sql + "'" + addtime + "',";
				e_sql				= e_sql + "" + int_admin + ",";
				e_sql				= e_sql + "'" + strpwd + "')";

				accdb.ExceExecuteNonQuery(e_sql);

				// The log id is the highest fileslog_id read right after the insert, and it links
				// the uploaded files to this record.
				string sql			= "select Max(fileslog_id) from sylatec_files_log";
				int logid			= accdb.ExceExecuteScalar(sql);

				// Each remembered upfile id is updated in upload order with the log id and the
				// batch title.
				for(int i=0; i<totalFile; i++)
				{
					int imageMaxfile_id		= Convert.ToInt32(arrayfileMaxfile_id[i].ToString());
					string e_sql2			= "update sylatec_upfile set ";
					e_sql2					= e_sql2+ "logid=" + logid + ",";
					e_sql2					= e_sql2+ "file_title='" + SqlText(Titile) + "' where fileid=" + imageMaxfile_id + "";
					accdb.ExceExecuteNonQuery(e_sql2);
				}		
				this.Page.RegisterStartupScript("Startup","<script>alert('保存文件记录成功!')</script>");

				// After a successful save, the form, checkboxes, button caption, status panel and
				// ViewState lists return to their initial state, the same steps reset_Click
				// performs.
				textfield.Text			= "";
				dropTitile1.SelectedIndex = 0;	
				arrayfilename.Clear();
				arraysize.Clear();	
				arrayfileExtension.Clear();
				arrayfileMaxfile_id.Clear();
				arrayfileYname.Clear();	
               
				CheckBox1.Checked		= false;
				Checkbox2.Checked		= false;
				Checkbox3.Checked		= false;	
				btnUpload.Text			= "上传";
				sub_imageupfile();

			}
			catch(Exception)
			{
				accdb.MessageBox("保存文件记录失败");
			}
		}

		/// <summary>
		/// Discards the pending batch from the form and lists. Files already saved on disk and
		/// their sylatec_upfile rows are left as they are.
		/// </summary>
		private void reset_Click(object sender, System.EventArgs e)
	    {
			textfield.Text			= "";
			dropTitile1.SelectedIndex = 0;	
			arrayfilename.Clear();
			arraysize.Clear();	
			arrayfileExtension.Clear();
			arrayfileMaxfile_id.Clear();	
			arrayfileYname.Clear();					
			CheckBox1.Checked		= false;
			Checkbox2.Checked		= false;
			Checkbox3.Checked		= false;
			btnUpload.Text			= "上传";
			sub_imageupfile();				
		}

		private void btnUpload_Click(object sender, System.EventArgs e)
		{
			upMorefile();
		}

		/// <summary>
		/// Runs each time the upload button loads and passes it to WebbUpload.RegisterProgressBar.
		/// </summary>
		private void btnUpload_Load(object sender, System.EventArgs e)
		{
			System.Web.UI.WebControls.Button btn_upload = sender as System.Web.UI.WebControls.Button;

            WebbUpload wu = new WebbUpload(); wu.RegisterProgressBar(btn_upload);
		}

		/// <summary>
		/// Shows the password label and box only while Checkbox3 is checked; unchecking it also
		/// clears the typed password.
		/// </summary>
		private void Checkbox3_CheckedChanged(object sender, System.EventArgs e)
		{

            if (Checkbox3.Checked)
			{

				lblPwd.Visible		= true;txtpwd.Visible	= true;
			}
			else
			{
				lblPwd.Visible		= false;
				txtpwd.Visible		= false;
				txtpwd.Text			= "";
			}
		}
	}
}
