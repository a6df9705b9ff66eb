/*
 * Writes the name of every row in sylatec_article_class straight into the response. When t1 is 1,
 * each name is wrapped in li tags. When t1 is 0, which is also the default when the query value is
 * absent, the names are separated by " | " and a non-breaking space.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace sylatec
{
	public class Article_Class : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// A non-numeric t1 makes Convert.ToInt32 throw FormatException. Any other number, such
			// as 2, matches neither branch of article_Class, so nothing is written.
			if(Request["t1"]!=null)
				t1 = Convert.ToInt32(Request["t1"].ToString());
			article_Class(t1);
		}

		DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();
		private int t1 = 0;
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

		private void article_Class(int t1temp)
		{
			string strClass = "select class_name from sylatec_article_class";
			DataSet ds = access.ExceExecuteNonQuery(strClass,"sylatec_article_class");

			if(t1temp==1)//竖的排列分类文章
			{
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					Response.Write("<li>");
					Response.Write(ds.Tables[0].Rows[i]["class_name"].ToString());
					Response.Write("</li>");    
				}
			}
			if(t1temp==0)//横排的
			{
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					Response.Write(ds.Tables[0].Rows[i]["class_name"].ToString()+" | ");
					Response.Write("&nbsp;");  
				}
			}
		}
	}
}
