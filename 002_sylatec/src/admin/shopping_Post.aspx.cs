/*
 * Runs an admin page for adding a shop item. Page_Load admits only requests whose "login" cookie
 * matches a row in sylatec_admin_login; any other request is redirected to admin_login.aspx.
 * Button1_Click saves a picture under a year-month folder, writes a JPEG thumbnail next to it and
 * records it in sylatec_upfile. It keeps each new fileid in view state. ok_Click inserts the item,
 * points each kept fileid at the new shop_id, and then rebuilds shop.xml from the whole
 * sylatec_shop table. Pictures are linked to an item only if they are uploaded before ok is
 * clicked on the same page.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using sylatec.Upload;
using DataBaseAccess;
using System.IO;
using System.Drawing.Imaging;

namespace sylatec.admin
{
	/// <summary>
	/// shoppingPost 的摘要说明。
	/// </summary>
	public class shopping_Post : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox textname;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.TextBox textprice;
		protected System.Web.UI.WebControls.DropDownList DropDownList2;
		protected System.Web.UI.WebControls.Button ok;
		protected System.Web.UI.WebControls.Button Rewrite;
		protected System.Web.UI.HtmlControls.HtmlInputFile m_file;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox x;
		protected System.Web.UI.WebControls.Label Message;
		AccessDataBase db=new AccessDataBase();
		private string fileExtension;
		private string fileYuanShiName;
		private string fileSmallName;
		private string serverYuanShiPath;
		protected System.Web.UI.WebControls.ImageButton ImageButton1;
		private string serverSmallPath;//生存缩略图路径
		/// <summary>
		/// Size of the last upload in whole kilobytes, set by Button1_Click.
		/// </summary>
		private int size=0;
		/// <summary>
		/// Fileids uploaded since the last save. They are kept in ViewState so they survive the
		/// separate postbacks of each upload and of the save. The list is created only on the
		/// first, non-postback load.
		/// </summary>
		private System.Collections.ArrayList arrayfileMaxfile_id { get { return (System.Collections.ArrayList)ViewState["arrayfileMaxfile_id"]; } set { ViewState["arrayfileMaxfile_id"]=value; } }
		public string imgeurlY;//原始图片路径
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;

		private void Page_Load(object sender, System.EventArgs e)
		{
            if (Request.Cookies["login"] != null)
            {
                HttpCookie myCookie1 = Request.Cookies["login"];
                // The cookie value must be an integer admin_id, since Convert.ToInt32 throws on
                // anything else. A count above zero means that id exists.
                int Counts1 = db.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id=" + Convert.ToInt32(Server.HtmlDecode(myCookie1.Value.ToString())));
                if (Counts1 > 0)
                {
			// 在此处放置用户代码以初始化页面
			Message.Text="";
			// The categories are filled only once, and view state keeps them on postbacks. They
			// are appended after any items already in the list, and ok_Click treats index 0 as no
			// choice.
			if(!IsPostBack)
			{
				arrayfileMaxfile_id=new ArrayList();
				string sql="select class_name  from sylatec_shop_class";
				DataSet ds=db.ExceExecuteNonQuery(sql,"sylatec_shop_class");
				for(int u=0;u<ds.Tables[0].Rows.Count;u++)
				DropDownList1.Items.Add(ds.Tables[0].Rows[u]["class_name"].ToString());
				}
                } else Response.Redirect("admin_login.aspx");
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
			this.ok.Click += new System.EventHandler(this.ok_Click);
			this.Rewrite.Click += new System.EventHandler(this.Rewrite_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void ok_Click(object sender, System.EventArgs e)
		{
			if(this.textname.Text=="")
				Message.Text="<script language='javascript'>alert('商品名称不能为空');</script>";
			else if(this.textprice.Text=="")
				Message.Text="<script language='javascript'>alert('商品价格不能为空');</script>";
			else
			{
				try
				{
					// Only checks that the price parses. The value is thrown away and parsed again
					// as a float below.
					Convert.ToDouble(this.textprice.Text.Trim());
				}
				catch(Exception ex)
				{
					Message.Text="<script language='javascript'>alert('商品价格应为数字');</script>";
					return;
				}
				if(this.DropDownList1.SelectedIndex==0)
					Message.Text="<script language='javascript'>alert('请选择商品分类');</script>";
				else if(this.DropDownList2.SelectedIndex==0)
					Message.Text="<script language='javascript'>alert('请选择商品单位');</script>";
				else
				{
					string name=this.textname.Text.Trim().Replace("'","''");
					// The category is stored by id, so its name is looked up again from the
					// selected text.
					int class_id=db.ExceExecuteScalar("select class_id from sylatec_shop_class where class_name='"+this.DropDownList1.SelectedValue.Replace("'","''")+"'");
					float price=float.Parse(this.textprice.Text.Trim());
					string unit=this.DropDownList2.SelectedValue.Replace("'","''");
					string text=this.x.Text.Trim().Replace("'","''");
					// The date is stored as the server culture's short date string.
					string addtime=System.DateTime.Now.ToShortDateString();
                    string sql = "insert into sylatec_shop (shop_name,shop_class_id,shop_price,shop_unit,shop_text,shop_addtime) values ('" + name + "'," + class_id + "," + price + ",'" + unit + "','" + text + "','" + addtime + "')";
                    if (db.ExceExecuteNonQuery(sql))
                    {
					//获取编号最大的ID
					string maxsql="select max(shop_id) from sylatec_shop";
					// The highest shop_id is taken as the id of the row just inserted.
					int max=db.ExceExecuteScalar(maxsql);
					// Each picture uploaded on this page gets its logid set to the new item's id.
					for(int u=0;u<arrayfileMaxfile_id.Count;u++)
					{
						string serverupdate="update sylatec_upfile set logid="+max+" where fileid="+Convert.ToInt32(arrayfileMaxfile_id[u].ToString())+"";
						db.ExceExecuteNonQuery(serverupdate);
					}
					Message.Text="<script language='javascript'>alert('添加商品信息成功');</script>";
					string sql2="select * from sylatec_shop";
					string file_name=Server.MapPath("/files/localfiles/shop.xml");
					// Any existing shop.xml is deleted before the full table is written out again
					// with its schema.
					FileXml(file_name);
					DataSet ds=db.ExceExecuteNonQuery(sql2,"ss");
					ds.WriteXml(file_name,XmlWriteMode.WriteSchema);

					//清空
					this.textname.Text="";
					this.textprice.Text="";
					this.x.Text="";
					this.DropDownList1.SelectedIndex=this.DropDownList2.SelectedIndex=0;
					// Clearing the list stops the next item from claiming these pictures.
					arrayfileMaxfile_id.Clear();
                    }
                    else Message.Text = "<script language='javascript'>alert('添加商品信息失败');</script>";
				}
			}
		}

		private void FileXml(string file_name)
		{
			if(File.Exists(file_name))
				File.Delete(file_name);
		}

		/// <summary>
		/// Resets only the text fields and drop-downs. Uploaded fileids and the preview link stay.
		/// </summary>
		private void Rewrite_Click(object sender, System.EventArgs e)
		{
			this.textname.Text="";
			this.textprice.Text="";
			this.DropDownList1.SelectedIndex=0;
			this.DropDownList2.SelectedIndex=0;
			this.x.Text="";
		}

		/// <summary>
		/// Abort callback required by GetThumbnailImage. Returning false means never abort.
		/// </summary>
		public bool ThumbnailCallback()
		{
			return false;
		}
		#region 按大小重画图片
		// Convert Methods
		private bool ReducedImages(int Width, int Height, string targetFilePath, string fileName)
		{
			// Create an image object
			try
			{
				// Fits the picture into Width x Height while keeping its aspect ratio, and saves
				// it as JPEG. The ratio test uses integer division. For example, 1190x600 against
				// 80x60 gives 1 <= 1, and towidth = 119 > 80, so the result is 80x(600*80/1190) =
				// 80x40.
				System.Drawing.Image myImage = System.Drawing.Image.FromFile(fileName);
				System.Drawing.Image bimg;
				System.Drawing.Image.GetThumbnailImageAbort
					callb = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
				if (myImage.Width > Width || myImage.Height > Height)
				{
					int towidth,toheight=0;
					if ((myImage.Width / myImage.Height) <= (Width / Height))
					{
						towidth = myImage.Width * Height / myImage.Height;
						if (towidth > Width)
						{
							int height = myImage.Height * Width / myImage.Width;
							bimg = myImage.GetThumbnailImage(Width, height, callb, System.IntPtr.Zero);
							bimg.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg);
							bimg.Dispose();
							myImage.Dispose();
						}
						else
						{
							bimg = myImage.GetThumbnailImage(towidth, Height, callb, System.IntPtr.Zero);
							bimg.Save(targetFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
							bimg.Dispose();
							myImage.Dispose();
						}
					}
					else
					{
						// Wider pictures are scaled to the full width. For example, 1000x400 gives
						// 2 > 1, so the result is 80x32.
						int height = myImage.Height * Width / myImage.Width;
						bimg = myImage.GetThumbnailImage(Width, height, callb, System.IntPtr.Zero);
						bimg.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg);
						bimg.Dispose();
						myImage.Dispose();
					}
					return true;
				}
				else
				{
					// Pictures already inside the box are re-encoded as JPEG at their own size,
					// even though the file name keeps its original extension.
					bimg = myImage.GetThumbnailImage(myImage.Width, myImage.Height, callb, System.IntPtr.Zero);
					bimg.Save(targetFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
					bimg.Dispose();
					myImage.Dispose();
					return true;
				}
			}
			catch(Exception ex)
			{
				// Errors are shown through db.MessageBox and give false. Button1_Click goes on and
				// inserts the record either way.
				db.MessageBox(ex.Message);
				return false;
			}
		}
		#endregion
		/// <summary>
		/// 上传图片
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			string sbasepath=Server.MapPath("/files/uploadfiles/");//基础路径
			// Uploads are grouped into one folder per year-month, such as 2024-05.
			string directory = System.DateTime.Now.ToString("yyyy-MM");//基础文件名
			WebbUpload wu=new WebbUpload();
			UploadFile upfile=wu.GetUploadFile("m_file");
			if(upfile!=null)
			{
				// Integer division, so a 1500-byte file is stored as 1 KB.
				size=Convert.ToInt32(upfile.FileSize.ToString())/1024;
				fileExtension=Path.GetExtension(upfile.ClientFullPathName);
				if(Check_FileType(fileExtension))
				{
					//创建目录 一级
					string   ficonname=createfile("max",sbasepath+directory+"/");//原始路径
					//创建目录 二级
					string   fminname= createfile("min",sbasepath+directory+"/");//缩略图路径
					//原图和缩略命名
					string ystm=System.DateTime.Now.ToString("yyyyMMddHHmmss");
					// The original and the thumbnail share one timestamp name and differ only by
					// their max/min folder.
					fileYuanShiName= ystm+fileExtension;
					//原始路径和文件名
					fileSmallName= ystm+fileExtension;//原始缩略图片
					// Site-relative URLs stored in the database, as opposed to the physical paths
					// returned by createfile.
					serverYuanShiPath="/files/uploadfiles/"+directory+"/max/";//原始图片url
					serverSmallPath="/files/uploadfiles/"+directory+"/min/";//缩略图片url
					//放置原始图
					upfile.SaveAs(ficonname+fileYuanShiName);
					//建立缩略图
					ReducedImages(80,60,fminname+fileSmallName,ficonname+fileYuanShiName);
					imgeurlY=serverYuanShiPath+fileYuanShiName;
					//原始大图路径  sylatec_upfile
					string insertsql="insert into sylatec_upfile(file_name,file_path,file_ext,file_size,"+
						"Isphoto,Preview) values('"+ fileYuanShiName+"','"+serverYuanShiPath+""+fileYuanShiName+"','"+fileExtension+"',"+size+","+
						3+",'"+serverSmallPath+""+fileSmallName+"')";
					// Isphoto is stored as 3 for these pictures.
					if(db.ExceExecuteNonQuery(insertsql))//上传的图片
					{
						string maxNow="select max(fileid) from sylatec_upfile";
						// The highest fileid is taken as the row just inserted and kept for
						// linking in ok_Click.
						int max=db.ExceExecuteScalar(maxNow);
						arrayfileMaxfile_id.Add(max); 
						contents.InnerHtml="<a href='"+imgeurlY+"' target='_blank'><img src='/admin/images/shop_ico.gif' border='0'/></a>";
					}
				}
				else
					this.Message.Text="<script language='javascript'>alert('只能上传图片格式');</script>";
			}
			else
				Message.Text="<script language='javascript'>alert('请选择上传的文件');</script>";
		}

		private void Button1_Load(object sender, System.EventArgs e)
		{
			// The upload progress bar is registered on this button on every load.
			Button upfileForUpdate=sender as Button;//根据客户端的请求(发送大小)改变等待框的比率
			WebbUpload p = new WebbUpload();
			p.RegisterProgressBar(upfileForUpdate);
		}
		#region 创建文件夹
		/// <summary>
		/// 创建文件
		/// </summary>
		/// <returns></returns>
		private string createfile(string name,string serverpath)
		{
			// Returns serverpath + name + separator. Directory errors are swallowed, so the path
			// comes back even if the folder could not be made.
			string f_name="";
			try
			{
				f_name=serverpath+name+Path.DirectorySeparatorChar;
				if(!Directory.Exists(f_name))
					Directory.CreateDirectory(f_name);
			}
			catch(Exception ex)
			{
			}
			return f_name;
		}
		#endregion
		#region 判断文件名是否符合
		/// <summary>
		/// Receives an extension with its dot, from Path.GetExtension. It is lowercased and matched
		/// against five picture types, so ".JPG" passes. An empty extension has no dot, so it
		/// returns false.
		/// </summary>
		private bool Check_FileType(string upfile)
		{
			int pos=upfile.LastIndexOf(".");
			if(pos<0)
				return false;
			string filetype=upfile.Substring(pos);
			string filetype2=filetype.ToLower();
			string[] array=new string[] {".gif",".jpg",".jpeg",".bmp",".png"};
			if(filetype2!=string.Empty)
			{
				for(int i=0;i<array.Length;i++)
				{
					if(filetype2.Equals(array[i]))
						return true;
				}
			}
			return false;
		}
		#endregion
	}
}
