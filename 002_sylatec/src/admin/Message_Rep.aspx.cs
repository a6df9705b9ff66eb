/*
 * Shows one guest message and lets a logged-in administrator save a reply to it. Page_Load checks
 * the login cookie, then, on a first GET that has both mess_id and luoSum in the request, loads
 * the message and keeps its fields in view state. btnHuiFu_Click later uses the stored mess_id to
 * write the reply text, a timestamp and is_mess=1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;
namespace sylatec.admin
{
	public class Message_Rep : System.Web.UI.Page
	{
		private AccessDataBase access=new AccessDataBase();
		/// <summary>
		/// These properties live in view state, so values set on the first GET survive the postback
		/// that saves the reply.
		/// </summary>
		public string strDateTime { get { return (string)ViewState["strDateTime"]; } set { ViewState["strDateTime"]=value; } }
		public string strContentMess { get { return (string)ViewState["strContentMess"]; } set { ViewState["strContentMess"]=value; } }
		public int luoSum { get { return Convert.ToInt32(ViewState["luoSum"]); } set { ViewState["luoSum"]=value; } }
		protected System.Web.UI.WebControls.Button btnHuiFu;
		protected System.Web.UI.WebControls.TextBox x;
		/// <summary>
		/// When the page was opened without mess_id, nothing is stored, and Convert.ToInt32 of the
		/// missing entry gives 0.
		/// </summary>
		private int mess_id { get { return Convert.ToInt32(ViewState["mess_id"]); } set { ViewState["mess_id"]=value; } }
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		public string mess_name { get { return (string)ViewState["mess_name"]; } set { ViewState["mess_name"]=value; } }
		protected System.Web.UI.WebControls.Label Message;
		

		private void Page_Load(object sender, System.EventArgs e)
		{	//验证管理员是否已登陆
			if(Request.Cookies["login"]!=null)
			{
                HttpCookie cookie=Request.Cookies["login"];
				int adminid=System.Convert.ToInt32(Server.HtmlDecode(cookie.Value.ToString()));
				string sql="select count(*) from sylatec_admin_login where admin_id="+adminid+"";
				int total=access.ExceExecuteScalar(sql);
				if(total>0)
				{			
					// Cleared on every load because a label keeps its text in view state;
					// otherwise the success script would replay on later postbacks.
					Message.Text="";
					if(!Page.IsPostBack && Request["mess_id"]!=null && Request["luoSum"]!=null)
					{		
						mess_id=System.Convert.ToInt32(Request["mess_id"].ToString());
						string strsql="select * from sylatec_message where mess_id="+mess_id+"";
						DataSet ds=access.ExceExecuteNonQuery(strsql,"message");
						strDateTime=ds.Tables[0].Rows[0]["mess_addtime"].ToString();
						strContentMess=ds.Tables[0].Rows[0]["mess_text"].ToString();
						luoSum=System.Convert.ToInt32(Request["luoSum"].ToString());
						mess_name=ds.Tables[0].Rows[0]["user_name"].ToString();
						// Any existing reply is put in the box so it can be edited and saved
						// again.
						x.Text=ds.Tables[0].Rows[0]["revert_mess"].ToString();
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
			this.btnHuiFu.Click += new System.EventHandler(this.btnHuiFu_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnHuiFu_Click(object sender, System.EventArgs e)
		{
			string mess_huifu=x.Text.Trim();
			// Quotes in the reply are doubled for the SQL literal; now() is evaluated by the
			// database when the update runs.
			string strsql="update sylatec_message set revert_mess='"+mess_huifu.Replace("'","''")+"',revert_mess_time=now(),is_mess="+1+" where mess_id="+mess_id+"";
			if(!access.ExceExecuteNonQuery(strsql))
			{
				// The error text goes into application state, which all requests share, before the
				// redirect to the error page.
				Application["error"]="回复留言失败";
				Response.Redirect("/error.aspx");
			}
			else
			{
				// The label renders this script tag as-is, so the browser shows the alert; the
				// reply box is then cleared.
				Message.Text="<script language='javascript'>alert('留言回复成功');</script>";
				x.Text="";
			}
		}
	}
}
