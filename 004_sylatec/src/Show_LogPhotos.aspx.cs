/*
 * Renders the photo thumbnails of one log entry, chosen by the id query value, as linked preview
 * images. Page_Load parses id and calls LoadRecord. LoadRecord queries rows with isphoto 1 for
 * that entry, newest first, and writes one div per photo.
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
    /// Show_LogPhotos 的摘要说明
    /// </summary>
    public partial class Show_LogPhotos : System.Web.UI.Page
    {
        AccessDataBase accdb = new AccessDataBase();

        private int logid = 0;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["id"] != null)
            {
                // Convert.ToInt32 throws FormatException on a non-numeric id. An absent id leaves
                // logid at 0, and nothing is written.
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
        private void LoadRecord()
        {
            // An id of zero or below skips the query entirely, so the response gets no photo
            // markup.
            if (logid > 0)
            {
                string sqls;
                sqls = "select f.* from sylatec_upfile f where f.logid=" + logid + "  and f.isphoto=1 ";
                //排序
                sqls = sqls + " order by f.addtime desc";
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

                        // Each thumbnail links to photo_read.aspx, passing the entry id and the
                        // photo's fileid, and opens in a new window.
                        Response.Write("<a href='photo_read.aspx?id=" + ds.Tables["sylatec_upfile"].Rows[i]["logid"].ToString() + "&photoid=" + ds.Tables["sylatec_upfile"].Rows[i]["fileid"].ToString() + "' target='_blank'>");

                        // The preview path is HTML-encoded, and apostrophes are replaced with
                        // &#39; as well, because the src attribute is single-quoted.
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
