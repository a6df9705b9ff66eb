/*
 * Edits the single links text kept in the sylatec_setup row whose id is Upid, after the same admin
 * cookie check as the other admin pages. The first load reads upset_links into the text box x;
 * btnok_Click writes the box back with single quotes doubled, and btnrest_Click only clears the
 * box without saving.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace sylatec.admin
{
	/// <summary>
	/// admin_link 的摘要说明。
	/// </summary>
	public class admin_link : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox x;
		protected System.Web.UI.WebControls.Button btnrest;
		protected System.Web.UI.WebControls.Button btnok;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		DataBaseAccess.AccessDataBase accdb=new DataBaseAccess.AccessDataBase();  //ACCESS数据库操作类不能删除
		
		/// <summary>
		/// Row id in sylatec_setup used both by the read in Page_Load and by the update in
		/// btnok_Click.
		/// </summary>
		public int Upid=1;

		private void Page_Load(object sender, System.EventArgs e)
		{

				if(Request.Cookies["login"]!=null) //判断是否有管理权限
				{
				HttpCookie cok=Request.Cookies["login"];
				///SQL语句
				string str="select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(cok.Value.ToString()));
				//得到记录条数
				int iRecordCount=accdb.ExceExecuteScalar(str);
				if(iRecordCount>0)
				{
					// Loading only on first request keeps the user's edits in the box across
					// postbacks.
					if(!IsPostBack) //如果页面第一次载入
					{
						string strd="select upset_links from sylatec_setup where id="+Upid.ToString();
						string strlink=accdb.ExceExecuteScalar2(strd);
						if(strlink!=""||strlink!=null)
							x.Text=strlink;
						else
							return;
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
			string linkstring=x.Text;

			////SQL语句
			string str="update sylatec_setup set upset_links='"+linkstring.Replace("'","''")+"' where id="+Upid.ToString();
			bool istrue=accdb.ExceExecuteNonQuery(str);
			if(istrue)
				this.Page.RegisterStartupScript("Startup", "<script>alert('保存友情链接成功!')</script>");
			else
			{
				// The message goes into application state, shared by all sessions, before the
				// redirect.
				Application["error"]="保存友情链接失败！";
				Response.Redirect("/error.aspx");
			}

		}

		private void btnrest_Click(object sender, System.EventArgs e)
		{
			// Clears only the box; the stored value is unchanged until btnok is pressed.
			x.Text="";
		}
	}
}
