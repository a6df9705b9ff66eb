/*
 * Admin page that edits one row of sylatec_skin. Page_Load requires a "login" cookie whose numeric
 * value matches a row in sylatec_admin_login; on the first request it loads the row named by
 * idtemp into the text boxes. Button2 uploads an image, saves the original under
 * /files/skinphotos/max/ and an 80x60-bounded JPEG thumbnail under min/, and keeps both names and
 * folders in ViewState. btnUpdate validates the fields, then writes the row, replacing image paths
 * and deleting the old files only when an upload happened on this page. Button1 only empties the
 * boxes.
 */
namespace sylatec.admin
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DataBaseAccess;
	using System.IO;
	using System.Drawing.Drawing2D;
	using sylatec.Upload;
	
	
	/// <summary>
	///		template_update 的摘要说明。
	/// </summary>
	public class template_update : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtAuxTemplate;
		protected System.Web.UI.WebControls.Label Message;
		protected System.Web.UI.WebControls.Button btnUpdate;
		protected System.Web.UI.WebControls.Button Rewrite;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// A plain field, so it is lost between requests; only Button2_Click sets and reads it.
		/// </summary>
		private string fileExtension="";  //上傳檔案的類型
		/// <summary>
		/// These four values live in ViewState so an upload on one postback is still known when
		/// btnUpdate runs on a later postback. They are null until Button2 sets them.
		/// </summary>
		private string fileYuanShiName { get { return (string)ViewState["fileYuanShiName"]; } set { ViewState["fileYuanShiName"]=value; } } //上傳檔案原始的檔名(包含副檔名)
		private string fileSmallName { get { return (string)ViewState["fileSmallName"]; } set { ViewState["fileSmallName"]=value; } } //生成小圖檔的檔名(包含副檔名)
		private string serverYuanShiPath { get { return (string)ViewState["serverYuanShiPath"]; } set { ViewState["serverYuanShiPath"]=value; } } //原文件的存放目錄(用於修改)
		private string serverSmallPath { get { return (string)ViewState["serverSmallPath"]; } set { ViewState["serverSmallPath"]=value; } } //縮略圖的存放目錄(用於修改)
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.HtmlControls.HtmlInputFile m_file;
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;
		AccessDataBase access=new AccessDataBase();
		/// <summary>
		/// Convert.ToInt32 of a missing ViewState entry gives 0, so before idtemp has been loaded
		/// updates target id 0.
		/// </summary>
		private int skin_id { get { return Convert.ToInt32(ViewState["skin_id"]); } set { ViewState["skin_id"]=value; } }

		//判空变量声明区
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.TextBox txtMainTemplate;
		public string ImageUrl; //原图
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if((Request.Cookies["login"]!=null))
			{
				HttpCookie adminCookie=Request.Cookies["login"];
				// The cookie value is HTML-decoded and parsed as an int; a non-numeric value
				// throws. A count above zero is taken as a logged-in admin.
				int result=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(adminCookie.Value.ToString())) + "");	
				if(result>0)
				{					
					Message.Text="";

					//绑定控件数据
					if(this.Page.IsPostBack==false && Request["idtemp"]!=null)
					{
						// idtemp is read only on the first request; later postbacks use the id
						// kept in ViewState.
						skin_id=Convert.ToInt32(Request["idtemp"].ToString());
						DataSet ds=access.ExceExecuteNonQuery("select * from sylatec_skin where id="+skin_id,"sylatec_skin");
						TextBox1.Text=ds.Tables[0].Rows[0]["skin_name"].ToString();
						TextBox2.Text=ds.Tables[0].Rows[0]["skin_author"].ToString();
						// Each doubled single quote in the stored text is shown as one.
						txtMainTemplate.Text=ds.Tables[0].Rows[0]["skin_main"].ToString().Replace("''","'");
						txtAuxTemplate.Text=ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");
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
			// CODEGEN:该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Button2.Load += new System.EventHandler(this.Button2_Load);
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		#endregion

		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			//获取变量区域
			string tname=TextBox1.Text.Trim().Replace("'","''");
			string tauthor=TextBox2.Text.Trim().Replace("'","''");
			// The main template is not trimmed, unlike the other fields. A newline is added after
			// every '>', so "<b>x</b>" becomes "<b>\nx</b>\n". Single quotes are then doubled for
			// the SQL literal.
			string tmain=txtMainTemplate.Text.Replace(">",">\n").Replace("'","''");
			string taux=txtAuxTemplate.Text.Trim().Replace(">",">\n").Replace("'","''");


			//修改判断操作
			if(tname.Length==0)
			{				
				Message.Text="<script language='javascript'> alert('模板名称不能为空');</script>";
			}
			else if(tauthor.Length==0)
			{				
				Message.Text="<script language='javascript'> alert('模板作者不能为空');</script>";
			}
			else if(tmain.Length==0)
			{				
				Message.Text="<script language='javascript'> alert('主模板内空不能为空');</script>";
			}
			else if(tmain.IndexOf("$copyright$")==-1)
			{				
				Message.Text="<script language='javascript'>alert('主模板内容没有版权标签,无法添加该主模板');</script>";
			}
			else if(taux.Length==0)
			{				
				Message.Text="<script language='javascript'> alert('副模板内空不能为空');</script>";
			}
			else if(taux.IndexOf("$copyright$")==-1)
			{				
				Message.Text="<script language='javascript'>alert('副模板内容没有版权标签,无法添加该副模板');</script>";
			}
			else
			{

				//SQL更新模板（内容方式）
				string serveryuanshi=serverYuanShiPath+fileYuanShiName;
				// In C#, null+null is "", so both combined paths are empty unless Button2 ran on
				// this page.
				string serversmall=serverSmallPath+fileSmallName;
				// This statement also writes the new image paths; only the second and third
				// branches below use it.
				string sql="update sylatec_skin set skin_name='"+tname+"',skin_main='"+tmain+"',skin_aux='"+taux+"',skin_author='"+tauthor+"',skin_pic_path='"+serversmall+"',skin_yuan_path='"+serveryuanshi+"' where id="+skin_id+"";

				//SQL更新模板
				string sqlSelect="select * from sylatec_skin where id="+skin_id;
				// The current row is read before any update so its old image paths can be deleted.
				DataSet dsys=access.ExceExecuteNonQuery(sqlSelect,"sylatec_shop");
				
				// No upload: only the text columns are written, and the stored image paths stay
				// unchanged.
				if(serveryuanshi.Length==0 && serversmall.Length==0)
				{
					string sql2="update sylatec_skin set skin_name='"+tname+"',skin_main='"+tmain+"',skin_aux='"+taux+"',skin_author='"+tauthor+"' where id="+skin_id+"";

					bool b=access.ExceExecuteNonQuery(sql2);
					if(b)
					{
						// The upload values are cleared so a later update without a new upload
						// keeps the stored paths.
						serverYuanShiPath="";
						fileYuanShiName="";
						serverSmallPath="";
						fileSmallName="";
						Message.Text="<script language='javascript'> alert('修改模板成功');</script>";
						TextBox1.Text=TextBox2.Text=txtMainTemplate.Text=txtAuxTemplate.Text="";
					}
					//绑定数据失败
					else
					{
						Application["error"]="修改模板失败";
						// Application["error"] is one value shared by every user; error.aspx reads
						// it after this redirect.
						Response.Redirect("/error.aspx");
					}
				}
				else if(delete_imagefile(dsys.Tables[0].Rows[0]["skin_yuan_path"].ToString(),dsys.Tables[0].Rows[0]["skin_pic_path"].ToString()))
				{
					// With an upload, the old files are deleted first. This update runs only if
					// delete_imagefile reports true.
					bool b=access.ExceExecuteNonQuery(sql);					
					if(b)
					{
						serverYuanShiPath="";
						fileYuanShiName="";
						serverSmallPath="";
						fileSmallName="";
						Message.Text="<script language='javascript'> alert('修改模板成功');</script>";
						TextBox1.Text=TextBox2.Text=txtMainTemplate.Text=txtAuxTemplate.Text="";
					}
					//绑定数据失败
					else
					{
						Application["error"]="修改模板失败";
						Response.Redirect("/error.aspx");
					}
				}
				else if(dsys.Tables[0].Rows[0]["skin_yuan_path"].ToString().Length==0 || dsys.Tables[0].Rows[0]["skin_pic_path"].ToString().Length==0)
					{
						// This branch is reached when deletion returned false but the row lacks
						// one of its paths, for example when no image was stored before. If
						// deletion fails and both old paths are set, none of the branches runs:
						// the row is not updated and no message is shown.
						bool b=access.ExceExecuteNonQuery(sql);					
						if(b)
						{
							serverYuanShiPath="";
							fileYuanShiName="";
							serverSmallPath="";
							fileSmallName="";
							Message.Text="<script language='javascript'> alert('修改模板成功');</script>";
							TextBox1.Text=TextBox2.Text=txtMainTemplate.Text=txtAuxTemplate.Text="";
						}
						//绑定数据失败
						else
						{
							Application["error"]="修改模板失败";
							Response.Redirect("/error.aspx");
						}

					}
			}
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			// Only the boxes are cleared; the upload values in ViewState remain for the next
			// update.
			TextBox1.Text=TextBox2.Text=txtMainTemplate.Text=txtAuxTemplate.Text="";
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			// Physical folder for the images; createfile then appends "max" or "min" under it.
			string argPath = Server.MapPath("/files/skinphotos/"); //保存路径

			WebbUpload up = new WebbUpload();//上傳組件
			// A null result is treated as no file chosen.
			UploadFile file=up.GetUploadFile("m_file");
		         
			if( file !=null )
			{
                // The extension comes from the client's path, so "a.JPG" gives ".JPG";
                // Check_FileType lowercases it before comparing.
                fileExtension=Path.GetExtension(file.ClientFullPathName);
 
				//檢查上傳的文件類型是否匹配
				bool b=Check_FileType(fileExtension);
				
				if(b == true)  //是
				{
					// Each call returns the folder path ending in a separator and creates the
					// folder when it is missing.
					string serverPath  = createfile("max",argPath + "/");
					string serverpath2 = createfile("min",argPath + "/");

					// The original and the thumbnail share one fourteen-digit yyyyMMddHHmmss name
					// and are told apart only by folder.
					string datetime=System.DateTime.Now.ToString("yyyyMMddHHmmss");
					fileYuanShiName=datetime+fileExtension;//原图的名字
					fileSmallName=datetime+fileExtension;//缩略图名字

                    // Virtual paths are kept for the database row, while the files are saved
                    // through the physical paths.
                    serverYuanShiPath="/files/skinphotos/max/";
					serverSmallPath="/files/skinphotos/min/";

					//保存原始碟
					file.SaveAs(serverPath + fileYuanShiName);

					//生成缩略微
					ReducedImages(80,60,serverpath2 + fileSmallName,serverPath + fileYuanShiName);

					ImageUrl=serverYuanShiPath+fileYuanShiName;
					// Preview link pointing to the original, not the thumbnail.
					contents.InnerHtml="<a href='"+ImageUrl+"' target='_blank'><img src='/admin/images/shop_ico.gif' border='0'/></a>";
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
			Button button=sender as Button;
			WebbUpload upload = new WebbUpload();
			// The progress bar is registered again on every load of the button.
			upload.RegisterProgressBar(button);
		}
		public bool ThumbnailCallback()
		{
			// Passed as the GetThumbnailImage abort callback; returning false never asks for an
			// abort.
			return false;
		}

		/// <summary>
		/// 缩小图片
		/// </summary>
		/// <param name="Width">需要的宽度</param>
		/// <param name="Height">需要的高度</param>
		/// <param name="targetFilePath">小图片地址</param>
		/// <param name="fileName">原图片地址</param>
		/// <returns>缩小成功或者失败</returns>
		private bool ReducedImages(int Width, int Height,string targetFilePath,string fileName)
		{
			try
			{
				//创建原始图片实例
				System.Drawing.Image sourceImage=System.Drawing.Image.FromFile(fileName);
				//创建缩小图片
				System.Drawing.Image targetImage;
				//定义委托
				System.Drawing.Image.GetThumbnailImageAbort imageCallBack = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
				//判断原始图是否大于计算图
				if (sourceImage.Width>Width || sourceImage.Height>Height)
				{
					// Both divisions are integer divisions, and Width/Height with 80 and 60 is 1.
					// Example: 150x100 gives 1<=1, so genWidth=90 is above 80 and the size becomes
					// 80 by 100*80/150=53. Example: 100x200 gives 0<=1 and a size of 30x60.
					// Example: 200x100 gives 2, so the else branch makes it 80x40.
					if (sourceImage.Width/sourceImage.Height <= Width/Height) 
					{
						int genWidth=((sourceImage.Width*Height)/sourceImage.Height);
						if(genWidth>Width)
						{
						int genHeight=((sourceImage.Height*Width)/sourceImage.Width);
						targetImage = sourceImage.GetThumbnailImage( Width,  genHeight, imageCallBack, System.IntPtr.Zero);
						targetImage.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg); 
						targetImage.Dispose(); 
						sourceImage.Dispose();
						}
						else
						{
							targetImage = sourceImage.GetThumbnailImage( genWidth, Height, imageCallBack, System.IntPtr.Zero);
							targetImage.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg); 
							targetImage.Dispose(); 
							sourceImage.Dispose();
						}
					}
					else 
					{ 
						int genHeight=((sourceImage.Height*Width)/sourceImage.Width);
						targetImage = sourceImage.GetThumbnailImage( Width,  genHeight, imageCallBack, System.IntPtr.Zero);
						targetImage.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg); 
						targetImage.Dispose(); 
						sourceImage.Dispose();
					}
					return true;
				}
				else
				{
					// An image already within the bounds is re-encoded at its own size. As in the
					// other branches, it is always saved as JPEG, whatever extension the target
					// name carries.
					targetImage = sourceImage.GetThumbnailImage(sourceImage.Width, sourceImage.Height, imageCallBack, System.IntPtr.Zero);
					targetImage.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg); 
					targetImage.Dispose(); 
					sourceImage.Dispose();
					return true;
				}
			}
			catch(Exception ex)
			{
				// Any failure, such as an unreadable image, shows the message and returns false.
				access.MessageBox(ex.Message);
				return false;
			}
		}

		//获取文件保存目录(原文件存放在max目录中,而缩小的文件存放在min目录中)
		private string createfile(string name,string serverpath)
		{
			string path="";
			try
			{
				// The path is serverpath, then name, then a separator. It is returned even when
				// creating the folder throws, so the caller may save into a folder that does not
				// exist.
				path=serverpath+name+Path.DirectorySeparatorChar;
				
				//不存在路径存在则创建
				if(!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
			}
			catch(Exception ex)
			{
				return path;
			}
			return path;
		}

		//判断上传文件类型
		private bool Check_FileType(string upfile)
		{  
			string[] arrfileExt={".gif",".jpg",".jpeg",".bmp",".png"};//上传文件的类型列表
			// With no dot the answer is false. Otherwise the text from the last dot on is
			// compared, in lowercase, with the five listed extensions.
			int extIndex=upfile.LastIndexOf(".");
			if(extIndex<0)
				return false;
			string ext =upfile.Substring(extIndex);
			if(ext!=String.Empty)
			{
				for(int i=0;i<arrfileExt.Length;i++)
				{
					if (ext.ToLower().Equals(arrfileExt[i]))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 删除以前的缩略图和大图
		/// </summary>
		/// <param name="Max">大图路径</param>
		/// <param name="Min">缩略图路径</param>
		/// <returns>删除成功-true或者失败-false</returns>
		private bool delete_imagefile(string Max,string Min)
		{
			// The result reflects only the last delete attempted: the thumbnail's if Min is set,
			// otherwise the original's. It is false when both are empty, which sends btnUpdate to
			// its third branch.
			bool b=false;
			// Both paths are mapped before the empty checks run.
			string path=Server.MapPath(Max);
			string genpath=Server.MapPath(Min);
			if(Max=="" || Max==string.Empty)
			{}
			else
			{
				try
				{
					File.Delete(path);
					b=true;
				}
				catch(Exception ex)
				{
					b=false;
				}
			}

			if(Min=="" || Min==string.Empty)
			{}
			else
			{
				try
				{
					File.Delete(genpath);
					b=true;
				}
				catch(Exception ex)
				{
					b=false;
				}
			}
			return b;
		}

	}
}
