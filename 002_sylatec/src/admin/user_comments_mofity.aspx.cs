/*
 * Admin page for editing one review's content. Page_Load applies the same admin-cookie check as
 * the other pages. On the first request it takes ar_id from the query string, keeps it in
 * ViewState and fills the title and content boxes. btnOK writes only ar_content back, and btnDraft
 * just empties both boxes.
 */
namespace sylatec.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DataBaseAccess;
	

	/// <summary>
	///		user_comments_mofity 的摘要说明。
	/// </summary>
	public class user_comments_mofity : System.Web.UI.Page
	{
		AccessDataBase access=new AccessDataBase();
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.Button btnDraft;
		protected System.Web.UI.WebControls.Label Message;
		private int ar_id { get { return Convert.ToInt32(ViewState["ar_id"]); } set { ViewState["ar_id"]=value; } } //用户审核id
		


		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if((Request.Cookies["login"]!=null))
			{
				HttpCookie adminCookie=Request.Cookies["login"];
				int result=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(adminCookie.Value.ToString())) + "");	
				if(result>0)
				{	
					///////////////绑定数据开始////////////////					
					if(this.Page.IsPostBack==false)
					{
						// ar_id must be present and numeric, because a missing value throws on
						// ToString and a non-numeric one throws on the conversion.
						ar_id=Convert.ToInt32(Server.UrlDecode(Request["ar_id"].ToString()));
						//SQL绑定
						string sql="select * from sylatec_article_review where ar_id="+ar_id;
						DataSet Ds=access.ExceExecuteNonQuery(sql,"sylatec_article_review");
						////执行SQL

						txtTitle.Text=Ds.Tables[0].Rows[0]["ar_title"].ToString();
						txtContent.Text=Ds.Tables[0].Rows[0]["ar_content"].ToString();
					}
					///////////////绑定数据结束////////////////	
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
			// CODEGEN:该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnDraft.Click += new System.EventHandler(this.btnDraft_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		//清除
		private void btnDraft_Click(object sender, System.EventArgs e)
		{
			txtTitle.Text=txtContent.Text="";
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			string str=txtContent.Text.Trim();
			// Only the content is written; any edit to the title box is not saved. Single quotes
			// are doubled for the SQL literal.
			string sql="update sylatec_article_review set ar_content='"+str.Replace("'","''")+"' where ar_id="+ar_id+"";

			bool b=access.ExceExecuteNonQuery(sql);
			if(b)
			{

				Message.Text="<script language='javascript'>alert('修改评论成功');</script>";
			}
			else
			{
				Application["error"]="修改评论失败";
				Response.Redirect("/error.aspx");
			}
		}
	}
}
