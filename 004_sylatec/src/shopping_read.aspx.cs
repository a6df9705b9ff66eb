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
public class shopping_read : System.Web.UI.Page
{   

    private DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();
    protected string strTitle = "";   
    protected string strName = "";   
    protected string strKess = "";    
    protected string P_description = ""; 
    protected string strSkin_Temp = ""; 
    /// <summary>
    /// Item id used when the request carries no id value.
    /// </summary>
    private int intShop_id=126 ; 
    MyFunctionsClass myf = new MyFunctionsClass();   
    private string imgsrc = "";   
    /// <summary>
    /// Filled from show_imgw_num in ResponseHTML and exposed to the page.
    /// </summary>
    protected int intWithd = 0;  
    public string strsite_url = ""; 
    protected string strSkinBottom = "";
    protected string strCopyright = "";
      private void Page_Load(object sender, EventArgs e)
    {   
          PoweredUrl();
          if (Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close")          
              Response.Redirect(strsite_url + "default.aspx");         
          else
          {
              // Must run before ResponseHTML, because imgsrc is part of every button image URL
              // built there.
              imgsrc = SkinImg();
              // Request["id"] looks in the query string, form, cookies and server variables in
              // turn. A non-numeric value throws in Convert.ToInt32.
              if (Request["id"] != null)
                  intShop_id = Convert.ToInt32(Request["id"].ToString());
              ResponseHTML();
          }
    } 

    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        this.Load += new System.EventHandler(this.Page_Load);
    }
      
    private void PoweredUrl()
    {
        string strSite = "select * from sylatec_setup";
        System.Data.DataSet dsSite = access.ExceExecuteNonQuery(strSite, "sylatec_setup");
        if (dsSite.Tables[0].Rows.Count > 0)
        {
            strsite_url = dsSite.Tables[0].Rows[0]["site_url"].ToString();
        } 
    }
    
