/*
 * Lets a logged-in admin publish a placard and attach files to its body. btnOK inserts the title,
 * the content of x11 and the pin flag as a new sylatec_placard row, with sender and recipient
 * fixed to "1" and the read flag set to 0. Button1 saves an uploaded file under a month folder
 * with a timestamp name and appends an image tag or a download link to x11. The file reference is
 * therefore stored with the text when the form is later submitted. Results reach the user as alert
 * scripts written into the Message label.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec.admin
{
	/// <summary>
	/// Placard_Post 的摘要说明。
	/// </summary>
	public class Placard_Post : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox x11;
		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.CheckBox chboxZhiding;
		protected System.Web.UI.WebControls.Label Message;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.HtmlControls.HtmlInputFile m_file;
		/// <summary>
		/// Static, so one value is shared by every request to this page; Button1_Click assigns each
		/// one before reading it.
		/// </summary>
		private static string fileExtension;
		private static string filename;
		private static string serverPath;


	private void Page_Load(object sender, System.EventArgs e)
	{
		if(Request.Cookies["login"]!=null)
		{
			HttpCookie aCookie = Request.Cookies["login"];
			int login_info=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(aCookie.Value.ToString())));			
			if(login_info>0)
			{
				// Cleared on each request before any click handler runs, so an earlier alert
				// script is not shown again.
				Message.Text="";
			}
			else Response.Redirect("admin_login.aspx");
		}
		else Response.Redirect("admin_login.aspx");

	}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if(this.txtTitle.Text.Trim().Length==0)
				Message.Text="<script language='javascript'> alert('请输入公告标题');</script>";
			else
			{
				string sender1="1";
				string incept="1";
				// Doubling single quotes keeps the text inside the SQL string literal: it's
				// becomes it''s.
				string topic=txtTitle.Text.Trim().Replace("'","''");
				string pm_content=x11.Text.Trim().Replace("'","''");
				int readered=0;
				int zhiding=0;
				if(chboxZhiding.Checked)
					zhiding=1;
				else
					zhiding=0;

				string insertsql="insert into sylatec_placard(pm_sender,"+
					"pm_incept,pm_topic,pm_content,pm_readed,pm_zhiding)"+
					"values('"+sender1+"','"+incept+"','"+topic+"','"+
					pm_content+"',"+readered+","+zhiding+")";
				if(access.ExceExecuteNonQuery(insertsql))
				{
					Message.Text="<script language='javascript'> alert('发表公告成功');</script>";
					// The form is reset only on success, so a failed insert keeps the user's
					// input.
					this.txtTitle.Text=this.x11.Text="";
					chboxZhiding.Checked=false;
				}
				else
					Message.Text="<script language='javascript'> alert('发表公告失败');</script>";
			}
		}
		private DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase();//引用数据类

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
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button1.Load += new System.EventHandler(this.Button1_Load);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
			string path=Server.MapPath("/files/uploadfiles/");//存放路径

			System.DateTime dts=System.DateTime.Now;
			string strToday= dts.ToString("yyyy-MM");//目录名称，按月份生成
	 
			sylatec.Upload.WebbUpload myAnalysis = new sylatec.Upload.WebbUpload();
			sylatec.Upload.UploadFile myUploadFile = myAnalysis.GetUploadFile("m_file");//m_file对应页面的 name
			if(myUploadFile != null) 
			{
			
				// The folder /files/uploadfiles/yyyy-MM/files/ is created before the extension
				// check, so a rejected upload still leaves the folder in place.
				string tmppath =createfile("files",path + strToday +"/") ;//新建文件夹返回路径

				// A 14-digit timestamp to the second becomes the stored file name; the client's
				// file name is dropped and only its extension is kept.
				string formattedTimeNow = System.DateTime.Now.ToString("yyyyMMddHHmmss");

				fileExtension = System.IO.Path.GetExtension(myUploadFile.ClientFullPathName);//取得的完整字符,传上来的文件名称
				// The extension is lower-cased before lookup in Article_Post.a_ServerExt; a match
				// stops the upload before anything is saved.
				if(Array.IndexOf(Article_Post.a_ServerExt,fileExtension.ToLower()) >= 0)
				{
					Message.Text = "<script language='javascript'>alert('不能上传该类型的文件');</script>";
					return;
				}

				filename = formattedTimeNow + fileExtension;//重命名

				// Site-relative URL of the same folder that tmppath points to on disk, used in the
				// markup below.
				serverPath= "/files/uploadfiles/"+strToday+"/files/";

				myUploadFile.SaveAs(tmppath + filename);
			
				// Image extensions get an inline img tag; anything else, including a file with no
				// extension, gets a link.
				if(Check_FileType(fileExtension))//接收的类型为Array .gif|.jpg|.jpeg|.bmp|.png

				{
					x11.Text +="<br/>";
					x11.Text += "<img src='"+serverPath+System.IO.Path.GetFileName(formattedTimeNow + fileExtension)+"'/>";
				}
				else
				{
					x11.Text +="文件保存路径:<br/>";
					x11.Text += "<a href='"+serverPath+System.IO.Path.GetFileName(formattedTimeNow + fileExtension)+ "'>文件名:"+System.IO.Path.GetFileName(formattedTimeNow + fileExtension)+"</a><p>";
				}
			
		
			}
			else
			{
				Message.Text = "<script language='javascript'>alert('请选择上传的文件');</script>";
			} 
		} 

		private void Button1_Load(object sender, System.EventArgs e)
		{
			// Wired to Button1.Load, so sender is that button; the upload progress bar is
			// registered on it on every load.
			System.Web.UI.WebControls.Button btn = sender as System.Web.UI.WebControls.Button;
			
			sylatec.Upload.WebbUpload up = new sylatec.Upload.WebbUpload();
			
			// 从特定按钮中调用时，需要用次方法注册组件
			up.RegisterProgressBar(btn);
		}

		#region "操作函数库"

		private string createfile(string name,string serverpath)	//生成文件，返回所在的路径
		{
			string completepath = ""; // Store complete string directory
			try
			{
				// Produces serverpath + name + separator, for example .../yyyy-MM/files\. Any
				// exception is swallowed, so the path is returned whether or not the folder
				// exists.
				completepath=serverpath+name+System.IO.Path.DirectorySeparatorChar;
				if (!System.IO.Directory.Exists(completepath))
					System.IO.Directory.CreateDirectory(completepath);
			}
            catch (Exception)
			{
			}

			return completepath;
		}


		private bool Check_FileType(string upfile)	//判断类型知否相同
		{

			// Takes the text from the last dot: ".JPG" yields ".JPG", which matches ".jpg"
			// ignoring case; no dot yields an empty string and false.
			int i=upfile.LastIndexOf(".");//取出文件格式
			string a=i>=0 ? upfile.Substring(i) : string.Empty; //取文件类型

			string[] exs = {".gif" ,".jpg",".jpeg",".bmp",".png"};

            if (a != string.Empty)
            {
                for (int j = 0; j < exs.Length; j++)
                {
                    if (a.Equals(exs[j], StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
			return false;
		}

		#endregion

	}
}
