/*
 * Writes a list of site statistics straight into the response: five row counts queried through
 * AccessDataBase and a visit total read from application state. Page_Load, attached to Load in
 * InitializeComponent, runs LoadCount. LoadCount emits one <li> per figure and adds no surrounding
 * list element of its own.
 */
using System;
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
    /// Show_Count 的摘要说明
    /// </summary>
    public partial class Show_Count : System.Web.UI.Page
    {
        /// <summary>
        /// One data-access instance per page request; every table count below goes through it.
        /// </summary>
        AccessDataBase accdb = new AccessDataBase();

        private void Page_Load(object sender, System.EventArgs e)
        {
            LoadCount();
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
        private void LoadCount()
        {
            // Each count is its own database round trip. A whole-number double prints without a
            // decimal part, so a count of 12 appears as 12.
            double count1 = accdb.ExceExecuteScalar("select Count(*) from sylatec_article");
            // Photos and other uploads share sylatec_upfile. Isphoto 1 marks photos and 2 marks
            // other files, matching the labels written below.
            double count2 = accdb.ExceExecuteScalar("select Count(*) from sylatec_upfile where Isphoto=1");
            double count3 = accdb.ExceExecuteScalar("select Count(*) from sylatec_upfile where Isphoto=2");
            double count4 = accdb.ExceExecuteScalar("select Count(*) from sylatec_shop");
            double count5 = accdb.ExceExecuteScalar("select Count(*) from sylatec_message");
            double count6 = Convert.ToDouble(Application["LoginTimes"].ToString());

            // The order of the writes fixes the display order: articles, photos, files, products,
            // messages, then visits.
            Response.Write("<li>");
            Response.Write("文章数:");
            Response.Write(count1.ToString());
            Response.Write("</li>");

            Response.Write("<li>");
            Response.Write("照片数:");
            Response.Write(count2.ToString());
            Response.Write("</li>");

            Response.Write("<li>");
            Response.Write("文件数:");
            Response.Write(count3.ToString());
            Response.Write("</li>");

            Response.Write("<li>");
            Response.Write("商品数:");
            Response.Write(count4.ToString());
            Response.Write("</li>");

            Response.Write("<li>");
            Response.Write("留言数:");
            Response.Write(count5.ToString());
            Response.Write("</li>");

            Response.Write("<li>");
            Response.Write("访问数:");
            Response.Write(count6.ToString());
            Response.Write("</li>");
        }
    }
}
