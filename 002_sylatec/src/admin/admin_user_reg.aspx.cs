/*
 * Admin page for creating a site user account. Page_Load checks the login cookie against
 * sylatec_admin_login and redirects to the admin login page unless a matching admin id is found.
 * On submit, btnok_Click reads and validates the form fields, hashes the password, checks that the
 * user name is not yet in sylatec_user, and then builds and runs one INSERT. On success the
 * browser goes to the user list. If the insert fails, a message goes into Application["error"] and
 * the browser goes to the error page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
namespace sylatec.admin
{
	/// <summary>
	/// admin_user_reg 的摘要说明。
	/// </summary>
	public class admin_user_reg : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		DataBaseAccess.AccessDataBase accdb=new DataBaseAccess.AccessDataBase();
		protected System.Web.UI.WebControls.Button btnok;
		protected System.Web.UI.HtmlControls.HtmlInputText textID;
		protected System.Web.UI.HtmlControls.HtmlInputText textPwd;
		protected System.Web.UI.HtmlControls.HtmlInputText textEmail;
		protected System.Web.UI.HtmlControls.HtmlInputText textName;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbtnsex1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbtnsex2;
		protected System.Web.UI.HtmlControls.HtmlInputText textDate;
		protected System.Web.UI.HtmlControls.HtmlInputText textquestion;
		protected System.Web.UI.HtmlControls.HtmlInputText textanswer;
		protected System.Web.UI.HtmlControls.HtmlInputText textaddress;
		protected System.Web.UI.HtmlControls.HtmlInputText texttel;
		protected System.Web.UI.HtmlControls.HtmlInputText textqq;
		protected System.Web.UI.HtmlControls.HtmlInputText textmsn;
		protected System.Web.UI.HtmlControls.HtmlInputText texthomepage;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbnAuditing1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbnAuditing2;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbningear1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbningear2;
		protected System.Web.UI.HtmlControls.HtmlSelect province;
		protected System.Web.UI.HtmlControls.HtmlSelect city;
		public string select_city;


		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			//***********************验证登陆******************************************//

			if(Request.Cookies["login"]!=null)
			{

				HttpCookie cookie=Request.Cookies["login"];
                
				// The cookie value is HTML-decoded and must parse as an integer admin_id, because
				// Convert.ToInt32 throws on non-numeric text before any query runs. A count above
				// zero means the admin id exists.
				int temp=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+ Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString())));
				if(temp>0)
				{
				}
				else        //不存在
				{
					Response.Redirect("admin_login.aspx");
				}
			}
			else
			{

				// A missing cookie ends the same way as an unknown id. Response.Redirect aborts
				// the rest of the page lifecycle, so btnok_Click is never reached.
				Response.Redirect("admin_login.aspx");

			}	
			//***********************验证登陆******************************************//
		}
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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

		/// <summary>
		/// Each validation step queues an alert script and returns early, so nothing is written
		/// unless every check passes. The order is password, date, home page, then the
		/// duplicate-name query.
		/// </summary>
		private void btnok_Click(object sender, System.EventArgs e)
		{
			//****************************获取表单数据**************************//
			string strname="";
			string strpwd="";
			string stremail="";
			string strtruename="";
			// These defaults apply when neither radio button in a pair is checked: sex 1, auditing
			// 0, ingear 0.
			int intsex=1;
			string strdate="";
			string strquestion="";
			string stranswer="";
			string strprovince="";
			string strcity="";
			string straddress="";
			string strtel="";
			string strqq="";
			string strmsn="";
			string strhomepage="";
			int intAuditing=0;
			int intingear=0;

			// Each free-text value is trimmed and has every single quote doubled so it stays
			// inside the quoted SQL literal it is concatenated into. For example, O'Neil becomes
			// O''Neil.
			strname=textID.Value.Trim().Replace("'","''");
			strpwd=textPwd.Value.Trim();
			if (strpwd=="" || strpwd==string.Empty)
			{
				accdb.MessageBox("密码不能为空！");
				return;
			}
			else
			{
				// The stored value is the MD5 digest of the trimmed input as uppercase hex. The
				// digest holds no quotes, so it is not quote-doubled.
				strpwd=System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(textPwd.Value.Trim(),"MD5").ToUpper();
				
			}
			stremail=textEmail.Value.Trim().Replace("'","''");
			strtruename=textName.Value.Trim().Replace("'","''");
			if(rbtnsex1.Checked)
				intsex=1;
			else if(rbtnsex2.Checked)
				intsex=2;
			try
			{ 
				// An empty date is allowed and leaves strdate empty, which later selects the
				// INSERT without user_datatiem. A non-empty value is parsed and re-rendered with
				// DateTime.ToString() in the server's current culture, so that format is what gets
				// stored.
				if(textDate.Value.Trim()!="")
					strdate=Convert.ToDateTime(textDate.Value.Trim()).ToString();
			}
			catch(Exception Exerr)
			{
				this.Page.RegisterStartupScript("Startup","<script>alert('请输入正确的日期格式!')</script>");
				return;
			}
			strquestion=textquestion.Value.Trim().Replace("'","''");
			stranswer=textanswer.Value.Trim().Replace("'","''");
			// Province and city are read from the posted form by field name, not from the select
			// controls' Value. If either key is absent, Request returns null and ToString throws.
			strprovince=Request["province"].ToString().Replace("'","''");
			strcity=Request["city"].ToString().Replace("'","''");
			straddress=textaddress.Value.Trim().Replace("'","''");
			strtel=texttel.Value.Trim().Replace("'","''");
			strqq=textqq.Value.Trim().Replace("'","''");
			strmsn=textmsn.Value.Trim().Replace("'","''");
			string temphomepase;
			if(texthomepage.Value.Trim().Length<7)
			{
				this.Page.RegisterStartupScript("Startup","<script>alert('请输入正确的网址格式!')</script>");
				return;
			}
			else
			{
				temphomepase=texthomepage.Value.Trim().Substring(0,7);
				if(temphomepase.ToLower()=="http://")
					strhomepage=texthomepage.Value.Trim().Replace("'","''");
				else
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('请输入正确的网址格式!')</script>");
					return;
				}
			}
			if(rbnAuditing1.Checked)
				intAuditing=1;
			else if(rbnAuditing2.Checked)
				intAuditing=0;
			if(rbningear1.Checked)
				intingear=1;
			else if(rbningear2.Checked)
				intingear=0;
			//****************************获取表单数据**************************//
			
			//****************************添加数据**************************//
			string strselect="select user_id from sylatec_user where user_name='"+strname+"'"; 
			// The scalar result is compared with zero, so a returned user_id above 0 means the
			// name is already taken.
			int tempint=accdb.ExceExecuteScalar(strselect);

			if(tempint>0)
				this.Page.RegisterStartupScript("","<script>alert('用户名已经存在!');history.go(-1);</script>");
			else
			{                      
				string strinsert="";
				//日期
				if(strdate!="")
				{
					// With a date, the user_datatiem column is listed. Without one, the column is
					// left out so the row gets the table's default. Numeric fields are written
					// unquoted.
					strinsert="insert into sylatec_user(user_name,user_pwd,user_email,user_truename,user_sex,user_datatiem,user_question,user_answer,user_province,user_city,user_address,user_tel,user_qq,user_msn,user_homepage,user_Auditing,user_ingear)values"+
						"('"+strname+"','"+strpwd+"','"+stremail+"','"+strtruename+"',"+intsex.ToString()+",'"+strdate+"','"+strquestion+"','"+stranswer+"','"+
						strprovince+"','"+strcity+"','"+straddress+"','"+strtel+"','"+strqq+"','"+strmsn+"','"+strhomepage+"',"+intAuditing.ToString()+","+intingear.ToString()+")";
				}
				else
				{
					strinsert="insert into sylatec_user(user_name,user_pwd,user_email,user_truename,user_sex,user_question,user_answer,user_province,user_city,user_address,user_tel,user_qq,user_msn,user_homepage,user_Auditing,user_ingear)values"+
						"('"+strname+"','"+strpwd+"','"+stremail+"','"+strtruename+"',"+intsex.ToString()+",'"+strquestion+"','"+stranswer+"','"+
						strprovince+"','"+strcity+"','"+straddress+"','"+strtel+"','"+strqq+"','"+strmsn+"','"+strhomepage+"',"+intAuditing.ToString()+","+intingear.ToString()+")";
				}
								
				if (accdb.ExceExecuteNonQuery(strinsert))
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('保存用户信息成功!')</script>");
					//***********************初始化页面数据********************//
					textID.Value="";
					textPwd.Value="";
					textEmail.Value="";
					textName.Value="";
					rbtnsex2.Checked=false;
					rbtnsex1.Checked=true;
					textDate.Value="";
					textquestion.Value="";
					textanswer.Value="";
					city.Value="";
					province.Value="";
					textaddress.Value="";
					texttel.Value="";
					textqq.Value="";
					textmsn.Value="";
					texthomepage.Value="";
					rbnAuditing2.Checked=false;
					rbnAuditing1.Checked=true;
					rbningear1.Checked=false;
					rbningear2.Checked=true;
					Response.Redirect("admin_user.aspx");
					//***********************初始化页面数据********************//
				}
				else
				{
					// The failure message is placed in application-wide state, which all sessions
					// share, before the redirect.
					Application["error"]="添加用户信息失败";
					Response.Redirect("/error.aspx");
				}
			}
			//****************************添加数据**************************//
		}
	}
}