    private void ResponseHTML()
    {
        string strSite = "select * from sylatec_setup";
        System.Data.DataSet dsSite = access.ExceExecuteNonQuery(strSite, "sylatec_setup");    
        // Rows[0] is read without a row check, so this code expects at least one setup row.
        strKess = dsSite.Tables[0].Rows[0]["site_keyword"].ToString();
        strName = dsSite.Tables[0].Rows[0]["site_name"].ToString() + "-"; 
        strTitle = strName + dsSite.Tables[0].Rows[0]["site_title"].ToString() + "|sylatec V1.0";
        intWithd = Convert.ToInt32(dsSite.Tables[0].Rows[0]["show_imgw_num"].ToString());
        DataSet dsLogion = access.ExceExecuteNonQuery("select * from sylatec_logion", "sylatec_logion");
        if (dsLogion != null)
        {
            // An isupfile of 0 or 1 yields the same framed block, 2 yields the bare
            // site_copyright, and any other value leaves strCopyright empty.
            if (Convert.ToInt32(dsLogion.Tables[0].Rows[0]["isupfile"].ToString()) == 0)               
                strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.example' target='_blank'>NORVITOR CO.</a><br/>" + dsSite.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>"; 
            if (Convert.ToInt32(dsLogion.Tables[0].Rows[0]["isupfile"].ToString()) == 1)                   
                strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.example' target='_blank'>NORVITOR CO.</a><br/>" + dsSite.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>"; 
            if (Convert.ToInt32(dsLogion.Tables[0].Rows[0]["isupfile"].ToString()) == 2)                   
                strCopyright = dsSite.Tables[0].Rows[0]["site_copyright"].ToString();
        }
        string strPos = "<table border='0' cellpadding='0' cellspacing='0' class='nav'>\n";
        strPos += "<tr>\n";
        strPos += "<td align='left'>您目前所在位置：主页&gt;店铺</td>\n";
        strPos += "<td align='right' valign='middle'></td>\n";
        strPos += " </tr>\n";
        strPos += " </table>\n<br>\n";
        string strShopReadInfo = "select * from sylatec_shop where shop_id=" + intShop_id;
        System.Data.DataSet dsShopReadInfo = access.ExceExecuteNonQuery(strShopReadInfo, "sylatec_shop");
        // Loads the item's uploaded files with Isphoto=3, newest first. The query runs before the
        // item check below, so it runs even for an unknown id.
        System.Data.DataSet dsShopUpfile = access.ExceExecuteNonQuery("select * from sylatec_upfile where Isphoto=3 and logid=" + intShop_id + " order by addtime desc", "sylatec_upfile"); 
            // For an unknown id the method returns here, which leaves strSkinBottom empty.
            if (dsShopReadInfo.Tables[0].Rows.Count == 0)
                return;
            // Each doubled single quote in the stored name is turned back into one.
            P_description = dsShopReadInfo.Tables[0].Rows[0]["shop_name"].ToString().Replace("''", "'");
            strPos += "<div class='shop_page'>";
            strPos += "<span class='font14_color_noline'>";
            strPos += myf.stripHtml(P_description);
            strPos += "</span></div>";
            // The uploaded images are written inside a div styled display:none, one img tag per
            // row.
            strPos += "<div class='shop_page'><div id='article_view' style='display:none'>";
            if (dsShopUpfile.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < dsShopUpfile.Tables[0].Rows.Count; i++)
                {
                    strPos = strPos +"<img src='" + dsShopUpfile.Tables[0].Rows[i]["file_path"].ToString() +"'><br><br>";
                }
            }
            strPos += "</div></div>";
            strPos += "<div  class='shop_page'>";
            strPos += "<span class='font14_color_noline'>";
            // Image URLs combine the site URL, the SkinImg folder and a fixed file name, for
            // example site URL + "skin/blue/css/" + "img/sp_price.gif".
            strPos = strPos +"&nbsp;<img src='"+strsite_url+imgsrc + "img/sp_price.gif'  align='absmiddle'>";
            strPos = strPos + myf.stripHtml(dsShopReadInfo.Tables[0].Rows[0]["shop_price"].ToString()) + "元/" + dsShopReadInfo.Tables[0].Rows[0]["shop_unit"].ToString();
            // The save button calls the client function Recrid with the item id; the buy button
            // opens shopping_information.aspx with the same id.
            strPos = strPos + "&nbsp;<img src='" +strsite_url+ imgsrc + "img/sp_save.gif' align='absmiddle' style='CURSOR: hand' onclick=\"Recrid(" + intShop_id.ToString() + ");\">";
            strPos = strPos + "&nbsp;<img src='" +strsite_url+ imgsrc + "img/sp_buy.gif' align='absmiddle' style='CURSOR: hand' onClick=\"window.location='shopping_information.aspx?id=" + intShop_id.ToString() + "'\">&nbsp;</span></div>";
            strPos += "<div class='shopping_detail_title'>商品详细信息</div>";
            strPos += "<table width='100%'  border='0' cellpadding='0' cellspacing='0' class='shopping_page'>";
            strPos += "<tr><td valign='top'>";
            strPos += myf.stripHtml(dsShopReadInfo.Tables[0].Rows[0]["shop_text"].ToString().Replace("''", "'"));
            strPos += "</td></tr></table>";            
           string strSqlSkin = "select skin_aux from sylatec_skin where isdefault=1";
           System.Data.DataSet dsSkin = access.ExceExecuteNonQuery(strSqlSkin,"sylatec_skin");
           string strFrontSkin = dsSkin.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");
           strSkin_Temp = strFrontSkin.Replace("$content$", strPos) ;
           strSkinBottom = strSkin_Temp.Replace("$copyright$", strCopyright);
    }

    private string SkinImg()
    {

        string strSqlSkin = "select skin_aux from sylatec_skin where isdefault=1";
        System.Data.DataSet dsSkin = access.ExceExecuteNonQuery(strSqlSkin, "sylatec_skin");
        string strFrontSkin = dsSkin.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''", "'");
        string CssPath = "";
        string varPattern ="href=\"(?<NeedData>.*?)/*?.css\"";
        MatchCollection varMatchCollection = System.Text.RegularExpressions.Regex.Matches(strFrontSkin, varPattern);
        foreach (Match varMatch in varMatchCollection)
        {
            CssPath = varMatch.Groups["NeedData"].Value;         
        }
        return CssPath.Substring(1, CssPath.LastIndexOf("/"));
    }

    
}
}
