/*
 * Lists the media files attached to one log entry as an HTML table with type, name, size, play and
 * download cells. Page_Load always reads the site URL prefix through PoweredUrl. When an id is
 * given, it also extracts the default skin's folder through SkinImg and calls LoadRecord. Every
 * icon URL is built as strsite_url + imgsrc + a relative image path, so both fields must be filled
 * before rows are written. Rows alternate between two style classes, and only recognised media
 * extensions get a working play control.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using DataBaseAccess;
namespace sylatec
{
    /// <summary>
    /// Show_Logfiles 的摘要说明
    /// </summary>
    public partial class Show_Logfiles : System.Web.UI.Page
    {
        AccessDataBase accdb = new AccessDataBase();

        /// <summary>
        /// Running row number shown in parentheses before each file name. It starts at 0 for each
        /// request and is incremented before it is printed, so the first row shows (1).
        /// </summary>
        private int sum = 0;
        private int logid = 0;

        /// <summary>
        /// Skin folder path such as skin/blue/, placed between the site URL and each icon path.
        /// </summary>
        public string imgsrc = "";
        /// <summary>
        /// Site URL taken from the setup table. It stays empty when that table has no rows, which
        /// leaves the icon paths relative.
        /// </summary>
        public string strsite_url = "";

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs even when no id is given, so strsite_url is set on every request.
            PoweredUrl();
            if (Request.QueryString["id"] != null)
            {
                imgsrc = SkinImg();
                logid = Convert.ToInt32(Request.QueryString["id"].ToString());
                LoadRecord();
            }
        }
        protected override void OnInit(EventArgs e)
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
        private void PoweredUrl()
        {
            string sqls;

            sqls = "select * from sylatec_setup";
            DataSet ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_setup");

            // Only the first setup row supplies site_url.
            if (ds.Tables[0].Rows.Count > 0)
            {
                strsite_url = ds.Tables[0].Rows[0]["site_url"].ToString();
            }
        }
        private string SkinImg()
        {
            string sqls;
            // 从默认风格集中获得风格
            sqls = "select skin_aux from sylatec_skin where isdefault=1";
            DataSet ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_skin");
            // Needs a skin row with isdefault=1, because Rows[0] throws when there is none.
            // Doubled apostrophes stored in skin_aux are collapsed to single ones before matching.
            string skinHtml = ds.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''", "'");
            string myStr = "";
            //css路径提取
            string pattern = "href=\"(?<NeedData>.*?)/*?.css\"";
            MatchCollection mc = Regex.Matches(skinHtml, pattern);

            foreach (Match myMatch in mc)
            {

                // Each match overwrites myStr, so the last stylesheet link in skin_aux wins.
                myStr = myMatch.Groups["NeedData"].Value;


            }
            // Drops the first character and keeps everything up to and including the last slash.
            // In /skin/blue/style the last '/' is at index 10, so Substring(1, 10) gives
            // skin/blue/. With no match, myStr is empty, LastIndexOf returns -1 and Substring
            // throws.
            return myStr.Substring(1, myStr.LastIndexOf("/"));
        }
        private bool Check(string file)
        {
            string[] TypeArr = { "mp3", "wav", "rm", "ra", "avi", "mpeg", "flash", "wmv", "rmvb", "wma" };
            for (int i = 0; i < TypeArr.Length; i++)
            {

                // The comparison is exact and case-sensitive, so callers pass the extension
                // lower-cased and without its dot. An empty string is never treated as playable.
                if (file != string.Empty && file.Equals(TypeArr[i]))
                {
                    return true;
                }


            }
            return false;
        }
        private string AttributeEncode(string value)
        {
            // Used for values placed inside single-quoted href attributes, hence the extra &#39;
            // replacement.
            return Server.HtmlEncode(value).Replace("'", "&#39;");
        }
        private string UrlParam(string value)
        {
            // The result is placed inside a single-quoted JavaScript string or an href, so
            // apostrophes are percent-encoded as well.
            return HttpUtility.UrlEncode(value).Replace("'", "%27");
        }
        private void LoadRecord()
        {

            if (logid > 0)
            {
                imgsrc = SkinImg();
                string sqls;
                // Only files (isphoto=2) of this entry are listed, newest first.
                sqls = "select f.* from sylatec_upfile f where f.logid=" + logid + "  and f.isphoto=2 ";
                //排序
                sqls = sqls + " order by f.addtime desc";

                DataSet ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_upfile");

                // With no matching files nothing is written, not even the table header.
                if (ds.Tables["sylatec_upfile"].Rows.Count > 0)
                {
                    Response.Write("<table border='0' cellpadding='0' cellspacing='1' class='table_width'>");
                    Response.Write("<tr class='table_style_title'>");
                    Response.Write("<td width='40'>类型</td>");
                    Response.Write("<td>媒体名称</td>");
                    Response.Write("<td width='50'>大小(KB)</td>");
                    Response.Write("<td width='40'>播放</td>");
                    Response.Write("<td width='40'>下载</td>");
                    Response.Write("</tr>");

                    for (int i = 0; i < ds.Tables["sylatec_upfile"].Rows.Count; i++)
                    {

                        int ix = i + 1;
                        // Odd display numbers (1, 3, …) use table_style_color1 for the row; even
                        // ones use table_style_color2.
                        if (ix % 2 != 0)
                        {
                            Response.Write("<tr class='table_style_color1'>");
                            Response.Write("<td align='center' class='table_style_color1'><img src='" + strsite_url + imgsrc + "img/flash.gif' width='18' height='18' /></td>");
                            // (sum = sum + 1) increments sum and yields the new value inline,
                            // which gives (1), (2), … in row order.
                            Response.Write("<td class='table_style_color1'>(" + (sum = sum + 1) + ")" + Server.HtmlEncode(ds.Tables[0].Rows[i]["file_name"].ToString()) + "</td>");
                            Response.Write("<td class='table_style_color1'>" + Server.HtmlEncode(ds.Tables[0].Rows[i]["file_size"].ToString()) + "</td>");
                            string ext = "";
                            // An empty file_ext leaves ext empty. Check rejects it, so the row
                            // gets a plain play icon with no link.
                            if (ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString() != "")
                            {

                                ext = ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString();
                                // Drops the leading dot, so ".MP3" becomes "mp3".
                                ext = ext.Substring(1, ext.Length - 1).ToLower();

                            }
                            if ((Check(ext)))
                            {

                                Response.Write("<td width='40' align='center'>\n");
                                // Odd rows start playback through an onclick call to
                                // MM_openBrWindow, passing fileplay.aspx with the encoded
                                // file_path.
                                Response.Write("<img src='" + strsite_url + imgsrc + "img/play.gif' width='50' height='18' style='CURSOR: hand' onclick=\"MM_openBrWindow('fileplay.aspx?file=" + UrlParam(ds.Tables["sylatec_upfile"].Rows[i]["file_path"].ToString()) + "')\"/>\n");
                                Response.Write("</td>\n");
                            }
                            else
                            {
                                Response.Write("<td width='40' align='center'><img src='" + strsite_url + imgsrc + "img/play.gif' width='50' height='18' /></td>");

                            }
                            // The download link points directly at file_path and opens in a new
                            // window.
                            Response.Write("<td width='40' align='center'><a href='" + AttributeEncode(ds.Tables[0].Rows[i]["file_path"].ToString()) + "' target='_blank'><img src='" + strsite_url + imgsrc + "img/download.gif' width='50' height='18' /></a></td>");
                            Response.Write("</tr>");
                        }
                        else
                        {
                            Response.Write("<tr class='table_style_color2'>");
                            Response.Write("<td align='center' class='table_style_color2'><img src='" + strsite_url + imgsrc + "img/flash.gif' width='18' height='18' /></td>");
                            Response.Write("<td class='table_style_color1'>(" + (sum = sum + 1) + ")" + Server.HtmlEncode(ds.Tables[0].Rows[i]["file_name"].ToString()) + "</td>");
                            Response.Write("<td class='table_style_color1'>" + Server.HtmlEncode(ds.Tables[0].Rows[i]["file_size"].ToString()) + "</td>");
                            string ext = "";
                            if (ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString() != "")
                            {

                                ext = ds.Tables["sylatec_upfile"].Rows[i]["file_ext"].ToString();
                                ext = ext.Substring(1, ext.Length - 1).ToLower();

                            }

                            // Even rows use a plain link to fileplay.aspx that opens in a new
                            // window, instead of the onclick call.
                            if (Check(ext))
                            {
                                Response.Write("<td width='40' align='center'>");
                                Response.Write("<a href=fileplay.aspx?file=" + UrlParam(ds.Tables["sylatec_upfile"].Rows[i]["file_path"].ToString()) + " target='_blank'>");
                                Response.Write("<img src='" + strsite_url + imgsrc + "img/play.gif' width='50' height='18' />");
                                Response.Write("</a></td>");
                            }
                            else
                            {
                                Response.Write("<td width='40' align='center'><img src='" + strsite_url + imgsrc + "img/play.gif' width='50' height='18' /></td>");

                            }

                            Response.Write("<td width='40' align='center'><a href='" + AttributeEncode(ds.Tables[0].Rows[i]["file_path"].ToString()) + "' target='_blank'><img src='" + strsite_url + imgsrc + "img/download.gif' width='50' height='18' /></a></td>");

                            Response.Write("</tr>");
                        }
                    }
                }

            }
        }
    }
}
