/*
 * Writes links to sylatec_circle entries straight into the response. Page_Load lets optional query
 * values t1 and t2 replace their defaults. show_cf then takes t2 rows through TOP and writes each
 * circle_name as a link to its circle_internate address, laid out according to t1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
namespace sylatec
{
	public class Show_CF : System.Web.UI.Page
	{
		/// <summary>
		/// Layout switch: 1 writes list items and 0 writes inline links. Any other value still runs
		/// the query but writes nothing.
		/// </summary>
		private int t1=1;
		private int t2=2;
		
		private DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// A non-numeric value makes Convert.ToInt32 throw, so the request fails before any
			// output is written.
			if(Request["t1"]!=null)
				t1=Convert.ToInt32(Request["t1"].ToString());
			if(Request["t2"]!=null)
				t2=Convert.ToInt32(Request["t2"].ToString());

			show_cf(t1,t2);
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
		private void show_cf(int t1temp,int t2temp)
		{
			string strSql="select top "+t2temp+" circle_name,circle_internate from sylatec_circle";
			DataSet ds=access.ExceExecuteNonQuery(strSql,"sylatec_circle");
			if(t1temp==1)
			{
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					Response.Write("<li>");
					Response.Write("<a href='"+ds.Tables[0].Rows[i]["circle_internate"]+"'target='_blank'>"+ds.Tables[0].Rows[i]["circle_name"].ToString()+"</a>");
					Response.Write("</li>");
				}
			}
			else if(t1temp==0)
			{
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					Response.Write("<a href='"+ds.Tables[0].Rows[i]["circle_internate"]+"' target='_blank'>"+ds.Tables[0].Rows[i]["circle_name"].ToString()+"</a> | ");
					Response.Write("&nbsp;");
				}
			}
		}
	}
}
