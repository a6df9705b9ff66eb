/*
 * Writes the file classes straight into the response as links to /files.aspx, one link per row of
 * sylatec_files_class in class_id_sort order. The query string value t1 picks the layout: 0 gives
 * links on one line separated by non-breaking spaces, and 1 gives one list item per class. Any
 * other value, or no t1, writes no list. Both layouts read the table through the shared
 * AccessDataBase instance and close the reader after the loop.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb ;
using DataBaseAccess;

namespace sylatec
{
	/// <summary>
	/// Files_Class 的摘要说明。
	/// </summary>
	public class Files_Class : System.Web.UI.Page
	{
		AccessDataBase accdb=new AccessDataBase();

		private int t1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			if(Request.QueryString["t1"]!=null)
			{	
				// A t1 that is not a whole number makes Convert.ToInt32 throw before either layout
				// runs.
				t1=Convert.ToInt32(Request.QueryString["t1"].ToString());
				if(t1==0)
				{
					LoadHorizontal();
				}
				else if(t1==1)
				{
					LoadVertical();
				}
				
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
		private void LoadHorizontal()
		{
			string sql="select * from sylatec_files_class order by class_id_sort";
			OleDbDataReader Reader=accdb.DataReader(sql);

			while(Reader.Read())
			{				  
				// The class id goes inside a single-quoted href, so it is attribute-encoded; the
				// class name is element text, so it is HTML-encoded.
				Response .Write ("<a href='/files.aspx?typeidtemp="+HttpUtility.HtmlAttributeEncode(Reader["class_id"].ToString ())+"'>");
				Response .Write (HttpUtility.HtmlEncode(Reader["class_name"].ToString ()));	
				Response .Write ("</a>&nbsp;");
			}

			Reader .Close();
		}

		private void LoadVertical()
		{
			string sql="select * from sylatec_files_class order by class_id_sort";
			OleDbDataReader Reader=accdb.DataReader(sql);

			while(Reader.Read())
			{			
				Response .Write ("<li>");
				Response .Write ("<a href='/files.aspx?typeidtemp="+HttpUtility.HtmlAttributeEncode(Reader["class_id"].ToString ())+"'>");
				Response .Write (HttpUtility.HtmlEncode(Reader["class_name"].ToString ()));	
				Response .Write ("</a>");
				Response .Write ("</li>");
			}

			Reader .Close();
		}
	}
}
