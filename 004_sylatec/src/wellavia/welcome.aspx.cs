using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using DataBaseAccess;
using System.Text.RegularExpressions;

namespace wellavia
{
	/// <summary>
	/// welcome 的摘要说明。
	/// </summary>
	public class welcome : System.Web.UI.Page
	{

		/// <summary>
		/// Shared by all three query methods; each query returns a DataSet whose first table and
		/// first row are the only ones read.
		/// </summary>
		DataBaseAccess.AccessDataBase access = new AccessDataBase();

		protected string strTitle="";				//网站标题
		protected string strName="" ;                //站点名称
		protected int intLength = 0;                 //最大留言字数
		protected string strKess="";					//留言关键字
		protected string strSkin_Temp = "";
		private string username="";
        /// <summary>
        /// Stays empty when sylatec_setup has no rows, so the redirect and all links then become
        /// relative paths.
        /// </summary>
        public string strsite_url = "";
        /// <summary>
        /// Skin folder relative to strsite_url, set by SkinImg and prefixed to every image path in
        /// ResponseHTML.
        /// </summary>
        private string strimg = "";
        public string strCopyright = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
            //带端口路径
			PoweredUrl();

	
            //验证是否登录
            if (Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close")
            {
                // Returns before SkinImg and ResponseHTML, so the skin lookups run only when the
                // cookie exists, is non-empty and is not "close".
                Response.Redirect(strsite_url + "default.aspx");
            }
            else
            {                
                // SkinImg must run first because ResponseHTML concatenates strimg into each image
                // URL.
                strimg = SkinImg();                
                ResponseHTML();
            }
		}
       
		private void PoweredUrl()
        {
            string strdbsql = "select * from sylatec_setup";
            DataSet dsdb = access.ExceExecuteNonQuery(strdbsql, "sylatec_setup");
            if (dsdb.Tables[0].Rows.Count > 0)
                strsite_url = dsdb.Tables[0].Rows[0]["site_url"].ToString();

        }

        private string SkinImg()
        {
            //查询数据库获取皮肤相对路径
            string strdbsql = "select skin_aux from sylatec_skin where isdefault=1";
            DataSet dsdb = access.ExceExecuteNonQuery(strdbsql, "sylatec_skin");
            // Doubled single quotes in the stored template are collapsed back to one.
            string strSkin = dsdb.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''", "'");
            string strCssPath = "";
           // For href="/skins/blue/style.css" the lazy group stops before the character preceding
           // css", so NeedData is "/skins/blue/style".
           string  reg = "href=\"(?<NeedData>.*?)/*?.css\"";
            MatchCollection matArr = Regex.Matches(strSkin, reg);
            foreach (Match mat in matArr)
                strCssPath = mat.Groups["NeedData"].Value;
            // Drops the leading slash and keeps everything up to and including the last slash:
            // "/skins/blue/style" gives Substring(1, 11) = "skins/blue/".
            return strCssPath.Substring(1, strCssPath.LastIndexOf("/"));

        }
	

		//返回 html
		private void ResponseHTML()
		{

			// Without this cookie, username stays empty and the greeting shows no name.
			if(Request.Cookies["loginname"]!=null)
			{
			    HttpCookie cookie= Request.Cookies["loginname"];
			    username = cookie.Value.ToString();
			}

            string strSql = "select * from sylatec_setup";
            DataSet ds = access.ExceExecuteNonQuery(strSql, "sylatec_setup");
            strKess = ds.Tables[0].Rows[0]["site_keyword"].ToString();
            strName = ds.Tables[0].Rows[0]["site_name"].ToString() + "-";
            strTitle = strName + ds.Tables[0].Rows[0]["site_title"].ToString() + "|sylatec V1.0";
            // The stored max_comment_word text is parsed to an int.
            intLength = Convert.ToInt32(ds.Tables[0].Rows[0]["max_comment_word"].ToString());

            //判断Version
            DataSet ds1 = access.ExceExecuteNonQuery("select * from sylatec_logion", "sylatec_logion");
                if (ds1 != null)
			{
                    
                    // An isupfile value of 0 or 1 gives the product footer followed by
                    // site_copyright. A value of 2 gives site_copyright alone, and any other value
                    // leaves strCopyright empty.
                    if (Convert.ToInt32(ds1.Tables[0].Rows[0]["isupfile"].ToString()) == 0)
					strCopyright=" <div align='center'>SYLATEC  <a href='http://forum.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>"+ds.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
					if (Convert.ToInt32(ds1.Tables[0].Rows[0]["isupfile"].ToString()) == 1)
					strCopyright=" <div align='center'>SYLATEC  <a href='http://forum.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.vendor.example' target='_blank'>VENDOR CO.</a><br/>"+ds.Tables[0].Rows[0]["site_copyright"].ToString()+"</div>";
                    if (Convert.ToInt32(ds1.Tables[0].Rows[0]["isupfile"].ToString()) == 2)
					strCopyright=ds.Tables[0].Rows[0]["site_copyright"].ToString();

			}





			//进入内容区的表格...
			string strContent="<br/>\n";
			strContent+="<br/>\n";
			strContent+="<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='welcome_bg'>\n";
			strContent+="<tr>\n";
			strContent+="<td width='25' height='30'>&nbsp;</td>\n";
			// The cookie value is HTML-encoded here, so markup inside it is shown as text.
			strContent+="<td width='440' height='30' valign='bottom'><img src='"+strsite_url+strimg+"img/friend_ico.gif' width='18' height='18' align='absmiddle'>"+HttpUtility.HtmlEncode(this.username)+" 欢迎您</td>\n";
			strContent+="</tr>\n";
			strContent+="<tr align='center'>\n";
			strContent+="<td height='106' colspan='2'><a href='"+strsite_url+"user_alter.aspx'><img src='"+strsite_url+strimg+"img/xiugai.gif' width='125' height='39' border='0'></a> <a href='"+strsite_url+"changepasswd.aspx'><img src='"+strsite_url+strimg+"img/mima.gif' width='125' height='39' border='0'></a> <a href='"+strsite_url+"shopping_vehicle.aspx'><img src='"+strsite_url+strimg+"img/gouwu.gif' width='125' height='39' border='0'></a></td>\n";
			strContent+="</tr>\n";
			strContent+="<tr align='center' valign='top'>\n";
			strContent+="<td height='65' colspan='2'><a href='"+strsite_url+"shopping_order.aspx'><img src='"+strsite_url+strimg+"img/dingdan.gif' width='125' height='39' border='0'></a> <img src='"+strsite_url+strimg+"img/kuochong.gif' width='125' height='39'> <a href='#'><img src='"+strsite_url+strimg+"img/tuichu.gif' width='125' height='39' border='0'></a></td>\n";
			strContent+="</tr>\n";
			strContent+=" </table>\n";



            // Reloads the same default skin template that SkinImg parsed, this time for its
            // placeholders.
            string strSql1 = "select skin_aux from sylatec_skin where isdefault=1";
			DataSet ds2 = access.ExceExecuteNonQuery(strSql1,"sylatec_skin");
            string strSkin = ds2.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''", "'");
			strSkin = System.Text.RegularExpressions.Regex.Replace(strSkin, @"\${1}(copyright){1}\${1}", strCopyright, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			strSkin = strSkin.Replace("$content$",strContent+"<br><br><br>\n");

			strSkin_Temp = strSkin;

		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// Hooks Page_Load onto Load before base.OnInit runs.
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
