/*
 * Builds client-side script for a photo slideshow page from image file paths stored in the
 * database. Page_Load first runs PoweredUrl so the site base URL is known. It then sends visitors
 * without an open StateOpenClose cookie back to default.aspx. Otherwise it picks photos by the
 * type query parameter (through getPhoto) or, failing that, by id (through getPhotoID). Each path
 * becomes four JavaScript array assignments in str_javascript, and DataBind lets the markup emit
 * them.
 */
namespace sylatec
{
	using System;
	using System.Web.UI;

	using DataBaseAccess;
	using System.Data;
	/// <summary>
	/// playphoto 的摘要说明。
	/// </summary>
	public class playphoto : System.Web.UI.Page
	{
		private AccessDataBase access = new AccessDataBase();

		/// <summary>
		/// Stays empty when neither query key is present or no rows match, so the page then emits
		/// no array entries.
		/// </summary>
		public	string str_javascript="";//自定义javascript
		private int classtype = 0;
		private int photologid = 0;                                    
       
		public string strsite_url="";
		private void Page_Load(object sender, System.EventArgs e)
		{
		
			PoweredUrl();
			// A missing, empty or "close" cookie value redirects; PoweredUrl must run first
			// because the redirect target is built from strsite_url.
			if (Request.Cookies["StateOpenClose"]==null||Request.Cookies["StateOpenClose"].Value.Length==0||Request.Cookies["StateOpenClose"].Value=="close")
			{
				Response.Redirect(strsite_url + "default.aspx");
			} 
			else 
			{			
				// type wins when both keys are given; a non-numeric value makes Convert.ToInt32
				// throw.
				if(Request.QueryString["type"] != null) 
				{				
					classtype = Convert.ToInt32(Request.QueryString["type"].ToString());
					string[] photo_url = getPhoto(classtype);
					if(photo_url.Length > 0) 
					{
						for(int i=0;i<photo_url.Length;i++) 
						{	
							// For rows a.jpg and b.jpg this yields bannerAD[0]='a.jpg' and
							// bannerADlink[0]='a.jpg', then the same for index 1, with bannerImgB
							// and bannerImgR set to empty strings.
							str_javascript = str_javascript + "bannerAD[" + i + "]='" + photo_url[i] + "';\n";                        
							str_javascript = str_javascript + "bannerADlink[" + i + "]='" + photo_url[i] + "';\n";							
							str_javascript = str_javascript + "bannerImgB[" + i + "]='';\n";
							str_javascript = str_javascript + "bannerImgR[" + i + "]='';\n";							
						
						}					
					}
				}
				else if(Request.QueryString["id"] != null) 
				{
					
					photologid = Convert.ToInt32(Request.QueryString["id"].ToString());
					
					string[] photo_url = getPhotoID(photologid);
					if(photo_url.Length > 0) 
					{
						for(int i=0;i<photo_url.Length;i++) 
						{
							str_javascript = str_javascript + "bannerAD[" + i + "]='" + photo_url[i] + "';\n";                        
							str_javascript = str_javascript + "bannerADlink[" + i + "]='" + photo_url[i] + "';\n";							
							str_javascript = str_javascript + "bannerImgB[" + i + "]='';\n";
							str_javascript = str_javascript + "bannerImgR[" + i + "]='';\n";							
						}					
					}
				}
				DataBind();
			}
			
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		/// <summary>
		/// Reads only the first row of sylatec_setup; with no rows strsite_url stays empty and
		/// redirects fall back to a relative default.aspx.
		/// </summary>
		private void PoweredUrl()
		{
			string str_sql_setup="select * from sylatec_setup";
			DataSet ds_setup=access.ExceExecuteNonQuery(str_sql_setup,"sylatec_setup");
			if(ds_setup.Tables[0].Rows.Count>0)
			{
				strsite_url=ds_setup.Tables[0].Rows[0]["site_url"].ToString();
			}
		}
        private string[] getPhoto(int photo_type_id) 
		{
			string[] ret=null;
            DataSet ds;
			// Zero selects every row flagged Isphoto=1; any other value keeps only uploads whose
			// logid belongs to a photo log of that type.
			if(photo_type_id == 0) 
			{
				ds = access.ExceExecuteNonQuery("select file_path from sylatec_upfile where Isphoto=1","sylatec_upfile");
			}
			else 
			{
				ds = access.ExceExecuteNonQuery("select file_path from sylatec_upfile where Isphoto=1 and logid in(select photolog_id from sylatec_photo_log where photolog_type_id=" + photo_type_id + ")","sylatec_upfile");
			}
            // The array length equals the row count, so an empty result gives a zero-length array
            // rather than null.
            ret=new string[ds.Tables[0].Rows.Count];	
			for(int i=0;i<ds.Tables[0].Rows.Count;i++) 
			{				
				ret[i] = ds.Tables[0].Rows[i]["file_path"].ToString();                
			} 
			return ret;
		}
		private string[] getPhotoID(int photologid) 
		{
			string[] ret=null;
			// Same shape as getPhoto, limited to the uploads of one photo log.
			DataSet ds = access.ExceExecuteNonQuery("select file_path from sylatec_upfile where Isphoto=1 and logid=" + photologid ,"sylatec_upfile");
            ret=new string[ds.Tables[0].Rows.Count];	
			for(int i=0;i<ds.Tables[0].Rows.Count;i++) 
			{				
				ret[i] = ds.Tables[0].Rows[i]["file_path"].ToString();                
			} 
			return ret;
		}
    }
}
