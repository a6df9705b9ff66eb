/*
 * Renders the order list page: a greeting bar, a table of up to 20 orders per page and a pager,
 * all placed inside the default skin. Page_Load first calls PoweredUrl to learn the site URL. It
 * then redirects to default.aspx unless the StateOpenClose cookie holds a non-empty value other
 * than "close". On a first (non-postback) request it calls LoadShoporder, which reads the setup
 * and logion rows, the default skin, the current order page and the order count. Its only output
 * is the public P_contents string plus the title and keyword fields, so on a postback P_contents
 * stays empty.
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
public class shopping_order : System.Web.UI.Page
{   
    /// <summary>
    /// One-based page number taken from the Page query value, or 1 when that value is absent.
    /// </summary>
    private int CurrentPage;
    private int PageSize;
    private DataBaseAccess.AccessDataBase accdb = new DataBaseAccess.AccessDataBase();
    public string P_title = "";
    public string P_Keyword = "";
    public string P_description = "";
    string username;
    public string P_contents = "";
    public string strCopyright = "";
    private int sum = 0;
    /// <summary>
    /// Total page count, computed as ceiling(record count / PageSize).
    /// </summary>
    private int dPages = 0;
    private int dRecordCount = 0;
    private int dCurrentPage = 1;
    public string strsite_url = "";
    private void Page_Load(object sender, EventArgs e)
    {    
        PoweredUrl();
        // Response.Redirect(url) ends the response by default, so the else branch only runs when
        // the cookie check passes.
        if (Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close")             
            Response.Redirect(strsite_url + "default.aspx");
        else if (!IsPostBack)                   
            LoadShoporder();
    } 
    protected override void OnInit(EventArgs e)
    {
        // Page_Load is attached here, before base.OnInit, so the handler is in place when the Load
        // event fires.
        InitializeComponent();
        base.OnInit(e);
    }
    private void InitializeComponent()
    {
        this.Load += new System.EventHandler(this.Page_Load);
    }
    /// <summary>
    /// Leaves strsite_url empty when sylatec_setup has no rows, which turns the redirect target
    /// into the relative path default.aspx.
    /// </summary>
    private void PoweredUrl()
    {
        string strSite = "select * from sylatec_setup";
        System.Data.DataSet dsSite = accdb.ExceExecuteNonQuery(strSite, "sylatec_setup");
        if (dsSite.Tables[0].Rows.Count > 0)
        {
            strsite_url = dsSite.Tables[0].Rows[0]["site_url"].ToString();
        } 
    }
    private void LoadShoporder()
    {
        string strSite = "select * from sylatec_setup";
        System.Data.DataSet dsSite = accdb.ExceExecuteNonQuery(strSite, "sylatec_setup");
        if (dsSite.Tables[0].Rows.Count > 0)
        {
            string tempsite_name = dsSite.Tables[0].Rows[0]["site_name"].ToString();
            string tempsite_title = dsSite.Tables[0].Rows[0]["site_title"].ToString();
            // Joins site_name, a dash, site_title and a fixed suffix; for example, "Shop" and
            // "Home" give "Shop-Home" followed by the suffix.
            P_title = tempsite_name + "-" + tempsite_title + "|sylatec V1.0";
            P_Keyword = dsSite.Tables[0].Rows[0]["site_keyword"].ToString();        
            DataSet dsLogion = accdb.ExceExecuteNonQuery("select * from sylatec_logion", "sylatec_logion");
            // Only a null check guards this block; reading Rows[0] also needs at least one logion
            // row. An isupfile of 0 or 1 gives the same framed block, 2 gives the bare
            // site_copyright text, and any other value leaves strCopyright empty.
            if (dsLogion != null)
            {
                if (Convert.ToInt32(dsLogion.Tables[0].Rows[0]["isupfile"].ToString()) == 0)               
                    strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.example' target='_blank'>NORVITOR CO.</a><br/>" + dsSite.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>"; 
                if (Convert.ToInt32(dsLogion.Tables[0].Rows[0]["isupfile"].ToString()) == 1)                   
                    strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.example' target='_blank'>NORVITOR CO.</a><br/>" + dsSite.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>"; 
                if (Convert.ToInt32(dsLogion.Tables[0].Rows[0]["isupfile"].ToString()) == 2)                   
                    strCopyright = dsSite.Tables[0].Rows[0]["site_copyright"].ToString();
            }
       }
            // This block sits outside the setup-row check, so the list is built even when setup is
            // empty. If no skin has isdefault=1, P_contents stays empty.
            string sqlSkin = "select * from sylatec_skin where isdefault=1";
            System.Data.DataSet dsSkin = accdb.ExceExecuteNonQuery(sqlSkin, "sylatec_skin");
            if (dsSkin.Tables[0].Rows.Count > 0)
            {
                string strFrontSkin = dsSkin.Tables["sylatec_skin"].Rows[0]["skin_aux"].ToString().Replace("''", "'");
                strFrontSkin = Regex.Replace(strFrontSkin, @"\${1}(copyright){1}\${1}", strCopyright, RegexOptions.IgnoreCase);
                // Convert.ToInt32 throws a FormatException when Page is not numeric.
                if (Request.QueryString["Page"] != null)
                    CurrentPage = Convert.ToInt32(Request.QueryString["Page"].ToString());
                else
                    CurrentPage = 1;
                PageSize = 20;            
                string returnString = "";
                // Without a loginname cookie the greeting shows a fixed fallback name. The name is
                // HTML-encoded when it is written below.
                if (Request.Cookies["loginname"] != null)
                {
                    HttpCookie userName = Request.Cookies["loginname"];
                    username = userName.Value.ToString();
                }
                else
                    username = "游客";
                returnString += "<table border='0' cellpadding='0' cellspacing='0' class='nav'>";
                returnString += " <tr>";
                returnString += "<td align='left'>" + HttpUtility.HtmlEncode(username) + " 欢迎您 | <a href='user_alter.aspx'>修改资料</a> | <a href='changepasswd.aspx'>修改密码</a> | <a href='shopping_vehicle.aspx'>购物车</a> | <a href='#'>订单查询</a> | <a href='#'>退出</a></td>";
                returnString += " </tr>";
                returnString += " </table>";
                returnString += "  <br>";
                returnString += "<table width='100%'  border='0' cellpadding='0' cellspacing='1' bgcolor='#EBEBEB' class='table_width'>";
                returnString += "<tr align='center' bgcolor='#FCFCFC' class='table_style_title'>";
                returnString += " <td width='80' align='center'>定单号</td>";
                returnString += "<td>下单时间</td>";
                returnString += " <td width='85'>付款方式</td>";
                returnString += " <td width='85'><div align='center'>定单状态</div></td>";
                returnString += " <td width='85'>查看详细</td>";
                returnString += " </tr>";
                string strListInfo = "select * from sylatec_order";
                // Zero-based offset of the first order to show; for example, Page=3 gives (3-1)*20
                // = 40. A Page of 0 or less gives a negative offset, so the query is skipped and
                // the table has only its header row.
                int CurrentRecordIndex = (CurrentPage - 1) * PageSize;
                if (CurrentRecordIndex >= 0)
                {
                    // This overload receives the offset and PageSize as the start row and row
                    // count for the sylatec_order query.
                    System.Data.DataSet dsList = accdb.ExceExecuteNonQuery(strListInfo, CurrentRecordIndex, PageSize, "sylatec_order");
                    if (dsList.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < dsList.Tables[0].Rows.Count; i++)
                        {
                            // j is one-based, so the first, third and later odd rows get
                            // table_style_color1 and the even rows get table_style_color2.
                            int j = i + 1;
                            if (j % 2 == 0)
                                returnString += " <tr bgcolor='#FCFCFC' class='table_style_color2'>";
                            else
                                returnString += " <tr bgcolor='#FCFCFC' class='table_style_color1'>";

                            returnString += "<td width='80' align='center' >" + dsList.Tables[0].Rows[i]["oder_number"].ToString() + "</td>";                            
                            returnString += "<td align='center'>" + dsList.Tables[0].Rows[i]["oder_addtime"].ToString() + "</td>";
                            // Only pay mode values "1" and "2" emit a cell; for any other value
                            // this column adds no cell to the row.
                            switch (dsList.Tables[0].Rows[i]["oder_pay_mode"].ToString())
                            {
                                case "1":
                                    returnString += "<td width='85' align='center'>邮局支付</td>";
                                    break;
                                case "2":
                                    returnString += "<td width='85' align='center'>网上支付</td>";
                                    break;

                            }
                            returnString += "<td width='85' align='center'>" + dsList.Tables[0].Rows[i]["oder_state"].ToString() + "</td>";
                            // The detail link passes oder_id, not the displayed oder_number, as
                            // a_id.
                            returnString += "<td width='85' align='center'><a href='vieworder.aspx?a_id=" + dsList.Tables[0].Rows[i]["oder_id"].ToString() + "'>查看详细</a></td>";
                            returnString += "</tr>";
                        }
                    }
                }
                returnString += "</table>";
                returnString += "<table width='530' height='25' border='0' cellpadding='0' cellspacing='0' class='table_width'>";
                returnString += " <tr>";
                returnString += " <td align='center' class='Page_list'>";
                string strCountSql = "";
                string   Pageend = "";
                string strPageLinkPre = "shopping_order.aspx?&Page=";
                int n=0;               
                strCountSql = "SELECT count(*) as RecordCound FROM sylatec_order ";
                dRecordCount = accdb.ExceExecuteScalar(strCountSql);
                // Example: 45 orders with PageSize 20 gives 2.25, rounded up to 3 pages.
                dPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dRecordCount) / Convert.ToDouble(PageSize))); 
                // n is the block of nine page links that holds the current page; page 12 gives
                // ceiling(12/9) = 2, which covers pages 10 to 18.
                n = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(CurrentPage) / Convert.ToDouble(9)));
                sum = (CurrentPage - 1) * PageSize;           
                // Only the pages in block n produce links. The loop stops at the first page past
                // that block.
                for (int i = 1; i <= dPages; i++)
                {
                    if (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(i) / Convert.ToDouble(9))) == n)
                    {
                        // At the first page of a block after the first (for example i=10 when
                        // n=2), a "<<" link to page i-1 is started. Pageend is still empty at that
                        // point, because earlier blocks emit nothing.
                        if (n > 1)
                            if (((n - 1) * 9) == i - 1)
                                Pageend = "<a href=\"" + strPageLinkPre + (i - 1).ToString() + "\">&lt&lt</a> ";
                        if (Pageend != "")
                            Pageend += " ";

                        // The current page is shown as a styled link that does not navigate.
                        if (i == CurrentPage)
                            Pageend = Pageend + "<a href='javascript:void(null)'><span style='color:#666666;font-size:14px'>" + i.ToString() + "</font></a>";
                        else
                            Pageend = Pageend + "<a href=\"" + strPageLinkPre + i + "\">" + i + "</a>";


                    }
                    // The first page beyond block n gets a ">>" link; with 30 pages and current
                    // page 12, it links to page 19 and the loop ends.
                    if (Convert.ToInt32(Math.Ceiling(Convert.ToDouble(i) / Convert.ToDouble(9))) > n)
                    {
                        Pageend = Pageend + " <a href=\"" + strPageLinkPre + i.ToString() + "\">&gt;&gt;</a>";
                        break;
                    
                    
                    }
                
                
                
                }
                returnString += Pageend;            
                returnString += "</td>";
                returnString += " </tr>";
                returnString += "</table>";
                returnString += "<br></td>";
                P_contents = strFrontSkin.Replace("$content$", returnString);
             }
    }
};
}
