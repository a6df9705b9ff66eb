/*
 * Serves as the entry page: it refuses visitors whose address is listed in sylatec_restrict, and
 * it routes everyone else by the site state stored in sylatec_setup. Page_Load first runs Hmd. If
 * the visitor passes, it loads the site_url prefix through PoweredUrl, reads web_state and records
 * "open" or "close" in both a StateOpenClose cookie and the session. It then redirects to
 * close.aspx, a custom home page or main.aspx. Other pages can read that cookie to tell whether
 * the visitor came through here, while a blocked visitor gets only an alert script and no
 * redirect.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using DataBaseAccess;
namespace sylatec
{
    public class _default :System.Web.UI.Page
    {
        /// <summary>
        /// One database helper per page instance, shared by Page_Load, Hmd and PoweredUrl; each
        /// call runs its own query.
        /// </summary>
        private DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();
        /// <summary>
        /// Prefix placed before every redirect target, so PoweredUrl must run before any redirect
        /// is built. Example: site_url "/site/" turns main.aspx into "/site/main.aspx".
        /// </summary>
        public string strsite_url ="";
        private void Page_Load(object sender, System.EventArgs e)
        {
           if (Hmd())
           {
               PoweredUrl();
               // Created without an expiry, so the browser keeps it only for its current session;
               // it reaches the response only in the two branches below.
               HttpCookie cookie = new HttpCookie("StateOpenClose");
               string iStrState1 = "select *  from sylatec_setup";
               // Row 0 of sylatec_setup is read without checking the row count, so an empty setup
               // table throws here.
               DataSet sqldate = access.ExceExecuteNonQuery(iStrState1, "sylatec_setup");
               if (sqldate.Tables[0].Rows[0]["web_state"].ToString() == "1") //web_state为1表示网站状态是关闭，为0表示网站是开启
               {
                   cookie.Value = "close";
                   Response.Cookies.Add(cookie);
                   Session["StateOpenClose"]=cookie.Value;
                   // The closing message is HTML-encoded first and then URL-encoded, so it travels
                   // as a single query value; Redirect ends the response here.
                   Response.Redirect(strsite_url+"close.aspx?info=" + Server.UrlEncode(Server.HtmlEncode(sqldate.Tables[0].Rows[0]["web_state_content"].ToString())));//关闭url 并且挎带参数 等待等待下一个被请求的页面获取对比
               }
               else if (sqldate.Tables[0].Rows[0]["web_state"].ToString() == "0")
               {
                   cookie.Value = "open";
                   Response.Cookies.Add(cookie);
                   Session["StateOpenClose"]=cookie.Value;
                   if (sqldate.Tables[0].Rows[0]["customize_url"].ToString().Length > 0) //如果设置了自定义首页
                       Response.Redirect(strsite_url + sqldate.Tables[0].Rows[0]["customize_url"].ToString()); //自定义显示的首页
                   else
                       Response.Redirect(strsite_url + "main.aspx"); //自动显示的首页
               }
           }
           else
           { 
            //ip在黑名单中，提示用户
               this.Page.RegisterStartupScript("hmd", "<script>alert('\u60a8\u7684IP\u5730\u5740\u88ab\u5217\u5165\u9ed1\u540d\u5355\uff0c\u8bf7\u8054\u7cfb\u7f51\u7ad9\u7ba1\u7406\u5458!');</script>");
           }

        }

        #region IP黑名单检查方法
        /// <summary>
        /// 检查访问者IP是否不在黑名单中
        /// </summary>
        /// <returns>不在黑名单返回true，在黑名单返回false</returns>
        private bool Hmd()
        {
            
            //如果ip不在黑名单返回true,如果在黑名单返回false;
            DataSet hmd = access.ExceExecuteNonQuery("select * from sylatec_restrict", "table4");
            // Every restricted row is loaded and scanned in memory; when the table is empty the
            // check passes and everyone gets through.
            int intrestrict_ip =hmd.Tables[0].Rows.Count;
            if (intrestrict_ip > 0)
            {
                string ip = this.Page.Request.UserHostAddress.ToString();
                for (int i = 0; i < hmd.Tables[0].Rows.Count; i++)
                {  //如果读到在黑名单
                    if (ip.Equals(hmd.Tables[0].Rows[i]["restrict_ip"].ToString()))
                    {
                        return false;
                    }

                }
                return true;
             }
            return true;
        }
        #endregion

        #region Web 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        protected override void OnInit(EventArgs e)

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
        /// Shared by every redirect. strsite_url stays empty when sylatec_setup has no rows.
        /// </summary>
        private void PoweredUrl()
        {
            string strSql = "select * from sylatec_setup";
            DataSet Poweredsql = access.ExceExecuteNonQuery(strSql, "sylatec_setup");
            if (Poweredsql.Tables[0].Rows.Count > 0)
            {
                strsite_url = Poweredsql.Tables[0].Rows[0]["site_url"].ToString();
            }

        }
    }

}
