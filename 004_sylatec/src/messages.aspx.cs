/*
 * Renders the paged guest message list. Each request checks the site-open cookie the same way the
 * login page does, reads one page of sylatec_message rows newest first, and writes public entries
 * in full. Password-protected entries show only a header and a hidden password box. When a posted
 * password's MD5 hash matches a message id, messidstemp is set, and ResponseHTML shows that one
 * entry in full for this response only. Below the list, a pager links pages in blocks of nine, and
 * the body and footer are merged into the default skin template as strSkinBottom.
 */
namespace sylatec
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DataBaseAccess;
    using System.Security.Cryptography;
    using System.Web.Security;
    using System.Text.RegularExpressions;
    /// <summary>
	/// user_message 的摘要说明。
	/// </summary>
	public class messages : System.Web.UI.Page
	{
        private AccessDataBase access = new AccessDataBase();
        protected string strTitle = "";
        protected string strName = "";
        protected string strKess = "";
        protected string strSkin_Temp = "";
        /// <summary>
        /// Id of the protected message unlocked on this postback; empty on every other request,
        /// since page fields do not persist between requests.
        /// </summary>
        private string messidstemp = "";
        private int dPages = 0;
        private int dRecordCount = 0;
        /// <summary>
        /// One-based page number, overwritten from the Page_1 query value.
        /// </summary>
        private int dCurrentPage = 1;
        /// <summary>
        /// Page size shared by the row offset and the page count.
        /// </summary>
        private int dPerPage = 15;
        protected string strSkinBottom = "";                 
        protected string strCopyright="";
        //返回网页地址
        public string strsite_url = "";       
		/// <summary>
		/// On a postback, the password check runs before ResponseHTML so that messidstemp is known
		/// when the list is built.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
            PoweredUrl();
            if (Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close")
            {
                Response.Redirect(strsite_url + "default.aspx");
            }
            else
            {
                if (!this.Page.IsPostBack)
                {
                    ResponseHTML();
                }
                else
                {
                    // A missing or empty password field skips the check, and the list renders with
                    // every protected entry closed.
                    if (Request.Form["txtmesspwd"] != null && Request.Form["txtmesspwd"].Length != 0)
                    {
                        // The id goes through Convert.ToInt32, so only digits reach the SQL and a
                        // non-numeric txtmessid throws FormatException. The password is compared
                        // as an uppercase hex MD5 hash.
                        string strMessPwd = "select count(*) from sylatec_message where mess_user_pwd='" + System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(Request.Form["txtmesspwd"], "MD5").ToUpper() + "' and mess_id=" + Convert.ToInt32(Request.Form["txtmessid"].ToString());
                        if (access.ExceExecuteScalar(strMessPwd) > 0)
                        {
                            // The posted text is kept as it is, not the parsed number. "007"
                            // passes the SQL check as 7 but later fails the string comparison with
                            // mess_id "7", so that entry stays closed.
                            messidstemp = Request.Form["txtmessid"].ToString();
                        }
                    }
                    ResponseHTML();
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
        /// <summary>
        /// get weburl.
        /// </summary>
        private void PoweredUrl()
        {
            string strPowered = "select * from sylatec_setup";
            DataSet ds_Powered = access.ExceExecuteNonQuery(strPowered, "sylatec_setup");
            // strsite_url stays "" when sylatec_setup has no rows.
            if (ds_Powered.Tables[0].Rows.Count > 0)
            {
                strsite_url = ds_Powered.Tables[0].Rows[0]["site_url"].ToString();
            }
        }
        /// <summary>
		/// get skin image path.
		/// </summary>        
        private string SkinImg()
        {
            string strSkin = "select skin_aux from sylatec_skin where isdefault=1";
            DataSet ds_Skin = access.ExceExecuteNonQuery(strSkin, "sylatec_skin");
            string strSkintemp = ds_Skin.Tables[0].Rows[0]["skin_aux"].ToString().Replace("\'\'", "\'");
            string strTemp = "";
            // Lazy capture up to the text just before ".css". For href="/skin/blue/style.css",
            // NeedData is "/skin/blue/style".
            string p_phreg = "href=\"(?<NeedData>.*?)/*?.css\"";
            MatchCollection p_regex;
            p_regex = Regex.Matches(strSkintemp, p_phreg);
            // Each match overwrites strTemp, so the last stylesheet link in the template decides
            // the folder.
            foreach (Match p_Match in p_regex)
            {
                strTemp = p_Match.Groups["NeedData"].Value;
            }
            // Drops the leading char and keeps everything through the last slash:
            // "/skin/blue/style" gives "skin/blue/". With no match, strTemp is "", LastIndexOf
            // returns -1 and Substring throws.
            return strTemp.Substring(1, strTemp.LastIndexOf("/"));
        }
		private void ResponseHTML()
		{
            string strsql = "select * from sylatec_setup";
            // Requires at least one setup row, because Rows[0] is read without a count check.
            DataSet ds = access.ExceExecuteNonQuery(strsql, "sylatec_setup");
            strKess = ds.Tables[0].Rows[0]["site_keyword"].ToString();
            strName = ds.Tables[0].Rows[0]["site_name"].ToString() + "-";
            strTitle = strName + ds.Tables[0].Rows[0]["site_title"].ToString() + "|sylatec V1.0";
            DataSet isbool = access.ExceExecuteNonQuery("select * from sylatec_logion", "sylatec_logion");
            if (isbool != null)
            {
                if (Convert.ToInt32(isbool.Tables[0].Rows[0]["isupfile"].ToString()) == 0)
                {
                    strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.com' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.cn' target='_blank'>NORVITOR CO.</a><br/>" + ds.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                }
                if (Convert.ToInt32(isbool.Tables[0].Rows[0]["isupfile"].ToString()) == 1)
                {
                    strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.com' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.cn' target='_blank'>NORVITOR CO.</a><br/>" + ds.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                }
                if (Convert.ToInt32(isbool.Tables[0].Rows[0]["isupfile"].ToString()) == 2)
                {
                    strCopyright = ds.Tables[0].Rows[0]["site_copyright"].ToString();
                }
            }
            string strImg = SkinImg();
            // Expects a positive integer; a non-numeric value throws FormatException.
            if (Request.QueryString["Page_1"] != null)
            {
                dCurrentPage = Convert.ToInt32(Request.QueryString["Page_1"].ToString());
            }
            String strHTMLConetn = "<table border='0' cellpadding='0' cellspacing='0' class='nav'>\n";
            strHTMLConetn += "<tr>\n";
            strHTMLConetn += "<td align='left'>您目前所在位置：主页&gt;留言</td>\n";
            // Image paths are the site URL plus the skin folder from SkinImg plus a file under
            // img/.
            strHTMLConetn += "<td valign='middle'><img src='" + strsite_url + strImg + "img/message_ico.gif' width='16' height='16' align='absmiddle'>\n";
            strHTMLConetn += "<a href='#' width='520' height='225' onclick=\"MM_openBrWindow('/guestbook.aspx')\">我要留言</a></td>\n";
            strHTMLConetn += "</tr>\n</table>\n";
            // Zero-based row offset: page 3 gives (3 - 1) * 15 = 30.
            int CurrentRecordIndex = (dCurrentPage - 1) * dPerPage;
            // Rows are newest first. The offset and page size are passed along with the query so
            // that only the current page's rows come back.
            DataSet ds_Message = access.ExceExecuteNonQuery("select * from sylatec_message order by mess_addtime desc",CurrentRecordIndex,dPerPage, "sylatec_message");
            for (int i = 0; i < ds_Message.Tables[0].Rows.Count; i++)
            {
                // "2" marks a password-protected entry, "1" a public one; rows with any other
                // value produce no markup.
                if (ds_Message.Tables[0].Rows[i]["mess_user_ispwd"].ToString() == "2")
                {
                    // No password matched on this request, so the entry shows only its author and
                    // time, plus a link that calls HideDiv with the id of the hidden row below.
                    if (messidstemp == "" || messidstemp.Length == 0)
                    {
                        strHTMLConetn += " <table width='100%'  border='0' cellpadding='0' cellspacing='0' class='table_width'>\n";
                        strHTMLConetn += "<tr>\n";
                        strHTMLConetn += " <td height='22' align='center' valign='middle'><span class='font11_red_bold'>" + HttpUtility.HtmlEncode(ds_Message.Tables[0].Rows[i]["user_name"].ToString()) + " 于 " + ds_Message.Tables[0].Rows[i]["mess_addtime"].ToString() + "留下悄悄话<a href='javascript:HideDiv(guestbook" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + ")'><img src='" + strsite_url + strImg + "/img/ico_guestbook.gif' alt='请输入密码查看' border='0' align='absmiddle'></a></span></td>\n";
                        strHTMLConetn += "</tr>\n";
                        // Row id guestbook<mess_id> ties the header link to its hidden password
                        // box.
                        strHTMLConetn += "<tr id='guestbook" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + "' style='display:none'>\n";
                        strHTMLConetn += "<td align='center' valign='middle'>";
                        // The password input and the button image both take mess_id as their id,
                        // which the client-side txtKeyPess handlers receive.
                        strHTMLConetn += "<div class='pass_bg'><input id='" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + "' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/>\n";
                        strHTMLConetn += "<img id='" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + "' src='" + strsite_url + strImg + "img/pass_btn.gif' align='absmiddle' style='CURSOR: hand' onclick=\"txtKeyPess1(this,'" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + "')\"></div></td>\n";
                        strHTMLConetn += "</tr>\n";
                        strHTMLConetn += "<tr>\n";
                        strHTMLConetn += "<td><div class='compartline'></div></td>\n";
                        strHTMLConetn += "</tr>\n";
                        strHTMLConetn += "</table>\n";
                    }
                    else
                    {
                        // Only the entry whose mess_id string equals messidstemp opens; every
                        // other protected entry on the page stays closed.
                        if (ds_Message.Tables[0].Rows[i]["mess_user_ispwd"].ToString() == "2" && ((ds_Message.Tables[0].Rows[i]["mess_id"].ToString()).Equals(messidstemp)))
                        {
                            string strface = "";
                            // mess_sex "1" and "2" choose a face image. Any other value leaves src
                            // empty. The path is not prefixed with the site URL.
                            if (ds_Message.Tables[0].Rows[i]["mess_sex"].ToString() == "1")
                            {
                                strface = "" + strImg + "img/mess_face_man.gif";
                            }
                            else
                            {
                                if (ds_Message.Tables[0].Rows[i]["mess_sex"].ToString() == "2")
                                {
                                    strface = "" + strImg + "img/mess_face_woman.gif";
                                }
                            }
                            strHTMLConetn += "<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='table_width'>\n";
                            strHTMLConetn += "<tr>\n";
                            strHTMLConetn += "<td width='101' rowspan='4' align='center' valign='middle'><img src='" + strface + "'/></td>\n";
                            strHTMLConetn += "<td height='22' class='font11_black_bold'>" + HttpUtility.HtmlEncode(ds_Message.Tables[0].Rows[i]["user_name"].ToString()) + "&nbsp;&nbsp;" + ds_Message.Tables[0].Rows[i]["mess_addtime"].ToString() + "</td>\n";
                            strHTMLConetn += "</tr>\n";
                            strHTMLConetn += "<tr>\n";
                            // The author name and message text are HTML-encoded before output.
                            strHTMLConetn += "<td>" + HttpUtility.HtmlEncode(ds_Message.Tables[0].Rows[i]["mess_text"].ToString()) + "</td>\n";
                            strHTMLConetn += "</tr>\n";
                            strHTMLConetn += "<tr>\n";
                            strHTMLConetn += "<td><div class='compartline'></div></td>\n";
                            strHTMLConetn += "</tr>\n";
                            strHTMLConetn += "<tr>\n";
                            strHTMLConetn += "<td>\n";
                            // DBNull.ToString() is "", so the length test already covers a null
                            // reply, and both show the not-yet-replied text.
                            if (ds_Message.Tables[0].Rows[i]["revert_mess"].ToString().Length == 0 || ds_Message.Tables[0].Rows[i]["revert_mess"] == System.DBNull.Value)
                            {
                                strHTMLConetn += "<span class='font11_color'>尚未回复</span>\n";
                            }
                            else
                            {
                                // The reply text and its time are written without encoding.
                                strHTMLConetn += "<span class='font11_color'>" + ds_Message.Tables[0].Rows[i]["revert_mess"].ToString() + "&nbsp;&nbsp;" + ds_Message.Tables[0].Rows[i]["revert_mess_time"].ToString() + "</span>\n";
                            }
                            strHTMLConetn += "</td>\n";
                            strHTMLConetn += "</tr>\n";
                            strHTMLConetn += "<tr>\n";
                            strHTMLConetn += "<td colspan='2'><div class='compartline'></div></td>\n";
                            strHTMLConetn += "</tr>\n";
                            strHTMLConetn += "</table>\n";
                        }
                        else
                        {
                            strHTMLConetn += " <table width='100%'  border='0' cellpadding='0' cellspacing='0' class='table_width'>\n";
                            strHTMLConetn += "<tr>\n";
                            strHTMLConetn += " <td height='22' align='center' valign='middle'><span class='font11_red_bold'>" + HttpUtility.HtmlEncode(ds_Message.Tables[0].Rows[i]["user_name"].ToString()) + " 于 " + ds_Message.Tables[0].Rows[i]["mess_addtime"].ToString() + "留下悄悄话<a href='javascript:HideDiv(guestbook" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + ")'><img src='" + strsite_url + strImg + "img/ico_guestbook.gif' alt='请输入密码查看' border='0' align='absmiddle'></a></span></td>\n";
                            strHTMLConetn += "</tr>\n";
                            strHTMLConetn += "<tr id='guestbook" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + "' style='display:none'>\n";
                            strHTMLConetn += "<td align='center' valign='middle'>";
                            strHTMLConetn += "<div class='pass_bg'><input id='" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + "' name='messpwd' type='password' class='box' tabindex='2' size='20' onkeyPress='txtKeyPess(this);'/>\n";
                            strHTMLConetn += "<img id='" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + "' src='" + strsite_url + strImg + "img/pass_btn.gif' align='absmiddle' style='CURSOR: hand' onclick=\"txtKeyPess1(this,'" + ds_Message.Tables[0].Rows[i]["mess_id"].ToString() + "')\"></div></td>\n";
                            strHTMLConetn += "</tr>\n";
                            strHTMLConetn += "<tr>\n";
                            strHTMLConetn += "<td><div class='compartline'></div></td>\n";
                            strHTMLConetn += "</tr>\n";
                            strHTMLConetn += "</table>\n";
                        }
                    }
                }
                else
                {
                    // A public entry uses the same layout as an unlocked protected entry.
                    if (ds_Message.Tables[0].Rows[i]["mess_user_ispwd"].ToString() == "1")
                    {
                        string strface = "";
                        if (ds_Message.Tables[0].Rows[i]["mess_sex"].ToString() == "1")
                        {
                            strface = "" + strImg + "img/mess_face_man.gif";
                        }
                        else
                        {
                            if (ds_Message.Tables[0].Rows[i]["mess_sex"].ToString() == "2")
                            {
                                strface = "" + strImg + "img/mess_face_woman.gif";
                            }
                        }
                        strHTMLConetn += "<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='table_width'>\n";
                        strHTMLConetn += "<tr>\n";
                        strHTMLConetn += "<td width='101' rowspan='4' align='center' valign='middle'><img src='" + strface + "'/></td>\n";
                        strHTMLConetn += "<td height='22' class='font11_black_bold'>" + HttpUtility.HtmlEncode(ds_Message.Tables[0].Rows[i]["user_name"].ToString()) + "&nbsp;&nbsp;" + ds_Message.Tables[0].Rows[i]["mess_addtime"].ToString() + "</td>\n";
                        strHTMLConetn += "</tr>\n";
                        strHTMLConetn += "<tr>\n";
                        strHTMLConetn += "<td>" + HttpUtility.HtmlEncode(ds_Message.Tables[0].Rows[i]["mess_text"].ToString()) + "</td>\n";
                        strHTMLConetn += "</tr>\n";
                        strHTMLConetn += "<tr>\n";
                        strHTMLConetn += "<td><div class='compartline'></div></td>\n";
                        strHTMLConetn += "</tr>\n";
                        strHTMLConetn += "<tr>\n";
                        strHTMLConetn += "<td>\n";
                        if (ds_Message.Tables[0].Rows[i]["revert_mess"].ToString().Length == 0 || ds_Message.Tables[0].Rows[i]["revert_mess"] == System.DBNull.Value)
                        {
                            strHTMLConetn += "<span class='font11_color'>尚未回复</span>\n";
                        }
                        else
                        {
                            strHTMLConetn += "<span class='font11_color'>" + ds_Message.Tables[0].Rows[i]["revert_mess"].ToString() + "&nbsp;&nbsp;" + ds_Message.Tables[0].Rows[i]["revert_mess_time"].ToString() + "</span>\n";
                        }
                        strHTMLConetn += "</td>\n";
                        strHTMLConetn += "</tr>\n";
                        strHTMLConetn += "<tr>";
                        strHTMLConetn += "<td colspan='2'><div class='compartline'></div></td>";
                        strHTMLConetn += "</tr>";
                        strHTMLConetn += "</table>";
                    }
                }
            }
            string str = "";
            strHTMLConetn += "<div class='Page_list'>";
            //输出列表
            string strPageSelect = "";
            string linkurl = "messages.aspx?&Page_1=";
            int sPage = 0;
            str = "SELECT count(*) as RecordCound FROM sylatec_message ";//获得符合条件的记录总数
            // The total counts all messages, matching the unfiltered page query.
            dRecordCount = access.ExceExecuteScalar(str);
            //计算总页数
            dPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dRecordCount) / Convert.ToDouble(this.dPerPage)));
            //计算当前记录前面的记录已经占了几页(从页面目录看页的位置，实际位置需要+1)
            sPage = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dCurrentPage) / 9));
            //输出每一页
            for (int I = 1; I <= dPages; I++)
            {
                // Only pages in the current block are written. With 14 pages and current page 12,
                // pages 1–9 are skipped and 10–14 are listed.
                if (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(I) / 9)) == sPage)//当前要输出的页是在当前的这个范围内

                {
                    //输出向上的符号
                    if (sPage > 1 && (sPage - 1) * 9 == (I - 1)) //如果前一(9)页已经用完了也就是当前这一页是最前面一页,就得要往后翻的链接

                        strPageSelect = "<a href=\"" + linkurl + (I - 1).ToString() + "\">&lt&lt</a> ";
                    if (strPageSelect != "")
                        strPageSelect = strPageSelect + " ";
                    // The current page appears as a styled number whose link does nothing, instead
                    // of as a real link.
                    if (I == dCurrentPage)//如果是当前正显示的页,就不给他加上连接的

                        strPageSelect = strPageSelect + "<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>" + I.ToString() + "</font></a>";
                    else
                        strPageSelect = strPageSelect + "<a href=\"" + linkurl + I.ToString() + "\">" + I.ToString() + "</a>";
                }

                // The first page past the block adds a ">>" link to that page and ends the loop.
                // With current page 3 of 14, pages 1–9 are listed and ">>" points to 10.
                if (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(I) / 9)) > sPage)//当前要输出的页是不是在当前这个范围内

                {
                    strPageSelect = strPageSelect + " <a href=\"" + linkurl + I.ToString() + "\">&gt;&gt;</a>";
                    break;
                }
            }
            strHTMLConetn += strPageSelect;
            strHTMLConetn += "</div>";

            string strSkinc = "select skin_aux from sylatec_skin where isdefault=1";
            DataSet dss = access.ExceExecuteNonQuery(strSkinc, "sylatec_skin");
            // The skin text is stored with doubled single quotes, so they are collapsed before
            // use.
            string aux = dss.Tables[0].Rows[0]["skin_aux"].ToString().Replace("\'\'", "\'");
            strSkin_Temp = aux.Replace("$content$", strHTMLConetn);
            strSkinBottom = strSkin_Temp.Replace("$copyright$", strCopyright);
		}
	}
}
