/*
 * Lets a logged-in administrator edit one existing article. Page_Load checks the login cookie
 * against the admin table; on the first request it reads the article named by the a_id query
 * value, fills the category list and sets each checkbox from the stored flags. The id is kept in
 * ViewState through the a_id property, so later postbacks still know which row to update.
 * btnOK_Click and btnDraft_Click build the same UPDATE from the form and differ only in the
 * a_isdraft value they write and the alert they show. Button1_Click saves an uploaded file,
 * records it against a_id and appends a link or image tag to the content box x11.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec.admin
{
	/// <summary>
	/// Article_update 的摘要说明。
	/// </summary>
	public class Article_update : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.DropDownList dropTitile;
		protected System.Web.UI.WebControls.CheckBox chkRevert;
		protected System.Web.UI.WebControls.CheckBox chkTop;
		protected System.Web.UI.WebControls.CheckBox chkBrowse;
		protected System.Web.UI.WebControls.CheckBox chkFine;
		protected System.Web.UI.WebControls.CheckBox chkEncrypt;
		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.Button btnDraft;
		protected System.Web.UI.WebControls.TextBox x11;
		/// <summary>
		/// Kept in ViewState because the page object is rebuilt on every request. Convert.ToInt32
		/// turns a missing entry (null) into 0, so a postback with no earlier load targets a_id 0.
		/// </summary>
		private int a_id { get { return Convert.ToInt32(ViewState["a_id"]); } set { ViewState["a_id"]=value; } }
		protected System.Web.UI.WebControls.TextBox txtpwd;
		protected System.Web.UI.WebControls.Label lblpwd;
		protected System.Web.UI.HtmlControls.HtmlInputFile m_file;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Label Message;
		protected System.Web.UI.WebControls.TextBox txtTime;
		private DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();
		private ArrayList  arrayfileMaxfile_id;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The login cookie holds the admin id. A request without it, or whose id has no row in
			// sylatec_admin_login, is redirected to admin_login.aspx before any form work.
			if(Request.Cookies["login"] != null)
			{
				HttpCookie c = Request.Cookies["login"];
				// Convert.ToInt32 throws on a non-numeric cookie value, so only an integer id
				// reaches the count query.
				int flag = access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(c.Value.ToString())));
				if (flag > 0)
				{   //当使用有效管理员登录，仅限管理员使用
					Message.Text = "";//将错误提示清除

					// The form is filled only on the first request, so that on postbacks the
					// controls keep the values the user posted instead of being reloaded from the
					// database.
					if( !this.Page.IsPostBack )//无提交动作时,执行Page_Load
					{
						arrayfileMaxfile_id = new ArrayList();
						if(Request["a_id"] != null)
						{
							a_id = Convert.ToInt32(Server.UrlDecode(Request["a_id"]));
							// The overload that takes a table name returns a DataSet. Every
							// Rows[0] below assumes the id matched a row; an unknown a_id makes
							// the first one throw.
							System.Data.DataSet dsnews =  access.ExceExecuteNonQuery("select * from sylatec_article where a_id=" + a_id,"sylatec_article");
					
							System.Data.DataSet ds = access.ExceExecuteNonQuery("select * from sylatec_article_class","sylatec_ article_class");
							// Items are added by name only, so each item's value equals its text.
							// The save handlers rely on this when they look up class_id by
							// SelectedValue.
							for (int i=0;i<ds.Tables[0].Rows.Count;i++)  
							{  
								dropTitile.Items.Add(ds.Tables[0].Rows[i]["class_name"].ToString());   
							}  
							
							txtTime.Text = dsnews.Tables[0].Rows[0]["a_addtime"].ToString();
							txtTitle.Text = dsnews.Tables[0].Rows[0]["a_topic"].ToString();
							x11.Text = dsnews.Tables[0].Rows[0]["a_text"].ToString();

							//判断记录字段为0则表明为分类，使用ddl第一个index的属性
							if(dsnews.Tables[0].Rows[0]["a_type_id"].ToString() == "0")
								dropTitile.SelectedIndex = 0;
							else//非0则为分类的id，找到对应的类名，然后将ddl对应的值设为当前索引
							{
								// A nonzero a_type_id is resolved back to its class_name. Setting
								// SelectedValue to that name works because item values are the
								// class names.
								string sqlstr = "select * from sylatec_article_class where class_id=" + Convert.ToInt32(dsnews.Tables[0].Rows[0]["a_type_id"].ToString()) + "";
								System.Data.DataSet dsPinDao = access.ExceExecuteNonQuery(sqlstr,"fff");
								dropTitile.SelectedValue = dsPinDao.Tables[0].Rows[0]["class_name"].ToString();
							}

							// a_iscomment is the inverse of the checkbox: 0 checks chkRevert and 1
							// clears it. Any other value leaves the box as the markup sets it. The
							// save handlers write the same inverse mapping.
							if (dsnews.Tables[0].Rows[0]["a_iscomment"].ToString() == "0")
								chkRevert.Checked = true ;
							else if (dsnews.Tables[0].Rows[0]["a_iscomment"].ToString() == "1")
								chkRevert.Checked = false ;

							// a_istop maps directly, with 1 meaning checked.
							if (dsnews.Tables[0].Rows[0]["a_istop"].ToString() == "0")
								chkTop.Checked = false ;
							else if (dsnews.Tables[0].Rows[0]["a_istop"].ToString() == "1")
								chkTop.Checked = true ;
					
							// Here and for a_show_hide, any value other than "1" clears the box.
							if(dsnews.Tables[0].Rows[0]["a_isfufei"].ToString() == "1")
								chkBrowse.Checked = true;
							else 
								chkBrowse.Checked = false;	

							if(dsnews.Tables[0].Rows[0]["a_show_hide"].ToString() == "1")
								chkFine.Checked = true;
							else 
								chkFine.Checked = false;
							
							// An encrypted article also shows the password label and box. The
							// stored password is never copied back into txtpwd.
							if(dsnews.Tables[0].Rows[0]["a_ishide"].ToString() == "1")
							{
								chkEncrypt.Checked = true;
								lblpwd.Visible = true;
								txtpwd.Visible = true;
							}
							else
								chkEncrypt.Checked = false;
							
						}
					}
				}
				else Response.Redirect("admin_login.aspx");
			}		
			else Response.Redirect("admin_login.aspx");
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button1.Load += new System.EventHandler(this.Button1_Load);
			this.chkEncrypt.CheckedChanged += new System.EventHandler(this.chkEncrypt_CheckedChanged);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnDraft.Click += new System.EventHandler(this.btnDraft_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Publishes the edit. It checks the title and date, turns each checkbox into its 0/1
		/// column value and runs one UPDATE on row a_id with a_isdraft=0.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if(txtTitle.Text.Trim().Length == 0)
				Message.Text = "<script language='javascript'> alert('请选择输入文章标题');</script>";  

			else
			{
				// The raw text is what gets stored in a_addtime. The Convert.ToDateTime call only
				// checks that it parses; a failure shows an alert and returns before any database
				// work.
				string addTime = txtTime.Text.Trim();
				try
				{
					Convert.ToDateTime(txtTime.Text.Trim());
				}
				catch(Exception)
				{
					this.Page.RegisterStartupScript("a","<script>alert('请输入正确的日期格式');</script>");
					return;
				}

				// Single quotes are doubled so the text fits inside the quoted SQL literals built
				// below; for example it's becomes it''s.
				string newsTitle = txtTitle.Text.Trim().Replace("'","''");//标题
				string newsConent = x11.Text.Trim().Replace("'","''");//内容

				//文章类型
				int newstype = 0;
				// The first list entry is saved as type 0, which matches Page_Load selecting index
				// 0 when a_type_id is 0. Any other selection is looked up by class_name to get its
				// class_id.
				if(dropTitile.SelectedIndex == 0)
					newstype = 0;
				else
					newstype = access.ExceExecuteScalar("select class_id from sylatec_article_class where class_name='" + dropTitile.SelectedValue.Replace("'","''") + "'");				
				
				int encipt;//加密
				string encriptpwd="";

				// If the box is checked but no password is typed, encriptpwd stays empty. The
				// first UPDATE then runs, so a_ishide becomes 1 while a_ispassword keeps its
				// stored value.
				if(chkEncrypt.Checked)
				{
					encipt = 1 ;
					
					if(txtpwd.Text.Trim().Length ==0 )
						encriptpwd = "";
					else
					{
						// A typed password is stored as the upper-case hex MD5 digest returned by
						// HashPasswordForStoringInConfigFile, not as the typed text.
						encriptpwd = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(txtpwd.Text.Trim(), "MD5").ToUpper();
					}
				}
				else
					encipt = 0;

				int istop;//置顶
				if (chkTop.Checked)
					istop = 1;
				else
					istop = 0;

				// This is the inverse mapping that matches Page_Load: a checked chkRevert writes
				// a_iscomment=0.
				int reverst;//评论
				if (chkRevert.Checked)
					reverst = 0;
				else
					reverst = 1;

				//付费浏览
				int isfufei;
				if(chkBrowse.Checked)
					isfufei = 1;
				else
					isfufei = 0;

				//是否是焦点图片新闻
				int isphoto=0;
				// chkFine is saved to the a_show_hide column through isphoto.
				if(chkFine.Checked)
					isphoto = 1;
				else
					isphoto = 0;

				//非加密文章
				if((encipt==1 && encriptpwd.Length ==0) || encipt ==0)
				{
					// This statement leaves out a_ispassword. It runs when the article is not
					// encrypted or no new password was typed, so any stored password is unchanged.
					string sqlstr1 = "update sylatec_article set a_topic='"+newsTitle+"',a_text='"+newsConent+"',a_istop="+istop+",a_iscomment="+reverst+",a_type_id=" + newstype + ",a_isdraft=" + 0 + ",a_isfufei="+isfufei+",a_show_hide="+isphoto+",a_ishide="+encipt+",a_addtime='"+addTime+"' where a_id=" + a_id;
	
					// The fields are cleared only on success. A failed update keeps the posted
					// form, and Message stays empty because Page_Load cleared it before this
					// handler ran.
					if(access.ExceExecuteNonQuery(sqlstr1))
					{
						Message.Text = "<script language='javascript'> alert('修改文章成功');</script>";  
						//每次都重新清空
						txtTitle.Text = x11.Text = "";//标题、内容清空
						// Setting Checked in code does not raise chkEncrypt_CheckedChanged, so the
						// password controls are hidden by hand on the next line.
						chkBrowse.Checked = chkEncrypt.Checked = chkFine.Checked = chkRevert.Checked = chkTop.Checked = false;//选中状态为false
						lblpwd.Visible=txtpwd.Visible=false;
					}
				}
				else
				{
					// This is the same statement plus a_ispassword, and it runs only when a new
					// password hash exists.
					string sqlstr1 = "update sylatec_article set a_topic='"+newsTitle+"',a_text='"+newsConent+"',a_istop="+istop+",a_iscomment="+reverst+",a_type_id=" + newstype + ",a_isdraft=" + 0 + ",a_isfufei="+isfufei+",a_show_hide="+isphoto+",a_ishide="+encipt+",a_ispassword='"+encriptpwd+"',a_addtime='"+addTime+"' where a_id=" + a_id;
	
					if(access.ExceExecuteNonQuery(sqlstr1))
					{
						Message.Text = "<script language='javascript'> alert('修改文章成功');</script>";  
						//每次都重新清空
						txtTitle.Text = x11.Text = "";//标题、内容清空
						chkBrowse.Checked = chkEncrypt.Checked = chkFine.Checked = chkRevert.Checked = chkTop.Checked = false;//选中状态为false

						lblpwd.Visible=txtpwd.Visible=false;
					}
				}
			}
		}

		/// <summary>
		/// 重新编辑,保存到草稿箱
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDraft_Click(object sender, System.EventArgs e)
		{
			// Follows btnOK_Click step for step, except that the UPDATE writes a_isdraft=1 and the
			// alert reports a draft save. Any change to how fields are handled must be made in
			// both handlers.
			if(txtTitle.Text.Trim().Length == 0)
				Message.Text = "<script language='javascript'> alert('请选择输入文章标题');</script>";  

			else
			{
				string addTime = txtTime.Text.Trim();
				
				try
				{
					Convert.ToDateTime(txtTime.Text.Trim());
				}
				catch(Exception)
				{
					this.Page.RegisterStartupScript("a","<script>alert('请输入正确的日期格式');</script>");
					return;
				}

				string newsTitle = txtTitle.Text.Trim().Replace("'","''");//标题
				string newsConent = x11.Text.Trim().Replace("'","''");//内容

				//文章类型
				int newstype= 0;
				if(dropTitile.SelectedIndex == 0)
					newstype = 0;
				else
					newstype = access.ExceExecuteScalar("select class_id from sylatec_article_class where class_name='" + dropTitile.SelectedValue.Replace("'","''") + "'");				
				
				int encipt;//加密
				string encriptpwd="";

				if(chkEncrypt.Checked)
				{
					encipt = 1 ;
					
					if(txtpwd.Text.Trim().Length ==0 )
						encriptpwd = "";
					else
					{
						encriptpwd = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(txtpwd.Text.Trim(), "MD5").ToUpper();
					}
				}
				else
					encipt =0;

				int istop;//置顶
				if (chkTop.Checked)
					istop = 1;
				else
					istop = 0;

				int reverst;//评论
				if (chkRevert.Checked)
					reverst =0;
				else
					reverst	= 1;

				//付费浏览
				int isfufei;
				if(chkBrowse.Checked)
					isfufei = 1;
				else
					isfufei = 0;

				//是否是焦点图片新闻
				int isphoto=0;
				if(chkFine.Checked)
					isphoto = 1;
				else
					isphoto = 0;

				//非加密文章
				if((encipt==1 && encriptpwd.Length ==0) || encipt ==0)
				{
					string sqlstr1 = "update sylatec_article set a_topic='"+newsTitle+"',a_text='"+newsConent+"',a_istop="+istop+",a_iscomment="+reverst+",a_type_id=" + newstype + ",a_isdraft=" + 1 + ",a_isfufei="+isfufei+",a_show_hide="+isphoto+",a_ishide="+encipt+",a_addtime='"+addTime+"' where a_id=" + a_id;
	
					if(access.ExceExecuteNonQuery(sqlstr1))
					{
						Message.Text = "<script language='javascript'> alert('保存为草稿箱记录成功');</script>";  
						//每次都重新清空
						txtTitle.Text = x11.Text = "";//标题、内容清空
						chkBrowse.Checked = chkEncrypt.Checked = chkFine.Checked = chkRevert.Checked = chkTop.Checked = false;//选中状态为false
						lblpwd.Visible=txtpwd.Visible=false;
					}
				}
				else
				{
					string sqlstr1 = "update sylatec_article set a_topic='"+newsTitle+"',a_text='"+newsConent+"',a_istop="+istop+",a_iscomment="+reverst+",a_type_id=" + newstype + ",a_isdraft=" + 1 + ",a_isfufei="+isfufei+",a_show_hide="+isphoto+",a_ishide="+encipt+",a_ispassword='"+encriptpwd+"',a_addtime='"+addTime+"' where a_id=" + a_id;
	
					if(access.ExceExecuteNonQuery(sqlstr1))
					{
						Message.Text = "<script language='javascript'> alert('保存为草稿箱记录成功');</script>";  
						//每次都重新清空
						txtTitle.Text = x11.Text = "";//标题、内容清空
						chkBrowse.Checked = chkEncrypt.Checked = chkFine.Checked = chkRevert.Checked = chkTop.Checked = false;//选中状态为false
						lblpwd.Visible=txtpwd.Visible=false;
					}
				}
			}
		}
		
		/// <summary>
		/// Unchecking also empties txtpwd, so a password typed earlier is not hashed by a later
		/// save.
		/// </summary>
		private void chkEncrypt_CheckedChanged(object sender, System.EventArgs e)//加密
		{
			if(chkEncrypt.Checked)
			{
				lblpwd.Visible=true;
				txtpwd.Visible=true;
			}
			else 
			{
				lblpwd.Visible=false;
				txtpwd.Visible=false;
				txtpwd.Text = "";
			}
		}

		/// <summary>
		/// Upload details are held in fields that are set by Button1_Click. Like any page field,
		/// they last only for the current request.
		/// </summary>
		private string serverPath = "";
		private  string fileExtension="";//扩展名
		private string filename = "";
		private int size = 0 ;
		
		private void Button1_Click(object sender, System.EventArgs e)
		{   
			// On disk the file goes under /files/uploadfiles/<yyyy-MM>/files/; createfile builds
			// that folder, and serverPath holds the matching URL.
			string uploadRoot = Server.MapPath("/files/uploadfiles/"); 
			
			//此方法为获取年月,返回指定格式的年月
			string YMpath = System.DateTime.Now.ToString("yyyy-MM");
			//此方法用于获取当前年月并创建当前年月文件夹,并在文件夹下创建/files/
			sylatec.Upload.WebbUpload upload = new sylatec.Upload.WebbUpload();

			sylatec.Upload.UploadFile file = upload.GetUploadFile("m_file");

			if(file !=null )
			{
				// Size is stored in whole kilobytes, rounded down by integer division; for
				// example, 3000 bytes gives 3000/1024 = 2.
				size = Convert.ToInt32(file.FileSize.ToString())/1024;
				//获取当前年月
				string createfilepath = createfile("files",uploadRoot + YMpath + "/");

				//给文件加上新名字
				string newfile =System.DateTime.Now.ToString("yyyyMMddHHmmss"); 
				// The new name is the yyyyMMddHHmmss timestamp plus the client file's extension,
				// and the extension keeps its original case in the name.
				fileExtension = System.IO.Path.GetExtension(file.ClientFullPathName);
				// The check lowercases the extension and refuses any listed in
				// Article_Post.a_ServerExt. By this point the dated folder has already been
				// created.
				if(Array.IndexOf(Article_Post.a_ServerExt,fileExtension.ToLower()) >= 0)
				{
					Message.Text = "<script language='javascript'>alert('不能上传该类型的文件');</script>";
					return;
				}
				filename = newfile + fileExtension; //新名称+扩展名(不带路径)
				serverPath="/files/uploadfiles/" + YMpath + "/files/" ;
						 
				file.SaveAs(createfilepath + filename);

				// logid ties the file row to the article being edited. Isphoto is written as 0
				// here even for images.
				string sqlstr = "insert into sylatec_upfile(file_name,file_path,file_ext,file_size,Isphoto,logid) values('" + filename.Replace("'","''") + "','" + serverPath + filename.Replace("'","''") + "','" + fileExtension.Replace("'","''") + "'," + size  + "," + 0 + "," + a_id + ")";
				if(access.ExceExecuteNonQuery(sqlstr))
				{ 
					// Images are embedded with an img tag, and other types get a link. Both are
					// appended to x11, so they are stored with the article only on a later save.
					if(Check_FileType(fileExtension))
					{  
						x11.Text += "<br/><img src='" + serverPath + System.IO.Path.GetFileName(newfile + fileExtension) + "'/>";
					}
					else  
					{
						x11.Text += "文件保存路径:<br/><a href='" + serverPath + System.IO.Path.GetFileName(newfile + fileExtension) + "'>文件名:" + System.IO.Path.GetFileName(newfile + fileExtension) +"</a><p>";
					}
				}
			}  
			else
				Message.Text = "<script language='javascript'>alert('请选择上传的文件');</script>";  
		}

		/// <summary>
		/// Registers the upload progress bar on the button each time the button loads, which
		/// happens on every request.
		/// </summary>
		private void Button1_Load(object sender, System.EventArgs e)
		{
			System.Web.UI.WebControls.Button mybutton;
			mybutton = (System.Web.UI.WebControls.Button) sender;

			sylatec.Upload.WebbUpload upload = new sylatec.Upload.WebbUpload();	
			upload.RegisterProgressBar(mybutton);
		}

		/// <summary>
		/// 创建文件的方法
		/// </summary>
		/// <param name="name">具体文件夹名称：files</param>
		/// <param name="serverpath">服务器路径:格式为E:\Graduation\***\uploadfile\2008-5-</param>
		/// <returns></returns>
		private String createfile(string name,string serverpath) 
		{
			// Returns serverpath + name + separator, for example <uploadRoot><yyyy-MM>/files plus
			// the separator. Exceptions are swallowed and the path is still returned, so any
			// failure shows up later when the caller saves the file.
			string path="";//创建文件夹路径
			try
			{
				 path= serverpath + name + System.IO.Path.DirectorySeparatorChar;
				if (!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}
			}
			catch(Exception)
			{}
			
			return path;
		}
			

		/// <summary>
		/// 判断文件的属性
		/// </summary>
		/// <param name="upfile"></param>
		/// <returns></returns>
		private bool Check_FileType(string upfile)
		{
			// Takes the text from the last dot on and lowercases it. Input with no dot returns
			// false. Button1_Click passes an extension that already starts with the dot, so span
			// is 0; for example ".PNG" becomes ".png", which matches.
			int span = upfile.LastIndexOf(".");
			if(span < 0)
				return false;
			string kuo = upfile.Substring(span,upfile.Length-span);
			string loname = kuo.ToLower();
			// These are the five extensions that count as images and get embedded rather than
			// linked.
			string[] imgkz = {".gif",".jpg",".jpeg",".bmp",".png"};
			foreach(string temp in imgkz)
			{
				if(!loname.Equals(string.Empty))
					if(loname.Equals(temp))
						return true;
			}
			return false;

		}




	}
}
