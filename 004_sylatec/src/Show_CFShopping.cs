/*
 * Writes a plain-text fragment that lists shopping entries together with their circles. Page_Load
 * lets query values t1 to t4 replace the defaults. show_cfshopping then takes t1 rows of
 * sylatec_circle joined to sylatec_circle_shopping on circle_id. For each row it writes the item
 * name cut by InterceptStr, then the price and the circle name when their flags are 1. Rows follow
 * each other with no separator between them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
namespace sylatec
{
	public class Show_CFShopping : System.Web.UI.Page
	{
		private DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase();
		
		/// <summary>
		/// t1 is the row count for TOP and t2 is the width budget for the name. t3 and t4 are the
		/// price and circle-name flags, and only the value 1 turns each one on.
		/// </summary>
		private int t1=3;
		private int t2=3;
		private int t3=1;
		private int t4=1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Request["t1"]!=null)
				t1=Convert.ToInt32(Request["t1"].ToString());
			if(Request["t2"]!=null)
				t2=Convert.ToInt32(Request["t2"].ToString());
			if(Request["t3"]!=null)
				t3=Convert.ToInt32(Request["t3"].ToString());
			if(Request["t4"]!=null)
				t4=Convert.ToInt32(Request["t4"].ToString());
			show_cfshopping(t1,t2,t3,t4);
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

		#region 常用得类函数
		//截取字符串(Txt)左边指定长度(Length)的子字符串..　
		private string InterceptStr(string txt,int length, bool ifshenglue)
		{
			txt=txt.Trim();
			char [] temp=txt.ToCharArray();
			int chLen=txt.Length;
			int count=0;

			// A char in the 0 to 255 range adds 1 to the count and any other char adds 2. The cut
			// happens at the first char that brings the count to length or beyond, and that char
			// is kept. Example with length 4 and "abc中文": a, b and c reach 3, then 中 reaches 5, so
			// the result is "abc中" plus "..." when ifshenglue is set. Text whose count lands
			// exactly on length also gets "...". A length of 0 or less keeps only the first char.
			if(chLen>= 1)
			{ 
				for(int i=1;i<=chLen;i++)
				{ 
					if(temp[i-1] >= (char)0 && temp[i-1] <= (char)255) 
						count = count + 1;
					else 
						count = count + 2;

					if(count >= length)
					{                   
						txt = txt.Substring(0,i);
						if(ifshenglue) 
							txt = txt + "...";
						break; 
					}
				} 
				return txt;    
			}
			else
				return "";
		}

		//转义尖括号,去掉回车换行符,并且将'"'替换为'&quot;'，以进入到表单，避免错误...
		private string filt_html_b(string fString)
		{	
			if(fString!=null)
			{
				fString=fString.Replace(">","&gt;");
				fString=fString.Replace("<","&lt;");
				fString=fString.Replace(((char)32).ToString()," ");
				fString=fString.Replace(((char)9).ToString()," ");
				fString=fString.Replace(((char)34).ToString(),"&quot;");
				fString=fString.Replace(((char)13).ToString(),"");
				fString=fString.Replace(((char)10).ToString()+((char)10).ToString(),"");
				fString=fString.Replace(((char)10).ToString(),"");
				return fString;
			}
			else
				return "";
		}
		//去除字符串中的html标签
		private string stripHtml(string strHtml)
		{
			Regex objRegExp = new Regex("<(.|\n)+?>");
			string outputString= objRegExp.Replace(strHtml,"");
			outputString = outputString.Replace("<","&lt;");
			outputString=outputString.Replace(">","&gt;");
			return outputString;
		}
		#endregion

		#region 自定义内容的显示,重载显示函数	
		private void show_cfshopping(int t1temp,int t2temp,int t3temp,int t4temp)
		{

			string strSql="select top "+t1temp+" ac.*,ap.* from sylatec_circle as ac inner join sylatec_circle_shopping as ap on ac.circle_id=ap.circle_id";
			DataSet ds=access.ExceExecuteNonQuery(strSql,"ac_shop");
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				Response.Write(InterceptStr(ds.Tables[0].Rows[i]["circle_shopping_name"].ToString(),t2temp,true));
				if(t3temp==1)
				{
					Response.Write(ds.Tables[0].Rows[i]["circle_shopping_price"].ToString());
					Response.Write("&nbsp;");
				}
				if(t4temp==1)
				{
					Response.Write(ds.Tables[0].Rows[i]["circle_name"].ToString());
					Response.Write("&nbsp;");
				}
			}
		}
		#endregion
	}
}
