/*
 * Serves the login page. Each request reads the site URL and sends visitors to default.aspx unless
 * the StateOpenClose cookie holds a value other than "close". It then builds the page body as an
 * HTML string and merges it into the default skin template. On a postback whose actions field is
 * "1", Select_User checks the name and the MD5 password hash against sylatec_user and applies the
 * approval and lock flags from the setup row. On success it stores the name in a cookie and the
 * session and redirects to welcome.aspx. ResponseHTML leaves its results in protected string
 * fields.
 */
using System.Web;
using System.Web.Security;
namespace sylatec
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DataBaseAccess;
	/// <summary>
	/// login 的摘要说明。
	/// </summary>
	public class login : System.Web.UI.Page
	{
        /// <summary>
        /// Setup row shared by both paths: Select_User loads it first on a login postback, and
        /// ResponseHTML then loads it again.
        /// </summary>
        protected System.Data.DataSet ds;
        private AccessDataBase access = new AccessDataBase();
        protected string strTitle = "";
        protected string strName = "";
        protected string strKess = "";
        protected string strSkin_Temp = "";
        protected string strSkinBottom = "";
        /// <summary>
        /// Stays empty unless the isupfile value read in ResponseHTML is 0, 1 or 2.
        /// </summary>
        protected string strCopyright = "";
        //返回网页地址
        public string strsite_url = "";
        /// <summary>
        /// PoweredUrl must run first because the redirect below and the ones in Select_User prefix
        /// strsite_url. It stays "" when sylatec_setup has no rows, which makes the redirects
        /// relative.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            PoweredUrl();
            // A missing cookie, an empty value or the value "close" all send the visitor away
            // before any form handling.
            if (Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close")
            {
                Response.Redirect(strsite_url + "default.aspx");
            }
            else
            {
                if (!this.Page.IsPostBack)
                {
                    ResponseHTML();
                }
                else
                {
                    // A null actions field passes this test but fails the "1" test, so only an
                    // explicit "1" triggers a login check.
                    if (Request.Form["actions"] != "")
                    {
                        if (Request.Form["actions"] == "1")
                        {
                            // ToString on a missing userName or userPwd field throws
                            // NullReferenceException.
                            Select_User(Request.Form["userName"].ToString(), Request.Form["userPwd"].ToString());
                        }
                    }
                    // On a successful login, Response.Redirect(url) ends the response, so this
                    // runs only for failed or rejected logins and shows the form again with the
                    // alert script.
                    ResponseHTML();
                }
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
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        /// <summary>
        /// get weburl.
        /// </summary>
        private void PoweredUrl()
        {
            // Only the first row's site_url is used.
            string strPowered = "select * from sylatec_setup";
            DataSet ds_Powered = access.ExceExecuteNonQuery(strPowered, "sylatec_setup");
            if (ds_Powered.Tables[0].Rows.Count > 0)
            {
                strsite_url = ds_Powered.Tables[0].Rows[0]["site_url"].ToString();
            }
        }
        /// <summary>
        /// response html.
        /// </summary>
        private void ResponseHTML()
        {
            string strsql = "select * from sylatec_setup";
            // Requires at least one setup row, because Rows[0] is read without a count check.
            ds = access.ExceExecuteNonQuery(strsql, "sylatec_setup");
            strKess = ds.Tables[0].Rows[0]["site_keyword"].ToString();
            strName = ds.Tables[0].Rows[0]["site_name"].ToString() + "-";
            // Example: site_name "Forum" and site_title "Home" give "Forum-Home" followed by the
            // fixed version suffix.
            strTitle = strName + ds.Tables[0].Rows[0]["site_title"].ToString()+"|sylatec V1.0";
            DataSet isbool = access.ExceExecuteNonQuery("select * from sylatec_logion", "sylatec_logion");
            if (isbool != null)
            {
                if (Convert.ToInt32(isbool.Tables[0].Rows[0]["isupfile"].ToString()) == 0)
                {
                    strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.com' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.cn' target='_blank'>NORVITOR CO.</a><br/>" + ds.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                }
                if (Convert.ToInt32(isbool.Tables[0].Rows[0]["isupfile"].ToString()) == 1)
                {
                    strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.com' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.cn' target='_blank'>NORVITOR CO.</a><br/>" + ds.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                }
                if (Convert.ToInt32(isbool.Tables[0].Rows[0]["isupfile"].ToString()) == 2)
                {
                    strCopyright = ds.Tables[0].Rows[0]["site_copyright"].ToString();
                }
            }
            // Body markup: a breadcrumb, then a table with name, password and check-code inputs
            // and the image from /admin/CheckCode.aspx. Submitting runs the client-side
            // LoginMethod() first.
            String strHTMLConetn="<table border='0' cellpadding='0' cellspacing='0' class='nav'>\n";
                 strHTMLConetn+="<tr>\n";
				 strHTMLConetn+="<td align='left'>您目前所在位置：主页&gt;用户登录</td>\n";
				 strHTMLConetn+="<td valign='middle'>&nbsp;</td>\n";
				 strHTMLConetn+="</tr>\n";
				 strHTMLConetn+="</table><br><br><br>\n";
				 strHTMLConetn+="<TABLE width='100%' border='0' cellpadding='0' cellspacing='0' class='login_bg'>\n";
				 strHTMLConetn+="<TR>\n";
				 strHTMLConetn+=" <td height='35' align='center' valign='middle'><span class='font11_black'>请输入您的登录用户名和密码</span></TD>\n";
				 strHTMLConetn+="</TR>\n";
				 strHTMLConetn+="<TR>\n";
				 strHTMLConetn+="<td height='100'>\n";
				 strHTMLConetn+="<TABLE cellSpacing='1' cellPadding='0' width='85%' align='center' border='0'>\n";
				 strHTMLConetn+="<TR>\n";
				 strHTMLConetn+="<TD class='font11_black' align='right' height='22'>登录用户名：</TD>\n";
				 strHTMLConetn+="<TD colSpan='2' height='22'><input id='txtName' name='txtName' class='box' tabindex='2' size='28' /></TD>\n";
				 strHTMLConetn+="</TR>\n";
				 strHTMLConetn+="<TR>\n";
				 strHTMLConetn+="<TD class='font11_black' align='right' height='22'>登录密码：</TD>\n";
				 strHTMLConetn+="<TD colSpan='2' height='22'>\n";
				 strHTMLConetn+="<input id='txtPwd' name='txtPwd' type='password' class='box' tabindex='2' size='28' />\n";
				 strHTMLConetn+="</TD>\n";
				 strHTMLConetn+="</TR>\n";
				 strHTMLConetn+="<TR>\n";
				 strHTMLConetn+="<TD class='font11_black' align='right' height='22'>验证码：</TD>\n";
				 strHTMLConetn+="<TD colSpan='2' height='22'>\n";
				 strHTMLConetn+="<input id='txtYanZhen' name='txtYanZhen' type='text' class='box' tabindex='2' size='18' />\n";
				 strHTMLConetn+="<img src='/admin/CheckCode.aspx' width='46' height='20' align='absmiddle'/>\n";
				 strHTMLConetn+="</TD>\n";
				 strHTMLConetn+="</TR>";
				 strHTMLConetn+="</TABLE></TD>\n";
				 strHTMLConetn+="</TR>\n";
				 strHTMLConetn+="</TABLE>\n";
				 strHTMLConetn+="<br>\n";
				 strHTMLConetn+="<input id='btnLogin' name='btnLogin' type='submit' class='btn_bg' value='登录系统' onclick='return LoginMethod();'/>\n";
                 // An is_user_reg of 1 adds an active register button; any other number adds the
                 // same button disabled.
                 if (ds.Tables[0].Rows[0]["is_user_reg"] != null) //判断是否允许前台注册
                 {
                     if (Convert.ToInt32(ds.Tables[0].Rows[0]["is_user_reg"].ToString()) == 1)
                     {
                         strHTMLConetn += "<input id='btnReg' name='btnReg' type='button' class='btn_bg' value='免费注册' onclick='RedirectMethon();' />\n";
                     }
                     else
                     {
                         strHTMLConetn += "<input id='btnReg' name='btnReg' type='button' class='btn_bg' disabled='disabled' value='免费注册' onclick='RedirectMethon();' />\n";
                     }
                 }
				 strHTMLConetn+="<br><br><br>\n";
            string strSkinc = "select skin_aux from sylatec_skin where isdefault=1";
            DataSet dss = access.ExceExecuteNonQuery(strSkinc, "sylatec_skin");
            // The skin text is stored with doubled single quotes, so they are collapsed before
            // use.
            string aux = dss.Tables[0].Rows[0]["skin_aux"].ToString().Replace("\'\'", "\'");
            strSkin_Temp = aux.Replace("$content$", strHTMLConetn);
            strSkinBottom = strSkin_Temp.Replace("$copyright$", strCopyright);
        }
        /// <summary>
        /// Reloads ds itself because on a postback it runs before ResponseHTML.
        /// </summary>
        private void Select_User(string username,string userpwd)
        {
            string strsql = "select * from sylatec_setup";
            ds = access.ExceExecuteNonQuery(strsql, "sylatec_setup");
         	// Uppercase hex MD5 of the password; stored user_pwd values must use the same form for
         	// the count to match.
         	string hashed = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(userpwd, "MD5").ToUpper();
            // Doubling single quotes keeps the name inside one SQL string literal. It is used in
            // every statement here, while the cookie and session get the raw username.
            string safeName = username.Replace("'", "''");
            string strcount = "select count(*) from sylatec_user where user_name='" + safeName + "' and user_pwd='" + hashed + "'";
            // A count of 0 means the name and hash pair does not exist; only an alert is
            // registered and no cookie is set.
            if (access.ExceExecuteScalar(strcount) == 0)
            {
                this.Page.RegisterStartupScript("", "<script>alert('登录名和密码错误,请重新输入')</script>");
            }
            else
            {
                // With is_admin_chkreg 1, the account also needs user_auditing "1" and user_ingear
                // "0", and the login statistics are not updated. With any other value, only
                // user_ingear "0" is needed, and the cookie is set only when the update reports
                // success.
                if (ds.Tables[0].Rows[0]["is_admin_chkreg"] != null)
                {
                    // Loaded by name only; a row exists because the count above already matched
                    // this name.
                    DataSet ds_user = access.ExceExecuteNonQuery("select * from sylatec_user where user_name='" + safeName + "'", "sylatec_user");
                    if (Convert.ToInt32(ds.Tables[0].Rows[0]["is_admin_chkreg"].ToString()) == 1)
                    {
                        if (ds_user.Tables[0].Rows.Count > 0)
                        {
                            if (ds_user.Tables[0].Rows[0]["user_auditing"].ToString() == "1")
                            {
                                if (ds_user.Tables[0].Rows[0]["user_ingear"].ToString() == "0")
                                {
                                    // No expiry is set, so the browser keeps this cookie only for
                                    // its session; the session entry mirrors it.
                                    HttpCookie loginCookie = new HttpCookie("loginname");
                                    loginCookie.Value = username;
                                    Response.Cookies.Add(loginCookie);
                                Session["loginname"]=loginCookie.Value;
                                    Response.Redirect(strsite_url + "welcome.aspx");
                                }
                                else
                                {
                                    this.Page.RegisterStartupScript("", "<script>alert('您的帐户已被锁定,如有疑问请与管理员联系.')</script>");
                                }
                            }
                            else
                            {
                                // The name and password match, but user_auditing is not "1", so
                                // the account awaits approval.
                                this.Page.RegisterStartupScript("", "<script>alert('您已经注册,需要等待管理员审核通过,才能登陆.')</script>");
                            }
                        }
                    }
                    else
                    {
                        if (ds_user.Tables[0].Rows[0]["user_ingear"].ToString() == "0")
                        {
                            // now() is evaluated by the database. user_logintimes is incremented
                            // in place, so concurrent logins each add one.
                            string strsqlfmet = "update sylatec_user set user_logintime=now(),user_loginip='" + this.Page.Request.UserHostAddress + "',user_logintimes=user_logintimes+1" + " where  user_name='" + safeName + "'";
                            if (access.ExceExecuteNonQuery(strsqlfmet))
                            {
                                HttpCookie loginCookie = new HttpCookie("loginname");
                                loginCookie.Value = username;
                                Response.Cookies.Add(loginCookie);
                                Session["loginname"]=loginCookie.Value;
                                Response.Redirect(strsite_url+"welcome.aspx");
                            }
                        }else
                        {
                            this.Page.RegisterStartupScript("", "<script>alert('您的帐户已被锁定,如有疑问请与管理员联系.')</script>");
                        }
                    }
                }
            }
        }
	}
}
