/*
 * Writes a list of sylatec_article rows into the response as HTML, either as numbered entries with
 * summaries or as one-line titles. Page_Load first loads the site address and lets query values t1
 * to t6 replace their defaults. When a password is posted, it checks that password against the
 * posted article id and unlocks that one article. SkinImg then finds the default skin's image
 * folder. Both renderers take t1 articles in the order t4 names and attach a category name to each
 * one. Each image path they write is strsite_url, then the skin folder, then img/.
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
	public class show_Article : System.Web.UI.Page
	{
		DataBaseAccess.AccessDataBase access=new DataBaseAccess.AccessDataBase();
		/// <summary>
		///表示图片目录的字符串变量
		/// </summary>
		private string imgsrc="";
		/// <summary>
		/// 表示当前系统域名的字符串变量
		/// </summary>
		public string strsite_url="";
		///<summary>
		///获取前台js脚本返回的文章id，并将其值赋予strArticleID(用以显示此文章的相关内容)。
		///</summary>
		private string strArticleID="";
		///<summary>
		///表示序号的变量
		///</summary>
		private int sum=0;
		protected string ReturnVal="";
		/// <summary>
		/// Row count for the TOP clause in either renderer.
		/// </summary>
		private int t1=5;
		/// <summary>
		/// Width budget for titles, counted by InterceptStr, so 200 holds 200 chars with codes up
		/// to 255 or 100 wider ones.
		/// </summary>
		private int t2=200;
		/// <summary>
		/// Summary width. A value above 0 also selects the summary view, while 0 or less selects
		/// the title list.
		/// </summary>
		private int t3=0;
		/// <summary>
		/// Sort mode: 1 is newest first, 2 is most viewed and 3 is most replies, each after pinned
		/// articles. Any other value leaves the query text empty.
		/// </summary>
		private int t4=2;
		/// <summary>
		/// Category link flag for the summary view; only the value 1 writes the link.
		/// </summary>
		private int t5=1;
		/// <summary>
		/// Three flag characters for the summary footer, in order date, view count and reply count;
		/// each item shows when its character is '1'. The title list reads only the first
		/// character. A shorter string makes Substring throw ArgumentOutOfRangeException.
		/// </summary>
		private string t6="111";

		private void Page_Load(object sender, System.EventArgs e)
		{	
			// Runs first because every image path written later starts with strsite_url.
			PoweredUrl();
		
			//返回可以设置得参数
			if(Request["t1"]!=null)
				t1=Convert.ToInt32(Request["t1"].ToString());
			if(Request["t2"]!=null)
				t2=Convert.ToInt32(Request["t2"].ToString());
			if(Request["t3"]!=null)
				t3=Convert.ToInt32(Request["t3"].ToString());
			if(Request["t4"]!=null)
				t4=Convert.ToInt32(Request["t4"].ToString());
			if(Request["t5"]!=null)
				t5=Convert.ToInt32(Request["t5"].ToString());
			// t6 is kept as raw text, so its length is not checked here.
			if(Request["t6"]!=null)
				t6=Request["t6"];
			
			// The posted password is hashed with MD5 into upper-case hex and counted against
			// a_ispassword for the id posted in txtmessid, which must be numeric or
			// Convert.ToInt32 throws. Only a count above zero stores that id text. The renderers
			// later match it as exact text against each a_id. The value lasts only for this
			// request.
			if(Request.Form["txtmesspwd"]!=null && Request.Form["txtmesspwd"].Length!=0)
			{
				string strSql="select count(*) from sylatec_article where a_ispassword='"+FormsAuthentication.HashPasswordForStoringInConfigFile(Request.Form["txtmesspwd"],"MD5").ToUpper()+"' and a_id="+Convert.ToInt32(Request.Form["txtmessid"].ToString()) ;
				if(access.ExceExecuteScalar(strSql)>0)
					strArticleID=Request.Form["txtmessid"].ToString();
			}
			
			// Must come before rendering, because imgsrc is part of every image path written.
			imgsrc=SkinImg();

			// t3 serves both as the summary width and as the switch between the two views.
			if(t3>0)
				show_article(t1,t2,t3,t4,t5,t6);
			else
				show_articleTitle(t1,t2,t4,t5,t6);
		
		}

		#region 常用得类函数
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
                // Removes every span from < to the next >, including spans that run across line
                // breaks. It then escapes any leftover angle brackets, so "<b>a</b> < b" becomes
                // "a &lt; b".
                Regex objRegExp = new Regex("<(.|\n)+?>");
				string outputString= objRegExp.Replace(strHtml,"");
				outputString = outputString.Replace("<","&lt;");
				outputString=outputString.Replace(">","&gt;");
				return outputString;
		}
		//截取字符串(Txt)左边指定长度(Length)的子字符串..　
		private string InterceptStr(string txt,int length, bool ifshenglue)
		{
			txt=txt.Trim();
			char [] temp=txt.ToCharArray();
			int chLen=txt.Length;
			int count=0;

			if(chLen>= 1)
			{ 
				for(int i=1;i<=chLen;i++)
				{ 
					if(temp[i-1] >= (char)0 && temp[i-1] <= (char)255) 
						count = count + 1;
					else 
						count = count + 2;

					// The cut keeps the char that reaches the budget. "..." is added even when the
					// text fits exactly, and a budget of 0 or less keeps only the first char.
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
		#endregion
		#region 获取图片所在文件夹，用以分配主页显示样式
		private string SkinImg()
		{
			// At least one row with isdefault=1 must exist, because Rows[0] is read without a
			// check. Doubled single quotes are turned back into single ones before matching.
			string strSql="select skin_aux from sylatec_skin where isdefault=1";
			DataSet ds=access.ExceExecuteNonQuery(strSql,"sylatec_skin");
			//获取模版入口HTML代码
            string strSkin = ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''", "'");
			string strFd="";
			//wap提取出css调用语句里面的url正则表达式
			  string  strPat="href=\"(?<NeedData>.*?)/*?.css\"";
			  MatchCollection mcs=Regex.Matches(strSkin,strPat);
			  foreach(Match m in mcs)
				 strFd = m.Groups["NeedData"].Value;
			// Drops the first char and keeps everything up to and including the last slash.
			// Example: in "/skin/blue/style" the last slash is at index 10, so Substring(1,10)
			// gives "skin/blue/". With no match strFd stays empty and Substring throws
			// ArgumentOutOfRangeException.
			return strFd.Substring(1,strFd.LastIndexOf("/"));
		}
		#endregion

		#region 显示代码重载
		//显示文章主体...
		private void show_article(int t1temp1,int t2temp2,int t3temp3,int t4temp,int t5temp,string t6temp)
		{
			string strSql="";
			// Only cases 1 to 3 set the query. Each one takes t1 rows that are neither drafts nor
			// hidden, with a_istop descending first.
			switch(t4temp)
			{
					case 1:
						strSql="select top "+t1temp1+" * from sylatec_article where a_isdraft=0 and a_ishide=0 order by a_istop desc,a_addtime desc";
						break;
					case 2:
						strSql="select top "+t1temp1+" * from sylatec_article where a_isdraft=0 and a_ishide=0 order by a_istop desc,a_view_num desc";
						break;
					case 3:
						strSql="select top "+t1temp1+"  * from sylatec_article where a_isdraft=0 and a_ishide=0 order by a_istop desc,a_text_num desc";
						break;
			}
			DataSet ds=access.ExceExecuteNonQuery(strSql,"sylatec_article");

			//添加栏目名称列
			ds.Tables[0].Columns.Add(new DataColumn("article_type",System.Type.GetType("System.String")));
			// For each article every category row is scanned. An a_type_id of 0 gets the fixed 未分类
			// label; otherwise the last class row whose class_id matches supplies class_name. If
			// nothing matches, or the class table is empty, article_type stays empty and prints as
			// nothing.
			DataSet dsClass=access.ExceExecuteNonQuery("select * from sylatec_article_class","sylatec_article_class");
			for(int p=0;p<ds.Tables[0].Rows.Count;p++)
			{
				for(int i=0;i<dsClass.Tables[0].Rows.Count;i++)
				{
					if(Convert.ToInt32(ds.Tables[0].Rows[p]["a_type_id"].ToString())==0)
						ds.Tables[0].Rows[p]["article_type"]="未分类";
					else
					{
						if(Convert.ToInt32(ds.Tables[0].Rows[p]["a_type_id"].ToString())==Convert.ToInt32(dsClass.Tables[0].Rows[i]["class_id"].ToString()))
							ds.Tables[0].Rows[p]["article_type"]=dsClass.Tables[0].Rows[i]["class_name"].ToString();
					}
				}
			}

			//筛选出发表了得文章
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				//非公开文章
				if(ds.Tables[0].Rows[i]["a_ishide"].ToString()=="1")
				{
					//用户访问模式为:若文章为非公开,且要求用户输入密码时 ...
					if(strArticleID=="" || strArticleID.Length==0)
					{
						//这样判断后，第一次进入页面时js返回的strArticleID为空，故用户第一次进入页面时不会转到当前表单，而只有当表单失去焦点
						//而焦点又在密码框时，提交客户端js返回的strArticleID的值才可以使该表单刷新，此时用户输入的密码已经被传至服务御断
						//，数据层做判断就可以了...只服务一次后如果没有刷新页面游览器就会认为是希望看到该文的摘要!
						Response.Write("<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>\n");
						Response.Write("<tr>\n");
						// The number comes from sum, which grows once per entry written, so rows
						// that are skipped leave no gaps. The title has doubled quotes restored
						// and tags stripped, is cut to t2 width, and links to HideDiv with a lock
						// icon.
						Response.Write("<td align='left'><a href=\"javascript:HideDiv(article"+ds.Tables[0].Rows[i]["a_id"].ToString()+")\" class='color14'>"+(sum=sum+1)+":"+InterceptStr(stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"&nbsp;<img src='"+strsite_url+imgsrc+"img/ico_lock.gif' align='absmiddle'></a></td>\n");
						Response.Write("</tr>\n");
						Response.Write("</table>\n");
									
						// This table's id is "article" plus a_id, the name the HideDiv link above
						// passes, and it starts hidden. The password input and the button both use
						// a_id as their element id, and the button also passes a_id to
						// txtKeyPess1.
						Response.Write("<table height='30'  border='0' cellpadding='0' cellspacing='0' class='table_width' id='article"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='display:none'>\n");
						Response.Write("<tr>\n");
						Response.Write("<td align='center'>\n");
						Response.Write("<div class='pass_bg'><input id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/>\n");
						Response.Write("<img id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='CURSOR: hand' src='"+strsite_url+imgsrc+"img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'"+ds.Tables[0].Rows[i]["a_id"].ToString()+"')\"></div></td>\n");
						Response.Write("</tr>\n");
						Response.Write("</table><br/>\n");
					}
					else
					{
						// Only the row whose a_id text equals the unlocked id is written. Any
						// other row with a_ishide of 1 writes nothing on this request.
						if(ds.Tables[0].Rows[i]["a_ishide"].ToString()=="1" &&  ds.Tables[0].Rows[i]["a_id"].ToString().Equals(strArticleID))
						{
							Response.Write("<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>");
							Response.Write("<tr>");
							// The numbered title opens article_read.aspx in a new window, with the
							// article id and category id as query values.
							Response.Write("<td align='left'><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"'  class='color14' target='_blank'>"+(sum=sum+1)+":"+InterceptStr(stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"</a></td>");
							Response.Write("</tr>");
							Response.Write("<tr>");
							// The summary is a_text with doubled quotes restored and tags removed,
							// cut to t3 width, followed by a read-full-text link.
							Response.Write("<td align='left'>"+InterceptStr(stripHtml(ds.Tables[0].Rows[i]["a_text"].ToString().Replace("''","'")),t3temp3,true)+"<img src='"+strsite_url+imgsrc+"img/read_ico.gif' width='16' height='16' align='absmiddle' /><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"' target='_blank'>阅读全文</a></td>");
							Response.Write("</tr>");
							Response.Write("<tr>");
							// The footer cell opens an anchor with a void href and a default
							// cursor, ahead of the optional items below.
							Response.Write("<td height='20' align='right' valign='bottom'><a href='javascript:void(null);' style='cursor:default'>");
							if(t5temp==1)
							{
								// Only when t5 is 1: writes a link to the category page that
								// carries a_type_id and shows the article_type name.
								Response.Write("<a href='/article.aspx?typeidtemp="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"'>");
								Response.Write("<img src='"+strsite_url+imgsrc+"img/type_ico.gif' align='absmiddle' />");
								Response.Write(ds.Tables[0].Rows[i]["article_type"].ToString());
								Response.Write("&nbsp;");
								Response.Write("</a>");
							}
							// Each t6 character switches one footer item: first the add time, then
							// the view count, then the reply count.
							if(t6temp.Substring(0,1)=="1")
							{
								Response.Write("<img src='"+strsite_url+imgsrc+"img/date_ico.gif' align='absmiddle' />");
								Response.Write(ds.Tables[0].Rows[i]["a_addtime"].ToString());
								Response.Write("&nbsp;");
							}
							
							if(t6temp.Substring(1,1)=="1")
							{
								Response.Write("<img src='"+strsite_url+imgsrc+"img/browser_ico.gif' align='absmiddle' />");
								Response.Write(ds.Tables[0].Rows[i]["a_view_num"].ToString());
								Response.Write("&nbsp;");
							}
							
							if(t6temp.Substring(2,1)=="1")
							{
								Response.Write("<img src='"+strsite_url+imgsrc+"img/reply_ico.gif' align='absmiddle' />");
								Response.Write("回复数："+ds.Tables[0].Rows[i]["a_text_num"].ToString());
								Response.Write("&nbsp;");
							}
							
							Response.Write("</td>");
							Response.Write("</tr>");
							Response.Write("</table>");
						}
					}
				}
				else
				{
					Response.Write("<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>");
					Response.Write("<tr>");
					// Public rows get the same three-row entry as an unlocked row: a numbered
					// title link, the summary with a read-more link, and the flagged footer.
					Response.Write("<td align='left'><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"'  class='color14' target='_blank'>"+(sum=sum+1)+":"+InterceptStr(stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"</a></td>");
					Response.Write("</tr>");
					Response.Write("<tr>");
					Response.Write("<td align='left'>"+InterceptStr(stripHtml(ds.Tables[0].Rows[i]["a_text"].ToString().Replace("''","'")),t3temp3,true)+"<img src='"+strsite_url+imgsrc+"img/read_ico.gif' width='16' height='16' align='absmiddle' /><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"' target='_blank'>阅读全文</a></td>");
					Response.Write("</tr>");
					Response.Write("<tr>");
					Response.Write("<td height='20' align='right' valign='bottom'><a href='javascript:void(null);' style='cursor:default'>");
					if(t5temp==1)
					{
						Response.Write("<a href='/article.aspx?typeidtemp="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"'>");
						Response.Write("<img src='"+strsite_url+imgsrc+"img/type_ico.gif' align='absmiddle' />");
						Response.Write(ds.Tables[0].Rows[i]["article_type"].ToString());
						Response.Write("&nbsp;");
						Response.Write("</a>");
					}
					if(t6temp.Substring(0,1)=="1")
					{
						Response.Write("<img src='"+strsite_url+imgsrc+"img/date_ico.gif' align='absmiddle' />");
						Response.Write(ds.Tables[0].Rows[i]["a_addtime"].ToString());
						Response.Write("&nbsp;");
					}

					if(t6temp.Substring(1,1)=="1")
					{
						Response.Write("<img src='"+strsite_url+imgsrc+"img/browser_ico.gif' align='absmiddle' />");
						Response.Write(ds.Tables[0].Rows[i]["a_view_num"].ToString());
						Response.Write("&nbsp;");
					}
					if(t6temp.Substring(2,1)=="1")
					{
						Response.Write("<img src='"+strsite_url+imgsrc+"img/reply_ico.gif' align='absmiddle' />");
						Response.Write("回复数："+ds.Tables[0].Rows[i]["a_text_num"].ToString());
						Response.Write("&nbsp;");
					}
					
					Response.Write("</td>");
					Response.Write("</tr>");
					Response.Write("</table>");
				}
			}
		}
		//显示文章标题...
		private void show_articleTitle(int t1temp1,int t2temp2,int t4temp,int t5temp,string t6temp)
		{
			string strSql="";
			// Same query choices as show_article, so t4 outside 1 to 3 leaves the query text empty
			// here too.
			switch(t4temp)
			{
				case 1:
					strSql="select top "+t1temp1+" * from sylatec_article where a_isdraft=0 and a_ishide=0 order by a_istop desc,a_addtime desc";
					break;
				case 2:
					strSql="select top "+t1temp1+" * from sylatec_article where a_isdraft=0 and a_ishide=0 order by a_istop desc,a_view_num desc";
					break;
				case 3:
					strSql="select top "+t1temp1+"  * from sylatec_article where a_isdraft=0 and a_ishide=0 order by a_istop desc,a_text_num desc";
					break;
			}
			DataSet ds=access.ExceExecuteNonQuery(strSql,"sylatec_article");

			//添加栏目名称列
			ds.Tables[0].Columns.Add(new DataColumn("article_type",System.Type.GetType("System.String")));
			// Category names are filled exactly as in show_article: 0 becomes 未分类, and unmatched
			// ids stay empty.
			DataSet dsClass=access.ExceExecuteNonQuery("select * from sylatec_article_class","sylatec_article_class");
			for(int p=0;p<ds.Tables[0].Rows.Count;p++)
			{
				for(int i=0;i<dsClass.Tables[0].Rows.Count;i++)
				{
					if(Convert.ToInt32(ds.Tables[0].Rows[p]["a_type_id"].ToString())==0)
						ds.Tables[0].Rows[p]["article_type"]="未分类";
					else
					{
						if(Convert.ToInt32(ds.Tables[0].Rows[p]["a_type_id"].ToString())==Convert.ToInt32(dsClass.Tables[0].Rows[i]["class_id"].ToString()))
							ds.Tables[0].Rows[p]["article_type"]=dsClass.Tables[0].Rows[i]["class_name"].ToString();
					}
				}
			}

			//筛选出发表了得文章
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				if(ds.Tables[0].Rows[i]["a_ishide"].ToString()=="1")
				{
					if(strArticleID=="" || strArticleID.Length==0)
					{
						Response.Write("<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>");
						Response.Write("<tr>");
						// Locked title line: a list icon, the category name in brackets whose
						// click passes a_type_id to typeid, then the title cut to t2 width,
						// linking to HideDiv with a lock icon.
						Response.Write("<td align='left'><img src='"+strsite_url+imgsrc+"img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid("+ds.Tables[0].Rows[i]["a_type_id"].ToString()+")'>"+ds.Tables[0].Rows[i]["article_type"].ToString()+"</a></span><span class='font11_color'>]</span><a href='javascript:HideDiv(article"+ds.Tables[0].Rows[i]["a_id"].ToString()+")'>  "+InterceptStr(stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+" &nbsp;<img src='"+strsite_url+imgsrc+"img/ico_lock.gif' align='absmiddle'></a></td>");
						Response.Write("</tr>");
						Response.Write("</table>");
						
						
						// Hidden password table, named and wired the same way as in show_article.
						Response.Write("<table height='30'  border='0' cellpadding='0' cellspacing='0' class='table_width' id='article"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='display:none'>");
						Response.Write("<tr>");
						Response.Write("<td align='center'>");
						Response.Write("<div class='pass_bg'><input id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/><img id='"+ds.Tables[0].Rows[i]["a_id"].ToString()+"' style='CURSOR: hand' src='"+strsite_url+imgsrc+"img/pass_btn.gif' align='absmiddle' onclick=\"txtKeyPess1(this,'"+ds.Tables[0].Rows[i]["a_id"].ToString()+"')\"></div>");
						Response.Write("</tr>");
						Response.Write("</table>");
					}
					else
					{
						// As in show_article, only the unlocked row is written, and its line
						// matches a public row's line.
						if(ds.Tables[0].Rows[i]["a_ishide"].ToString()=="1" &&  ds.Tables[0].Rows[i]["a_id"].ToString().Equals(strArticleID))
						{
							Response.Write("<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>");
							Response.Write("<tr>");
							Response.Write("<td height='25' align='left'><img src='"+strsite_url+imgsrc+"img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid("+ds.Tables[0].Rows[i]["a_type_id"].ToString()+")'>"+ds.Tables[0].Rows[i]["article_type"].ToString()+"</a></span><span class='font11_color'>]</span><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"' target='_blank'>  "+InterceptStr(stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"</a>");
							Response.Write("&nbsp;|&nbsp;");
							if(t6temp.Substring(0,1)=="1")
							{
								Response.Write(ds.Tables[0].Rows[i]["a_addtime"].ToString());
								Response.Write("&nbsp;");
							}
							Response.Write("</td>");
							Response.Write("</tr>");
							Response.Write("</table>");
						}
					}
				}
				else
				{
					Response.Write("<table  border='0' cellpadding='0' cellspacing='0' class='table_width'>");
					Response.Write("<tr>");
					// Title line: the bracketed category, then the title cut to t2 width linking
					// to article_read.aspx in a new window. A separator follows, and the add time
					// is written when t6 starts with '1'. This view writes no number and no
					// summary.
					Response.Write("<td height='25' align='left'><img src='"+strsite_url+imgsrc+"img/ico_list.gif' align='absmiddle'>&nbsp;<span class='font11_color'>[</span><span class='typecolor'><a href='#' onclick='typeid("+ds.Tables[0].Rows[i]["a_type_id"].ToString()+")'>"+ds.Tables[0].Rows[i]["article_type"].ToString()+"</a></span><span class='font11_color'>]</span><a href='article_read.aspx?id="+ds.Tables[0].Rows[i]["a_id"].ToString()+"&class_id="+ds.Tables[0].Rows[i]["a_type_id"].ToString()+"' target='_blank'>  "+InterceptStr(stripHtml(ds.Tables[0].Rows[i]["a_topic"].ToString().Replace("''","'")),t2temp2,true)+"</a>");
					Response.Write("&nbsp;|&nbsp;");
					if(t6temp.Substring(0,1)=="1")
					{
						Response.Write(ds.Tables[0].Rows[i]["a_addtime"].ToString());
						Response.Write("&nbsp;");
					}
					Response.Write("</td>");
					Response.Write("</tr>");
					Response.Write("</table>");
				}
			}
		}	
		#endregion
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

		/// <summary>
		/// Uses only site_url from the first sylatec_setup row. When the table has no rows,
		/// strsite_url keeps its empty default.
		/// </summary>
		private void PoweredUrl()
		{
			string strSql="select * from sylatec_setup";
			DataSet ds=access.ExceExecuteNonQuery(strSql,"sylatec_setup");
			if(ds.Tables[0].Rows.Count>0)
				strsite_url=ds.Tables[0].Rows[0]["site_url"].ToString();
		}
	}
}
