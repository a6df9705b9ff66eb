/*
 * Turns placeholder tags in a skin template into HTML placeholders plus script calls.
 * Module_GetSkinMain reads the template text of the default skin from the database.
 * Module_TransactTags is then called once per tag name on that text, and each call receives the
 * output of the previous one. For a recognized tag it rewrites every occurrence into a div named
 * after the tag. Alongside the new text it returns a page path, a query string built from the
 * tag's numeric parameters, and one line of script that ties the div to that path.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using DataBaseAccess;

namespace MelviVik
{
	/// <summary>
	/// Static helpers only; the class keeps no state between calls.
	/// </summary>
	internal sealed class MelviVikModule
	{
		/// <summary>
		/// Returns skin_main from a row flagged isdefault=1, or null when the query yields no such
		/// row.
		/// </summary>
		static public string  Module_GetSkinMain(){
			AccessDataBase myAccess= new AccessDataBase();
			string strSiteMain=null;
			string strSql="SELECT skin_main FROM sylatec_skin Where isdefault=1";
			DataSet mydataset=myAccess.ExceExecuteNonQuery(strSql,"table01");
			// Only the first returned row is used when several skins are flagged default.
			if( mydataset != null & mydataset.Tables[0].Rows.Count>0){
				strSiteMain =(string) mydataset.Tables[0].Rows[0]["skin_main"];
			}
			myAccess=null;
			return strSiteMain;            
		}

		/// <summary>
		/// Returns a four-element string array, or null when str holds no tag of that name. Element
		/// 0 is the text with every tag replaced by a div, 1 is the query string (null when the tag
		/// has no parameters), 2 is the page path and 3 is one script line. The result is typed
		/// object, so callers cast it to string[].
		/// </summary>
		static public object Module_TransactTags( string str, string tagname){
			string[] mystrTag= new string[4] ; //数组记录参数
			string siteurl="/"; //系统存放网站标签的文件目录
			string mystrPattern=null; //正则表达式
			string mystrStr; //匹配字符串
			string mystrParameter=null; //参数字符串

			System.Text.RegularExpressions.Match match;
			System.Text.RegularExpressions.Regex reg1;
			System.Text.RegularExpressions.Match match1;
			int i;
			
			// The name is lower-cased before the comparisons, so the branch is chosen regardless
			// of letter case; the pattern still embeds tagname as passed, and IgnoreCase covers
			// the difference.
			string mystrTagname=Strings.LCase( tagname);
			if(String.Compare( mystrTagname,"show_placard",false)==0){
				//===匹配'${show_placard}'和'${show_placard{type,soft,siteid,tables,ItemChecked}}'
				//===可选参数:中转站首音频递增顺序tagnumber为类型,排序类型orderby,电子报类型ezbtype,权限tables,一级频道ifindex 
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+,\\d+,\\d+,\\d+,\\d+)\\}){0,1}\\${1}";
				// A tag is written as $name$ or $name{n,...}$: a literal dollar, the name, an
				// optional braced list of exactly this branch's count of unsigned integers, and a
				// closing dollar. A list with the wrong count makes the whole tag fail to match.
				// The parameter expression is just the braced part, used to pull the list out of
				// the matched tag.
				mystrParameter="\\{(\\d+,\\d+,\\d+,\\d+,\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"test_biaoqian.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"show_article",false)==0){
				//===匹配'${show_article}'和'${show_article{tagnumber,order,classid,infonumber,maxlenght,infotype}}'
				//===可选参数:中转站首音频递增顺序tagnumber为类型,排序类型orderby,栏目号classid,信息数量infonumber,标题长度maxlenght,新闻属性infotype 
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+,\\d+,\\d+,\\d+,\\d+,\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+,\\d+,\\d+,\\d+,\\d+,\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_article.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"artical_class",false)==0){
				//===匹配'${artical_class}'和'${artical_class{classtype}}'
				//===可选参数:classtype为类型
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"artical_class.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"photo_class",false)==0){
				//===匹配'${photo_class}'和'${photo_class{classtype}}'
				//===可选参数:classtype为类型
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"photo_class.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"show_photo",false)==0){
				//===匹配'${show_photo}'和'${show_photo{actioncode}}'
				//===可选参数:actioncode系统编码
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_photo.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"show_photolist",false)==0){
				//===匹配'${show_photolist}'和'${show_photolist{tagnumber,order,classid,infonumber,maxlenght,infotype}}'
				//===可选参数:首音频ID递增顺序tagnumber为类型,排序类型orderby,栏目号classid,信息数量infonumber,标题长度maxlenght,新闻属性infotype 
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+,\\d+,\\d+,\\d+,\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+,\\d+,\\d+,\\d+,\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_photolist.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"files_class",false)==0){
				//===匹配'${files_class}'和'${files_class{classtype}}'
				//===可选参数:classtype为类型
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"files_class.aspx";    //设置一个链接
			}
			else if ( String.Compare(mystrTagname,"show_files",false)==0){
				//===匹配'${show_files}'和'${show_files{tagnumber,order,classid,infonumber,maxlenght,infotype}}'
				//===可选参数:首音频ID递增顺序tagnumber为类型,排序类型orderby,栏目号classid,信息数量infonumber,标题长度maxlenght,新闻属性infotype 
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+,\\d+,\\d+,\\d+,\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+,\\d+,\\d+,\\d+,\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_files.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"shopping_class",false)==0){
				//===匹配'${shopping_class}'和'${shopping_class{classtype}}'
				//===可选参数:classtype为类型
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"shopping_class.aspx";    //设置一个链接
			}
			else if ( String.Compare(mystrTagname,"show_shopping",false)==0){
				//===匹配'${show_shopping}'和'${show_shopping{tagnumber,order,classid,infonumber,maxlenght,infotype}}'
				//===可选参数:首音频ID递增顺序tagnumber为类型,排序类型orderby,栏目号classid,信息数量infonumber,标题长度maxlenght,新闻属性infotype 
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+,\\d+,\\d+,\\d+,\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+,\\d+,\\d+,\\d+,\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_shopping.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"show_cf",false)==0){
				//===匹配'${show_cf}'和'${show_cf{classid}}'
				//===可选参数:classid为栏目号
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_cf.aspx";    //设置一个链接
			}
			else if ( String.Compare(mystrTagname,"show_cfshopping",false)==0){
				//===匹配'${show_cfshopping}'和'${show_cfshopping{tagnumber,order,classid,infonumber}}'
				//===可选参数:首音频ID递增顺序tagnumber为类型,排序类型orderby,栏目号classid,信息数量infonumber 
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+,\\d+,\\d+,\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+,\\d+,\\d+,\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_cfshopping.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"show_login",false)==0){
				//===匹配'${show_login}'和'${show_login{ezbtype,ifindex}}'
				//===可选参数:电子报类型ezbtype,权限ifindex 
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+,\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+,\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_login.aspx";    //设置一个链接 
			}
			else if ( String.Compare(mystrTagname,"show_friends",false)==0){
				//===匹配'${show_friends}'和'${show_friends{ifindex}}'
				//===可选参数:ifindex为权限
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_friends.aspx";    //设置一个链接
			}
			
			else if ( String.Compare(mystrTagname,"show_count",false)==0){
				//===匹配'${show_count}'和'${show_count{classid}}'
				//===可选参数:classid为栏目号
				mystrPattern="\\${1}("+tagname+"){1}(\\{(\\d+)\\}){0,1}\\${1}";
				mystrParameter="\\{(\\d+)\\}"; //参数表达式
				mystrTag[2]=siteurl+"show_count.aspx";    //设置一个链接
			}
			//设置正则表达式
			Regex reg = new Regex(mystrPattern,System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			// Only the first occurrence supplies the parameters, although the Replace below
			// rewrites every occurrence.
			match = reg.Match(str);
			if (match.Success){
				mystrStr=match.Value;
				reg1 = new Regex(mystrParameter,System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				match1 = reg1.Match(mystrStr);
				// Fails when the tag has no braces; mystrTag[1] then stays null and the script URL
				// is the bare page path.
				if (match1.Success){
					mystrStr=match1.Value;
					// Braces are stripped and the list split on commas, so $show_login{3,1}$ gives
					// "3,1" and then {"3","1"}.
					mystrStr =	Strings.Replace(mystrStr,"{","",1,-1,0);
					mystrStr =Strings.Replace(mystrStr,"}","",1,-1,0);
					string[] mystrArrays =Strings.Split(mystrStr,",",-1,0);
					// Builds ?t1=3&t2=1 from that example: the first value gets '?', later ones
					// '&', and each name is t plus the 1-based position. mystrTag[1] starts null,
					// which string concatenation treats as empty.
					for(i=0;i<=Information.UBound(mystrArrays,1);i++){
						if(i>0){
							mystrTag[1]=mystrTag[1]+"&";
						}
						else{
							mystrTag[1]=mystrTag[1]+"?";
						}
						mystrTag[1]=mystrTag[1]+"t"+(i+1)+"="+mystrArrays[i];
					}
				}
				// Every occurrence of the tag, in any letter case and with or without parameters,
				// becomes <div id="name">$name$</div> with the name lower-cased.
				mystrTag[0]=System.Text.RegularExpressions.Regex.Replace(str,mystrPattern,"<div id=\""+Strings.LCase(tagname)+"\">$"+Strings.LCase(tagname)+"$</div>",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				// For the example this yields
				// GetShowTags(document.getElementById("show_login"),"/show_login.aspx?t1=3&t2=1");
				// the div id and this lookup must use the same lower-cased name.
				mystrTag[3]="GetShowTags(document.getElementById(\""+Strings.LCase(tagname)+"\"),\""+mystrTag[2]+mystrTag[1]+"\");\r\n"; 
			}
			else{
				// Null tells the caller that the tag is absent and the text is unchanged.
				mystrTag=null;
			}
			return mystrTag;
		}

	}
}
