namespace sylatec
{
	using System;
	using DataBaseAccess;
	using System.Drawing.Imaging;

	/// <summary>
	///		MyFunctionsClass 的摘要说明。
	/// </summary>
	public class MyFunctionsClass
	{
		public MyFunctionsClass()
		{
		}

		//截取字符串
		public string InterceptStr(string txt, int length, bool ifshenglue)
		{
			txt=this.stripHtml(txt.Trim());	 
			int txt_length,len_count; 
			char[] txtarr = txt.ToCharArray(); 
			txt_length = txt.Length; 
			len_count = 0;

			if(txt_length >=1)
			{				
				for(int i = 1; i <= txt_length;i++) 
				{ 
					if( txtarr[i -1] < 0x00 || txtarr[i- 1] >0xff) 
						len_count +=2; 
					else 
						len_count +=1; 
            
					if( len_count >= length) 
						{ 
							txt = txt.Substring(0,i); 
							if (ifshenglue)
								txt += "...";	
							break; 
						}
				}
				return txt; 
			}
			else
				return "";
		}

		//字符串过滤1
		public string filt_html_b(string fString) 
		{ 
			if(fString!=null) 
			{ 
				fString=fString.Replace(">","&gt;"); 
				fString=fString.Replace("<","&lt;"); 
				fString=fString.Replace(" "," "); 
				fString=fString.Replace("	"," "); 
				fString=fString.Replace("\"","&quot;"); 
				fString=fString.Replace("\r","");
				fString=fString.Replace("\n"+"\n",""); 
				fString=fString.Replace("\n",""); 
				return fString;  
			} 
			else 
				return ""; 
		} 

		//简介过滤字符doc
		public string stripHtml(string strHtml)
		{
			System.Text.RegularExpressions.Regex REfrom= new System.Text.RegularExpressions.Regex(@"<(.|\n)+?>"); 
			string tempstr;
			tempstr = REfrom.Replace(strHtml, ""); 
			tempstr = System.Text.RegularExpressions.Regex.Replace(tempstr,@"\s{1,}","");
			////句点字符串替换
			tempstr=tempstr.Replace("<","&lt;");
			tempstr=tempstr.Replace(">","&gt;");
			return tempstr;     
		}

		//评论
		public string filt_review(string strHtml)
		{
			System.Text.RegularExpressions.Regex REfrom= new System.Text.RegularExpressions.Regex(@"<(.|\n)+?>"); 
			string tempstr;
			tempstr = REfrom.Replace(strHtml, "");
			tempstr=System.Text.RegularExpressions.Regex.Replace(tempstr,@"\s{1,}","");
			tempstr=tempstr.Replace("<","&lt;");
			tempstr=tempstr.Replace(">","&gt;");
			tempstr=tempstr.Replace(" ","&nbsp;");
			tempstr=tempstr.Replace("\n","<br>");
			return tempstr; 
		}

	}
}
