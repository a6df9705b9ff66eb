/*
 * Guards the admin menu page: unless the login cookie holds an id found in sylatec_admin_login,
 * the browser is sent to the login page, and for a known admin the page renders with nothing added
 * here.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace sylatec.admin.include
{
	/// <summary>
	/// menu 的摘要说明。
	/// </summary>
	public class menu : System.Web.UI.Page
	{

		DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase();  //ACCESS数据库操作类不能删除
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The login path starts with ../ because this page sits in the include folder, one
			// level below the login page.
			if(Request.Cookies["login"]!=null)
			{
				///SQL语句
				string str="select count(*) from sylatec_admin_login where admin_id="+Convert.ToInt32(Server.HtmlDecode(Request.Cookies["login"].Value));
				//得到记录条数
				int iRecordCount=access.ExceExecuteScalar(str);
				if(iRecordCount>0)
				{

				}
				else
				{
					Response.Redirect("../admin_login.aspx");
				}
			}
			else
			{
				Response.Redirect("../admin_login.aspx");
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
	}
}
