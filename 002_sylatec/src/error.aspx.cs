/*
 * Error page that shows the message other pages leave in Application["error"] before redirecting
 * here, and loads the site address, master email and site name from the first row of
 * sylatec_setup. All four values are held in static fields.
 */
namespace sylatec
{
	using System;
	using System.Data;
	using System.Data.OleDb; 
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DataBaseAccess;
	
	/// <summary>
	///		sylatec_error 的摘要说明。
	/// </summary>
	public class error : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label label_errormsg;
		/// <summary>
		/// Being static, this value is shared by all requests to the application.
		/// </summary>
		public static string strerror;
	

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Convert.ToString of a missing entry gives "". The entry is not cleared here, so the
			// last message set by any page stays.
			strerror=Convert.ToString(Application["error"]);

			///读取网站配置
			DataSet ds=access.ExceExecuteNonQuery("select * from sylatec_setup","sylatec_setup");
			//网址
			strInterner=ds.Tables[0].Rows[0]["site_url"].ToString();
			//找回密码的邮件
			strEmail=ds.Tables[0].Rows[0]["master_email"].ToString();
			 //网站名字
			strInterName=ds.Tables[0].Rows[0]["site_name"].ToString();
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
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion
		 AccessDataBase access=new AccessDataBase();
		protected static string strInterner="";
		protected static string strEmail="";
		protected static string strInterName="";
	}
}
