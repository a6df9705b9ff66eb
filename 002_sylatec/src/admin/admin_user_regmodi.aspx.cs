/*
 * Admin page for viewing and editing one user record, chosen by the a_id query-string value.
 * Page_Load runs the admin cookie check, and on the first load only, TextBindData fills the form
 * from sylatec_user and saves the record's id in view state. On submit, btnok_Click validates the
 * fields and rejects a user name already held by a different user_id. It then assembles one UPDATE
 * whose column list depends on which optional fields are filled. On success the browser goes to
 * the user list; on failure a message goes into Application["error"] and the browser goes to the
 * error page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;

namespace sylatec.admin
{
	/// <summary>
	/// admin_user_regmodi 的摘要说明。
	/// </summary>
	public class admin_user_regmodi : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		DataBaseAccess.AccessDataBase accdb=new DataBaseAccess.AccessDataBase();
		protected System.Web.UI.HtmlControls.HtmlInputText textID;
		protected System.Web.UI.HtmlControls.HtmlInputText textPwd;
		protected System.Web.UI.HtmlControls.HtmlInputText textEmail;
		protected System.Web.UI.HtmlControls.HtmlInputText textName;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbtnsex1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbtnsex2;
		protected System.Web.UI.HtmlControls.HtmlInputText textDate;
		protected System.Web.UI.HtmlControls.HtmlInputText textquestion;
		protected System.Web.UI.HtmlControls.HtmlInputText textanswer;
		protected System.Web.UI.HtmlControls.HtmlSelect province;
		protected System.Web.UI.HtmlControls.HtmlSelect city;
		protected System.Web.UI.HtmlControls.HtmlInputText textaddress;
		protected System.Web.UI.HtmlControls.HtmlInputText texttel;
		protected System.Web.UI.HtmlControls.HtmlInputText textqq;
		protected System.Web.UI.HtmlControls.HtmlInputText textmsn;
		protected System.Web.UI.HtmlControls.HtmlInputText texthomepage;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbnAuditing1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbnAuditing2;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbningear1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbningear2;
		protected System.Web.UI.HtmlControls.HtmlInputText textlasttime;
		protected System.Web.UI.HtmlControls.HtmlInputText textIP;
		protected System.Web.UI.HtmlControls.HtmlInputText textsum;
		protected System.Web.UI.WebControls.Button btnok;
		/// <summary>
		/// Holds the id of the record being edited and is kept in ViewState so it survives the
		/// postback. TextBindData sets it on the first load. btnok_Click uses it to exclude this
		/// record from the duplicate-name check, so an edit that keeps its own name is not
		/// rejected.
		/// </summary>
		public string a_id_temlp { get { return (string)ViewState["a_id_temlp"]; } set { ViewState["a_id_temlp"]=value; } }
		/// <summary>
		/// Holds script text that calls initprovcity with the stored province and city, so the page
		/// can set both dropdowns back to the saved values. It stays empty until TextBindData loads
		/// a record.
		/// </summary>
		public string java_server_call="";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			//***********************验证登陆******************************************//

			if(Request.Cookies["login"]!=null)
			{

				HttpCookie cookie=Request.Cookies["login"];
                
				int temp=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+ Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString())));
				if(temp>0)
				{
					// Binding only when the request is not a postback keeps the admin's edits. On
					// the button postback, the controls hold the posted values instead of being
					// overwritten from the database.
					if(!IsPostBack)
						TextBindData();
				}
				else        //不存在
				{
					Response.Redirect("admin_login.aspx");
				}
			}
			else
			{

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

		private void TextBindData()
		{
			// If a_id is missing or is not an integer, the method returns with the form left
			// blank. In that case a_id_temlp is never set.
			if(Request.QueryString["a_id"]!=null)
			{
				string strid=Request.QueryString["a_id"].ToString();
				int intid;
				try
				{
					intid=Convert.ToInt32(strid);
				}
				catch(Exception)
				{
					return;
				}
				string strselect="select * from sylatec_user where user_id="+intid.ToString(); 
				// This overload takes a table name and returns a DataSet. Only the first row of
				// its first table is read.
				DataSet dstemp=accdb.ExceExecuteNonQuery(strselect,"sylatec_user");
				if(dstemp.Tables[0].Rows.Count>0)
				{
					textID.Value=dstemp.Tables[0].Rows[0]["user_name"].ToString();
					// The id is looked up again by the name just read, rather than copied from
					// intid. It is kept as a string because btnok_Click pastes it into a NOT IN
					// list.
					string strtemp="select user_id from sylatec_user where user_name='"+textID.Value.Replace("'","''")+"'";
					a_id_temlp=accdb.ExceExecuteScalar2(strtemp);
					textPwd.Value=dstemp.Tables[0].Rows[0]["user_pwd"].ToString();
					textEmail.Value=dstemp.Tables[0].Rows[0]["user_email"].ToString();
					textName.Value=dstemp.Tables[0].Rows[0]["user_truename"].ToString();
					// Only the values "1" and "2" set the sex radio buttons. Any other value
					// leaves them as the markup has them.
					if(dstemp.Tables[0].Rows[0]["user_sex"].ToString()=="1")
					{
						rbtnsex1.Checked=true;
						rbtnsex2.Checked=false;
					}
					else if(dstemp.Tables[0].Rows[0]["user_sex"].ToString()=="2")
					{
						rbtnsex1.Checked=false;
						rbtnsex2.Checked=true;
					}
					
					//日期
					if(dstemp.Tables[0].Rows[0]["user_datatiem"]!=System.DBNull.Value && dstemp.Tables[0].Rows[0]["user_datatiem"].ToString().Length!=0)
					{
						string  tepdat=dstemp.Tables[0].Rows[0]["user_datatiem"].ToString();
						textDate.Value=Convert.ToDateTime(tepdat).ToString("yyyy-MM-dd");
					}
					else
						textDate.Value="";
					//最后登陆时间
					if(dstemp.Tables[0].Rows[0]["user_logintime"]!=System.DBNull.Value && dstemp.Tables[0].Rows[0]["user_logintime"].ToString().Length!=0)
						textlasttime.Value=dstemp.Tables[0].Rows[0]["user_logintime"].ToString();
					else
						textlasttime.Value="";

					textIP.Value=dstemp.Tables[0].Rows[0]["user_loginip"].ToString();
					textsum.Value=dstemp.Tables[0].Rows[0]["user_logintimes"].ToString();

					// As with sex, only "1" and "0" change the auditing and ingear radio buttons.
					// Any other stored value leaves them untouched.
					if(dstemp.Tables[0].Rows[0]["user_Auditing"].ToString()=="1")
					{
						rbnAuditing1.Checked=true;
						rbnAuditing2.Checked=false;
					}
					else if(dstemp.Tables[0].Rows[0]["user_Auditing"].ToString()=="0")
					{
						rbnAuditing1.Checked=false;
						rbnAuditing2.Checked=true;
					}
					if(dstemp.Tables[0].Rows[0]["user_ingear"].ToString()=="1")
					{
						rbningear1.Checked=true;
						rbningear2.Checked=false;
					}
					else if(dstemp.Tables[0].Rows[0]["user_ingear"].ToString()=="0")
					{
						rbningear1.Checked=false;
						rbningear2.Checked=true;
					}
					#region 取得省市名称
					province.Value=dstemp.Tables[0].Rows[0]["user_province"].ToString();
					// The select controls get the raw names. java_server_call carries the same
					// names JavaScript-string-encoded, so a quote or backslash in a name cannot
					// end the script literal.
					city.Value=dstemp.Tables[0].Rows[0]["user_city"].ToString();
					//********用于恢复数据********//
					this.java_server_call="initprovcity('"+HttpUtility.JavaScriptStringEncode(dstemp.Tables[0].Rows[0]["user_province"].ToString())+"','"+HttpUtility.JavaScriptStringEncode(dstemp.Tables[0].Rows[0]["user_city"].ToString())+"');";
					//********用于恢复数据********//
					textaddress.Value=dstemp.Tables[0].Rows[0]["user_address"].ToString();
					textqq.Value=dstemp.Tables[0].Rows[0]["user_qq"].ToString();
					texttel.Value=dstemp.Tables[0].Rows[0]["user_tel"].ToString();
					textquestion.Value=dstemp.Tables[0].Rows[0]["user_question"].ToString();
					textanswer.Value=dstemp.Tables[0].Rows[0]["user_answer"].ToString();
					textmsn.Value=dstemp.Tables[0].Rows[0]["user_msn"].ToString();
					texthomepage.Value=dstemp.Tables[0].Rows[0]["user_homepage"].ToString();
					#endregion
				}
			}



		}
		/// <summary>
		/// The checks run in this order: password, date, duplicate name, home page, last login
		/// time, then login count. Each failed check queues an alert and returns before anything is
		/// written.
		/// </summary>
		private void btnok_Click(object sender, System.EventArgs e)
		{
			//****************************获取表单数据**************************//
			string strname="";
			string strpwd="";
			string stremail="";
			string strtruename="";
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
			string strlasttime="";
			string strIP="";
			int intsum;
			strname=textID.Value.Trim().Replace("'","''");
			strpwd=textPwd.Value.Trim();
			// An empty password box keeps the current password: strpwd stays empty and the UPDATE
			// leaves user_pwd out. Any other text is replaced by its uppercase MD5 hex digest.
			if (strpwd=="" || strpwd==string.Empty)
			{
			}
			else
			{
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
				if(textDate.Value.Trim()!="")
					strdate=Convert.ToDateTime(textDate.Value.Trim()).ToString();
			}
			catch(Exception Exerr)
			{
				this.Page.RegisterStartupScript("Startup","<script>alert('请输入正确的日期格式!')</script>");
				return;
			}
			//*************如果用户名修改，判断是否已经存在*****************//
			string strselect="select user_id from sylatec_user where user_name='"+strname+"' and user_id not in("+a_id_temlp+")"; 
			// The name must be unique among other rows. a_id_temlp is spliced into NOT IN so this
			// record's own row is skipped, which requires TextBindData to have set it on the first
			// load.
			int tempinta=accdb.ExceExecuteScalar(strselect);
			if(tempinta>0)
			{
				this.Page.RegisterStartupScript("","<script>alert('用户名已经存在!');history.go(-1);</script>");
				return;
			}
			//*************如果用户名修改，判断是否已经存在*****************//
			strquestion=textquestion.Value.Trim().Replace("'","''");
			stranswer=textanswer.Value.Trim().Replace("'","''");
			// Province and city are read from the posted form by key. A missing key makes ToString
			// throw.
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
			// The last login time is optional. An empty value leaves user_logintime out of the
			// UPDATE, and a parseable value is re-rendered in the server's current culture.
			try
			{ 
				if(textlasttime.Value.Trim()!="")
					strlasttime=Convert.ToDateTime(textlasttime.Value.Trim()).ToString();
			}
			catch(Exception Exerr)
			{
				this.Page.RegisterStartupScript("Startup","<script>alert('请输入正确的日期格式!')</script>");
				return;
			}
			strIP=textIP.Value.Trim().Replace("'","''");
			// The login count box must hold a whole number. Convert.ToInt32 throws on empty or
			// non-numeric text, and this call sits outside any try block.
			intsum=Convert.ToInt32(textsum.Value.Trim());
			if(rbnAuditing1.Checked)
				intAuditing=1;
			else if(rbnAuditing2.Checked)
				intAuditing=0;
			if(rbningear1.Checked)
				intingear=1;
			else if(rbningear2.Checked)
				intingear=0;
			//****************************获取表单数据**************************//
			
			//****************************修改数据**************************//
			string strupdate="update sylatec_user set ";
			//日期
			if(strdate=="")
				if(strpwd=="")
					strupdate+=" user_name='"+strname+"',user_email='"+stremail+"',user_truename='"+strtruename+"',user_sex="+intsex.ToString()+",user_question='"+strquestion+
						"',user_answer='"+stranswer+"',user_province='"+strprovince+"'";					
				else
					strupdate+=" user_name='"+strname+"',user_pwd='"+strpwd+"',user_email='"+stremail+"',user_truename='"+strtruename+"',user_sex="+intsex.ToString()+",user_question='"+strquestion+
					"',user_answer='"+stranswer+"',user_province='"+strprovince+"'";					
			
			else
				if(strpwd=="")
					strupdate+=" user_name='"+strname+"',user_email='"+stremail+"',user_truename='"+strtruename+"',user_sex="+intsex.ToString()+",user_question='"+strquestion+
						"',user_answer='"+stranswer+"',user_province='"+strprovince+"',user_datatiem='"+strdate+"'";					
				else
					strupdate+=" user_name='"+strname+"',user_pwd='"+strpwd+"',user_email='"+stremail+"',user_truename='"+strtruename+"',user_sex="+intsex.ToString()+",user_question='"+strquestion+
						"',user_answer='"+stranswer+"',user_province='"+strprovince+"',user_datatiem='"+strdate+"'";					
			// At this point the SET list begins with one of four prefixes, chosen by whether a
			// date and a new password were given. user_datatiem and user_pwd appear only when
			// their values are non-empty. The unbraced if/else pairs as written: the inner else
			// belongs to the password test and the outer else belongs to the date test. From here
			// on, the same columns are appended to every variant.
			strupdate+=",user_city='"+strcity+"',user_address='"+straddress+"',user_tel='"+strtel+"',user_qq='"+strqq+
						"',user_msn='"+strmsn+"',user_homepage='"+strhomepage+"'";					
			strupdate+=",user_Auditing="+intAuditing.ToString()+",user_ingear="+intingear.ToString();					
			// The last login time follows the same rule as the date: its column is added to SET
			// only when a value was given.
			if(strlasttime=="")
			{
				strupdate+=",user_loginip='"+strIP+"',user_logintimes="+intsum.ToString();					
						
			}
			else
			{
				strupdate+=",user_logintime='"+strlasttime+"',user_loginip='"+strIP+"',user_logintimes="+intsum.ToString();					
			}
			int intid;
			try
			{
				// The row to update is chosen by a_id from the query string. A missing or
				// non-integer value sends the admin to the error page with nothing written.
				intid=Convert.ToInt32(Request.QueryString["a_id"].ToString());
			}
			catch(Exception)
			{
				Application["error"]="修改用户信息失败";
				Response.Redirect("/error.aspx");
				return;
			}
					
			strupdate+=" where user_id="+intid.ToString();
								
			if (accdb.ExceExecuteNonQuery(strupdate))
			{
				this.Page.RegisterStartupScript("Startup","<script>alert('修改用户信息成功!')</script>");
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
				textlasttime.Value="";
				textIP.Value="";
				textsum.Value="";
				rbnAuditing2.Checked=false;
				rbnAuditing1.Checked=true;
				rbningear1.Checked=false;
				rbningear2.Checked=true;
				Response.Redirect("admin_user.aspx");
				//***********************初始化页面数据********************//
			}
			else
			{
				// As on the registration page, the failure message goes into application-wide
				// state, shared across sessions, before the redirect.
				Application["error"]="修改用户信息失败";
				Response.Redirect("/error.aspx");
			}
			//****************************修改数据**************************//
		}
	}
}
