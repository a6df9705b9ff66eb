/*
 * Serves a user registration page that renders its form inside a skin template and stores
 * submitted accounts in sylatec_user. Page_Load runs PoweredUrl, then redirects unless the
 * StateOpenClose cookie is set and not "close". On the first request Load_register fills the
 * public P_ fields and strCopyright, which the page markup writes out. On a postback the
 * select_num1 value must be 1 or 2 before btnOK_ServerClick checks the other posted fields and
 * inserts the row. The input names built in Load_register are the keys btnOK_ServerClick reads
 * from Request, so the two must change together.
 */
namespace sylatec
{
	using System;
	using DataBaseAccess;
	using System.Text.RegularExpressions;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.Security;
	using System.Data;
	using System.Data.SqlClient;
	public class register : System.Web.UI.Page
	{
		/// <summary>
		/// Used by every query on the page; the two-argument ExceExecuteNonQuery returns a DataSet,
		/// the one-argument form a success flag.
		/// </summary>
		AccessDataBase accdb = new AccessDataBase();
		/// <summary>
		/// These are filled only on the first, non-postback request; on postbacks they stay empty.
		/// </summary>
		public string	P_title="";
		public string	P_Keyword="";
		public string   P_description="";
		public string   P_contents="";
		public string   strCopyright="";
		public  string strsite_url="";
		private void Page_Load(object sender, System.EventArgs e)
		{
			PoweredUrl();
			if (Request.Cookies["StateOpenClose"]==null||Request.Cookies["StateOpenClose"].Value.Length==0||Request.Cookies["StateOpenClose"].Value=="close")
			{
				Response.Redirect(strsite_url + "default.aspx");
			}
			else
			{
			if (!IsPostBack)
			{
				Load_register();
			} 
			else if(Request.Form["select_num1"].ToString().Length>=0)
			{
				int sex=Convert.ToInt32(Request.Form["select_num1"].ToString());
				// Only 1 and 2 go on to registration; any other number ends the request without
				// saving or showing a message.
				switch(sex)
				{
					case 1:
						break;
					case 2:
						break;
					default:
						return ;
				}
				btnOK_ServerClick(sex);			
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
		private void PoweredUrl()
		{
			string str_sql_setup="select * from sylatec_setup";
			DataSet ds_setup=accdb.ExceExecuteNonQuery(str_sql_setup,"sylatec_setup");
			if(ds_setup.Tables[0].Rows.Count>0)
			{
				strsite_url=ds_setup.Tables[0].Rows[0]["site_url"].ToString();
			}
		}
		
		private void Load_register()
		{
			string str_sql_setup="select * from sylatec_setup";
			DataSet ds_setup=accdb.ExceExecuteNonQuery(str_sql_setup,"sylatec_setup");	
			if(ds_setup.Tables["sylatec_setup"].Rows.Count>0)
			{
				string site_name=ds_setup.Tables["sylatec_setup"].Rows[0]["site_name"].ToString();
				string title=ds_setup.Tables["sylatec_setup"].Rows[0]["site_title"].ToString();
				P_title	=site_name+"-"+title+"|sylatec V1.0";
				P_Keyword=ds_setup.Tables["sylatec_setup"].Rows[0]["site_keyword"].ToString();
			
				// Reads the first row of sylatec_logion; its isupfile value picks the footer.
				DataSet ds2 = accdb.ExceExecuteNonQuery("select * from sylatec_logion","sylatec_logion");	
				if (ds2!=null)
				{		
					if(Convert.ToInt32(ds2.Tables[0].Rows[0]["isupfile"].ToString())==0)	strCopyright=" <div align='center'>SYLATEC  <a href='http://bbs.product.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>"+ds_setup.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(ds2.Tables[0].Rows[0]["isupfile"].ToString())==1)	strCopyright=" <div align='center'>SYLATEC  <a href='http://bbs.product.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>"+ds_setup.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(ds2.Tables[0].Rows[0]["isupfile"].ToString())==2)	strCopyright=ds_setup.Tables[0].Rows[0]["site_copyright"].ToString();
				}
			}				
			string str_sql_skin="select * from sylatec_skin where isdefault=1";
			DataSet ds_skin=accdb.ExceExecuteNonQuery(str_sql_skin,"sylatec_skin");
			if(ds_skin.Tables["sylatec_skin"].Rows.Count>0)
			{
				// The template is stored with doubled single quotes, which are folded back to one
				// before placeholders are replaced.
				string htmlbody=ds_skin.Tables["sylatec_skin"].Rows[0]["skin_aux"].ToString().Replace("''","'");
				htmlbody=System.Text.RegularExpressions.Regex.Replace(htmlbody,@"\${1}(copyright){1}\${1}",strCopyright,RegexOptions.IgnoreCase);
				string	strhtml="";
				strhtml+="<table border='0' cellpadding='0' cellspacing='0' class='nav'>";
				strhtml+="<tr>";
				strhtml+="<td align='left'>您目前所在位置：主页&gt;用户登录</td>";
				strhtml+="<td valign='middle'>&nbsp;</td>";
				strhtml+="</tr>";
				strhtml+="</table>";
				strhtml+="<br><br>";
				strhtml+="<table width='95%' border='0' cellpadding='2' cellspacing='1' class='table_width'>";
				strhtml+="<tr>";
				strhtml+="<td width='35%' height='25' align='right' class='font11_black'>登录用户名：</td>";
				// The runat attributes in this string reach the browser as plain text; this markup
				// is never parsed by the page framework, so values come back only through Request
				// by field name.
				strhtml+="<td width='65%' height='25'><input type='text' class='box' size='30' id='Text_name' name='Text_name' runat='server'><span class='font11_color'>*</span><span class='font11_black'><span class='font11_red'>请输入您的用户名</span></span></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>您的密码：</td>";
				strhtml+="<td height='25'><input type='password' class='box' size='30' id='Text_pwd' name='Text_pwd' runat='server'><span class='font11_color'>*</span><span class='font11_black'> 长度6-20个英文字符和数字</span></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td width='35%' height='25' align='right' class='font11_black'>确认密码：</td>";
				strhtml+="<td width='65%' height='25'><input type='password' class='box' size='30' id='Text_pwd2' name='Text_pwd2' runat='server'><span class='font11_color'>* </span><span class='font11_black'>请再次确认您填写的密码</span></td>";
				strhtml+="</tr>";
				
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>E-mail：<br></td>";
				strhtml+="<td height='25'><input type='text' class='box' size='30' id='Text_email' name='Text_email' runat='server'></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>真实姓名：<br></td>";
				strhtml+="<td height='25'><input type='text' class='box' size='30' id='Text_truename' name='Text_truename' runat='server'></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>性别：</td>";
				strhtml+="<td height='25'><input name='Radio_sex' type='radio' value='1' id='Radio1' runat='server'><span class='font11_black'>男</span> <input name='Radio_sex' type='radio' value='2' checked id='Radio2' runat='server'><span class='font11_black'>女</span></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>出生日期：</td>";
				// Free text, checked on submit by Convert.ToDateTime.
				strhtml+="<td height='25'><input type='text' class='box' size='30' id='Text_datatiem' name='Text_datatiem' runat='server'><span class='font11_black'>正确格式:1900-1-01</span></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>密码提示问题：</td>";
				strhtml+="<td height='25'><input type='text' class='box' size='30' id='Text_question' name='Text_question' runat='server'></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>密码提示问题答案：</td>";
				strhtml+="<td height='25'><input type='text' class='box' size='30' id='Text_answer' name='Text_answer' runat='server'></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>所属省市：</td>";
				strhtml+="<td height='25'><select id='province' name='province' onChange='provinceChange(this.selectedIndex)' runat='server' class='box'></select>&nbsp;&nbsp;<select id='city' name='city' runat='server' class='box'></select></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>联系地址：</td>";
				strhtml+="<td height='25'><input type='text' class='box' size='30' id='Text_address' name='Text_address' runat='server'></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right'><span class='font11_black'>联系电话：</span></td>";
				strhtml+="<td height='25'><input type='text' class='box' size='30' id='Text_tel' name='Text_tel' runat='server'></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>QQ：</td>";
				strhtml+="<td height='25'><input type='text' class='box' size='30' id='Text_qq' name='Text_qq' runat='server'></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>MSN：</td>";
				// The server reads this field by its name, Text_msn; the id plays no part there.
				strhtml+="<td height='25'><input type='text' class='box' size='30' id='TextText_msn' name='Text_msn' runat='server'></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>个人主页：</td>";
				strhtml+="<td height='25'><input type='text' value='http://' class='box' size='30' id='Text_homepage' name='Text_homepage' runat='server'><span class='font11_black'>必须以http://...开头</span></td>";
				strhtml+="</tr>";
				
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>&nbsp;</td>";
				strhtml+="<td height='25'><input id='checkXY' type='checkbox' checked  value='1' name='checkXY' runat='server'><a href='register_protocol.aspx' target='_blank'>请先阅读并接受“服务协议”</a></td>";
				strhtml+="</tr>";
				strhtml+="<tr>";
				strhtml+="<td height='25' align='right' class='font11_black'>&nbsp;</td>";
				strhtml+="<td height='50'><input name='btnOK' type='button' class='btn_bg' value='立即注册' id='btnOK' runat='server' onclick='OKSub();'>&nbsp;<input name='Submit322' type='reset' class='btn_bg' value='清除重写' id='Button1' runat='server'></td>";
				strhtml+="</tr>";
				strhtml+="</table>";
				strhtml+="<br><br><br>";
				P_contents=htmlbody.Replace("$content$",strhtml);
			}
		}
		//*******用户注册*************
		//sex=1:表示男；sex=2:表示女；
		private void btnOK_ServerClick(int sex)
		{
			string UserName="";
			string pwd="";
			string Email="";
			string truename="";
			string user_sex="0";
			string datatiem="";
			string question="";
			string answer="";
			string province="";
			string city="";
			string address="";
			string tel="";
			string qq="";
			string msn="";
			string homepage="";
			// Single quotes are doubled so the value can sit inside a SQL string literal; every
			// text field below gets the same treatment.
			UserName=Request["Text_name"].Trim().Replace("'","''");
			string str_exits="select user_id from sylatec_user where user_name='" + UserName + "'";		
			// A positive user_id means the name is taken; the alert script goes back one page and
			// nothing is inserted.
			if (accdb.ExceExecuteScalar(str_exits)>0)
			{
				this.Page.RegisterStartupScript("", "<script>alert('用户名已经存在!');history.go(-1);</script>");
			}
			else
			{
				pwd=Request["Text_pwd"].Trim();				
				// Stores the MD5 hash as hex text; the password is trimmed first, so leading or
				// trailing spaces do not count.
				pwd = FormsAuthentication.HashPasswordForStoringInConfigFile (pwd,"md5");				
				Email=Request["Text_email"].Trim().Replace("'","''");
				truename=Request["Text_truename"].Trim().Replace("'","''");			
				user_sex=sex.ToString();			
				try
				{
					// An empty field leaves datatiem empty and selects the insert without a birth
					// date; otherwise the value is parsed and rewritten by DateTime.ToString in
					// the server's current culture.
					if(Request["Text_datatiem"].ToString().Length>0)	datatiem=Convert.ToDateTime(Request["Text_datatiem"]).ToString();
				}
				catch(Exception e)
				{
					// A parse failure stops registration here, before the remaining fields are
					// read.
					this.Page.RegisterStartupScript("", "<script>alert('日期格式不正确!');history.go(-1);</script>");
					return;
				}
				question=Request["Text_question"].Trim().Replace("'","''");
				answer=Request["Text_answer"].Trim().Replace("'","''");
				province=Request["province"].Trim().Replace("'","''");
				city=Request["city"].Trim().Replace("'","''");
				address=Request["Text_address"].Trim().Replace("'","''");
				tel=Request["Text_tel"].Trim().Replace("'","''");
				qq=Request["Text_qq"].Trim().Replace("'","''");
				msn=Request["Text_msn"].Trim().Replace("'","''");
				// Under seven characters cannot hold the required prefix; this path shows the
				// alert and skips the insert, which sits in the else branch.
				if(Request["Text_homepage"].Trim().Length<7)
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('请输入正确的网址格式!');history.go(-1);</script>");
				}
				else
				{
					string str=Request["Text_homepage"].Trim().Substring(0,7);
				
					if(str.ToLower()=="http://")
					{
						homepage=Request["Text_homepage"].Trim().Replace("'","''");
					}
					else
					{
						this.Page.RegisterStartupScript("Startup","<script>alert('请输入正确的网址格式!');history.go(-1);</script>");
						return ;
					}
				
					string insert_sql="";
					// The two statements differ only in whether user_datatiem is listed, so an
					// empty date omits that column.
					if(datatiem!="")
					{
						// user_sex goes in unquoted as the number 1 or 2; the values list is left
						// open for the two trailing values.
						insert_sql="insert into sylatec_user(user_name,user_pwd,user_email,user_truename,user_sex,user_datatiem,user_question,user_answer,user_province,user_city,user_address,user_tel,user_qq,user_msn,user_homepage,user_Auditing,user_ingear)values"
							+ "('"+UserName+"','"+pwd+"','"+Email+"','"+truename+"',"+user_sex+",'"+datatiem+"','"+question+"','"+answer+"','"+province+"'"
							+ ",'"+city+"','"+address+"','"+tel+"','"+qq+"','"+msn+"','"+homepage+"'";
					}
					else
					{
						insert_sql="insert into sylatec_user(user_name,user_pwd,user_email,user_truename,user_sex,user_question,user_answer,user_province,user_city,user_address,user_tel,user_qq,user_msn,user_homepage,user_Auditing,user_ingear)values"
							+ "('"+UserName+"','"+pwd+"','"+Email+"','"+truename+"',"+user_sex+",'"+question+"','"+answer+"','"+province+"'"
							+ ",'"+city+"','"+address+"','"+tel+"','"+qq+"','"+msn+"','"+homepage+"'";
					}
					// Closes the values list with 0 for user_Auditing and 0 for user_ingear.
					insert_sql=insert_sql+",0,"+0+")";
				
					if(accdb.ExceExecuteNonQuery(insert_sql))
					{
						// The script is written straight into the response and navigates to
						// /login.aspx at the host root, not under strsite_url.
						Response.Write("<script>alert('保存用户信息成功!');window.location.href='/login.aspx'</script>");
					}
					else
					{
						// Application state is shared across the whole application, so this
						// message is visible to any later request until overwritten.
						Application["error"]="添加用户信息失败";
						Response.Redirect(strsite_url + "error.aspx");
					}
				}
			}
		}	
	}
}
