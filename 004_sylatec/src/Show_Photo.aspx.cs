/*
 * Renders the newest photos across all visible photo logs as linked thumbnails. The t1 query value
 * sets how many are shown. LoadRecord joins sylatec_upfile with sylatec_photo_log, so it shows
 * only photos (Isphoto 1) whose log has photolog_ishide 0, newest first.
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
    /// Show_Photo 的摘要说明
    /// </summary>
    public partial class Show_Photo : System.Web.UI.Page
    {
        AccessDataBase accdb = new AccessDataBase();
        /// <summary>
        /// Number of photos to show. It stays 0 when t1 is absent, in which case nothing is
        /// written.
        /// </summary>
        private int t1 = 0;
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["t1"] != null)
            {
                // A non-numeric t1 makes Convert.ToInt32 throw FormatException.
                t1 = Convert.ToInt32(Request.QueryString["t1"].ToString());
                LoadRecord(t1);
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

        private void LoadRecord(int number)
        {
            // A count of zero or below skips the query, so no TOP clause is built from it.
            if (number > 0)
            {

                string sqls;
                // The count goes straight into TOP. For example, t1=6 selects the six most
                // recently added photos from visible logs.
                sqls = "select top " + number.ToString() + " * from sylatec_upfile f INNER JOIN sylatec_photo_log l ON f.logid = l.photolog_id  WHERE f.Isphoto=1 and l.photolog_ishide=0  order by f.addtime desc";
                DataSet ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_upfile");
                string path = "";
                string previewpath = "";
                if (ds.Tables["sylatec_upfile"].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables["sylatec_upfile"].Rows.Count; i++)
                    {
                        path = ds.Tables["sylatec_upfile"].Rows[i]["file_path"].ToString();
                        previewpath = ds.Tables["sylatec_upfile"].Rows[i]["preview"].ToString();
                        Response.Write("<div class='photo_pic'>");
                        Response.Write("<span class='photo'>");
                        // Same markup as the per-entry photo list: a link to photo_read.aspx
                        // carrying the log id and fileid, wrapped around the encoded preview
                        // image.
                        Response.Write("<a href='photo_read.aspx?id=" + ds.Tables["sylatec_upfile"].Rows[i]["logid"].ToString() + "&photoid=" + ds.Tables["sylatec_upfile"].Rows[i]["fileid"].ToString() + "' target='_blank'>");
                        Response.Write("<img src='" + Server.HtmlEncode(previewpath).Replace("'", "&#39;") + "'>");
                        Response.Write("</a>");
                        Response.Write("</span>");
                        Response.Write("</div>");
                    }
                }
            }
        }
    }
}
