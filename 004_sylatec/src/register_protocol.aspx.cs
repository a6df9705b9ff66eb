namespace sylatec
{
	using System;
	using DataBaseAccess;
	using System.Text.RegularExpressions;
	using System.Web.UI;
	using System.Data;
	 
	public class register_protocol : System.Web.UI.Page
	{
		AccessDataBase accdb = new AccessDataBase();
		public string	P_title="";
		public string	P_Keyword="";
		public string   P_description="";
		public string   P_contents="";
		public  string strsite_url="";
		public string   strCopyright="";
		private void Page_Load(object sender, System.EventArgs e)
		{
			PoweredUrl();
			// Redirects for a missing, empty or "close" cookie, using the base URL PoweredUrl has
			// just loaded.
			if (Request.Cookies["StateOpenClose"]==null||Request.Cookies["StateOpenClose"].Value.Length==0||Request.Cookies["StateOpenClose"].Value=="close")
			{
				Response.Redirect(strsite_url + "default.aspx");
			}
			else
			{
				if (!IsPostBack)
				{
					Load_protocol();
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

		private void PoweredUrl()
		{
			string str_sql_setup="select * from sylatec_setup";
			DataSet ds_setup=accdb.ExceExecuteNonQuery(str_sql_setup,"sylatec_setup");
			if(ds_setup.Tables[0].Rows.Count>0)
			{
				strsite_url=ds_setup.Tables[0].Rows[0]["site_url"].ToString();
			}
		}
		
		private void Load_protocol()
		{
			string str_sql_setup="select * from sylatec_setup";
			DataSet ds_setup=accdb.ExceExecuteNonQuery(str_sql_setup,"sylatec_setup");	
			if(ds_setup.Tables["sylatec_setup"].Rows.Count>0)
			{
				string site_name=ds_setup.Tables["sylatec_setup"].Rows[0]["site_name"].ToString();
				string title=ds_setup.Tables["sylatec_setup"].Rows[0]["site_title"].ToString();
				P_title	=site_name+"-"+title+"|sylatec V1.0";
				P_Keyword=ds_setup.Tables["sylatec_setup"].Rows[0]["site_keyword"].ToString();
			
				DataSet ds2 = accdb.ExceExecuteNonQuery("select * from sylatec_logion","sylatec_logion");	
				if (ds2!=null)
				{		
					if(Convert.ToInt32(ds2.Tables[0].Rows[0]["isupfile"].ToString())==0)	strCopyright=" <div align='center'>SYLATEC  <a href='http://bbs.product.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>"+ds_setup.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(ds2.Tables[0].Rows[0]["isupfile"].ToString())==1)	strCopyright=" <div align='center'>SYLATEC  <a href='http://bbs.product.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>"+ds_setup.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if(Convert.ToInt32(ds2.Tables[0].Rows[0]["isupfile"].ToString())==2)	strCopyright=ds_setup.Tables[0].Rows[0]["site_copyright"].ToString();
				}
			}				
			string str_sql_skin="select * from sylatec_skin where isdefault=1";
			DataSet ds_skin=accdb.ExceExecuteNonQuery(str_sql_skin,"sylatec_skin");
			if(ds_skin.Tables["sylatec_skin"].Rows.Count>0)
			{
				// Doubled single quotes in the stored template are collapsed before the
				// placeholders are replaced.
				string htmlbody=ds_skin.Tables["sylatec_skin"].Rows[0]["skin_aux"].ToString().Replace("''","'");
				htmlbody=System.Text.RegularExpressions.Regex.Replace(htmlbody,@"\${1}(copyright){1}\${1}",strCopyright,RegexOptions.IgnoreCase);
				string	strhtml="";
				strhtml+="<table border='0' cellpadding='0' cellspacing='0' class='nav'>";
				strhtml+="<tr>";
				strhtml+="<td align='left'>您目前所在位置：主页&gt;服务协议</td>";
				strhtml+="<td valign='middle'>&nbsp;</td>";
				strhtml+="</tr>";
				strhtml+="</table>";
				strhtml+="<table width='530' border='0' cellpadding='0' cellspacing='0' class='table_width'>";
				strhtml+="<tr>";
				strhtml+="<td>";
				// Only clause_id 1 is read; with no such row the table cell is left empty and the
				// page still renders.
				string str_get_clause="select * from sylatec_clause where clause_id=1";
				DataSet ds_get_clause=accdb.ExceExecuteNonQuery(str_get_clause,"sylatec_clause");
				string clause_manage="";
				if(ds_get_clause.Tables[0].Rows.Count>0)
				{
					// Inserted as raw HTML, so markup stored in the clause is rendered as is.
					clause_manage=ds_get_clause.Tables[0].Rows[0]["clause_manage"].ToString();
				}
				strhtml+=clause_manage;
				strhtml+="\t</td>";
				strhtml+=" </tr>";
				strhtml+="  </table>";
				// The button closes the window through script.
				strhtml+="<br> <input name='Submit' type='submit' class='btn_bg' value='点击关闭' onclick='window.close()'>";
				strhtml+=" <br></td>";
				// With no default skin row P_contents stays empty.
				P_contents=htmlbody.Replace("$content$",strhtml);
			}
		}		
	}
}
