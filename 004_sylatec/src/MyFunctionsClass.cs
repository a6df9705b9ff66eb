/*
 * Instance helpers with no state that prepare text for HTML pages: removing tags, escaping markup
 * and cutting text to a display width. InterceptStr calls stripHtml first, so its width is
 * measured on tag-free text with collapsed whitespace.
 */
namespace sylatec
{
	using System;
	using System.Text.RegularExpressions;	
	public class MyFunctionsClass
	{
		#region 构造函数
		public MyFunctionsClass()
		{}
        #endregion

        #region 字符串截取
        /// <summary>
        /// Width counts 1 for chars 0–255 and 2 for any other char, and the cut keeps the char at
        /// which the running width first reaches length. Example: "abcdef" with length 3 reaches 3
        /// at the third char and gives "abc", plus "..." when ifshenglue is true. Two wide chars
        /// with length 3 give widths 2 then 4, so both are kept. Text that never reaches length is
        /// returned whole, with no "...". A null txt throws at Trim.
        /// </summary>
        public string InterceptStr(string txt, int length, bool ifshenglue)
        {
            txt = stripHtml(txt.Trim());
            int j, i, k;
            char[] str = txt.ToCharArray();
            j = txt.Length;
            i = 0;
            if (j >= 1)
            {
                for (k = 1; k <= j; k++)
                {
                    if ((str[k - 1] >= 0) && (str[k - 1] <= 255)) i++; else i += 2;
                    if (i >= length)
                    {
                        txt = txt.Substring(0, k);
                        if (ifshenglue) txt += "...";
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
        #endregion

        #region 去除html
        /// <summary>
        /// Escapes angle brackets and double quotes, turns tabs into spaces and removes every CR
        /// and LF. Null input gives "" rather than null.
        /// </summary>
        public string filt_html_b(string fString)
        {
            if (fString != null)
            {
                fString = fString.Replace(">", "&gt;");
                fString = fString.Replace("<", "&lt;");
                fString = fString.Replace(" ", " ");
                fString = fString.Replace("\t", " ");
                fString = fString.Replace("\"", "&quot;");
                fString = fString.Replace("\r", "");
                fString = fString.Replace("\n" + "\n", "");
                fString = fString.Replace("\n", "");
                return fString;
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region 去html标记
        /// <summary>
        /// The lazy pattern removes each span from a "&lt;" to the nearest "&gt;", including spans
        /// that cross newlines. Whitespace runs, newlines among them, then become one space, and
        /// any lone bracket left over is escaped. Example: "&lt;b&gt;a\n\nb&lt;/b&gt; 1&lt;2"
        /// becomes "a b 1&amp;lt;2".
        /// </summary>
        public string stripHtml(string strHtml)
        {
            Regex objRegExp = new Regex("<(.|\\n)+?>");
            //create a new Regular Expression
            string strOutput = objRegExp.Replace(strHtml, "");
            strOutput = Regex.Replace(strOutput, "\\s{1,}", " ");//去掉多余的空格
            strOutput = strOutput.Replace("<", "&lt;");
            strOutput = strOutput.Replace(">", "&gt;");
            return strOutput;
        }
        #endregion

        #region 过滤html供[回复浏览]使用
        /// <summary>
        /// Works like stripHtml, but only runs of spaces and tabs are collapsed, so newlines
        /// survive and become &lt;br&gt;. The brackets are escaped before &lt;br&gt; is added so
        /// the inserted tag is not escaped itself. Spaces become &amp;nbsp; so the browser keeps
        /// them.
        /// </summary>
        public string filt_review(string strHtml)
        {
            Regex objRegExp = new Regex("<(.|\\n)+?>");
            //create a new Regular Expression
            string strOutput = objRegExp.Replace(strHtml, "");
            strOutput = Regex.Replace(strOutput, "[ \\t]{1,}", " ");//去掉多余的空格
            strOutput = strOutput.Replace("<", "&lt;");
            strOutput = strOutput.Replace(">", "&gt;");
            strOutput = strOutput.Replace(" ", "&nbsp;");
            strOutput = strOutput.Replace("\n", "<br>");
            return strOutput;
        }
        #endregion
    }
}
