/*
 * Writes the site's link block, stored in the setup table, to the response as raw HTML without
 * encoding.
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
    /// Show_Friends 的摘要说明
    /// </summary>
    public partial class Show_Friends : System.Web.UI.Page
    {
        AccessDataBase accdb = new AccessDataBase();

        private void Page_Load(object sender, System.EventArgs e)
        {
            Loadfriends();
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
        private void Loadfriends()
        {
            string sqls;
            string my_Links = "";
            sqls = "select * from sylatec_setup";
            // The result table is named sylatec_setup so that the code below can look it up by
            // that name.
            DataSet ds = accdb.ExceExecuteNonQuery(sqls, "sylatec_setup");
            if (ds.Tables["sylatec_setup"].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables["sylatec_setup"].Rows.Count; i++)
                {
                    // Each pass overwrites my_Links, so only the last setup row's upset_links is
                    // written. With no rows, an empty string is written.
                    my_Links = ds.Tables["sylatec_setup"].Rows[i]["upset_links"].ToString();
                }
            }
            Response.Write(my_Links);
        }
    }
}
