/*
 * Edits the registration clause text stored in clause row Upid. Page_Load applies the same cookie
 * gate as the other admin pages. On first load only, it fills textbox x from clause_manage, so a
 * postback keeps what the user typed. Saving rejects empty text and writes the text back after
 * doubling single quotes; reset only clears the box.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec.admin
{
	///
	/// admin_reg 的摘要说明。
	///
	public class admin_reg : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox x;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnok;
		protected System.Web.UI.WebControls.Button btnrest;

		DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();
		
		/// <summary>
		/// Both the read on first load and the update on save target clause_id 1.
		/// </summary>
		public int Upid=1;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(Request.Cookies["login"] != null)
			{
				HttpCookie myCookie = Request.Cookies["login"];	
				int admin_user=accdb.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+System.Convert.ToInt32(Server.HtmlDecode(myCookie.Value.ToString())));
				if(admin_user>0)
				{	
					if(!IsPostBack)
					{
						string str="select clause_manage from sylatec_clause where clause_id="+Upid.ToString();
						string strx=accdb.ExceExecuteScalar2(str);
						if((strx!="")||(strx!=null))
							x.Text=strx;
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
			this.btnrest.Click += new System.EventHandler(this.btnrest_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnok_Click(object sender, System.EventArgs e)
		{
			
			string str_clause_manage=x.Text;
			
			// There is no trim, so text made only of spaces passes this check and is saved.
			if(str_clause_manage==string.Empty||str_clause_manage=="")
			{
				accdb.MessageBox("注册条款内容不能为空！");
			}
			else
			{
				// Single quotes are doubled so the text can be placed inside a quoted SQL literal.
				string str="update sylatec_clause set clause_manage='"+str_clause_manage.Replace("'","''")+"' where clause_id="+Upid.ToString();
				if(accdb.ExceExecuteNonQuery(str))
				{
					this.Page.RegisterStartupScript("Startup","<script>alert('保存注册条款成功!')</script>");
				}
				else
				{
					Application["error"]="保存注册条款失败！";
					Response.Redirect("/error.aspx");
				}
			}
		
		}

		private void btnrest_Click(object sender, System.EventArgs e)
		{
			// Only the textbox is cleared; the stored clause stays unchanged until btnok is
			// clicked.
			x.Text="";
		}
	}
}
