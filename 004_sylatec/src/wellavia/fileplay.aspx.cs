/*
 * Builds a file-playing page only for visitors who came through the entry page while the site was
 * open; everyone else is sent back to default.aspx. Page_Load calls PoweredUrl first so that this
 * redirect carries the site_url prefix, and only then checks the StateOpenClose cookie. If the
 * check passes, it fills the protected strings from the query string, sylatec_setup and
 * sylatec_logion: the file parameter, keywords, name, title and a footer chosen by isupfile.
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
namespace wellavia
{
    public class fileplay : System.Web.UI.Page
    {
        /// <summary>
        /// These strings start empty and keep that value whenever the cookie check redirects.
        /// </summary>
        protected string strmove = "";
        protected string strTitle = "";
        protected string strName = "";
        protected string strKess = "";
        protected string strCopyright = "";
        public string strsite_url = "";
        private DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();
        private void Page_Load(object sender, System.EventArgs e)
        {
            PoweredUrl();
            // A missing, empty or "close" cookie redirects; any other value, not only "open", lets
            // the page be built.
            if (Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close") //如果cookie为空或网站关闭
            {
                Response.Redirect(strsite_url +"default.aspx");
            }
            else
            {
                if (Request.QueryString["file"] != null) //获取文件路径参数
                    strmove = Server.HtmlEncode(Server.HtmlDecode(Request.QueryString["file"]));

                string strSql = "select * from sylatec_setup";
                DataSet ds = access.ExceExecuteNonQuery(strSql, "sylatec_setup");
                strKess = ds.Tables[0].Rows[0]["site_keyword"].ToString();
                strName = ds.Tables[0].Rows[0]["site_name"].ToString() + "-";
                // Example: site_name "A" and site_title "B" give the title "A-B|sylatec V1.0".
                strTitle = strName + ds.Tables[0].Rows[0]["site_title"].ToString()+"|sylatec V1.0";
                DataSet dslog = access.ExceExecuteNonQuery("select * from sylatec_logion", "sylatec_logion");
                if (dslog != null)
                {
                    // isupfile selects the footer: 0 and 1 produce the same credit block followed
                    // by site_copyright, 2 produces site_copyright alone, and any other number
                    // leaves strCopyright empty.
                    if (System.Convert.ToInt32(dslog.Tables[0].Rows[0]["isupfile"].ToString()) == 0)
                        strCopyright = " <div align='center'>" + "SYLATEC" + " " + " <a href='http://forum.vendor.example' target='_blank'>" + "V1.0" + "</a> " + "&copy;2007" + " " + "POWERED BY " + "<a href='http://www.vendor.example' target='_blank'>" + "VENDOR CO." + "</a><br/>" + ds.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                    if (System.Convert.ToInt32(dslog.Tables[0].Rows[0]["isupfile"].ToString()) == 1)
                        strCopyright = " <div align='center'>" + "SYLATEC" + " " + " <a href='http://forum.vendor.example' target='_blank'>" + "V1.0" + "</a> " + "&copy;2007" + " " + "POWERED BY " + "<a href='http://www.vendor.example' target='_blank'>" + "VENDOR CO." + "</a><br/>" + ds.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>";
                    if (System.Convert.ToInt32(dslog.Tables[0].Rows[0]["isupfile"].ToString()) == 2)
                        strCopyright =ds.Tables[0].Rows[0]["site_copyright"].ToString() ;
                }
                   
          }
        }
        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent attaches Page_Load to the Load event; without that call none of the
        /// logic above would run.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        /// <summary>
        /// Same lookup as on the entry page; strsite_url stays empty when sylatec_setup has no
        /// rows, which leaves redirect targets relative.
        /// </summary>
        private void PoweredUrl()
        {
            string strSql = "select * from sylatec_setup";
            DataSet dsPowered = access.ExceExecuteNonQuery(strSql, "sylatec_setup");
            if (dsPowered.Tables[0].Rows.Count > 0)
            {
                strsite_url = dsPowered.Tables[0].Rows[0]["site_url"].ToString();
            }

        }
    }
}
