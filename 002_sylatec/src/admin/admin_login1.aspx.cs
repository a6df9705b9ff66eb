using System;
using System.Data;
using System.Data.SqlClient;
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
	/// admin_login1 的摘要说明。
	/// </summary>
	public class admin_login1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox txtCheckCode;
		protected System.Web.UI.WebControls.TextBox txtUserName;
		protected System.Web.UI.WebControls.TextBox txtUserPwd;
		protected System.Web.UI.WebControls.Label Message;
		/// <summary>
		/// Every query on this page goes through this object. Its two-argument ExceExecuteNonQuery
		/// returns a DataSet named after the given table, while the one-argument form returns a
		/// bool for updates.
		/// </summary>
		DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();

		private void Page_Load(object sender, System.EventArgs e)
		{
			Message.Text="";
			// Only the exact value "1" logs out; any other value or a missing parameter just shows
			// the form with an empty message.
			if(Request.QueryString["logout"] == "1")
			{
				//从cookie中移除
				HttpCookie myCookie = new HttpCookie("login");
				// The browser can only be made to drop a cookie by overwriting it with one that
				// has already expired. Removing the session entry as well clears the server-side
				// copy that the cookie mirrors.
				myCookie.Expires = DateTime.Now.AddDays(-1);
				myCookie.Values.Clear();
				Response.Cookies.Set(myCookie);
				Session.Remove("login");
				Response.Redirect("Article_Post.aspx");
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		private void Button1_Click(object sender, System.EventArgs e)
		{
			// A missing CheckCode cookie is reported as cookies being disabled rather than as a
			// wrong code.
			if(Request.Cookies["CheckCode"]==null)
			{
				Message.Text = "<script language='javascript'> alert('您的浏览器设置已被禁用 Cookies，您必须设置浏览器允许使用 Cookies 选项后才能使用本系统。');</script>";
			}
			else if (string.Compare(Request.Cookies["CheckCode"].Value,txtCheckCode.Text,false)!=0)
			{
				// The comparison is case-sensitive (ignoreCase is false), so "aB3" typed against a
				// stored "ab3" is rejected.
				Message.Text = "<script language='javascript'> alert('验证码错误，请输入正确的验证码。');</script>";
			}
			else
			{				
				DataSet ds_sn;
				// Only the first row is read, so an empty table makes Rows[0] throw before any
				// login check runs.
				ds_sn=access.ExceExecuteNonQuery("select top 1 * from sylatec_logion","sylatec_logion");
				string str_sn;
				str_sn=ds_sn.Tables[0].Rows[0]["loginnum"].ToString();
				
				DataSet ds_webpath;	
				ds_webpath=access.ExceExecuteNonQuery("select top 1 * from sylatec_setup","sylatec_setup");
				string str_webpath;
				str_webpath=ds_webpath.Tables[0].Rows[0]["site_url"].ToString();
				
				// A serial equal to "FREE-XXXX-XXXX-XXXX-XXXX" skips the licence lookup and goes
				// to the else branch, which repeats the skin and credential checks without it.
				if(!str_sn.Equals("FREE-XXXX-XXXX-XXXX-XXXX"))
				{
					string str_url="";
				string str_sn2="";

				// The licence database is reached through a separate plain SqlConnection, not
				// through access. The site URL is passed as a parameter.
				string constr_auth = System.Configuration.ConfigurationSettings.AppSettings["LicenceServer"];
				SqlConnection con_auth = new SqlConnection(constr_auth);
				con_auth.Open();
				string sql_auth = "select * from sylatec_user where U_Url=@url";
				SqlCommand com_auth=new SqlCommand(sql_auth,con_auth);
				com_auth.Parameters.AddWithValue("@url",str_webpath);
				SqlDataReader sdr_auth=com_auth.ExecuteReader();
				// If several rows share the URL, the last one read wins. If none match, both
				// values stay "", so the check below fails for any non-empty local serial.
				while(sdr_auth.Read())
				{
					str_url=sdr_auth["U_Url"].ToString();
					str_sn2=sdr_auth["U_SN"].ToString();
				}
				con_auth.Close();
					
				// Both the serial and the URL must match exactly, case included; otherwise the
				// else branch switches the site state.
				if(str_sn.Equals(str_sn2) && str_webpath.Equals(str_url))
				{
					//判断在当前模板中是否有版权标签
					string str_copyright="select skin_main,skin_aux from sylatec_skin where isdefault=1";
					DataSet ds_copyright=access.ExceExecuteNonQuery(str_copyright,"sylatec_skin");
					// The check uses ||, so the marker must appear in both skin_main and skin_aux;
					// missing it in either one blocks login.
					if(ds_copyright.Tables[0].Rows[0]["skin_main"].ToString().IndexOf("$copyright$")==-1||ds_copyright.Tables[0].Rows[0]["skin_aux"].ToString().IndexOf("$copyright$")==-1)
					{
						// web_state is set to 1 on setup row id 1. The alert is shown only if that
						// update reports success.
						string strdd="update sylatec_setup set web_state=1 where id=1";
						if(access.ExceExecuteNonQuery(strdd))
							this.Page.RegisterStartupScript("","<script language='javascript'>alert('您当前使用的模板没有版权标签,使系统发生致命错误,请与服务商联系');</script>");
					}
					else
					{
					
						//判断管理员密码
						string str_admin_user=txtUserName.Text.Trim().Replace("'","''");
						// The password is trimmed, MD5-hashed and upper-cased so it matches the
						// stored hex form. The user name has single quotes doubled before it is
						// concatenated in.
						string str_admin_pwd=FormsAuthentication.HashPasswordForStoringInConfigFile(txtUserPwd.Text.Trim(),"MD5").ToUpper();
						string str=	"select * from sylatec_admin_login where admin_user='"+str_admin_user+"' and admin_pwd='"+str_admin_pwd+"'";
						DataSet ds=access.ExceExecuteNonQuery(str,"sylatec_admin_login");
						if(ds.Tables[0].Rows.Count>0)
						{
							int admin_id=System.Convert.ToInt32(ds.Tables[0].Rows[0]["admin_id"].ToString());
							string ip=Request.UserHostAddress.ToString();
							// The stored count is read, then written back plus one, e.g. 7 read
							// becomes 8 in the update below.
							int str_int=access.ExceExecuteScalar("select admin_counts from sylatec_admin_login");
							string str_update="update sylatec_admin_login set admin_lastip='"+ip+"',admin_datatime=now(),admin_counts="+(str_int+1)+" where admin_id="+admin_id+"";
							//写入管理员登陆时间，登陆ip,
							if(access.ExceExecuteNonQuery(str_update)==true)
							{
								//为管理建立cookies
								HttpCookie myCookie = new HttpCookie("login");
								//获得ID
								myCookie.Value = Server.HtmlEncode(admin_id.ToString());
								// No expiry is set, so this is a session cookie. The other admin
								// pages decode its value as the admin id and look it up again.
								Response.Cookies.Add(myCookie);
								Session["login"]=myCookie.Value;
								// The redirect happens only when the update returns true; if it
								// fails, the page comes back with no message.
								Response.Redirect("default.aspx");
							}
						}
						else
						{
							this.Page.RegisterStartupScript("","<script language='javascript'>alert('用户名或密码错误。');</script>");
						}
					}
	
				}
				else
				{
					string strdd="update sylatec_setup set web_state=1 where id=1";
					if(access.ExceExecuteNonQuery(strdd))
						this.Page.RegisterStartupScript("","<script language='javascript'>alert('由于您的使用不当,使系统发生致命错误,请与服务商联系');</script>");
				}
				}
				else
				{
					//判断在当前模板中是否有版权标签
					string str_copyright="select skin_main,skin_aux from sylatec_skin where isdefault=1";
					// This path repeats the licensed branch's skin and credential logic line for
					// line, so any change there must be mirrored here.
					DataSet ds_copyright=access.ExceExecuteNonQuery(str_copyright,"sylatec_skin");
					if(ds_copyright.Tables[0].Rows[0]["skin_main"].ToString().IndexOf("$copyright$")==-1||ds_copyright.Tables[0].Rows[0]["skin_aux"].ToString().IndexOf("$copyright$")==-1)
					{
						string strdd="update sylatec_setup set web_state=1 where id=1";
						if(access.ExceExecuteNonQuery(strdd))
							this.Page.RegisterStartupScript("","<script language='javascript'>alert('您当前使用的模板没有版权标签,使系统发生致命错误,请与服务商联系');</script>");
					}
					else
					{
					
						//判断管理员密码
						string str_admin_user=txtUserName.Text.Trim().Replace("'","''");
						string str_admin_pwd=FormsAuthentication.HashPasswordForStoringInConfigFile(txtUserPwd.Text.Trim(),"MD5").ToUpper();
						string str=	"select * from sylatec_admin_login where admin_user='"+str_admin_user+"' and admin_pwd='"+str_admin_pwd+"'";
						DataSet ds=access.ExceExecuteNonQuery(str,"sylatec_admin_login");
						if(ds.Tables[0].Rows.Count>0)
						{
							int admin_id=System.Convert.ToInt32(ds.Tables[0].Rows[0]["admin_id"].ToString());
							string ip=Request.UserHostAddress.ToString();
							int str_int=access.ExceExecuteScalar("select admin_counts from sylatec_admin_login");
							string str_update="update sylatec_admin_login set admin_lastip='"+ip+"',admin_datatime=now(),admin_counts="+(str_int+1)+" where admin_id="+admin_id+"";
							//写入管理员登陆时间，登陆ip,
							if(access.ExceExecuteNonQuery(str_update)==true)
							{
								//为管理建立cookies
								HttpCookie myCookie = new HttpCookie("login");
								//获得ID
								myCookie.Value = Server.HtmlEncode(admin_id.ToString());
								Response.Cookies.Add(myCookie);
								Session["login"]=myCookie.Value;
								Response.Redirect("default.aspx");
							}
						}
						else
						{
							this.Page.RegisterStartupScript("","<script language='javascript'>alert('用户名或密码错误。');</script>");
						}
					}

				}
			}
			
		
		}
	}
}
