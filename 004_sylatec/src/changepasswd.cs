/*
 * Shows a change-password form wrapped in the default skin and, when the post carries actions
 * equal to 1, updates the signed-in user's stored password hash. Page_Load fills strsite_url
 * through PoweredUrl and sends visitors away when the StateOpenClose cookie is missing, empty or
 * close. It then has ResponseHTML set username and the page fields before UpdatePwd uses that
 * username.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
namespace sylatec
{
	public class changepasswd : System.Web.UI.Page
	{
		/// <summary>
		/// Filled by ResponseHTML from the loginname cookie, or set to the guest value that
		/// UpdatePwd refuses.
		/// </summary>
		private string username = "";
		DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase(); 
		protected string strTitle = "";
		protected string strName = "";
		protected string strKess = "";
		protected string strSkin_Temp = "";
		public string strsite_url = "";
		private void Page_Load(object sender, System.EventArgs e)
		{
			PoweredUrl();
			//判断网站是否已经关闭
			if(Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close")
				Response.Redirect(strsite_url+"default.aspx");
			else
			{
				ResponseHTML();
				// A missing actions field is null and fails the comparison with "1", so only a
				// post with that exact value reaches UpdatePwd. The txtpwd1 and txtpwd3 form
				// values are passed as the old and new password.
				if(Request.Form["actions"]!="" && Request.Form["actions"]=="1")
					UpdatePwd(Request.Form["txtpwd1"].ToString(),Request.Form["txtpwd3"].ToString(),username);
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		///  获取根路径(返回:http://域名/)
		/// </summary>
		private void PoweredUrl()
		{
			string strSite = "select * from sylatec_setup";
			DataSet ds = access.ExceExecuteNonQuery(strSite,"sylatec_setup");
			// With no setup rows, strsite_url stays empty and every redirect built from it is
			// relative.
			if(ds.Tables[0].Rows.Count>0)
				strsite_url = ds.Tables[0].Rows[0]["site_url"].ToString();
		}
		
		/// <summary>
		/// 输出html
		/// </summary>
		private void ResponseHTML()
		{
			//读取cookies用户名
			if(Request.Cookies["loginname"]!=null)
			{
				HttpCookie cookieuser = Request.Cookies["loginname"];
				username = cookieuser.Value.ToString();
			}
			else
				username ="游客";


			//得到基本信息
			string strSetup = "select * from sylatec_setup";
			DataSet dsSetup = access.ExceExecuteNonQuery(strSetup,"sylatec_setup");
			// Needs at least one setup row. strName keeps a trailing hyphen, so strTitle reads
			// name-title|sylatec V1.0.
			strKess = dsSetup.Tables[0].Rows[0]["site_keyword"].ToString();//web关键字
			strName = dsSetup.Tables[0].Rows[0]["site_name"].ToString()+"-";//站点名称
			strTitle = strName+dsSetup.Tables[0].Rows[0]["site_title"].ToString()+"|sylatec V1.0";//标题

			//响应数据
			string outHtmltemp;
			outHtmltemp = "<table border='0' cellpadding='0' cellspacing='0' class='nav'>\n";
			outHtmltemp +="<tr>\n";
			outHtmltemp +="<td align='left'>&nbsp;"+username+" 欢迎您 | <a href='user_alter.aspx'>修改资料</a> | <a href='#'>修改密码</a> | <a href='shopping_vehicle.aspx'>购物车</a> | <a href='shopping_order.aspx'>订单查询</a> | <a href='#'>退出</a></td>\n";
			outHtmltemp +="</tr>\n";
			outHtmltemp +="</table>\n<br>";
			outHtmltemp +="<TABLE width='300' border='0' align='center' cellPadding='0' cellSpacing='1' bgColor='#E0E0E0'>\n";
			outHtmltemp +="<TR>\n";
			outHtmltemp +="<TD height='40' align='center' bgColor='#f7f7f7' class='font11_black' >修改密码</TD>\n";
			outHtmltemp +="</TR>\n";
			outHtmltemp +="<TR>\n";
			outHtmltemp +="<TD height='90' align='middle' bgColor='#ffffff'>\n";
			outHtmltemp +="<TABLE cellSpacing='1' cellPadding='0' width='85%' align='center' border='0'>\n";
			outHtmltemp +="<TR>\n";
			outHtmltemp +="<TD class='font11_black' align='right' height='22'>旧密码：</TD>\n";
			outHtmltemp +="<TD colSpan='2' height='22'><input id='textpwd1' name='textpwd1' type='password' class='box' tabindex='2' size='28' /></TD>\n";
			outHtmltemp +="</TR>\n";
			outHtmltemp +="<TR>\n";
			outHtmltemp +="<TD class='font11_black' align='right' height='22'>新密码：</TD>\n";
			outHtmltemp +="<TD colSpan='2' height='22'><input id='textpwd2' name='textpwd2' type='password' class='box' tabindex='2' size='28' /></TD>\n";
			outHtmltemp +="</TR>\n";
			outHtmltemp +="<TR>\n";
			outHtmltemp +="<TD class='font11_black' align='right' height='22'>确认密码：</TD>\n";
			outHtmltemp +="<TD colSpan='2' height='22'><input id='textpwd3' name='textpwd3' type='password' class='box' tabindex='2' size='28' /></TD>\n";
			outHtmltemp +="</TR>\n";
			outHtmltemp +="</TABLE></TD>";
			outHtmltemp +="</TR>";
			outHtmltemp +="</TABLE>\n";
			outHtmltemp +="<br>\n";
			outHtmltemp +="<input name='btnUpdate' type='submit' class='btn_bg' value='确认修改' onclick='return passMethod();'/>\n";
			outHtmltemp +="<input name='btnCleaer' type='button' class='btn_bg' value='清除重写' onclick='clearMethod();' /><br>\n";
			outHtmltemp +="<br>";
						
			//加载皮肤
			string sql = "select skin_aux from sylatec_skin where isdefault=1";
			DataSet dsSkin = access.ExceExecuteNonQuery(sql,"sylatec_skin");
			string skinHtml = dsSkin.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");
			strSkin_Temp = skinHtml.Replace("$content$",outHtmltemp).Replace("$copyright$",access.strcopyrigh());//将大范围分开
		}

		/// <summary>
		/// 修改密码
		/// </summary>
		private void UpdatePwd(string pwd1,string pwd3,string username)
		{
			// The guest value means there was no loginname cookie; the user is redirected to
			// login.aspx with yemian set to changepasswd.aspx.
			if(username.Equals("游客"))
			{
				this.Page.RegisterStartupScript("","<script>alert('您尚未登录，请您先登录在修改密码')</script>");
				Response.Redirect(strsite_url+"login.aspx?yemian="+Server.HtmlEncode("changepasswd.aspx")+"");
			}
			else
			{
				//修改密码
				string safeName = username.Replace("'","''");
				// The old password matches only if its upper-cased MD5 hash equals user_pwd
				// exactly, so stored hashes must be upper-case hex. Single quotes in the name are
				// doubled for the SQL literal.
				string sqltemp = "select * from sylatec_user where user_name='"+safeName+"' and user_pwd='"+System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(pwd1,"MD5").ToUpper()+"'";
				if(access.ExceExecuteScalar(sqltemp)>0)
				{
					// The new password is hashed the same way, so the next change can be checked
					// by the comparison above.
					string upsql = "update sylatec_user set user_pwd='"+System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(pwd3,"MD5").ToUpper()+"' where user_name='"+safeName+"'";
					// If the update reports failure, a message is stored in Application["error"]
					// and the user is redirected to error.aspx.
					if(access.ExceExecuteNonQuery(upsql))
						this.Page.RegisterStartupScript("","<script>alert('修改密码成功')</script>");
					else
					{
						Application["error"] = "系统未知错误，请和管理员联系";
						Response.Redirect(strsite_url+"error.aspx");
					}
				}
				else
					this.Page.RegisterStartupScript("","<script>alert('您输入的旧密码错误,请重新输入')</script>");
			}
		}



	}
}
