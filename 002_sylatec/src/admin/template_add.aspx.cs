using System;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using sylatec.Upload;
using System.Drawing.Imaging;
using System.Web.Security;
using DataBaseAccess;

namespace sylatec.admin
{
	/// <summary>
	/// template_add 的摘要说明。
	/// </summary>
	public class template_add : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox textContent2;
		protected System.Web.UI.WebControls.TextBox textContent1;
		protected System.Web.UI.WebControls.TextBox textContent3;
		protected System.Web.UI.WebControls.TextBox x1;
		protected System.Web.UI.WebControls.TextBox x2;
		protected System.Web.UI.WebControls.TextBox Textskin_name;
		protected System.Web.UI.WebControls.TextBox Textskin_aux;
		protected System.Web.UI.WebControls.Button btnrest;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.HtmlControls.HtmlInputFile m_file;
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;
		protected System.Web.UI.WebControls.Label Message;
		private DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();
		/// <summary>
		/// Virtual path of the uploaded original, set only by a successful upload in the same
		/// request.
		/// </summary>
		public string imgeurlY;
		/// <summary>
		/// Per-request value, meaningful only inside Button2_Click.
		/// </summary>
		string fileExtension="";
		/// <summary>
		/// These four are backed by ViewState so that the upload postback's values survive until
		/// the save postback; each is null until an upload happens.
		/// </summary>
		string fileYuanShiName { get { return (string)ViewState["fileYuanShiName"]; } set { ViewState["fileYuanShiName"]=value; } }
		string fileSmallName { get { return (string)ViewState["fileSmallName"]; } set { ViewState["fileSmallName"]=value; } }
		string serverYuanShiPath { get { return (string)ViewState["serverYuanShiPath"]; } set { ViewState["serverYuanShiPath"]=value; } }
		string serverSmallPath { get { return (string)ViewState["serverSmallPath"]; } set { ViewState["serverSmallPath"]=value; } }

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.Cookies["login"]!=null)
			{
				HttpCookie logincookies =Request.Cookies["login"];
				int count=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(logincookies.Value.ToString())));
				if(count>0)
				{
					Message.Text="";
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
		protected override void OnInit(EventArgs e)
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
			this.Button2.Load += new System.EventHandler(this.Button2_Load);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.btnrest.Click += new System.EventHandler(this.btnrest_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Clears only the text boxes; the ViewState image paths are kept, so an earlier upload is
		/// still attached to the next save.
		/// </summary>
		private void btnrest_Click(object sender, System.EventArgs e)
		{
			Textskin_name.Text="";
			Textskin_aux.Text="";
			x1.Text="";
			x2.Text="";
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			string skin_name="";
			string skin_author="";
			string skin_main="";
			string skin_aux_content="";
			string s="";
			skin_name=Textskin_name.Text;
			if(skin_name==string.Empty||skin_name=="")
				Message.Text="<script language='javascript'>alert('模板标题不能为空');</script>";
			else
			{
				skin_author=Textskin_aux.Text;
				if(skin_author==string.Empty||skin_author=="")
					Message.Text="<script language='javascript'>alert('模板作者不能为空');</script>";
				else
				{
					// Adds a newline after each '>' and doubles single quotes so the text fits in
					// a quoted SQL literal, e.g. "<b>it's" becomes "<b>\nit''s". The empty check
					// runs after this, so text made only of whitespace passes.
					skin_main=x1.Text.Replace(">",">\n").Replace("'","''");
					if(skin_main==string.Empty||skin_main=="")
						Message.Text="<script language='javascript'>alert('主模板内容不能为空');</script>";
					else
					{
						if(skin_main.IndexOf("$copyright$")==-1)
							Message.Text="<script language='javascript'>alert('主模板内容没有版权标签,无法添加该主模板');</script>";
						else
						{
							skin_aux_content=x2.Text.Replace(">",">\n").Replace("'","''");
							if(skin_aux_content==string.Empty||skin_aux_content=="")
								Message.Text="<script language='javascript'>alert('副模板内容不能为空');</script>";
							else
							{
								if(skin_aux_content.IndexOf("$copyright$")==-1)
									Message.Text="<script language='javascript'>alert('副模板内容没有版权标签,无法添加该副模板');</script>";
								else
								{
									// If nothing was uploaded, both parts are null and C#
									// concatenation gives "", so the row is saved with empty image
									// paths.
									string bigUrl=serverYuanShiPath+fileYuanShiName;
									string smallUrl=serverSmallPath+fileSmallName;
									// The name and author get their quotes doubled here, while the
									// two contents were escaped when they were read.
									string sql="insert into sylatec_skin (skin_name,skin_main,skin_aux,skin_author,skin_author_url,skin_pic_path,skin_yuan_path) values ('"+skin_name.Replace("'","''")+"','"+skin_main+"','"+skin_aux_content+"','"+skin_author.Replace("'","''")+"','','"+smallUrl+"','"+bigUrl+"')";
                                    bool ss = accdb.ExceExecuteNonQuery(sql);
									if(ss)
									{
										Message.Text="<script language='javascript'>alert('保存模板成功');</script>";
										// Clears the fields and the ViewState paths after a save,
										// so the next template needs its own upload.
										Textskin_name.Text=Textskin_aux.Text=x1.Text=x2.Text="";
										serverYuanShiPath=fileYuanShiName=serverSmallPath=fileSmallName="";
									}
									else
									{
										Application["error"]="保存模板失败！";
										Response.Redirect("/error.aspx");
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 图片回调,告诉GetThumbnailImage方法不要执行任何操作
		/// </summary>
		/// <returns></returns>
		public bool ThumbnailCallback()
		{
			// GetThumbnailImage requires an abort delegate; returning false means it never aborts.
			return false;
		}

		/// <summary>
		/// 缩小图片
		/// </summary>
		/// <param name="Width">要缩小到的最大宽度</param>
		/// <param name="Height">要缩小到的最大高度</param>
		/// <param name="targetFilePath">缩小后的图片的保存路径</param>
		/// <param name="fileName">缩小前的图片名称</param>
		/// <returns></returns>
		private bool ReducedImages(int Width, int Height, string targetFilePath, string fileName)
		{
			try
			{
				// GDI+ keeps the source file open until the Image is disposed, which each branch
				// below does after saving.
				System.Drawing.Image originalImage =System.Drawing.Image.FromFile(fileName);
				System.Drawing.Image img;
          
				System.Drawing.Image.GetThumbnailImageAbort callb = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);


				if (originalImage.Width > Width || originalImage.Height > Height)
				{
					// Integer division: with an 80x60 limit the right side is 1. 800x600 gives 1,
					// so mywidth=80 and the result is 80x60. 1200x800 gives 1, mywidth=90>80, so
					// the result is 80x53. 1000x400 gives 2 and goes to the else branch, which
					// gives 80x32.
					if ((originalImage.Width / originalImage.Height) <= (Width / Height))
					{
						int mywidth = (originalImage.Width * Height) / originalImage.Height;
						if (mywidth > Width)
						{
							int myHeight = (originalImage.Height * Width) / originalImage.Width;
							img = originalImage.GetThumbnailImage(Width, myHeight, 
								callb, new System.IntPtr());
							img.Save(targetFilePath, ImageFormat.Jpeg);
							img.Dispose();
							originalImage.Dispose();
						}
						else
						{
							img = originalImage.GetThumbnailImage(mywidth, Height, 
								callb, new System.IntPtr());
							img.Save(targetFilePath, ImageFormat.Jpeg);
							img.Dispose();
							originalImage.Dispose();
						}
						return true;
					}
					else
					{
						int myHeight = (originalImage.Height * Width) / originalImage.Width;
						img = originalImage.GetThumbnailImage(Width, myHeight, 
							callb, new System.IntPtr());
						img.Save(targetFilePath, ImageFormat.Jpeg);
						img.Dispose();
						originalImage.Dispose();
						return true;
					}
				}
				else
				{
					// An image already inside the limits is re-encoded at its own size; every
					// branch saves as JPEG whatever the original extension.
					img = originalImage.GetThumbnailImage(originalImage.Width, originalImage.Height, 
						callb, new System.IntPtr());
					img.Save(targetFilePath, ImageFormat.Jpeg);
					img.Dispose();
					originalImage.Dispose();
					return true;
				}
			}
			catch(Exception error)
			{
				// Reports the error through the helper's MessageBox and returns false;
				// Button2_Click does not check this result.
				accdb.MessageBox(error.Message);
				return false;
			}
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			string serverpath =  Server.MapPath("/files/skinphotos/");
			WebbUpload upload=new WebbUpload();
			// GetUploadFile returns null when no file came in the "m_file" field, which leads to
			// the alert below.
			UploadFile uploadfile=upload.GetUploadFile("m_file");
			if(uploadfile!=null)
			{
				fileExtension=Path.GetExtension(uploadfile.ClientFullPathName);
				if(Check_FileType(fileExtension))
				{
					// createfile returns the folder path ending in a separator, so a file name can
					// be appended directly.
					string destPath = createfile("max", serverpath + "/");

					//生成缩略图
					string destThumbPath = createfile("min", serverpath + "/");
					
					// The name is at second resolution, so two uploads in the same second share a
					// name; the original and the thumbnail use the same name in separate folders.
					string newFileName = DateTime.Now.ToString("yyyyMMddHHmmss");
					fileYuanShiName = newFileName+fileExtension;
					fileSmallName = newFileName +fileExtension;
					serverYuanShiPath="/files/skinphotos/max/";
					serverSmallPath="/files/skinphotos/min/";
					uploadfile.SaveAs(destPath + fileYuanShiName);
					// The thumbnail is read back from the original just saved, so SaveAs must run
					// first.
					ReducedImages(80, 60, destThumbPath + fileSmallName,destPath+fileYuanShiName);
					imgeurlY = serverYuanShiPath+fileYuanShiName;
					contents.InnerHtml="<a href='"+imgeurlY+"' target='_blank'><img src='/admin/images/shop_ico.gif' border='0'/></a>";
				} 
				else
				{
					Message.Text="<script language='javascript'>alert('只能上传图片格式');</script>";
				}
			}
			else
			{
				Message.Text="<script language='javascript'>alert('请选择上传的文件');</script>";
			}
		}

		private void Button2_Load(object sender, System.EventArgs e)
		{
			System.Web.UI.WebControls.Button u = sender as System.Web.UI.WebControls.Button;
			WebbUpload upload=new WebbUpload();
			// Registers the upload progress bar on this button each time it loads.
			upload.RegisterProgressBar(u);
		}

		/// <summary>
		/// Exceptions from creating the folder are swallowed and the path is still returned, so a
		/// failure shows up later when the file is saved.
		/// </summary>
		private string createfile(string name, string serverpath)
		{
			
			string destPath = "";
			try
			{
				//存储文件夹
				destPath = serverpath + name + Path.DirectorySeparatorChar;
				//检查文件夹是否存在，没有就创建一个文件夹
				if (!Directory.Exists(destPath))
				{
					Directory.CreateDirectory(destPath);
				}
			}
			catch (Exception)
			{
			}

			return destPath;
		}

		/// <summary>
		/// 检查上传文件的类型
		/// </summary>
		/// <param name="upfile">上传文件名</param>
		/// <returns>true表示允许上传，false表示不允许上传</returns>
		private bool Check_FileType(string upfile)
		{
			// The argument is already an extension such as ".JPG": LastIndexOf finds 0, so ext is
			// ".JPG", which lowercases to ".jpg" and matches. An empty extension returns false.
			int mydian=upfile.LastIndexOf(".");
			string ext=mydian>=0?upfile.Substring(mydian):string.Empty;
			string[] allowduo;
			if(ext!=string.Empty)//如果文件名没有扩展名,则返回false
			{
				allowduo=new string[]{".gif",".jpg",".jpeg",".bmp",".png"};
				for(int i=0;i<allowduo.Length;i++) //从允许上传的文件类型数组里判断是否存在指定类型
				{
					if(ext.ToLower().Equals(allowduo[i]))
						return true;
				}
			}
			return false;//对于不允许上传的文件返回false
		}
	}
}
