/*
 * Writes the photo categories straight into the response as HTML links, ordered by class_id_sort.
 * Each link points to /photo.aspx?typeidtemp=<class_id>, which the album page reads to preselect
 * that category. The t1 query value picks the layout when the page loads: 0 gives inline anchors
 * separated by non-breaking spaces, and 1 gives list items. Any other value, or no t1 at all,
 * writes nothing. Both layouts run the same query through one AccessDataBase instance and close
 * the reader once every row is written.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.OleDb;
//引用XML成名空间

using DataBaseAccess;

namespace sylatec
{
    public class Photo_Class : System.Web.UI.Page
    {
        /// <summary>
        /// One database helper per page instance; both loaders take their data readers from it.
        /// </summary>
        AccessDataBase accdb = new AccessDataBase();
        int t1;
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["t1"] != null)
            {
                // A t1 value that is not an integer makes Convert.ToInt32 throw before any output
                // is written.
                t1 = Convert.ToInt32(Request.QueryString["t1"].ToString());
                if (t1 == 0)
                    LoadHorizontal();
                else if (t1 == 1)
                    LoadVertical();
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void  OnInit(EventArgs e)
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
        #endregion // 横排反馈

        private void LoadHorizontal()
        {
            // Both layouts share this query, so they always list the same categories in the same
            // order.
            string strSql = "select * from sylatec_photo_class order by class_id_sort";
            OleDbDataReader sqlsRead = accdb.DataReader(strSql);
            while (sqlsRead.Read())
            {
                // The class_id becomes the typeidtemp value, which photo.aspx converts to an
                // integer to choose the dropdown entry.
                Response.Write("<a href='/photo.aspx?typeidtemp=" + sqlsRead["class_id"].ToString() + "'>");
                Response.Write(sqlsRead["class_name"].ToString());
                Response.Write("</a>&nbsp;");
            }
            // The reader is closed after the last row so the connection behind it is released.
            sqlsRead.Close();
        }

        // 垂直反馈
        private void LoadVertical()
        {
            string strSql = "select * from sylatec_photo_class order by class_id_sort";
            OleDbDataReader sqlsRead = accdb.DataReader(strSql);
            while (sqlsRead.Read())
            {
                // Only the li items are written here; any surrounding list element has to come
                // from the markup that hosts this output.
                Response.Write("<li>");
                Response.Write("<a href='/photo.aspx?typeidtemp=" + sqlsRead["class_id"].ToString() + "'>");
                Response.Write(sqlsRead["class_name"].ToString());
                Response.Write("</a>");
                Response.Write("</li>");
            }
            sqlsRead.Close();
        }
    }
}
