/*
 * Admin page for editing one existing product in sylatec_shop and uploading images for it.
 * Page_Load runs the same login-cookie check, fills the category dropdown with class names, and on
 * the first request Binddates loads the product named by shop_id into the form and keeps its id in
 * view state through shopidtemp, so later postbacks still know it. ok_Click validates the fields,
 * maps the chosen category name back to class_id, updates the row, and on success rewrites
 * shop.xml with the whole product table. submit_Click saves an uploaded image under a yyyy-MM
 * folder with max and min subfolders, makes a thumbnail of at most 80x60 with ReducedImages, and
 * records both paths in sylatec_upfile linked to the product id.
 */
namespace sylatec.admin
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;
	using System.Data.OleDb;

	public class shopping_update :  System.Web.UI.Page
	{
		#region 一起SDK文件上传变量
		/// <summary>
		/// These upload fields are filled by submit_Click during one request and start empty again
		/// on every request.
		/// </summary>
		string fileExtension="";
		/// <summary>
		/// 原始图片名称
		/// </summary>
		string fileYuanShiName="";
		/// <summary>
		/// 小图片名称
		/// </summary>
		string fileSmallName="";
		/// <summary>
		/// 原始图片的数据库存储路径
		/// </summary>
		string serverYuanShiPath="";
		/// <summary>
		/// 小图片的数据库存储路径
		/// </summary>
		string serverSmallPath="";
		/// <summary>
		/// 文件大小
		/// </summary>
		int size=0;
		#endregion

		protected System.Web.UI.WebControls.Label Message;
		protected System.Web.UI.WebControls.TextBox textname;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.TextBox textprice;
		protected System.Web.UI.WebControls.DropDownList DropDownList2;

		DataBaseAccess.AccessDataBase db=new DataBaseAccess.AccessDataBase();
		protected System.Web.UI.WebControls.Button submit;
		protected System.Web.UI.WebControls.Button ok;
		protected System.Web.UI.WebControls.Button Rewrite;

		private string strshop_name; //商品名称
		private int numbershop_class_id;//商品类别编号
		private float numbershop_price;//商品价格
		private string strshop_unit;//商品单位
		private string strshop_path;  //商品图片
		private string strpreview;   //商品预览
	
		private string strshop_text;   //商品描述

		protected System.Web.UI.HtmlControls.HtmlInputFile m_file;
		protected System.Web.UI.WebControls.TextBox x; 
		/// <summary>
		/// Ordinary fields do not survive postbacks, so the product id lives in ViewState; before
		/// it is set, Convert.ToInt32 on the null entry gives 0.
		/// </summary>
		int shopidtemp { get { return Convert.ToInt32(ViewState["shopidtemp"]); } set { ViewState["shopidtemp"]=value; } }
		protected System.Web.UI.HtmlControls.HtmlGenericControl contents;
		protected System.Web.UI.WebControls.TextBox txtTime;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (Request.Cookies["login"] != null)
			{
				HttpCookie aCookie =Request.Cookies["login"];

				int count=db.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(aCookie.Value.ToString())));
				if(count>0)
				{


				
					if(!IsPostBack)
					{
						// Items are added with names only, so each item's value equals its text
						// and SelectedValue later gives a category name, not an id.
						string sql_class="select class_name  from sylatec_shop_class";
						DataSet ds=db.ExceExecuteNonQuery(sql_class,"sylatec_shops_class");
						for(int i=0;i<ds.Tables[0].Rows.Count;i++)
							DropDownList1.Items.Add(ds.Tables[0].Rows[i]["class_name"].ToString());
					
						Binddates();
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
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.submit.Click += new System.EventHandler(this.submit_Click);
			this.submit.Load +=new EventHandler(submit_Load);
			this.ok.Click += new System.EventHandler(this.ok_Click);
			this.Rewrite.Click += new System.EventHandler(this.Rewrite_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		//绑定数值到文本框
		private void Binddates()
		{

			// shop_id is required on the first request; Request[...] looks in the query string,
			// then in form fields and other collections.
			shopidtemp=Convert.ToInt32(Request["shop_id"].ToString());

			string strsql="select * from sylatec_shop where shop_id="+shopidtemp;
			
			OleDbDataReader thisReader=db.DataReader(strsql);
      
			while(thisReader.Read())
			{
				textname.Text=thisReader["shop_name"].ToString();
				// Category id 0 selects the "未分类" item. Any selected value must exist in the list,
				// because setting SelectedValue to an absent value throws
				// ArgumentOutOfRangeException.
				if(thisReader["shop_class_id"].ToString()=="0")
					DropDownList1.SelectedValue="未分类";
				else
					DropDownList1.SelectedValue=db.ExceExecuteScalar2("select class_name from sylatec_shop_class where class_id="+thisReader["shop_class_id"]);
				
				textprice.Text=thisReader["shop_price"].ToString();
				// The stored unit must match one of DropDownList2's items for the same reason.
				DropDownList2.SelectedValue=thisReader["shop_unit"].ToString();

				strshop_path="";
				strpreview="";
				x.Text=thisReader["shop_text"].ToString();
				this.txtTime.Text = thisReader["shop_addtime"].ToString();
			}
			thisReader.Close();
		}

		

		//取得修改的值
		private void ok_Click(object sender, System.EventArgs e)
		{
			if(textname.Text=="")
				Message.Text="<script language='javascript'>alert('商品名称不能为空');</script>";            
			else if(textprice.Text=="")
				Message.Text="<script language='javascript'>alert('商品价格不能为空');</script>";
			else
			{
				

				try
				{
					// The conversion only checks that the price is numeric; the value is parsed
					// again with float.Parse before saving.
					Convert.ToDouble(textprice.Text.Trim());
				}
				catch (Exception)
				{
					Message.Text="<script language='javascript'>alert('商品价格应为数字');</script>";
					return;
				}

                string strTime = this.txtTime.Text.Trim();

				try
				{
					// The date is only checked for a parseable format; shop_addtime is saved as
					// the trimmed text the user typed.
					Convert.ToDateTime(this.txtTime.Text.Trim());
				}
				catch (Exception)
				{
					this.Page.RegisterStartupScript("a","<script>alert('请输入正确的日期格式');</script>");
					return;
				}

				// Index 0 of the unit list counts as no selection.
				if(DropDownList2.SelectedIndex==0)
					Message.Text="<script language='javascript'>alert('请选择商品单位');</script>";
				else
				{
				strshop_name=textname.Text.Trim().Replace("'","''");
				// The selected category name is turned back into its class_id by a name lookup.
				numbershop_class_id=db.ExceExecuteScalar("select class_id from sylatec_shop_class where class_name='"+DropDownList1.SelectedValue.Replace("'","''")+"'");
				numbershop_price=float.Parse(textprice.Text.Trim());
				strshop_unit=DropDownList2.SelectedValue.Replace("'","''");
					strshop_text=x.Text.Replace("'","''");
				
				

				// The price is concatenated through float's string form, which follows the server
				// culture's decimal separator (e.g. 12.5).
				string strresult="update sylatec_shop set shop_name='"+strshop_name+"',shop_class_id="+numbershop_class_id+",shop_price="+numbershop_price+",shop_unit='"+strshop_unit+"',shop_text='"+strshop_text+"',shop_addtime='" + strTime.Replace("'","''") + "' where shop_id="+shopidtemp;
                
				if(db.ExceExecuteNonQuery(strresult))
				{
					Message.Text="<script language='javascript'>alert('更新商品信息成功');</script>";
                    //写入商品列表给前台读取
					string strshopsql="select * from sylatec_shop";
					// The old file is deleted first, then the whole sylatec_shop table is written
					// with its schema to the same path.
					string file_name=Server.MapPath("/files/localfiles/shop.xml");//xml文件名
					FileXml(file_name);
					DataSet shopds=db.ExceExecuteNonQuery(strshopsql,"ss");
					shopds.WriteXml(file_name, XmlWriteMode.WriteSchema);//创建xml文件
				}
				else
					Message.Text="<script language='javascript'>alert('更新商品信息失败');</script>";
				}
			}
		}
		private void FileXml(string file_name)
		{
			if (File.Exists(file_name))//判断文件是否存在
				File.Delete(file_name);//删除文件
		}

		private void Rewrite_Click(object sender, System.EventArgs e)
		{
			this.textname.Text="";
			this.textprice.Text="";
			DropDownList1.SelectedIndex=0;
			DropDownList2.SelectedIndex=0;
			this.x.Text="";

		}

		#region 一起SDK文件上传部分代码

		/// <summary>
		/// GetThumbnailImage requires an abort callback; this one always returns false, so it never
		/// aborts.
		/// </summary>
		public bool ThumbnailCallback() 
		{ 
			return false; 
		} 

		/// <summary>
		/// The first argument pair is the maximum box; targetFilePath is the output and fileName
		/// the source. Both aspect checks use integer division: an 800x600 source gives 1 &lt;= 1,
		/// so cropWidth = 800*60/600 = 80, which fits, and the output is 80x60. A 1000x400 source
		/// gives 2 &gt; 1, so cropHeight = 400*80/1000 = 32 and the output is 80x32. Output is
		/// always written as JPEG, whatever the extension.
		/// </summary>
		private bool ReducedImages(int Width, int Height, string targetFilePath, string fileName)//缩小图片
		{
			try 
			{
				System.Drawing.Image imgPhoto = System.Drawing.Image.FromFile(fileName); 
				System.Drawing.Image thePic;
				System.Drawing.Image.GetThumbnailImageAbort callb=new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
				if(imgPhoto.Width>Width||imgPhoto.Height>Height) 
				{ 
					int cropWidth=0,cropHeight=0; 
					if((imgPhoto.Width/imgPhoto.Height)<=(Width/Height)) 
					{ 						

						cropWidth = imgPhoto.Width*Height/imgPhoto.Height;
						if(cropWidth>Width)
						{
							///判断高与指定高度的比值大于图与宽度比值，则说明需要留缩略图是吻合宽度的，反之则是吻合高度的
							cropHeight = imgPhoto.Height*Width/imgPhoto.Width;
							thePic=imgPhoto.GetThumbnailImage(Width, cropHeight, callb, System.IntPtr.Zero); 
							thePic.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg); 
							thePic.Dispose(); 
							imgPhoto.Dispose();
						}
						else
						{
							thePic=imgPhoto.GetThumbnailImage(cropWidth, Height, callb, System.IntPtr.Zero); 
							thePic.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg); 
							thePic.Dispose(); 
							imgPhoto.Dispose();
						}
						return true;
					} 
					else 
					{ 
						cropHeight = imgPhoto.Height*Width/imgPhoto.Width;
						thePic=imgPhoto.GetThumbnailImage(Width, cropHeight, callb, System.IntPtr.Zero);
						thePic.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg); 
						thePic.Dispose();
						imgPhoto.Dispose();
						return true;
					} 

				} 
				else//如果图片原长度与高度小于指定长度，则按原图显示 
				{ 
					// Images already within the box are re-encoded at their own size.
					thePic=imgPhoto.GetThumbnailImage(imgPhoto.Width, imgPhoto.Height, callb, System.IntPtr.Zero); 
					thePic.Save(targetFilePath,System.Drawing.Imaging.ImageFormat.Jpeg); 
					thePic.Dispose(); 
					imgPhoto.Dispose();
					return true;
				}
			}
			catch (Exception ex)
			{
				// Failures are shown through db.MessageBox and reported as false; submit_Click
				// does not check the result.
				db.MessageBox(ex.Message);

				return false;
			}
		}

		#region 文件上传
		private void submit_Click(object sender, System.EventArgs e)
		{
			string serverpath = HttpContext.Current.Server.MapPath("/files/uploadfiles/");

			string CreateFilePath=DateTime.Now.ToString("yyyy-MM");
		
			sylatec.Upload.WebbUpload webUp = new sylatec.Upload.WebbUpload();

			sylatec.Upload.UploadFile upfile = webUp.GetUploadFile("m_file");

			if(upfile!= null)
			{
				// The extension is taken from the file name as given by the client.
				fileExtension=Path.GetExtension(upfile.ClientFullPathName);
				if (Check_FileType(fileExtension))
				{

					// The size is stored in whole kilobytes, rounded down by integer division.
					size=Convert.ToInt32(upfile.FileSize.ToString())/1024;


					string fullPath =createfile("max",serverpath+CreateFilePath+"/"); 
					string fullPaths =createfile("min",serverpath+CreateFilePath+"/"); 

					// A timestamp to the second names both the original and the thumbnail, kept
					// apart by their max and min folders.
					string yid=DateTime.Now.ToString("yyyyMMddHHmmss");

					fileYuanShiName=yid+fileExtension;
					fileSmallName=yid+fileExtension;

					serverYuanShiPath="/files/uploadfiles/"+CreateFilePath+"/max/";
					serverSmallPath="/files/uploadfiles/"+CreateFilePath+"/min/";

					upfile.SaveAs(fullPath+fileYuanShiName);
					//原图

					ReducedImages(80,60,fullPaths+fileSmallName,fullPath+fileYuanShiName);//小图
					

					// imgeurlY is the site-relative URL of the original, used for the link shown
					// after the record is saved.
					imgeurlY=serverYuanShiPath+fileYuanShiName;

					// The file row stores the original path and, in Preview, the thumbnail path,
					// with logid set to the product id from view state.
					string strsql="insert into sylatec_upfile(file_name,file_path,file_ext,file_size,Isphoto,Preview,logid) values('"+fileYuanShiName+"','"+serverYuanShiPath+fileYuanShiName+"','"+fileExtension+"',"+size+","+3+",'"+serverSmallPath+fileSmallName+"',"+ shopidtemp + ")";



					if(db.ExceExecuteNonQuery(strsql))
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


		private void submit_Load(object sender, System.EventArgs e)
		{
			Button thissubmit=(sender as Button);
		
			sylatec.Upload.WebbUpload webUp = new sylatec.Upload.WebbUpload();
			// Runs whenever the button loads, registering the upload's client-side progress script
			// on that button.
			webUp.RegisterProgressBar(thissubmit);//处理WEBFORM客户端JS代码
		}
		#endregion
		#region 一起SDK文件上传部分代码

		public string imgeurlY;

		/// <summary>
		/// Returns serverpath plus name and a separator, creating the folder if it is missing; the
		/// path is returned even if creation fails.
		/// </summary>
		private string createfile(string name,string serverpath)
		{
			string getPath = "";
			try
			{
				getPath = serverpath+name+System.IO.Path.DirectorySeparatorChar;
				if(!System.IO.Directory.Exists(getPath))
					System.IO.Directory.CreateDirectory(getPath);

			}
			catch(Exception )
			{}

			return getPath;
		}		



		/// <summary>
		/// Takes the text from the last dot, lowercases it, and accepts only .gif, .jpg, .jpeg,
		/// .bmp or .png; a name with no dot is rejected.
		/// </summary>
		private bool Check_FileType(string upfile)
		{
			int pos=upfile.LastIndexOf(".");
			if(pos<0)
				return false;
			string fileExtension=upfile.Substring(pos);

			string fileExt=fileExtension.ToLower();
			string[] str={".gif",".jpg",".jpeg",".bmp",".png"};
			for(int i=0;i<str.Length;i++)
			{
				if(fileExt!=string.Empty)
				{
					if(fileExt.Equals(str[i]))
						return true;
				}
			}
			return false;
		}
		#endregion
		#endregion

	}
}
