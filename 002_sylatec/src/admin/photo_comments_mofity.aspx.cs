/*
 * Admin edit page for one photo review. After the same login-cookie check as the list page, the
 * first load reads the row whose ph_id is passed as ar_id and fills the title and content boxes.
 * The id is kept in ViewState so the save handler can use it on postback. Saving writes only the
 * content box back, with single quotes removed; the title box is not saved.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Drawing.Imaging;


namespace sylatec.admin
{
	/// <summary>
	/// photo_comments_mofity 的摘要说明。
	/// </summary>
	public class photo_comments_mofity : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox x11;
		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.Button btnDraft;
		protected System.Web.UI.WebControls.Label Message;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// Reads as 0 until it is set, because Convert.ToInt32 turns a missing (null) value into 0.
		/// </summary>
		private int ar_id { get { return Convert.ToInt32(ViewState["ar_id"]); } set { ViewState["ar_id"]=value; } }
		DataBaseAccess.AccessDataBase accdb=new DataBaseAccess.AccessDataBase();

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (Request.Cookies["login"]!=null)
			{
				HttpCookie mycookie=Request.Cookies["login"]; 
		
				string sqlCheckpwd="select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(mycookie.Value.ToString()));
				int countright= accdb.ExceExecuteScalar(sqlCheckpwd);
				if(countright>0)
				{
					if( !this.Page.IsPostBack ) 
					{ 
						// Done only on the first load; a request without an ar_id parameter makes
						// ToString throw.
						ar_id=Convert.ToInt32(Server.UrlDecode(Request["ar_id"].ToString()));


						string sqlU="select * from sylatec_photo_review where ph_id="+ar_id;
						DataSet ds2= accdb.ExceExecuteNonQuery(sqlU,"sylatec_photo_review");
						// Only the first row of the result is used; if no row matches, Rows[0]
						// throws.
						txtTitle.Text=ds2.Tables[0].Rows[0]["ph_title"].ToString();
						x11.Text=ds2.Tables[0].Rows[0]["ph_content"].ToString();
					}
				}
				else
					Response.Redirect("admin_login.aspx");
			}
			else
				Response.Redirect("admin_login.aspx");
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
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnDraft.Click += new System.EventHandler(this.btnDraft_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		private void btnDraft_Click(object sender, System.EventArgs e)
		{
			// Clears the two boxes only; nothing is written to the database.
			txtTitle.Text="";
			x11.Text="";
		}

		private void btnOK_Click(object sender, System.EventArgs e)
				{
					string strval=x11.Text.Trim();
					// Every apostrophe is dropped before the text goes inside the quoted SQL
					// literal, e.g. it's becomes its.
					string repstr=strval.Replace("'","");


					string strSql="update sylatec_photo_review set ph_content='"+repstr+"' where ph_id="+ar_id+"";

					if(accdb.ExceExecuteNonQuery(strSql))
					{
						// The label renders this script tag, so the browser shows an alert after
						// the postback.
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
