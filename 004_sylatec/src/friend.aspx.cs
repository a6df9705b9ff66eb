/*
 * Builds the circle page: the site title, keywords, a description string and the whole body HTML
 * are computed into public string fields for the page to output. Page_Load first reads site_url,
 * then redirects to default.aspx unless the StateOpenClose cookie is present, non-empty and not
 * "close". On a first load it resolves the skin image folder through SkinImg and calls Loadfriend.
 * Loadfriend wraps the default skin template around two independently paged tables of 15 rows per
 * page: rows of sylatec_circle and rows of sylatec_circle_shopping. Page_1 and Page_2 in the query
 * string pick each table's page, and each pager's links carry the other table's page number so
 * both positions survive navigation.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataBaseAccess;
using System.Text.RegularExpressions;
namespace sylatec
{
	/// <summary>
	/// friend 的摘要说明。
	/// </summary>
	public class friend : System.Web.UI.Page
	{
		/// <summary>
		/// Being static, this value is shared by every request in the application domain; it is
		/// reassigned on each load.
		/// </summary>
		public static string imgsrc="";//皮肤图片文件路径

		AccessDataBase accdb=new AccessDataBase();//实例化数据库类

		/// <summary>
		/// Page number for the circle table, taken from Page_1 and defaulting to 1.
		/// </summary>
		private int CurrentPage_1;//第一页面变量
		private int PageSize_1;
		/// <summary>
		/// Total pages and records of sylatec_circle, computed for the first pager.
		/// </summary>
		private int dPages=0;
		private int dRecordCount=0;
		/// <summary>
		/// Loadfriend declares a local sum that hides this field; only the this.sum assignment
		/// writes here.
		/// </summary>
		private int sum=0;

 
        /// <summary>
        /// Paging state of the shopping table, mirroring the fields above and driven by Page_2.
        /// </summary>
        private int PageSize_2;
        private int dPages2 = 0;
        private int dRecordCount2 = 0;
        private int sum2 = 0;
		private int CurrentPage_2;

		/// <summary>
		/// P_description collects circle names separated by "|"; P_contents receives the finished
		/// skin template.
		/// </summary>
		public string P_title="";
		public string P_Keyword="";
		public string P_description="";
		public string P_contents="";//右侧区域
		
		public string strCopyright="";//网站版权

		public string strsite_url="";
		private void Page_Load(object sender, System.EventArgs e)
		{
			PoweredUrl();
			// Without the cookie, or with the value "close", every request is sent to default.aspx
			// before any content is built.
			if((Request.Cookies["StateOpenClose"]==null)||(Request.Cookies["StateOpenClose"].Value.Length==0)||(Request.Cookies["StateOpenClose"].Value =="close"))
				Response.Redirect(strsite_url+"default.aspx");
			else
			{

				if(!IsPostBack)
				{
					// imgsrc must be set before Loadfriend runs, because Loadfriend puts it into
					// every icon path.
					imgsrc	= SkinImg();
					Loadfriend();
				}
				// Runs on every request, including postbacks, where Loadfriend is not called.
				imgsrc=SkinImg();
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

		/// <summary>
		/// Leaves strsite_url empty when sylatec_setup has no rows, so redirects and icon paths
		/// become relative.
		/// </summary>
		private void PoweredUrl()
		{
			string sql="select * from sylatec_setup";

			System.Data.DataSet DataSet=accdb.ExceExecuteNonQuery(sql,"sylatec_setup");

			if(DataSet.Tables [0].Rows .Count >0)
			{
				strsite_url=DataSet.Tables [0].Rows [0]["site_url"].ToString();
			}
		}

		/// <summary>
		/// Pulls the folder of the skin's stylesheet from the default skin template. Each
		/// href="...css" match overwrites the capture, so the last one wins, and the leading
		/// character and the file name are dropped. For href="/skins/blue/style.css", the capture
		/// is "/skins/blue/style", the last slash sits at index 11, and Substring(1,11) returns
		/// "skins/blue/". With no default skin row or no matching href, Rows[0] or Substring
		/// throws.
		/// </summary>
		private string SkinImg()//去出皮肤的图片路径
		{

			string strsql = "select skin_aux from sylatec_skin where isdefault=1";
			System.Data.DataSet DataSet= accdb.ExceExecuteNonQuery(strsql,"sylatec_skin" );
			// Doubled single quotes stored in the template are turned back into single ones before
			// matching.
			string skin_aux=DataSet.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");

			string a="";

			string pattern="href=\"(?<NeedData>.*?)/*?.css\"";
			MatchCollection match = Regex.Matches(skin_aux,pattern);

			foreach (Match m in match)
			{
				a=m.Groups["NeedData"].Value;
			}

			return a.Substring(1,a.LastIndexOf("/"));
		}
		private void Loadfriend()//加载圈子区域
		{

			
			
			string strsql="select * from sylatec_setup";
	
			System.Data.DataSet DataSet=accdb.ExceExecuteNonQuery(strsql,"sylatec_setup");

			if(DataSet.Tables [0].Rows .Count >0)
			{
				string strsite_name=DataSet.Tables [0].Rows [0]["site_name"].ToString();
				
				string strsite_title=DataSet.Tables [0].Rows [0]["site_title"].ToString();

				// The title is the site name, a hyphen, the site title and a fixed suffix.
				P_title =strsite_name+"-"+strsite_title+"|sylatec V1.0";
				
				P_Keyword=DataSet.Tables [0].Rows [0]["site_keyword"].ToString();
				
				System.Data.DataSet DataSet_1=accdb.ExceExecuteNonQuery("select * from sylatec_logion","sylatec_logion" );

				// isupfile values 0 and 1 give the same powered-by footer plus site_copyright, 2
				// gives site_copyright alone, and any other value leaves strCopyright empty.
				if(DataSet_1 !=null)
				{
					if(Convert.ToInt32( DataSet_1.Tables[0].Rows [0]["isupfile"].ToString() )==0)
					{
						strCopyright =" <div align='center'>SYLATEC  <a href='http://bbs.forum-site.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.bluehill.example' target='_blank'>BLUEHILL CO.</a><br/>"+DataSet.Tables [0].Rows [0]["site_copyright"].ToString()+"</div>";
					}
					if(Convert.ToInt32( DataSet_1.Tables[0].Rows [0]["isupfile"].ToString() )==1)
					{
						strCopyright =" <div align='center'>SYLATEC  <a href='http://bbs.forum-site.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.bluehill.example' target='_blank'>BLUEHILL CO.</a><br/>"+DataSet.Tables [0].Rows [0]["site_copyright"].ToString()+"</div>";
					}
					if(Convert.ToInt32( DataSet_1.Tables[0].Rows [0]["isupfile"].ToString() )==2)
					{
						strCopyright ="" +DataSet.Tables [0].Rows [0]["site_copyright"].ToString() +"";
					}
				}

			}

			string strsql_2="select * from sylatec_skin where isdefault=1";
			
			System.Data.DataSet DataSet_2=accdb.ExceExecuteNonQuery(strsql_2,"sylatec_skin");

			if(DataSet_2.Tables [0].Rows .Count >0)
			{	
				string skin_aux=DataSet_2.Tables [0].Rows [0]["skin_aux"].ToString().Replace("''","'");
				skin_aux=Regex.Replace(skin_aux,@"\${1}(copyright){1}\${1}",strCopyright,RegexOptions.IgnoreCase);
				
				
				 
				if(Request.QueryString["Page_1"]!=null)
				{	
					// A non-numeric Page_1 makes Convert.ToInt32 throw.
					CurrentPage_1=Convert.ToInt32(Request.QueryString["Page_1"].ToString());
				}
				else
				{
					CurrentPage_1=1;
				}

				if(Request.QueryString["Page_2"]!=null)
				{	
					CurrentPage_2=Convert.ToInt32(Request.QueryString["Page_2"].ToString());
				}
				else
				{
					CurrentPage_2=1;
				}
				//每页要显示的记录数
				PageSize_1=15;
				PageSize_2=15;
				string strcontents="";



				strcontents+="<table border='0' cellpadding='0' cellspacing='0' class='nav'>";
				strcontents+=	"  <tr>";
				strcontents+="<td align='left'>您目前所在位置：主页&gt;圈子</td>";
				strcontents+="<td valign='middle'>&nbsp;</td>";
				strcontents+=	" </tr>";
				strcontents+=" </table>";
				
				strcontents+="<table width='100%' border='0' cellpadding='0' cellspacing='1' class='table_width'>";
				strcontents+=	" <tr class='table_style_title'>";
				strcontents+="<td width='40'>类型</td>";
				strcontents+="<td width='200'>站点名称</td>";
				strcontents+="<td>网址</td>";
				strcontents+=	" <td width='100' align='center'>加入日期</td>";
				strcontents+="</tr>";
			
				string strsql_3="select * from sylatec_circle";

				// Zero-based offset of the first row to read; for example, Page_1=3 gives 30 and
				// reads rows 30 to 44. A page of 0 or less gives a negative offset, and the table
				// body is skipped.
				int sum=(CurrentPage_1-1)*PageSize_1;

                if (sum >= 0)
				{
					DataSet=accdb.ExceExecuteNonQuery(strsql_3,sum,PageSize_1,"sylatec_circle");
					if(DataSet.Tables [0].Rows .Count >0)
					{
						for(int i=0;i<DataSet.Tables [0].Rows .Count ;i++)
						{

							int j=i+1;

							// Rows alternate classes, starting with table_style_color1 for the
							// first row.
							if(j%2==0)
								strcontents+="<tr class='table_style_color2'>";
							else
								strcontents+="<tr class='table_style_color1'>";
							// A circle_sex of "1" selects friend_ico.gif; every other value,
							// including empty, selects woman_ico.gif.
							if(DataSet.Tables [0].Rows[i]["circle_sex"].ToString ()=="1")
							{
								strcontents+="<td width='40' align='center' ><img src='"+strsite_url+imgsrc+"img/friend_ico.gif' width='18' height='18' /></td>";
							}
							else
							{
								strcontents+="<td width='40' align='center' ><img src='"+strsite_url+imgsrc+"img/woman_ico.gif' width='18' height='18' /></td>";
							}

							//关键词赋值
							P_description=P_description+ HttpUtility.HtmlEncode(DataSet.Tables[0].Rows[i]["circle_nameboard"].ToString())+"|";

							
							strcontents+=" <td width='200' >"+HttpUtility.HtmlEncode(DataSet.Tables[0].Rows [i]["circle_nameboard"].ToString ())+"</td>";
							strcontents+="<td ><a href='"+HttpUtility.HtmlAttributeEncode(DataSet.Tables [0].Rows [i]["circle_internate"].ToString ())+"' class='link' target='_blank'>"+HttpUtility.HtmlEncode(DataSet.Tables [0].Rows [i]["circle_internate"].ToString ())+"</a></td>";
							strcontents+=" <td width='100' align='center' >"+HttpUtility.HtmlEncode(DataSet.Tables [0].Rows [i]["circle_addtime"].ToString ())+"</td>";
							strcontents+=" </tr>";
						}
					}
					
				}	
				strcontents+=" </table>";

				strcontents+="<table width='530' height='25' border='0' cellpadding='0' cellspacing='0' class='table_width'>";
				strcontents+=" <tr>";
				strcontents+=" <td align='center' class='Page_list'>";

				string sql="";
				string listPage="";//定义一个变量，用于理设置分页列表
				string nextPage="friend.aspx?&Page_1=";
				int intCurPage=0;

				sql="SELECT count(*) as RecordCound FROM sylatec_circle ";
				dRecordCount=accdb.ExceExecuteScalar(sql);//总的记录数量

				// Rounds up, so 31 records at 15 per page give 3 pages; 0 records give 0 pages and
				// an empty pager.
				dPages=Convert.ToInt32( Math.Ceiling(Convert.ToDouble (dRecordCount)/Convert.ToDouble (PageSize_1)));//总的页数

				// Pages are shown in windows of nine: pages 1 to 9 form window 1 and pages 10 to
				// 18 form window 2, so page 12 is in window 2.
				intCurPage=Convert.ToInt32(Math.Ceiling(Convert.ToDouble (CurrentPage_1 )/9.0));//当前所在9条内容区域

		
				this.sum=(CurrentPage_1-1)*PageSize_1;


				// Only pages inside the current window are listed. At the window's first page, a
				// "<<" link to the page before is written when the window is not the first. The
				// current page is shown unlinked, and the first page past the window gets a ">>"
				// link and ends the loop. With 30 pages and Page_1=12, the output is << to 9, then
				// 10, 11, 12, 13 to 18, then >> to 19.
				for(int i=1; i<=dPages; i++) 
				{

					
					//构造字符串连接，如果是当前页则采用灰色显示
					if(Convert.ToInt32(Math.Ceiling(Convert.ToDouble (i )/9.0)) ==intCurPage)
					{
						if(intCurPage>1)
						{
							if(((intCurPage-1)*9)==(i-1))
							{
								// Keeps Page_2 in the link so the shopping table stays on its
								// page.
								if(Request.QueryString["Page_2"]!=null)
								{	
									CurrentPage_2=Convert.ToInt32(Request.QueryString["Page_2"].ToString());
									listPage="<a href=\""+nextPage+(i-1).ToString()+"&Page_2="+CurrentPage_2+"\">&lt&lt</a> ";
								}
								else
								{
									listPage="<a href=\""+nextPage+(i-1).ToString()+"\">&lt&lt</a> ";
								}		
							}
							
						}
				
						
						// Separates page links with a space once something has been written.
						if(listPage!="")
							listPage+=" ";
						if(i==CurrentPage_1)
							listPage=listPage+"<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>"+i.ToString()+"</font></a>";
						else
						{
							if(Request.QueryString["Page_2"]!=null)
							{	
								CurrentPage_2=Convert.ToInt32(Request.QueryString["Page_2"].ToString());
								listPage=listPage+"<a href=\""+nextPage+i.ToString()+"&Page_2="+CurrentPage_2+"\">"+i.ToString()+"</a>";
							}
							else
							{
								listPage=listPage+"<a href=\""+nextPage+i.ToString()+"\">"+i.ToString()+"</a>";
							}
						}		
					
					}
					
			
					if(Convert.ToInt32(Math.Ceiling(Convert.ToDouble (i )/9.0)) > intCurPage)
					{
						
						if(Request.QueryString["Page_2"]!=null)
						{	
							CurrentPage_2=Convert.ToInt32(Request.QueryString["Page_2"].ToString());
							listPage=listPage+" <a href=\""+nextPage+i.ToString()+"&Page_2="+CurrentPage_2+"\">&gt;&gt;</a>";
						}
						else
						{
							listPage=listPage+" <a href=\""+nextPage+i.ToString()+"\">&gt;&gt;</a>";
						}
						break;
					}
				}
				strcontents+=listPage;

				strcontents+="</td>";
				strcontents+=" </tr>";	
				strcontents+="</table>";

				//表格二
				strcontents+="<table width='100%' border='0' cellpadding='0' cellspacing='1' class='table_width'>";
				strcontents+=	" <tr class='table_style_title'>";
				strcontents+="  <td width='40'>图标</td>";
				strcontents+=" <td>商品名称</td>";
				strcontents+=" <td width='80'>商品价格</td>";
				strcontents+="  <td width='80'>详细信息</td>";
				strcontents+="</tr>";
			
				string strsql_5="select * from sylatec_circle_shopping";

				// Assigns the local sum declared for the first table, reused here as the shopping
				// offset.
				sum=(CurrentPage_2-1)*PageSize_2;

                if (sum >= 0)
				{
					DataSet=accdb.ExceExecuteNonQuery(strsql_5,sum,PageSize_2,"sylatec_circle_shopping");
					if(DataSet.Tables [0].Rows .Count >0)
					{
						for(int i=0;i<DataSet.Tables [0].Rows .Count ;i++)
						{
						
							int j=i+1;

							if(j%2==0)
								strcontents+="<tr class='table_style_color2'>";
							else
								strcontents+="<tr class='table_style_color1'>";
							
							strcontents+=" <td width='40' align='center' ><img src='"+strsite_url+imgsrc+"img/shopping_type_ico.gif' width='18' height='18' /></td>";
							
							strcontents+=" <td >"+HttpUtility.HtmlEncode(DataSet.Tables[0].Rows [i]["circle_shopping_name"].ToString ())+"</td>";

							strcontents+="<td width='80' align='right' ><span class='font11_color'>"+HttpUtility.HtmlEncode(DataSet.Tables [0].Rows [i]["circle_shopping_price"].ToString ())+"￥</span></td>";
							strcontents+=" <td width='80' align='center'><a href='"+HttpUtility.HtmlAttributeEncode(DataSet.Tables [0].Rows [i]["circle_shopping_internate"].ToString ())+"'  target='_blank'>详细信息</a></td>";
							strcontents+=" </tr>";
						}
					}
					
				}	
				strcontents+="</table>";

				strcontents+=" <br>";

				strcontents+="  <table width='530' height='25' border='0' cellpadding='0' cellspacing='0' class='table_width'>";

				strcontents+="  <tr>";
				strcontents+=" <td align='center' class='Page_list'>";

				string sql_2="";
				string listPage_2="";//定义一个变量，用于理设置分页列表
				// When Page_1 is present, this prefix is rewritten below to include it, so the
				// shopping pager links keep the circle table's page.
				string nextPage_2="friend.aspx?&Page_2=";
				int intCurPage_2=0;

				sql_2="SELECT count(*) as RecordCound FROM sylatec_circle_shopping ";
				dRecordCount2=accdb.ExceExecuteScalar(sql_2);//总的记录数量

				dPages2=Convert.ToInt32( Math.Ceiling(Convert.ToDouble (dRecordCount2)/Convert.ToDouble (PageSize_2)));//总的页数

				// Applies the same nine-page window rule as the first pager, using Page_2.
				intCurPage_2=Convert.ToInt32(Math.Ceiling(Convert.ToDouble (CurrentPage_2 )/9.0));//当前所在9条内容区域

		
				sum2=(CurrentPage_2-1)*PageSize_2;


				// Mirrors the first pager loop, carrying Page_1 instead of Page_2.
				for(int i=1; i<=dPages2; i++) 
				{

					
					//构造字符串连接，如果是当前页则采用灰色显示
					if(Convert.ToInt32(Math.Ceiling(Convert.ToDouble (i )/9.0)) ==intCurPage_2)
					{
						if(intCurPage_2>1)
						{
							if(((intCurPage_2-1)*9)==(i-1))
							{
								if(Request.QueryString["Page_1"]!=null)
								{	
									CurrentPage_1=Convert.ToInt32(Request.QueryString["Page_1"].ToString());
									nextPage_2="friend.aspx?&Page_1="+CurrentPage_1+"&Page_2=";
									listPage_2="<a href=\""+nextPage_2+(i-1).ToString()+"\">&lt&lt</a> ";
								}
								else
								{
									listPage_2="<a href=\""+nextPage_2+(i-1).ToString()+"\">&lt&lt</a> ";
								}		
							}
							
						}
				
						
						if(listPage_2!="")
							listPage_2+=" ";
						if(i==CurrentPage_2)
							listPage_2=listPage_2+"<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>"+i.ToString()+"</font></a>";
						else
						{
							if(Request.QueryString["Page_1"]!=null)
							{	
								CurrentPage_1=Convert.ToInt32(Request.QueryString["Page_1"].ToString());
								nextPage_2="friend.aspx?&Page_1="+CurrentPage_1+"&Page_2=";
								listPage_2=listPage_2+"<a href=\""+nextPage_2+i.ToString()+"\">"+i.ToString()+"</a>";
							}
							else
							{
								listPage_2=listPage_2+"<a href=\""+nextPage_2+i.ToString()+"\">"+i.ToString()+"</a>";
							}
						}		
					
					}
					
			
					if(Convert.ToInt32(Math.Ceiling(Convert.ToDouble (i )/9.0)) > intCurPage_2)
					{
						
						if(Request.QueryString["Page_1"]!=null)
						{	
							CurrentPage_1=Convert.ToInt32(Request.QueryString["Page_1"].ToString());
							nextPage_2="friend.aspx?&Page_1="+CurrentPage_1+"&Page_2=";
							listPage_2=listPage_2+" <a href=\""+nextPage_2+i.ToString()+"\">&gt;&gt;</a>";
						}
						else
						{
							listPage_2=listPage_2+" <a href=\""+nextPage_2+i.ToString()+"\">&gt;&gt;</a>";
						}
						break;
					}
				}
				strcontents+=listPage_2;

				strcontents+="</td>";
				strcontents+=" </tr>";	
				strcontents+=" </table>";

				strcontents+="</td>";

				P_contents=skin_aux.Replace("$content$",strcontents);
			}
		}


	}
}
