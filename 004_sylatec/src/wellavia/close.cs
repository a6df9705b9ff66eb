/*
 * Fills the fields of the closed-site page: strCloseInfo comes from the HTML-decoded info request
 * value, and the keyword, name, title and max_comment_word come from the first setup row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace wellavia
{
	public class close : System.Web.UI.Page
	{
		DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase(); 
		protected string strTitle = "";
		protected string strName = "";
		protected int intLength = 0;
		protected string strKess = "";
		protected string strCloseInfo = "";

		/// <summary>
		/// sylatec通用网站管理系统V1.0
		/// 站点关闭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//获取服务器传过来的值
			if(Request["info"]!=null)
				strCloseInfo = Server.HtmlDecode(Request["info"]);
			// ResponseHTML runs even without info, leaving strCloseInfo empty. It needs a setup
			// row, and a non-numeric max_comment_word makes Convert.ToInt32 throw.
			ResponseHTML();
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
		
		/// <summary>
		/// 输出HTML
		/// </summary>
		private void ResponseHTML()
		{
			//得到基本信息
			string strSetup = "select * from sylatec_setup";
			DataSet dsSetup = access.ExceExecuteNonQuery(strSetup,"sylatec_setup");
			strKess = dsSetup.Tables[0].Rows[0]["site_keyword"].ToString();//web关键字
			strName = dsSetup.Tables[0].Rows[0]["site_name"].ToString()+"-";//站点名称
			// strName already ends in a hyphen, so strTitle reads name-title|sylatec V1.0.
			strTitle = strName+dsSetup.Tables[0].Rows[0]["site_title"].ToString()+"|sylatec V1.0";//标题
			intLength = Convert.ToInt32(dsSetup.Tables[0].Rows[0]["max_comment_word"].ToString());
		}
	}
}
