/*
 * Lets a logged-in member view and change their profile. On the first GET, Load_register builds
 * the edit form inside the default skin. Load_Xgregister then writes a script call that fills the
 * form with the stored values of the user named in the loginname cookie. On postback, Page_Load
 * checks the select_num1 gender value, and btnOK_ServerClick validates the posted fields, checks
 * the new name against other users and updates the row. After a successful update it also brings
 * the cookie and session in line with a changed name. PoweredUrl must run first, because each
 * server-side redirect here is built from the site URL it loads.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec
{
	/// <summary>
	/// 会员修改的操作部分
	/// </summary>
	public class user_alter : System.Web.UI.Page
	{
		DataBaseAccess.AccessDataBase accdb=new DataBaseAccess.AccessDataBase();

		public string P_title="";
		public string P_Keyword="";
		public string P_description="";
		public string P_contents="";

		/// <summary>
		/// Script text built by Load_Xgregister; it stays empty when there is no cookie or no
		/// matching user, so the form is left unfilled.
		/// </summary>
		public string java_server_call="";
		public string strCopyright="";
		public string strsite_url="";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs before the gate below so that the redirect can prefix strsite_url.
			PoweredUrl();
			// 在此处放置用户代码以初始化页面

			if (Request.Cookies["StateOpenClose"]==null||Request.Cookies["StateOpenClose"].Value.Length==0||Request.Cookies["StateOpenClose"].Value=="close")
			{
				// A missing or empty StateOpenClose cookie, or one set to "close", sends the
				// visitor to the home page before any form or update work is done.
				Response.Redirect(this.strsite_url+"default.aspx");
			}
			else
			{
				if (!Page.IsPostBack)
				{
					// Load_register runs first and sets the form and skin; Load_Xgregister only
					// adds the script that fills the fields.
					Load_register();
					Load_Xgregister();
				}
				else
				{
					if (Request.Form["select_num1"].ToString().Length>=0)
					{
						// Convert.ToInt32 throws on a non-numeric gender value.
						int sex=System.Convert.ToInt32(Request.Form["select_num1"].ToString());
						// Only 1 and 2 go on to the update; any other number, for example 3,
						// returns without saving and without a message.
						switch (sex)
						{
							case 1:
								break;
							case 2:
								break;
							default:
								return;
						}

						btnOK_ServerClick(sex);
					}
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
		#region 函数执行部分
		/// <summary>
		/// 取得域名
		/// </summary>
		void PoweredUrl()
		{
			// When the setup table has no rows, strsite_url stays empty and redirects become
			// relative, such as "default.aspx".
			string sql="select * from sylatec_setup";
			DataSet ds =accdb.ExceExecuteNonQuery(sql,"sylatec_setup");
			if (ds.Tables[0].Rows.Count>0)
			{
				this.strsite_url = ds.Tables[0].Rows[0]["site_url"].ToString();
			}
		}
		/// <summary>
		/// 修改个人资料的配置部分
		/// </summary>
		private void Load_register()
		{
			string sqlString1 = "select * from sylatec_setup";
			DataSet ds1=accdb.ExceExecuteNonQuery(sqlString1,"sylatec_setup");
			if(ds1.Tables["sylatec_setup"].Rows.Count>0)
			{
				string strsite_name,strsite_title;
				strsite_name=ds1.Tables["sylatec_setup"].Rows[0]["site_name"].ToString();
				strsite_title=ds1.Tables["sylatec_setup"].Rows[0]["site_title"].ToString();
				// With site_name "Shop" and site_title "Home", the title reads "Shop-Home|sylatec
				// V1.0".
				this.P_title=strsite_name+"-"+strsite_title+"|sylatec V1.0";
				this.P_Keyword=ds1.Tables["sylatec_setup"].Rows[0]["site_keyword"].ToString();
				this.strCopyright=ds1.Tables["sylatec_setup"].Rows[0]["site_copyright"].ToString();
			}
			string sqlString2="select * from sylatec_skin where isdefault=1";
			DataSet ds2=accdb.ExceExecuteNonQuery(sqlString2,"sylatec_skin");
			if(ds2.Tables["sylatec_skin"].Rows.Count>0)
			{
				// The skin markup is stored with doubled single quotes, so they are collapsed back
				// before use.
				string skin_aux=ds2.Tables["sylatec_skin"].Rows[0]["skin_aux"].ToString().Replace("''","'");
				skin_aux=System.Text.RegularExpressions.Regex.Replace(skin_aux,@"\${1}(copyright){1}\${1}",this.strCopyright,System.Text.RegularExpressions.RegexOptions.IgnoreCase);

				string ordermenustr="";
				ordermenustr=ordermenustr+"<table border='0' cellpadding='0' cellspacing='0' class='nav'>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td align='left'>您目前所在位置：主页&gt;用户登录</td>";
				ordermenustr=ordermenustr+"<td valign='middle'>&nbsp;</td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"</table>";

				ordermenustr=ordermenustr+"<br><br>";
				ordermenustr=ordermenustr+"<table width='95%' border='0' cellpadding='2' cellspacing='1' class='table_width'>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td width='35%' height='25' align='right' class='font11_black'>登录用户名：</td>";
				// The input names here match the Request keys read in btnOK_ServerClick
				// (Text_name, Text_email, province, city and so on), so renaming one requires
				// changing both.
				ordermenustr=ordermenustr+"<td width='65%' height='25'><input type='text' class='box' size='30' id='Text_name' name='Text_name' runat='server'><span class='font11_color'>*</span><span class='font11_black'><span class='font11_red'>请输入您的用户名</span></span></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>E-mail：<br></td>";
				ordermenustr=ordermenustr+"<td height='25'><input type='text' class='box' size='30' id='Text_email' name='Text_email' runat='server'></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>真实姓名：<br></td>";
				ordermenustr=ordermenustr+"<td height='25'><input type='text' class='box' size='30' id='Text_truename' name='Text_truename' runat='server'></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>性别：</td>";
				// The server reads gender from select_num1, not from these radio buttons.
				ordermenustr=ordermenustr+"<td height='25'><input name='Radio_sex' type='radio' value='1' id='Radio1' runat='server'><span class='font11_black'>男</span> <input name='Radio_sex' type='radio' value='2' checked id='Radio2' runat='server'><span class='font11_black'>女</span></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>出生日期：</td>";
				ordermenustr=ordermenustr+"<td height='25'><input type='text' class='box' size='30' id='Text_datatiem' name='Text_datatiem' runat='server'><span class='font11_black'>正确格式:1900-1-01</span></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>密码提示问题：</td>";
				ordermenustr=ordermenustr+"<td height='25'><input type='text' class='box' size='30' id='Text_question' name='Text_question' runat='server'></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>密码提示问题答案：</td>";
				ordermenustr=ordermenustr+"<td height='25'><input type='text' class='box' size='30' id='Text_answer' name='Text_answer' runat='server'></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>所属省市：</td>";
				ordermenustr=ordermenustr+"<td height='25'><select id='province' name='province' onChange='provinceChange(this.selectedIndex)' runat='server' class='box'></select>&nbsp;&nbsp;<select id='city' name='city' runat='server' class='box'></select></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>联系地址：</td>";
				ordermenustr=ordermenustr+"<td height='25'><input type='text' class='box' size='30' id='Text_address' name='Text_address' runat='server'></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right'><span class='font11_black'>联系电话：</span></td>";
				ordermenustr=ordermenustr+"<td height='25'><input type='text' class='box' size='30' id='Text_tel' name='Text_tel' runat='server'></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>QQ：</td>";
				ordermenustr=ordermenustr+"<td height='25'><input type='text' class='box' size='30' id='Text_qq' name='Text_qq' runat='server'></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>MSN：</td>";
				// The id differs from the name, but a posted form is keyed by name, so
				// Request["Text_msn"] still receives this value.
				ordermenustr=ordermenustr+"<td height='25'><input type='text' class='box' size='30' id='TextText_msn' name='Text_msn' runat='server'></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>个人主页：</td>";
				ordermenustr=ordermenustr+"<td height='25'><input type='text' value='http://' class='box' size='30' id='Text_homepage' name='Text_homepage' runat='server'><span class='font11_black'>必须以http://...开头</span></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"<tr>";
				ordermenustr=ordermenustr+"<td height='25' align='right' class='font11_black'>&nbsp;</td>";
				// This is a plain button that calls OKSub() on click rather than a submit button.
				ordermenustr=ordermenustr+"<td height='50'><input name='btnOK' type='button' class='btn_bg' value='确认修改' id='btnOK' runat='server' onclick='OKSub();'>&nbsp;<input name='Submit322' type='reset' class='btn_bg' value='清除重写' id='Button1' runat='server'></td>";
				ordermenustr=ordermenustr+"</tr>";
				ordermenustr=ordermenustr+"</table>";
				ordermenustr=ordermenustr+"<br><br><br>";

				// The form is inserted where the skin holds $content$; without a default skin row,
				// P_contents stays empty.
				P_contents=skin_aux.Replace("$content$",ordermenustr);
			}
		}
		/// <summary>
		/// 修改页面的加载部分
		/// </summary>
		private void Load_Xgregister()
		{
			// Without the loginname cookie no lookup happens, and the form shows only its HTML
			// defaults.
			if (Request.Cookies["loginname"]!=null)
			{
				HttpCookie myCookie = Request.Cookies["loginname"];
				string  yhcookie = myCookie.Value.ToString();//客户名称
				string sqlString="select * from sylatec_user where user_name='"+SqlText(yhcookie)+"'";
				DataSet ds=accdb.ExceExecuteNonQuery(sqlString,"sylatec_user");
				if(ds.Tables[0].Rows.Count>0)
				{
					string userName ="";//用户名
					string userEmail="";//电子邮箱
					string userTrueName ="";//真实姓名
					string userSex ="";//性别
					string userDataTime ="";//生日
					string userAddress ="";//详细地址
					string userQq="";//QQ
					string userTel="";//电话
					string userQuestion="";//提示问题
					string userAnswer="";//答案
					string userMsn ="";//MSN
					string userHomepage="";//个人主页
					
					userName = ds.Tables[0].Rows[0]["user_name"].ToString();//用户名
					userEmail=ds.Tables[0].Rows[0]["user_email"].ToString();//电子邮箱
					userTrueName =ds.Tables[0].Rows[0]["user_truename"].ToString();//真实姓名
					userSex =ds.Tables[0].Rows[0]["user_sex"].ToString();//性别
					// A null or empty birthday gives a blank field; any other value is parsed with
					// the current culture and shown as yyyy-MM-dd, for example 1990-03-05.
					if (ds.Tables[0].Rows[0]["user_datatiem"]==DBNull.Value || ds.Tables[0].Rows[0]["user_datatiem"].ToString().Length==0)
					{
						userDataTime ="";
					}
					else
					{
						string times=ds.Tables[0].Rows[0]["user_datatiem"].ToString();
						userDataTime =Convert.ToDateTime(times).ToString("yyyy-MM-dd");//生日
					}
					userAddress =ds.Tables[0].Rows[0]["user_address"].ToString();//详细地址
					userQq=ds.Tables[0].Rows[0]["user_qq"].ToString();//QQ
					userTel=ds.Tables[0].Rows[0]["user_tel"].ToString();//电话
					userQuestion=ds.Tables[0].Rows[0]["user_question"].ToString();//提示问题
					userAnswer=ds.Tables[0].Rows[0]["user_answer"].ToString();//答案
					userMsn =ds.Tables[0].Rows[0]["user_msn"].ToString();//MSN
					userHomepage=ds.Tables[0].Rows[0]["user_homepage"].ToString();//个人主页


					// JavaScriptStringEncode escapes quotes and backslashes, so stored values
					// cannot end the single-quoted script literals early.
					this.java_server_call="initprovcity('"+HttpUtility.JavaScriptStringEncode(ds.Tables[0].Rows[0]["user_province"].ToString())+"','"+HttpUtility.JavaScriptStringEncode(ds.Tables[0].Rows[0]["user_city"].ToString())+"');";

					// initQt gets twelve arguments by position, from user name through homepage,
					// so the order here is fixed.
					this.java_server_call=this.java_server_call+"initQt('"+HttpUtility.JavaScriptStringEncode(userName)+"','"+HttpUtility.JavaScriptStringEncode(userEmail)+"','"+HttpUtility.JavaScriptStringEncode(userTrueName)+"','"+HttpUtility.JavaScriptStringEncode(userSex)+"','"+HttpUtility.JavaScriptStringEncode(userDataTime)+"','"+HttpUtility.JavaScriptStringEncode(userAddress)+"','"+HttpUtility.JavaScriptStringEncode(userQq)+"','"+HttpUtility.JavaScriptStringEncode(userTel)+"','"+HttpUtility.JavaScriptStringEncode(userQuestion)+"','"+HttpUtility.JavaScriptStringEncode(userAnswer)+"','"+HttpUtility.JavaScriptStringEncode(userMsn)+"','"+HttpUtility.JavaScriptStringEncode(userHomepage)+"');";
				}
			}
		}

		/// <summary>
		/// 执行修改的操作部分
		/// </summary>
		void btnOK_ServerClick(int sex) 
		{
			string sql;

			HttpCookie myCookie = Request.Cookies["loginname"];
			string  yhcookie = myCookie.Value.ToString();//客户名称
			string sqlString="select user_id from sylatec_user where user_name='"+SqlText(yhcookie)+"'";
			// The current user's id is used below both to exclude this user from the name check
			// and to target the update.
			string user_id=accdb.ExceExecuteScalar2(sqlString);

			string userName ="";//用户名
			string userEmail="";//电子邮箱
			string userTrueName ="";//真实姓名
			int userSex =1;//性别
			string userDataTime ="";//生日
			string userProvince="";//省份
			string userCity="";//城市
			string userAddress ="";//详细地址
			string userQq="";//QQ
			string userTel="";//电话
			string userQuestion="";//提示问题
			string userAnswer="";//答案
			string userMsn ="";//MSN
			string userHomepage="";//个人主页
			
			userName = Request["Text_name"].Trim();//用户名
			// Excluding the user's own id means keeping the same name does not count as a clash.
			string sqlString1="select user_id from sylatec_user where user_name='"+SqlText(userName)+"' and user_id not in("+user_id+")";
			int i =accdb.ExceExecuteScalar(sqlString1);
			// A positive count is treated as a name already taken; the alert sends the browser
			// back and nothing is written.
			if (i>0)
			{
				this.Page.RegisterStartupScript("","<script>alert('用户名已经存在!');history.go(-1);</script>");
			}
			else
			{
				userEmail=Request["Text_email"].Trim();
				userTrueName =Request["Text_truename"].Trim();
				userSex =sex;
				try
				{
					if (Request["Text_datatiem"].ToString().Length>0)
					{
						// A value that cannot be parsed throws and is caught below. A valid date
						// is stored as DateTime.ToString() in the server culture's format.
						userDataTime =Convert.ToDateTime(Request["Text_datatiem"]).ToString();//生日
					}
				}
				catch (Exception)
				{
					this.Page.RegisterStartupScript("","<script>alert('日期格式不正确!');history.go(-1);</script>");
					return;
				}
				userQuestion=Request["Text_question"].Trim();
				userAnswer=Request["Text_answer"].Trim();
				userProvince=Request["province"].Trim();
				userCity=Request["city"].Trim();
				userAddress =Request["Text_address"].Trim();
				userTel=Request["Text_tel"].Trim();
				userQq=Request["Text_qq"].Trim();
				userMsn =Request["Text_msn"].Trim();
				// Fewer than 7 characters gets the alert, and the else branch is skipped, so no
				// update runs.
				if (Request["Text_homepage"].Trim().Length<7)
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('请输入正确的网址格式!');history.go(-1);</script>");
				}
				else
				{
					string ht=Request["Text_homepage"].Trim().Substring(0,7);
					if (ht.ToLower() =="http://")
					{
						userHomepage=Request["Text_homepage"].Trim();//个人主页
					}
					else
					{
						this.Page.RegisterStartupScript("Startup","<script>alert('请输入正确的网址格式!');history.go(-1);</script>");
						return;
					}

					// All text fields go through SqlText; userSex is a checked integer and is
					// placed into the SQL without quotes.
					sql="update sylatec_user set "+
						" user_name='"+SqlText(userName)+"',user_email='"+SqlText(userEmail)+"',"+
						"user_truename='"+SqlText(userTrueName)+"',user_sex="+userSex+
						",user_question='"+SqlText(userQuestion)+"',user_answer='"+SqlText(userAnswer)+"',user_province='"+SqlText(userProvince)+"'";
					// user_datatiem is included only when a birthday was posted, so leaving the
					// field blank keeps the stored birthday.
					if (userDataTime=="")
					{
						sql=sql+",user_city='"+SqlText(userCity)+"',user_address='"+SqlText(userAddress)+"',"+
							"user_tel='"+SqlText(userTel)+"',user_qq='"+SqlText(userQq)+"',user_msn='"+SqlText(userMsn)+"',user_homepage='"+SqlText(userHomepage);
					}
					else
					{
						sql=sql+",user_city='"+SqlText(userCity)+"',user_datatiem='"+userDataTime+"',user_address='"+SqlText(userAddress)+"',"+
							"user_tel='"+SqlText(userTel)+"',user_qq='"+SqlText(userQq)+"',user_msn='"+SqlText(userMsn)+"',user_homepage='"+SqlText(userHomepage);
					}
					// This line adds the closing quote for user_homepage left open by both
					// branches above, then limits the update to the current user's row.
					sql=sql+"' where user_id="+user_id;

					if (accdb.ExceExecuteNonQuery(sql))
					{
						// The cookie and session get the new name so that later lookups by
						// loginname find the renamed row.
						Response.Cookies["loginname"].Value=userName;
						Session["loginname"]=userName;
						Response.Write("<script>alert('修改用户信息成功!');window.location.href='/welcome.aspx'</script>");
					}
					else
					{
						// Application state is shared by all users, so this message is visible to
						// the next request for the error page from anyone.
						Application["error"]="修改用户信息失败";
						Response.Redirect(this.strsite_url+"error.aspx");
					}
				}
			}
		}

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		string SqlText(string value)
		{
			// Doubles each single quote so the value stays inside a quoted SQL string literal, for
			// example O'Neil becomes O''Neil; null becomes an empty string.
			if (value==null)
			{
				return "";
			}
			return value.Replace("'","''");
		}
		#endregion
	}
}
