/*
 * Writes a list of file-log entries as bare <li> items into the response, driven entirely by
 * query-string options. Page_Load parses t1 to t5 into fields, then LoadFilesListBind builds a TOP
 * query on sylatec_files_log sorted by date or view count and hands the DataSet to IsShow, which
 * renders each row. IsShow may run one extra query per row for the category name and another for
 * the attached-file count, and uses SpliStr_Contents to shorten topics. Nothing is written unless
 * t1 is positive and t3 is 1 or 2.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataBaseAccess;
namespace sylatec
{
    /// <summary>
    /// Show_Files 的摘要说明
    /// </summary>
    public partial class Show_Files : System.Web.UI.Page
    {
        AccessDataBase accdb = new AccessDataBase();


        /// <summary>
        /// Row count for the TOP clause; the default 0 suppresses the list.
        /// </summary>
        private int t1 = 0;
        /// <summary>
        /// Width budget for topic truncation; when it is 0, neither the topic nor the file count is
        /// written.
        /// </summary>
        private int t2 = 0;
        /// <summary>
        /// Sort mode: 1 orders by addtime and 2 by fileslog_view_num, both descending; any other
        /// value renders nothing.
        /// </summary>
        private int t3 = 0;
        /// <summary>
        /// When 1, each item starts with its category name in brackets; 0 and other values add no
        /// prefix.
        /// </summary>
        private int t4 = 0;
        /// <summary>
        /// Two flag characters: the first shows the date and the second the view count, each when
        /// it is '1'. A value shorter than two characters makes Substring throw in IsShow.
        /// </summary>
        private string t5 = "00";

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["t1"] != null)
            {
                // Convert.ToInt32 throws FormatException for non-numeric values, so a malformed t1
                // to t4 aborts the request.
                t1 = Convert.ToInt32(Request.QueryString["t1"].ToString());
            }
            if (Request.QueryString["t2"] != null)
            {
                t2 = Convert.ToInt32(Request.QueryString["t2"].ToString());
            }
            if (Request.QueryString["t3"] != null)
            {
                t3 = Convert.ToInt32(Request.QueryString["t3"].ToString());
            }
            if (Request.QueryString["t4"] != null)
            {
                t4 = Convert.ToInt32(Request.QueryString["t4"].ToString());
            }
            if (Request.QueryString["t5"] != null)
            {
                t5 = Request.QueryString["t5"].ToString();
            }
            this.LoadFilesListBind();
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
        private void LoadFilesListBind()
        {
            if (t1 > 0)
            {
                // Only the integer t1 enters the SQL text; t3 picks the ORDER BY clause from fixed
                // strings.
                string sqls = "select top " + t1.ToString() + " * from sylatec_files_log";
                DataSet ds = new DataSet();
                switch (t3)
                {
                    case 1: //按日期

                        sqls = sqls + " order by addtime desc";
                        // IsShow looks the table up by the name passed here, so both names must
                        // match.
                        ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_files_log");
                        IsShow(ds);
                        break;
                    case 2: //按点击数
                        sqls = sqls + " order by fileslog_view_num desc";
                        ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_files_log");
                        IsShow(ds);
                        break;
                }
            }
        }
        private void IsShow(DataSet ds)
        {
            if (ds.Tables["sylatec_files_log"].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables["sylatec_files_log"].Rows.Count; i++)
                {
                    Response.Write("<li>");
                    if (t4 == 0)
                    {
                    }
                    else if (t4 == 1)
                    {
                        // A type id of "0" is shown as uncategorised without querying
                        // sylatec_files_class.
                        if (ds.Tables["sylatec_files_log"].Rows[i]["fileslog_type_id"].ToString() == "0")
                        {
                            Response.Write("【未分类】");
                        }
                        else
                        {

                            string sqls = "select class_name from sylatec_files_class where class_id=" + ds.Tables["sylatec_files_log"].Rows[i]["fileslog_type_id"].ToString();
                            string class_name = accdb.ExceExecuteScalar2(sqls);
                            // A class id with no matching row also falls back to the uncategorised
                            // label.
                            if (class_name == "" || class_name == string.Empty)
                            {
                                Response.Write("【未分类】");
                            }
                            else
                            {
                                Response.Write("【" + Server.HtmlEncode(class_name) + "】");
                            }

                        }
                        Response.Write("&nbsp;");
                    }
                    string topic = ds.Tables["sylatec_files_log"].Rows[i]["fileslog_topic"].ToString();
                    string temp = "";
                    if (t2 > 0)
                    {
                        // Truncates by display width; for example, with t2=10 a long ASCII topic
                        // becomes its first ten characters plus "...".
                        temp = SpliStr_Contents(topic, t2, true);
                        Response.Write(Server.HtmlEncode(temp));
                        Response.Write("&nbsp;");
                        // Counts only files (Isphoto=2) that belong to this entry.
                        int number = accdb.ExceExecuteScalar("select Count(*) from sylatec_upfile where Isphoto=2 and logid=" + ds.Tables["sylatec_files_log"].Rows[i]["fileslog_id"].ToString());
                        // The count from the query above is written after the topic, in
                        // parentheses.
                        Response.Write("(" + number.ToString() + ")张");
                    }

                    // Writes the " | " separator once if either the date or the view count will
                    // follow.
                    if (t5.Substring(0, 1) == "1" || t5.Substring(1, 1) == "1") { Response.Write(" | "); }
                    if (t5.Substring(0, 1) == "0")
                    {
                    }
                    else if (t5.Substring(0, 1) == "1")
                    {
                        Response.Write("日期:");
                        Response.Write(ds.Tables["sylatec_files_log"].Rows[i]["addtime"].ToString());
                        Response.Write("&nbsp;");
                    }
                    if (t5.Substring(1, 1) == "0")
                    {
                    }
                    else if (t5.Substring(1, 1) == "1")
                    {
                        Response.Write("点击数:");
                        Response.Write(ds.Tables["sylatec_files_log"].Rows[i]["fileslog_view_num"].ToString());
                        Response.Write("&nbsp;");
                    }
                    Response.Write("</li>");
                }

            }
        }
        /// <summary>
        /// Shortens text by display width. Characters with code 0 to 255 count 1 and all others
        /// count 2; as soon as the running total reaches length, the text is cut after the current
        /// character and "..." is appended. For "中文字" with length 3, the totals run 2 then 4,
        /// giving "中文...". For "abcd" with length 4, the total reaches 4 on the last character,
        /// giving "abcd...". Text whose total stays below length is returned trimmed and otherwise
        /// unchanged, and empty or all-whitespace text returns "".
        /// </summary>
        private string SpliStr_Contents(string txt, int length, bool isSL)
        {
            txt = txt.Trim();
            int oldlen, i, value;
            char[] a = txt.ToCharArray();
            oldlen = txt.Length;
            value = 0;
            if (txt.Length >= 1)
            {
                for (i = 1; i <= oldlen; i++)
                {
                    if (a[i - 1] >= 0 && a[i - 1] <= 255) value = value + 1;
                    else value = value + 2;

                    if (value >= length)
                    {
                        txt = txt.Substring(0, i);
                        txt = txt + "...";
                        break;
                    }
                }
                return txt;
            }
            else
                return "";
        }
    }
}
