/*
 * Edits one placard for a logged-in admin. On the first request, the pm_id from the query string
 * is kept in ViewState, and that row's title, content and pin flag are loaded into the form. The
 * btnOK postback reads pm_id back and overwrites the row, resetting sender and recipient to "1"
 * and the read flag to 0. Success shows an alert; failure redirects to /error.aspx with a message
 * in application state.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;
using sylatec.Upload;
namespace sylatec.admin
{
	/// <summary>
	/// Placard_update 的摘要说明。
	/// </summary>
	public class Placard_update : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.Button btnOK;
		private DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase();//引用数据类
		/// <summary>
		/// Kept in ViewState because fields reset on each postback; if it was never set,
		/// Convert.ToInt32 of null gives 0.
		/// </summary>
		private int pm_id { get { return Convert.ToInt32(ViewState["pm_id"]); } set { ViewState["pm_id"]=value; } }
		protected System.Web.UI.WebControls.CheckBox chZhiding;
		protected System.Web.UI.WebControls.TextBox x11;
		private static string serverPath;
		private static string fileExtension;
		private static string filename;

		protected System.Web.UI.WebControls.Label Message;

	private void Page_Load(object sender, System.EventArgs e)
	{
		if(Request.Cookies["login"]!=null)
		{
			HttpCookie aCookie = Request.Cookies["login"];
			int login_info=access.ExceExecuteScalar("select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(aCookie.Value.ToString())));			
			if(login_info>0)
			{
				// Loading only on the first request keeps the admin's edits from being overwritten
				// when the form posts back.
				if(!this.Page.IsPostBack && Request["pm_id"]!=null)
				{
					pm_id=Convert.ToInt32(Request["pm_id"].ToString());
					string loadssql="select * from sylatec_placard where pm_id="+pm_id;
					DataSet ds=access.ExceExecuteNonQuery(loadssql,"sylatec_placard");
					txtTitle.Text=ds.Tables[0].Rows[0]["pm_topic"].ToString();
					x11.Text=ds.Tables[0].Rows[0]["pm_content"].ToString();
					// The pin flag is compared as text, so only a value that renders as "1" checks
					// the box.
					if(ds.Tables[0].Rows[0]["pm_zhiding"].ToString()=="1")
						chZhiding.Checked=true;
					else
						chZhiding.Checked=false;
				}
			}
			else Response.Redirect("admin_login.aspx");
		}
		else Response.Redirect("admin_login.aspx");
	}
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			
			string sender1="1";
			string incept="1";
			// Single quotes are doubled so the text stays inside its SQL string literal.
			string topic=this.txtTitle.Text.Trim().Replace("'","''");
			string pm_content=this.x11.Text.Trim().Replace("'","''");
			int readered=0;
			int zhiding=0;
			if(this.chZhiding.Checked)
				zhiding=1;
			else
				zhiding=0;

			string updatesql="update sylatec_placard set pm_sender='"+sender1+"',"+
				"pm_incept='"+incept+"',pm_topic='"+topic+"',pm_content='"+pm_content+"',"+
				"pm_readed="+readered+",pm_zhiding="+zhiding+" where pm_id="+pm_id+"";
			if(access.ExceExecuteNonQuery(updatesql))
				this.Page.RegisterStartupScript("Startup","<script>alert('修改公告成功')</script>");
			else
			{
				Application["error"]="修改公告失败";
				Response.Redirect("/error.aspx");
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
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
