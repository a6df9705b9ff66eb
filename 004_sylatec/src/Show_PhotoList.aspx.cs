/*
 * Writes a configurable list of photo log entries as <li> items, driven entirely by query values.
 * t1 sets how many entries, t2 the title's display width, t3 the sort order, t4 whether a category
 * prefix appears, and t5 holds three 0/1 flags for date, view count and reply count. Page_Load
 * reads whichever values are present and calls LoadPhotoListBind, which builds the query and hands
 * the result to IsShow. IsShow may run further queries for each row, for the category name and the
 * photo count.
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
    /// Show_PhotoList 的摘要说明
    /// </summary>
    public partial class Show_PhotoList : System.Web.UI.Page
    {
        AccessDataBase accdb = new AccessDataBase();

        private int t1 = 0;
        private int t2 = 0;
        private int t3 = 0;
        private int t4 = 0;
        /// <summary>
        /// Three flag characters, one each for date, views and replies. A value shorter than three
        /// characters makes the Substring checks in IsShow throw.
        /// </summary>
        private string t5 = "000";

        private void Page_Load(object sender, System.EventArgs e)
        {

            if (Request.QueryString["t1"] != null)
            {
                // Each numeric value goes through Convert.ToInt32, which throws FormatException on
                // non-numeric text.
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
            this.LoadPhotoListBind();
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
        private void LoadPhotoListBind()
        {
            // A t1 of 0, the default, writes nothing.
            if (t1 > 0)
            {
                //定义数据库操作语句
                string sqls = "select top " + t1.ToString() + " * from sylatec_photo_log";
                DataSet ds = new DataSet();
                // Only t3 values 1, 2 and 3 run a query; any other value writes nothing.
                switch (t3)
                {
                    case 1: //最新发布
                        sqls = sqls + " order by addtime desc";
                        ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_photo_log");
                        IsShow(ds);
                        break;
                    case 2: //最多浏览
                        sqls = sqls + " order by photolog_view_num desc";
                        ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_photo_log");
                        IsShow(ds);
                        break;
                    case 3: //最佳评论
                        sqls = sqls + " order by photolog_text_num desc";
                        ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_photo_log");
                        IsShow(ds);
                        break;



                }
            }
        }
        private void IsShow(DataSet ds)
        {
            if (ds.Tables["sylatec_photo_log"].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables["sylatec_photo_log"].Rows.Count; i++)
                {
                    Response.Write("<li>");
                    // t4 0 writes no category. t4 1 writes the category in 【】 brackets, followed
                    // by a non-breaking space.
                    if (t4 == 0)
                    {
                    }
                    else if (t4 == 1)
                    {
                        // A type id of "0" is shown as 【未分类】 without a lookup.
                        if (ds.Tables["sylatec_photo_log"].Rows[i]["photolog_type_id"].ToString() == "0")
                        {
                            Response.Write("【未分类】");
                        }
                        else
                        {
                            string sqls = "select class_name from sylatec_photo_class where class_id=" + ds.Tables["sylatec_photo_log"].Rows[i]["photolog_type_id"].ToString();
                            // This adds one query per row. A missing or empty class name also
                            // falls back to 【未分类】.
                            string class_name = accdb.ExceExecuteScalar2(sqls);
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
                    string topic = ds.Tables["sylatec_photo_log"].Rows[i]["photolog_topic"].ToString();
                    string temp = "";
                    // The title and photo count appear only when t2 is positive. With t2 at 0, an
                    // item holds at most the category and the flagged values.
                    if (t2 > 0)
                    {
                        temp = SpliStr_Contents(topic, t2, true);
                        Response.Write(Server.HtmlEncode(temp));
                        Response.Write("&nbsp;");
                        // Counts this entry's photos (Isphoto 1) and shows the total as (n)张.
                        int number = accdb.ExceExecuteScalar("select Count(*) from sylatec_upfile where Isphoto=1 and logid=" + ds.Tables["sylatec_photo_log"].Rows[i]["photolog_id"].ToString());
                        Response.Write("(" + number.ToString() + ")张");
                    }
                    // The " | " separator is written once if any of the three flags is 1. For
                    // example, t5=010 gives " | 点击数:" followed by the view count.
                    if (t5.Substring(0, 1) == "1" || t5.Substring(1, 1) == "1" || t5.Substring(2, 1) == "1") { Response.Write(" | "); }
                    if (t5.Substring(0, 1) == "0")
                    {
                    }
                    else if (t5.Substring(0, 1) == "1")
                    {
                        Response.Write("日期:");
                        Response.Write(ds.Tables["sylatec_photo_log"].Rows[i]["addtime"].ToString());
                        Response.Write("&nbsp;");
                    }
                    if (t5.Substring(1, 1) == "0")
                    {
                    }
                    else if (t5.Substring(1, 1) == "1")
                    {
                        Response.Write("点击数:");
                        Response.Write(ds.Tables["sylatec_photo_log"].Rows[i]["photolog_view_num"].ToString());
                        Response.Write("&nbsp;");
                    }
                    if (t5.Substring(2, 1) == "0")
                    {
                    }
                    else if (t5.Substring(2, 1) == "1")
                    {
                        Response.Write("回复数:");
                        Response.Write(ds.Tables["sylatec_photo_log"].Rows[i]["photolog_text_num"].ToString());
                        Response.Write("&nbsp;");
                    }
                    Response.Write("</li>");
                }

            }
        }
        /// <summary>
        /// Cuts txt to a display width. Characters 0–255 count 1 and all others count 2. Once the
        /// running width reaches length, the text is cut there and "..." is appended. For length 5
        /// and ab中文字 the widths run 1, 2, 4, 6, so the result is ab中文.... Text whose total width
        /// stays below length is returned whole, only trimmed.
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

                    // Reaching length exactly also truncates, so abcde at length 5 becomes
                    // abcde....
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
