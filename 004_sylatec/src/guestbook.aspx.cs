/*
 * Handles the guestbook form. Page_Load redirects to default.aspx unless the StateOpenClose cookie
 * is present, non-empty and not "close"; otherwise it loads site settings into the title, keyword
 * and length fields on every request. btnOK_Click validates the submission in a fixed order,
 * stopping at the first failure with a startup alert. It then inserts one row into sylatec_message
 * and clears the form, or redirects to error.aspx if the insert reports failure.
 * dropStates_SelectedIndexChanged enables the message password box only for the third state, and
 * btnRest_Click restores the initial form values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;
using System.Web.Security;
namespace sylatec
{
	/// <summary>
	/// guestbook 的摘要说明。
	/// </summary>
	public class guestbook : System.Web.UI.Page
	{
		AccessDataBase access=new AccessDataBase();

		protected System.Web.UI.HtmlControls.HtmlInputText txtName;
		protected System.Web.UI.HtmlControls.HtmlInputText txtYanzhenMa;
		protected System.Web.UI.HtmlControls.HtmlTextArea txtContent;
		protected System.Web.UI.HtmlControls.HtmlInputText txtInternate;

		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.Button btnRest;
		protected System.Web.UI.WebControls.DropDownList dropSex;
		protected System.Web.UI.WebControls.DropDownList dropStates;
		protected System.Web.UI.WebControls.TextBox txtMD5PWD;

		/// <summary>
		/// Filled by ResponseHTML; intLength holds max_comment_word from sylatec_setup.
		/// </summary>
		protected string strTitle="";
		protected string strName="";
		protected int intLength=0;
		protected string strKess="";

		public string strsite_url="";
		private void Page_Load(object sender, System.EventArgs e)
		{
			PoweredUrl();
			if((Request.Cookies["StateOpenClose"]==null)||(Request.Cookies["StateOpenClose"].Value.Length==0)||(Request.Cookies["StateOpenClose"].Value =="close"))
				Response.Redirect(strsite_url+"default.aspx");
			else
			{
				// Reads Rows[0] of sylatec_setup, so an empty settings table makes the page throw.
				ResponseHTML();
				// Clearing on focus removes the prompt text placed in these boxes.
				txtYanzhenMa.Attributes["onfocus"]="this.value='';";
				txtMD5PWD.Attributes["onfocus"]="this.value='';";

				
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
			this.dropStates.SelectedIndexChanged += new System.EventHandler(this.dropStates_SelectedIndexChanged);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnRest.Click += new System.EventHandler(this.btnRest_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void PoweredUrl()
		{
			string sql="select * from sylatec_setup";

			System.Data.DataSet DataSet=access.ExceExecuteNonQuery(sql,"sylatec_setup");

			if(DataSet.Tables [0].Rows .Count >0)
			{
				strsite_url=DataSet.Tables [0].Rows [0]["site_url"].ToString();
			}
		}

		private void ResponseHTML()
		{
			string strsql="select * from sylatec_setup";
			System.Data.DataSet DataSet=access.ExceExecuteNonQuery(strsql,"sylatec_setup");

			strKess=DataSet.Tables [0].Rows [0]["site_keyword"].ToString ();
			
			strName=DataSet.Tables [0].Rows [0]["site_name"].ToString ()+"-";
			strTitle=strName+DataSet.Tables [0].Rows [0]["site_title"].ToString ()+"|sylatec V1.0";

			intLength=Convert.ToInt32(DataSet.Tables [0].Rows [0]["max_comment_word"].ToString ());
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The expected code is read from the CheckCode cookie, so without cookies no message
			// can be posted.
			if(Request.Cookies["CheckCode"]==null)
			{
				this.Page.RegisterStartupScript("","<script language='javascript'> alert('您的浏览器设置已被禁用 Cookies，您必须设置浏览器允许使用 Cookies 选项后才能使用本系统。');</script>");
				return;
			}
			
			// Compared case-sensitively against the trimmed input.
			if(string.Compare(Request.Cookies["CheckCode"].Value,txtYanzhenMa.Value.Trim(),false)!=0)
			{
				this.Page.RegisterStartupScript("","<script language='javascript'> alert('验证码错误，请输入正确的验证码。');</script>");
				return;
			}
					
			//获取用户昵称来进行判断
			string name=txtName.Value.Trim();
			if(name.Length==0 || name=="")
			{
				this.Page.RegisterStartupScript("","<script>alert('请输入您的昵称')</script>");
				return;
			}
			// Index 0 of both lists is the unselected entry; the chosen indexes themselves are
			// stored as the sex and state values.
			if(dropSex.SelectedIndex ==0)
			{
				this.Page.RegisterStartupScript("","<script>alert('请选择您的性别')</script>");
				return;
			}
			if(dropStates.SelectedIndex ==0)
			{
				this.Page.RegisterStartupScript("","<script>alert('请选择您的留言状态')</script>");
				return;
			}
			int sex=dropSex.SelectedIndex;
			int states=dropStates.SelectedIndex;
			string PWD="";
			if(txtMD5PWD.Enabled==true)
			{
				// The password is stored as an upper-case MD5 hex string; when the box is
				// disabled, PWD stays empty.
				PWD=FormsAuthentication.HashPasswordForStoringInConfigFile(txtMD5PWD.Text.Trim(),"MD5").ToUpper();
			}
			if(txtMD5PWD.Enabled==true)
			{
				if(txtMD5PWD.Text.Trim().Length==0)
				{
					this.Page.RegisterStartupScript("","<script>alert('请在这里输入留言密码')</script>");
					return ;
				}
			}
			//判断用户是否输入连接网址，如果比长度为零，则代表用户有输入，则要进行判断用户所输入的连接是否正确，不正确则提示用户输入正确有链接，如果正确则可以继续操作
			string str;
			string url=txtInternate.Value.Trim();

			if(url.Length !=0  || url !="")
			{
				str=url.Length>=7 ? url.Substring(0,7) : url;
				
				if(str !="http://")
				{
					this.Page.RegisterStartupScript("","<script>alert('主页网址必须以http://开头')</script>");
					return ;
				}
			}

			//接收用户输入留言内容，然后对内容进行判断，如果内容为空则提示用户输入
			string content=txtContent.Value.Trim();
			if(content.Length==0 ||content=="" )
			{
				this.Page.RegisterStartupScript("","<script>alert('请输入您的留言内容')</script>");
				return;
			}
			//将用户的信息插入到数据库中去

			string sqlstr="insert into sylatec_message(user_name,mess_user_ispwd,mess_user_pwd,mess_text,mess_addip,user_homepage,mess_sex,is_mess)values('"+name.Replace("'","''")+"',"+states+",'"+PWD+"','"+content.Replace("'","''")+"','"+Request .UserHostAddress+"','"+url.Replace("'","''")+"',"+sex+","+0+")";


			bool isAdded=access.ExceExecuteNonQuery (sqlstr);
	
			if(isAdded==true)
			{
				txtContent.Value="";
				txtInternate.Value="http://";
				txtName.Value="";
				txtYanzhenMa.Value="请输入右边验证码";
				txtMD5PWD.Text="";
				txtMD5PWD.Enabled=false;
				dropSex.SelectedIndex = 0;	
				dropStates.SelectedIndex = 0;
					
				this.Page.RegisterStartupScript("","<script>alert('添加留言成功')</script>");
			}
			else
			{
				// Application state is shared by all users; the message is left there for the
				// error page.
				Application["error"]="系统未知错误，请和管理员联系";
				Response.Redirect (strsite_url+"error.aspx");
			}

		}

		/// <summary>
		/// Indexes 0 and 1 disable and clear the password box; index 2 enables it with prompt text,
		/// which the focus handler set in Page_Load clears.
		/// </summary>
		private void dropStates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(dropStates.SelectedIndex==0 || dropStates.SelectedIndex==1)
			{
				txtMD5PWD.Enabled=false;
				txtMD5PWD.Text="";
			}
			else if(dropStates.SelectedIndex==2)
			{
				txtMD5PWD.Text="请在这里输入悄悄话密码";
				txtMD5PWD.Enabled=true;
			}
		}

		private void btnRest_Click(object sender, System.EventArgs e)
		{
			txtContent.Value=txtName.Value=txtYanzhenMa.Value="";
			txtMD5PWD.Enabled=false;
			txtMD5PWD.Text="";
			dropStates.SelectedIndex =0 ;
			dropSex.SelectedIndex =0 ;
			txtInternate.Value="http://";
		}
	}
}
