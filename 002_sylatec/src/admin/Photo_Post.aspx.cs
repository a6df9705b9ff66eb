/*
 * Runs an admin page where a signed-in administrator uploads photos one at a time and then saves
 * them together as one photo album entry. Each upload writes the full image under
 * /files/uploadfiles/yyyy-MM/max/ and an 80x60 JPEG thumbnail under min/, inserts a sylatec_upfile
 * row and records that row's id in view state. Clicking ok inserts a sylatec_photo_log row and
 * then points every recorded upfile row at it. The view-state lists carry the pending uploads
 * across postbacks, and Page_Load must create them on the first request before any upload or save
 * can use them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
//引用Upload命名空间
using sylatec.Upload;
using System.Collections;
using System.IO;

using System.Drawing.Imaging ;//引用jpge格式使用到的类
using DataBaseAccess;
namespace sylatec.admin
{
	public class Photo_Post : System.Web.UI.Page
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
		protected System.Web.UI.WebControls.Label lblPwd;
		protected System.Web.UI.WebControls.TextBox txtpwd;
		protected System.Web.UI.HtmlControls.HtmlGenericControl imageupfile;
		protected System.Web.UI.HtmlControls.HtmlInputFile Fileupdate;
		/// <summary>
		/// Stored in ViewState so the list survives postbacks; null until Page_Load creates it on
		/// the first request, so every handler depends on that first GET having run.
		/// </summary>
		private System.Collections.ArrayList arrayfilename { get { return (System.Collections.ArrayList)ViewState["arrayfilename"]; } set { ViewState["arrayfilename"]=value; } } //保存照片的名称
		private System.Collections.ArrayList arraysize { get { return (System.Collections.ArrayList)ViewState["arraysize"]; } set { ViewState["arraysize"]=value; } } //保存照片的大小
		private System.Collections.ArrayList arrayfileExtension { get { return (System.Collections.ArrayList)ViewState["arrayfileExtension"]; } set { ViewState["arrayfileExtension"]=value; } } //保存照片的类型
		/// <summary>
		/// Ids of sylatec_upfile rows inserted by sub_imageupfile_save during this session;
		/// ok_Click uses this count to decide whether anything has been uploaded.
		/// </summary>
		private System.Collections.ArrayList arrayfileMaxfile_id { get { return (System.Collections.ArrayList)ViewState["arrayfileMaxfile_id"]; } set { ViewState["arrayfileMaxfile_id"]=value; } }  //保存照片的id

		/// <summary>
		/// Folder paths are set by upMorefile on each upload and are not kept across requests.
		/// </summary>
		private string ServerFilePath;
		private string ServersmallFilePath; //小图片的路径
		private string fileName;
		
		private int int_admin;

		private AccessDataBase accdb = new AccessDataBase();
		/// <summary>
		/// Both branches in upMorefile that test this value run the same steps.
		/// </summary>
		public int isworter = 1;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置用户代码以初始化页面
			if(Request.Cookies["login"]!=null)
			{ 
				HttpCookie mycookie=Request.Cookies["login"];
				// The cookie holds the numeric admin id; a value that is not an integer makes
				// Convert.ToInt32 throw a FormatException that is not caught here.
				int_admin=Convert.ToInt32(Server.HtmlDecode(mycookie.Value.ToString()));	
				string exists_admin="select count(*) from sylatec_admin_login where admin_id="+int_admin+"";
				int count_admin=accdb.ExceExecuteScalar(exists_admin);

				if(count_admin > 0)
				{
					// Postbacks skip this block because the dropdown items and the lists are
					// restored from view state.
					if(!Page.IsPostBack)
					{
						string sel_class="select class_name from sylatec_photo_class";
						DataSet dsclass=accdb.ExceExecuteNonQuery(sel_class,"sylatec_photo_class");
						for(int i=0;i<dsclass.Tables[0].Rows.Count;i++)
							dropTitile1.Items.Add(dsclass.Tables[0].Rows[i]["class_name"].ToString());

						arrayfilename=new ArrayList();
						arraysize=new ArrayList();
						arrayfileExtension=new ArrayList();
						arrayfileMaxfile_id=new ArrayList();//(开始保存图片的时候，判断用户选择直接保存和从新加载上传的时候，数组被初始化了)
					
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
			// InitializeComponent runs before base.OnInit so that Page_Load and the button
			// handlers are attached before the Load event fires.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{   
			btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			btnUpload.Load += new System.EventHandler(this.btnUpload_Load);
			Checkbox3.CheckedChanged += new System.EventHandler(this.Checkbox3_CheckedChanged);
			ok.Click += new System.EventHandler(this.ok_Click);
			reset.Click += new System.EventHandler(this.reset_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//图片压缩
		//提供一个缩放图片的方法，该方法缩放后的图片不会变行，图象质量不会变，始终是一个jpge文件
		public bool ThumbnailCallback()
		{
			// GetThumbnailImage requires an abort delegate; returning false never asks it to stop.
			return false;
		}
		
		/// <summary>
		/// Scales the image at fileName to fit within Width x Height while keeping its aspect ratio
		/// and saves it as a JPEG at targetFilePath; images already inside the box are re-encoded
		/// at their own size.
		/// </summary>
		bool ReducedImages(int Width, int Height, string targetFilePath,string fileName)
		{
			try
			{
				System.Drawing.Image sourceImage = System.Drawing.Image.FromFile(fileName);
				System.Drawing.Image.GetThumbnailImageAbort myCallback=new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
				if(sourceImage.Width>Width||sourceImage.Height>Height)
				{
					int towidth,toheight; 
					// Both ratios use integer division. With an 80x60 box the right side is 1. For
					// 1024x768 the left side is 1, giving 60 high and 1024*60/768 = 80 wide. For
					// 1500x1000 it is also 1, giving 90 wide, which is over 80, so the inner
					// branch gives 80 x 1000*80/1500 = 53.
					if(sourceImage.Width/sourceImage.Height<= Width/Height) 
					{ 
						toheight=Height; 
						towidth=sourceImage.Width*Height/sourceImage.Height; 
						
						if(towidth> Width) 
						{ 
							toheight=sourceImage.Height*Width/sourceImage.Width; 
							towidth=Width; 
							System.Drawing.Image tempImg=sourceImage.GetThumbnailImage(Width,toheight,myCallback,new System.IntPtr());

							tempImg.Save(targetFilePath,ImageFormat.Jpeg);

							tempImg.Dispose();

							sourceImage.Dispose();

							return true; 

						} 
						else 
						{ 
							System.Drawing.Image tempImg=sourceImage.GetThumbnailImage(towidth,Height,myCallback,new System.IntPtr());

							tempImg.Save(targetFilePath,ImageFormat.Jpeg);

							tempImg.Dispose();

							sourceImage.Dispose();

							return true; 
						} 
					} 
					else 
					{ 
	
						// Wider than the box ratio, so width is fixed. For example, 2000x1000 has
						// a ratio of 2, which is greater than 1, giving 80 x 1000*80/2000 = 40.
						towidth=Width; 
						toheight=sourceImage.Height*Width/sourceImage.Width; 

						System.Drawing.Image tempImg=sourceImage.GetThumbnailImage(towidth,toheight,myCallback,new System.IntPtr());

						tempImg.Save(targetFilePath,ImageFormat.Jpeg);

						tempImg.Dispose();

						sourceImage.Dispose();

						return true; 

					} 
				}
				else
				{
					System.Drawing.Image tempImg=sourceImage.GetThumbnailImage(sourceImage.Width,sourceImage.Height,myCallback,new System.IntPtr());
					
					tempImg.Save(targetFilePath,ImageFormat.Jpeg);

					tempImg.Dispose();

					sourceImage.Dispose();
					return true;
				}
			}
			catch(Exception ex)
			{
				// Any load or save error is shown to the user and reported as false; upMorefile
				// ignores the return value.
				accdb.MessageBox(ex.Message);
				return false;
			}
		}
		/// <summary>
		///显示文件上传的格式。
		/// </summary>
		private void sub_imageupfile()
		{
			// Placeholder shown when no photo is pending, on first load and after a save or reset.
			imageupfile.InnerHtml="";
			imageupfile.InnerHtml+="<table width='95%' height='300' class='contentbox' cellpadding='0' cellspacing='0' border='0'>";
			imageupfile.InnerHtml+="<tr valign=middle>";
			imageupfile.InnerHtml+="<td align=center>";
			imageupfile.InnerHtml+="<p>未上传照片</p>";
			imageupfile.InnerHtml+="</td>";
			imageupfile.InnerHtml+="</tr>";			
			imageupfile.InnerHtml+="</table>";
		}

		/// <summary>
		/// Rebuilds the preview from scratch for every name in arrayfilename, taking each thumbnail
		/// from the min folder of the month folder showtimes.
		/// </summary>
		private void sub_imageupfile_show(string showtimes)
		{
			btnUpload.Text="继续上传";
			imageupfile.InnerHtml="";
			string time=showtimes;
			int i_count=arrayfilename.Count;
			string showfilename="";
			string strpath="";
			for(int j=0;j<i_count;j++)
			{
				showfilename=arrayfilename[j].ToString();
				strpath="/files/uploadfiles/"+time+"/"+"min"+"/"+showfilename;
				imageupfile.InnerHtml+="<div class='filepic'>";											
				imageupfile.InnerHtml+="<table width='100' border='0' cellpadding='0' cellspacing='1' bgcolor='#E6E6E6'>";
				imageupfile.InnerHtml+="<tr>";
				imageupfile.InnerHtml+="<td height='80' colspan='2' align='center' bgcolor='#FFFFFF'><div class='fileimg'>";
				imageupfile.InnerHtml+="<img src='"+strpath+"' border='0' />";					
				imageupfile.InnerHtml+="<div></td></tr></table>";
				imageupfile.InnerHtml+="</div>";
			}
		}

		private void sub_imageupfile_save(string timecs,string filenamecs,int sizecs,string fileExtensioncs)
		{
			string filename=filenamecs; //文件名称
			string time=timecs;//时间
			string fileurl="/files/uploadfiles/"+time+"/"+"max"+"/"+filename;//文件的大图路径 
			string showsfileurl="/files/uploadfiles/"+time+"/"+"min"+"/"+filename;//文件的列表展示小图路径地址
			int size=sizecs;  //文件大小
			string fileExtension=fileExtensioncs; //文件类型
			//入到库
  
			string sqtime=DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			
			// Isphoto is set to 1, and logid and file_title stay unset until ok_Click links the
			// row to an album.
			string insert_sql="insert into sylatec_upfile(file_name,file_path,file_ext,file_size,Isphoto,addtime,preview) values('"+filename+"','"+fileurl+"','"+fileExtension+"',"+size+",1,'"+sqtime+"','"+showsfileurl+"')";
			accdb.ExceExecuteNonQuery(insert_sql);
			//获取刚刚来的最大id
			string sel_maxid="select Max(fileid) from sylatec_upfile";
			// The id of the new row is taken as the table's current maximum fileid and queued for
			// ok_Click.
			int fileid=accdb.ExceExecuteScalar(sel_maxid);
			arrayfileMaxfile_id.Add(fileid);
		}
		//获取时间
		private string gettime()
		{
			// Second-level timestamp that upMorefile uses as the stored file name, keeping the
			// original extension.
			string time=System.DateTime.Now.ToString("yyyyMMddHHmmss");
			return time;
		}
		/// <summary>
		///进行多文件上传，上传文件保存在upfiles放置的文件夹中。
		///其中用到WebbUpload类
		/// </summary>
		private bool upMorefile()
		{ 
			// Handles a single file from the Fileupdate input per call; each further click of
			// btnUpload adds another file to the pending lists.
			try
			{
				string pic_name; //文件名
				string strTotalPath;
				string strFile_Path;
				string Content_Type;// Content-Type条目
				string fileExtension; //文件拓展名

				WebbUpload objUp = new WebbUpload();
				UploadFile objFile = objUp.GetUploadFile("Fileupdate"); 
				//获取一般信息
				fileName = objFile.ClientFullPathName;
				// An empty client path means no file was chosen.
				if (fileName != string.Empty && fileName != null)
				{				
					fileExtension= Path.GetExtension(fileName);
					// Added before the type check, so a rejected file's extension stays in this
					// list as well.
					arrayfileExtension.Add(fileExtension);
					strTotalPath = objFile.ClientFullPathName;

					strFile_Path	= objFile.ClientFullPathName.Substring(0,objFile.ClientFullPathName.LastIndexOf("\\")+1);                
					Content_Type		= objFile.ContentType.ToString();
					// The month folder, such as 2024-05, groups uploads; it is also what
					// sub_imageupfile_show uses to build thumbnail URLs.
					string sqltime=System.DateTime.Now.ToString("yyyy-MM");
					this.ViewState["time"]=sqltime; //存储当前上传时间
					if(Check_FileType(fileExtension))
					{
						string time=gettime();
						// The stored name is the timestamp plus the client extension, such as a
						// name ending in ".JPG".
						pic_name=time+fileName.Substring(fileName.LastIndexOf("."));
                        
						arrayfilename.Add(pic_name);
						// Size is kept in whole kilobytes by integer division, so 1500 bytes
						// becomes 1 and anything under 1024 bytes becomes 0.
						int filesize=Convert.ToInt32(objFile.FileSize.ToString())/1024;
						arraysize.Add(filesize); 
						string filepath=Server.MapPath("/files/uploadfiles/");
						ServerFilePath =createfile("max",filepath+sqltime+"/");
						ServersmallFilePath=createfile("min",filepath+sqltime+"/");

						if(isworter!=1)
						{
							objFile.SaveAs(ServerFilePath+pic_name);
							this.Dispose();
							// The thumbnail is read back from the full-size file just saved, so
							// SaveAs must come first.
							ReducedImages(80,60,ServersmallFilePath+pic_name,ServerFilePath+pic_name);
							this.Dispose();
						}
						else
						{
							objFile.SaveAs(ServerFilePath+pic_name);
							this.Dispose();
							//保存小图
							ReducedImages(80,60,ServersmallFilePath+pic_name,ServerFilePath+pic_name);
							this.Dispose();
						}
						// The preview is redrawn before the row is inserted; the row insert also
						// adds the id that ok_Click relies on.
						sub_imageupfile_show(sqltime);
						sub_imageupfile_save(sqltime,pic_name,filesize,fileExtension);
					}
					else
					{
						this.Page.RegisterStartupScript("Startup","<script>alert('请上传照片!')</script>");
						return false;
					}
				} 
				else
				{ 
					this.Page.RegisterStartupScript("Startup","<script>alert('请选择上传文件!')</script>");
					return false;
				}
				return true;
			}
			catch(Exception)
			{
				// Every exception, including one from Check_FileType on a name with no extension,
				// ends in the "choose a file" alert.
				this.Page.RegisterStartupScript("Startup","<script>alert('请选择上传文件!')</script>");
				return false;
			}
		}
		/// <summary>
		/// 判断文件类型。
		/// </summary>
		/// <param name="upfile">文件全名</param>
		private bool Check_FileType(string upfile)
		{
			string filename;   
			string fileExtension;
			int fileindex;
			string[] allow_fileArray={".gif",".jpg",".jpeg",".bmp",".png"};

			fileindex=upfile.LastIndexOf(".");
			filename=upfile.Substring(fileindex,upfile.Length);
			fileExtension=filename.ToLower();

			if (fileExtension!=string.Empty)
			{//是否在允许的上传列表文件中
				for(int i=0;i<allow_fileArray.Length;i++)
				{
					if (fileExtension.Equals(allow_fileArray[i]))
						return true;
				}
			}
			//否则需要提示不允许上传。
			return false;			
		}
		/// <summary>
		/// 创建文件夹
		/// </summary>
		/// <param name="name">文件名</param>
		/// <param name="serverpath">服务器路径名</param>
		/// <returns></returns>
		private string createfile(string name,string serverpath)
		{
			// Returns the folder path with a trailing separator even if creation failed, because
			// errors are swallowed; a later SaveAs into it would then fail.
			string path="";
			try
			{
				path=serverpath+name+Path.DirectorySeparatorChar;
				if(!Directory.Exists(path))
					Directory.CreateDirectory(path);		
			}
			catch(Exception)
			{
			}
			return path;
		}

		/// <summary>
		/// 确定按钮
		/// </summary>
		private void ok_Click(object sender, System.EventArgs e)
		{
			try
			{
				int arraycount=arrayfileMaxfile_id.Count;
				string phototitile=textfield.Text.Trim();
				// Checks the title before the uploads, so an empty title is reported first.
				if(phototitile=="" || phototitile==string.Empty)
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('请输入保存照片的标题!')</script>");
					return;
				}
				if(arraycount==0)
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('请上传要保存的照片!')</script>");
					return;
				}
				int isread=0;
				if(CheckBox1.Checked==true)
					isread=1;//只给会员自己看
				else
					isread=0;
				int isdir=0;
				if(Checkbox2.Checked==true)
					isdir=1;//是否设置为目录
				else
					isdir=0;
				int ispassword=0;
				string photopwd="";
				if(Checkbox3.Checked==true)
				{
					ispassword=1;//该信息是否设置密码
					if(txtpwd.Text.Length==0)
					{
						this.Page.RegisterStartupScript("Startup","<script>alert('相册密码不能为空')</script>");
						return;
					}
					// Only the uppercase hexadecimal MD5 hash of the trimmed password is stored;
					// without the checkbox an empty string is stored.
					photopwd=FormsAuthentication.HashPasswordForStoringInConfigFile(txtpwd.Text.Trim(),"MD5").ToUpper(); 
				}
				else
					ispassword=0;

				string phototitle=textfield.Text.Replace("'","''");
				string sqltime=System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				int class_id=0;
				// Index 0 is stored as class 0 without a lookup; other choices are looked up by
				// name, and a missing class ends the save silently after the checks have passed.
				if(dropTitile1.SelectedIndex==0)
					class_id=0;//相册分类类型
				else
				{
					string sel_sql="select class_id from sylatec_photo_class where class_name='"+dropTitile1.SelectedValue.Replace("'","''")+"'";
					class_id=accdb.ExceExecuteScalar(sel_sql);
					if(class_id<=0)
						return;
				}

				string sqlphoto="insert into sylatec_photo_log(photolog_topic,photolog_ishide,photolog_isfufei,photolog_show_hide,photolog_type_id,addtime,photo_author_id,photolog_ispassword) values('"+phototitle+"',"+ispassword+","+isread+","+isdir+","+class_id+",'"+sqltime+"',"+int_admin+",'"+photopwd+"')";
				accdb.ExceExecuteNonQuery(sqlphoto);
				//获取刚插入的最大记录值
				int maxlogid=accdb.ExceExecuteScalar("select Max(photolog_id) from sylatec_photo_log");
				//保存数据
				for(int i=0;i<arraycount;i++)
				{
					// Each queued upload row gets the album id and the same escaped title.
					int updatefile_id=Convert.ToInt32(arrayfileMaxfile_id[i].ToString());
					string updatefile="update sylatec_upfile set logid="+maxlogid+",file_title='"+phototitle+"' where fileid="+updatefile_id+"";
					accdb.ExceExecuteNonQuery(updatefile);
				}
				this.Page.RegisterStartupScript("Startup","<script>alert('保存照片记录成功!')</script>");
				textfield.Text="";
				dropTitile1.SelectedIndex=0;          	   							
				// Clearing the lists ends the session, so the next upload starts a new album.
				arrayfilename.Clear();
				arraysize.Clear();
				arrayfileExtension.Clear();
				arrayfileMaxfile_id.Clear();
				CheckBox1.Checked=false;
				Checkbox2.Checked=false;
				Checkbox3.Checked=false;
				btnUpload.Text="上传";
				sub_imageupfile();					
				
			}
			catch(Exception)
			{
				accdb.MessageBox("保存照片记录失败");				
			}
		}

		/// <summary>
		/// 取消按钮，清除已经上传的文件
		/// </summary>
		private void reset_Click(object sender, System.EventArgs e)
		{			
			// Clears only the form and the pending lists; files already written to disk and rows
			// already inserted into sylatec_upfile are kept.
			textfield.Text="";
			dropTitile1.SelectedIndex=0;          	   							
			arrayfilename.Clear();
			arraysize.Clear();
			arrayfileExtension.Clear();
			arrayfileMaxfile_id.Clear();
			CheckBox1.Checked=false;
			Checkbox2.Checked=false;
			Checkbox3.Checked=false;
			btnUpload.Text="上传";
			sub_imageupfile();			
		}

		private void btnUpload_Click(object sender, System.EventArgs e)
		{						
			upMorefile();
		}

		private void btnUpload_Load(object sender, System.EventArgs e)
		{
			Button cmdUpload = sender as Button;
			WebbUpload objUp = new WebbUpload();
			// Runs on every load of the button, so the progress bar is registered on postbacks
			// too.
			objUp.RegisterProgressBar(cmdUpload);
		}

		private void Checkbox3_CheckedChanged(object sender, System.EventArgs e)
		{
			if(Checkbox3.Checked==true)
			{
				//加密设置框设置可见
				this.lblPwd.Visible=true;
				txtpwd.Visible=true;

			}
			else
			{
				//加密设置框设置不可见
				this.lblPwd.Visible=false;
				txtpwd.Visible=false;
				// Clearing the text means a password typed before unchecking is not kept in the
				// field.
				txtpwd.Text="";
			}
		}
		
	}
}
