/*
 * Writes the shop class names straight into the response, in a form chosen by the t1 request
 * value. Page_Load reads t1 and hands it to shopping_class, which queries every class_name and
 * writes one fragment per row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec
{
	/// <summary>
	/// Shopping_Class 的摘要说明。
	/// </summary>
	public class Shopping_Class : System.Web.UI.Page
	{
		/// <summary>
		/// Output mode. It stays 0, the separator form, when the request carries no t1.
		/// </summary>
		int t1=0;
		DataBaseAccess.AccessDataBase access=new AccessDataBase();
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Request["t1"]!=null)
				t1=Convert.ToInt32(Request["t1"].ToString());
			shopping_class(t1);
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

		#region 列出所有商城分
		private void shopping_class(int t1temp)
		{
			//select shopping class
			string sql="select class_name from sylatec_shop_class";
			DataSet ds=access.ExceExecuteNonQuery(sql,"sylatec_shop_class");
			
			// Mode 1 wraps each name in li tags, and mode 0 appends " | " and a non-breaking
			// space. Any other t1 still runs the query but writes nothing.
			if(t1temp==1)
			{				
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					Response.Write("<li>");
					Response.Write(ds.Tables[0].Rows[i]["class_name"].ToString());
					Response.Write("</li>");
				}
			}

			if(t1temp==0)
			{								
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					Response.Write(ds.Tables[0].Rows[i]["class_name"].ToString()+" | ");
					Response.Write("&nbsp;");
				}
			}
		}
		#endregion
	}
}
