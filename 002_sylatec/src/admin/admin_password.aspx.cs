/*
 * Lets a logged-in administrator change their nickname and password. Page_Load admits the request
 * only when the "login" cookie holds an id that matches a row in the admin table, and sends
 * everyone else to admin_login.aspx. On submit, the old password is hashed and compared with the
 * stored hash. Then the new password must be non-empty and equal to its confirmation, and the
 * nickname and new hash are written to the row whose id comes from the cookie.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec.admin
{
	/// <summary>
	/// admin_password 的摘要说明。
	/// </summary>
	public class admin_password : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnok;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlInputText textNice;
		protected System.Web.UI.HtmlControls.HtmlInputText textPwdYs;
		protected System.Web.UI.HtmlControls.HtmlInputText textPwdNew;
		protected System.Web.UI.HtmlControls.HtmlInputText textPwdNewQr;
		DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();
		/// <summary>
		/// Because it is static, this count is one value shared by every request to the page, and
		/// each Page_Load overwrites it.
		/// </summary>
		public static int int_admin;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(Request.Cookies["login"] != null)
			{
				HttpCookie myCookie = Request.Cookies["login"];	
				// Convert.ToInt32 throws on a cookie value that is not a whole number, so a
				// tampered cookie ends in an exception rather than a redirect.
				int_admin=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+System.Convert.ToInt32(Server.HtmlDecode(myCookie.Value.ToString())));
			if(int_admin>0)
			{	
								if(!IsPostBack)
				{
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
			this.btnok.Click += new System.EventHandler(this.btnok_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnok_Click(object sender, System.EventArgs e)
		{
			string str_admin_nice="";
			string str_admin_pwdys="";
			string str_admin_pwdnew="";
			string str_admin_pwdnewqr="";
			
			str_admin_nice=textNice.Value.Trim();
			
			// The old password is hashed the same way as at login (trimmed, MD5, upper-case) so it
			// can be compared directly with the stored admin_pwd.
			str_admin_pwdys=FormsAuthentication.HashPasswordForStoringInConfigFile(textPwdYs.Value.Trim(),"MD5").ToUpper();
			
			str_admin_pwdnew=textPwdNew.Value.Trim();
			str_admin_pwdnewqr=textPwdNewQr.Value.Trim();
			
			HttpCookie myCookie = Request.Cookies["login"];

			string strpwd=accdb.ExceExecuteScalar2("select admin_pwd from sylatec_admin_login where admin_id="+System.Convert.ToInt32(Server.HtmlDecode(myCookie.Value.ToString())));
			// The old password is checked first, so a wrong old password is reported even when the
			// new fields are empty or differ.
			if(str_admin_pwdys!=strpwd)
			{
				this.Page.RegisterStartupScript("Startup","<script>alert('原始密码不正确!')</script>");
			}
			else if(str_admin_pwdnew==""||str_admin_pwdnew==string.Empty)
			{
				// The value was trimmed above, so a password of only spaces counts as empty.
				accdb.MessageBox("新密码不能为空！");
			}
			else if(str_admin_pwdnew!=str_admin_pwdnewqr)
			{
				this.Page.RegisterStartupScript("Startup","<script>alert('两次输入的新密码不一致!')</script>");
			}
			else
			{
				// The new password is hashed from the textbox again; both it and the earlier value
				// are trimmed, so the result is the same.
				str_admin_pwdnew=FormsAuthentication.HashPasswordForStoringInConfigFile(textPwdNew.Value.Trim(),"MD5").ToUpper();

				// The nickname has quotes doubled; the new password is already hex, so it needs
				// none.
				string str="update sylatec_admin_login set nickname='"+str_admin_nice.Replace("'","''")+"',admin_pwd='"+str_admin_pwdnew+"' where admin_id="+System.Convert.ToInt32(Server.HtmlDecode(myCookie.Value.ToString()));
				if(accdb.ExceExecuteNonQuery(str))
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('修改管理员信息成功!')</script>");
					textNice.Value="";
				}
				else
				{
					// On failure the message is stored in Application state for /error.aspx to
					// show after the redirect.
					Application["error"]="修改管理员信息失败！";
					Response.Redirect("/error.aspx");
				}
			}
			
		}

	}
}
