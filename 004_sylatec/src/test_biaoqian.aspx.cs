/*
 * Renders the newest announcements from the sylatec_placard table as an HTML fragment, shaped by
 * the t1–t5 query-string values. Page_Load copies those values into fields, and t3 then chooses
 * one of two builders. LoadContent shows the newest announcement's body with its tags removed.
 * LoadTable lists the titles of the newest t1 announcements as a bullet list. Both builders
 * shorten text with InterceptStr, which counts display width rather than characters, and both add
 * the add time when t5 is 1. The fragment goes into the label of whichever panel is made visible.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;

namespace sylatec
{
	/// <summary>
	/// 首页公告调用
	/// </summary>
	public class test_biaoqian : System.Web.UI.Page
	{
		DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();
		protected System.Web.UI.WebControls.Panel PanelTable;
		protected System.Web.UI.WebControls.Panel PanelContent;
		protected System.Web.UI.WebControls.Label GongGaoContent;
		protected System.Web.UI.WebControls.Label GongGaoTable;

		//条数
		int t1 =0;
		//标题长度
		int t2 = 0;
		//类型
		int t3 =1;
		//内容长度
		int t4 = 0;
		//时间
		int t5 = 0;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (Request.QueryString["t1"] != null)
			{
				// Convert.ToInt32 throws FormatException on a non-numeric value, so a bad
				// parameter fails the request rather than keeping the field's default.
				t1=System.Convert.ToInt32(Request.QueryString["t1"].ToString());
			}
			if (Request.QueryString["t2"] != null)
			{
				t2=System.Convert.ToInt32(Request.QueryString["t2"].ToString());
			}
			if (Request.QueryString["t3"] != null)
			{
				t3=System.Convert.ToInt32(Request.QueryString["t3"].ToString());
			}
			if (Request.QueryString["t4"] != null)
			{
				t4=System.Convert.ToInt32(Request.QueryString["t4"].ToString());
			}
			if (Request.QueryString["t5"] != null)
			{
				t5=System.Convert.ToInt32(Request.QueryString["t5"].ToString());
			}
			// t3 starts at 1, so without a parameter the content view is shown; any other number,
			// not only 2, selects the title list.
			if (t3==1)
			{
				PanelContent.Visible=true;
				GongGaoContent.Text=LoadContent();
			}
			else
			{
				PanelTable.Visible=true;
				GongGaoTable.Text=LoadTable();
			}
			this.DataBind();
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
		#region 函数部分
		/// <summary>
		/// 以内容形式显示
		/// </summary>
		/// <returns></returns>
		private string LoadContent()
		{
			string b_content="";
			int ibjs1=0;
			// Only the newest row is read here, so t1 does not affect this mode; the body width
			// comes from t4.
			string sql="select top 1 * from sylatec_placard order by pm_addtime desc";
			OleDbDataReader myReader1 = accdb.DataReader(sql);
			while(myReader1.Read())
			{
				ibjs1=ibjs1+1;
				// Tags are removed before the width is measured, so markup does not count toward
				// t4.
				b_content=b_content+InterceptStr(stripHtml(myReader1["pm_content"].ToString()),t4,true);
				if (t5==1)
				{
					b_content=b_content+" "+myReader1["pm_addtime"].ToString();
				}
			}
			myReader1.Close();
			return b_content;
		}
		/// <summary>
		/// 以标提形式显示
		/// </summary>
		/// <returns></returns>
		private string LoadTable()
		{
			string b_content="";
			int ibjs1=0;
			string sql="select top "+t1.ToString()+" * from sylatec_placard order by pm_addtime desc";
			OleDbDataReader myReader = accdb.DataReader(sql);
			while(myReader.Read())
			{
				ibjs1=ibjs1+1;
				// The <UL> opener is written only on the first row and closed only if any row was
				// read, so an empty table returns an empty string.
				if (ibjs1==1)
				{
					b_content="<UL>";
				}
				b_content=b_content+"<li>"+InterceptStr(myReader["pm_topic"].ToString(),t2,true);
				if (t5==1)
				{
					b_content=b_content+" "+myReader["pm_addtime"].ToString();
				}
				b_content=b_content+"</li>";
			}
			if (ibjs1>0)
			{
				b_content=b_content+"</UL>";
			}
			myReader.Close();
			return b_content;
		}

		/// <summary>
		/// Walks the trimmed text and adds 2 to the width for each char above 255 and 1 for each
		/// other char; once the total reaches length, it keeps c chars and appends "..." if asked.
		/// With length 5, "ab中文字" reaches 6 at the fourth char and becomes "ab中文...". Text that
		/// never reaches length is returned whole. Text whose width equals length exactly still
		/// gets "..." appended. With the default length 0, any non-empty text is cut to its first
		/// char plus "...".
		/// </summary>
		string InterceptStr(string txt,int length,bool ifshenglue)
		{
			txt=txt.Trim();
			int c,Length,ss;
			char[] cc=txt.ToCharArray();
			Length=txt.Length;ss=0;
			if(Length>=1)
			{
				for(c=1;c<=Length;c++)
				{
					if (cc[c-1]<0||cc[c-1]>255)
					{
						ss+=2;
					}
					else
					{
						ss+=1;
					}
					if(ss>=length)
					{
						txt=txt.Substring(0,c);
						if (ifshenglue)
						{
							txt+="...";
						}
						break;
					}
				}							
				return txt;
			}
			else
			{
				return "";
			}
		}
		/// <summary>
		/// 过滤html前半部分
		/// </summary>
		/// <param name="fString"></param>
		/// <returns></returns>
		private string filt_html_b(string fString)
		{
			if (fString!=null)
			{
				fString = fString.Replace(">", "&gt;");
				fString = fString.Replace("<", "&lt;");
				fString = fString.Replace(" "," "); 
				fString = fString.Replace("\t"," "); 
				fString = fString.Replace("\"","&quot;"); 
				fString = fString.Replace("\r",""); 
				fString = fString.Replace("\n\n",""); 
				fString = fString.Replace("\n",""); 
				return fString;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// 过滤Html的函数
		/// </summary>
		/// <param name="strHtml"></param>
		/// <returns></returns>
		private string stripHtml(string strHtml)
		{
			// The lazy pattern removes each <...> span, including spans that cross newlines; any
			// lone < or > left afterward is then entity-encoded.
			System.Text.RegularExpressions.Regex objRegExp = new System.Text.RegularExpressions.Regex("<(.|\n)+?>"); 

			//替换匹配的字符串 
			string strOutput = objRegExp.Replace(strHtml, ""); 

			strOutput = strOutput.Replace("<", "&lt;"); 
			strOutput = strOutput.Replace(">", "&gt;"); 

			return(strOutput); 
		}
		#endregion
	}
}
