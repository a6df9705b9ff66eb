/*
 * Writes a short product list from sylatec_shop, one table per product, each with an optional
 * picture, name and price and a tag-stripped description. Page_Load overrides the default settings
 * with any t1–t5 query values and passes them to show_shopping. show_shopping runs one query for
 * the products and one more per product for its earliest picture.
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
    /// Show_Shopping 的摘要说明
    /// </summary>
    public partial class Show_Shopping : System.Web.UI.Page
    {
        private int t1 = 3;//个数
        private int t2 = 1;//价格选择
        private int t3 = 1;//长度
        private int t4 = 1;//分类名
        private int t5 = 10;//模块
        AccessDataBase access = new AccessDataBase();

        private void Page_Load(object sender, System.EventArgs e)
        {


            if (Request.QueryString["t1"] != null)
            {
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
                // Every value present must be numeric, or Convert.ToInt32 throws FormatException.
                t5 = Convert.ToInt32(Request.QueryString["t5"].ToString());
            }
            this.show_shopping(t1, t2, t3, t4, t5);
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
        /// <summary>
        /// Shortens txt to a display width where characters 0–255 count 1 and others count 2. It
        /// cuts at the first character that makes the running width reach length, and appends "..."
        /// only when ifshenglue is true. Empty or all-whitespace input returns an empty string.
        /// </summary>
        private string InterceptStr(string txt, int length, bool ifshenglue)
        {
            txt = txt.Trim();
            int oldlen, i, value;
            char[] a = txt.ToCharArray();
            oldlen = txt.Length;
            value = 0;

            if (oldlen >= 1)
            {
                for (i = 1; i <= oldlen; i++)
                {
                    if (a[i - 1] >= 0 && a[i - 1] <= 255) value = value + 1;
                    else value = value + 2;
                    if (value >= length)
                    {
                        txt = txt.Substring(0, i);
                        if (ifshenglue == true) { txt = txt + "..."; }
                        break;
                    }
                }
                return txt;
            }
            else
                return "";
        }
        /// <summary>
        /// Escapes &lt; and &gt; as entities and double quotes as &amp;quot;, and removes carriage
        /// returns and newlines. A null input yields an empty string.
        /// </summary>
        private string filt_html_b(string fString) //过滤上传的列表中代码
        {
            if (fString != null)
            {
                fString = fString.Replace(">", "&gt;");
                fString = fString.Replace("<", "&lt;");
                fString = fString.Replace(" ", " ");
                fString = fString.Replace("	", " ");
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
        private string stripHtml(string strHtml)
        {
            // Removes every <...> run, matching lazily and across newlines, then escapes any
            // leftover angle brackets. For example, <b>Hi</b> 3<4 becomes Hi 3&lt;4.
            Regex regEx = new Regex("<(.|\n)+?>");
            string strOutput = regEx.Replace(strHtml, "");
            strOutput = strOutput.Replace("<", "&lt;");
            strOutput = strOutput.Replace(">", "&gt;");
            return strOutput;
        }
        private string AttributeEncode(string value)
        {
            // Used for file_path and preview values placed inside single-quoted href and src
            // attributes.
            return Server.HtmlEncode(value).Replace("'", "&#39;");
        }
        private void show_shopping(int t1temp, int t2temp, int t3temp, int t4temp, int t5temp)
        {
            // t1temp goes straight into TOP, so the default of 3 selects three products.
            string sqls = "select top " + t1temp + " * from sylatec_shop";

            // Only t4temp 1 adds an ORDER BY, on shop_addtime ascending. Any other value leaves
            // the query without one.
            switch (t4temp)
            {
                case 1: //最新发布
                    sqls = sqls + " order by shop_addtime";
                    break;
            }


            DataSet da = access.ExceExecuteNonQuery(sqls, "sylatec_shop");
            for (int i = 0; i < da.Tables[0].Rows.Count; i++)
            {
                // Picks the earliest-added upload with Isphoto 3 whose logid equals the shop_id.
                // Product pictures share sylatec_upfile with photos and files.
                string sql2 = "select top 1 * from sylatec_upfile where Isphoto=3 and logid=" + da.Tables[0].Rows[i]["shop_id"].ToString() + " order by addtime";
                DataSet d2 = access.ExceExecuteNonQuery(sql2, "sylatec_upfile");
                Response.Write("<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='shop_table'>");
                Response.Write("<tr>");
                // A product without a picture row shows without one.
                if (d2.Tables[0].Rows.Count > 0)
                    Response.Write(" <td width='100'><div class='shop_pic'><span class='photo'><a href='" + AttributeEncode(d2.Tables[0].Rows[0]["file_path"].ToString()) + "'><img src='" + AttributeEncode(d2.Tables[0].Rows[0]["preview"].ToString()) + "' width='80' height='60' border='0' class='shop'></a></span></div></td>");

                // With t4temp 1, the product name links to shopping_read.aspx for that shop_id.
                if (t4temp == 1)
                { Response.Write(" <td valign='top'>【<a href='#'>商品分类</a>】<a href='shopping_read.aspx?id=" + da.Tables[0].Rows[i]["shop_id"].ToString() + "'><span class='font11_black_bold'>" + Server.HtmlEncode(da.Tables[0].Rows[i]["shop_name"].ToString()) + "</span></a><br>"); }
                // t2temp 1 adds the price followed by ￥ and the unit, for example 12.5￥/kg.
                if (t2temp == 1)
                    Response.Write("价格：<span class='font11_color'>" + Server.HtmlEncode(da.Tables[0].Rows[i]["shop_price"].ToString()) + "￥</span>/" + Server.HtmlEncode(da.Tables[0].Rows[i]["shop_unit"].ToString()) + "<br>");
                // The description passes through stripHtml, so tags are removed and stray angle
                // brackets are escaped. A detail link to shopping_read.aspx follows it.
                Response.Write("说明：" + stripHtml(da.Tables[0].Rows[i]["shop_text"].ToString()) + "[<a href='shopping_read.aspx?id=" + da.Tables[0].Rows[i]["shop_id"].ToString() + "'>详细信息</a>]</td>");
                Response.Write("</tr>");
                Response.Write("<tr>");
                // A one-pixel gray image spanning both columns separates one product from the
                // next.
                Response.Write(" <td height='10' colspan='2'><img src='images/gray_point.gif' width='100%' height='1'></td>");
                Response.Write("</tr>");
                Response.Write("</table>");
            }
        }
    }
}
