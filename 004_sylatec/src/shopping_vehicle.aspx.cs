/*
 * Runs a session-held shopping cart page. Page_Load reads the site URL, applies the StateOpenClose
 * redirect, and takes shop_id as the item to add. It then applies posted edits in a fixed order:
 * delete by deleID, set one count with shopid and intcount, and set bulk counts with strcount.
 * Each edit resets shop_id to 0, so the write step then looks for item 0 instead of the posted
 * item. ResponseHTML calls UpdateShoppingCart, which creates Session["myCartTable"] when missing
 * and runs WriteShoppingCart to add or increment the shop_id row. It then renders the rows and the
 * totals from shopCount and Caculator and fills the skin. The cart itself lives only in that
 * session DataTable; the fields hold per-request values.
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
public class shopping_vehicle : System.Web.UI.Page
{
    private DataBaseAccess.AccessDataBase access = new DataBaseAccess.AccessDataBase();
    protected string strTitle = "";
    protected string strName = "";
    protected string strKess = "";
    protected string strSkin_Temp = "";
    protected string strSkinBottom = "";
    /// <summary>
    /// Item to add or increment in this request. It stays 0 when no shop_id value is sent.
    /// </summary>
    private int shop_id;
    private int shopid;
    /// <summary>
    /// Posted single-row count. It stays 0 when not posted, and WriteShoppingCart compares it with
    /// the stored count.
    /// </summary>
    private int intcount;
    /// <summary>
    /// Posted counts, one per cart row in table order, as updateFor reads them by row index.
    /// </summary>
    private string[] strcount;  
    /// <summary>
    /// Because this field is static, one value is shared by every request and user of this class in
    /// the application domain. It is reassigned in each ResponseHTML call.
    /// </summary>
    static string username = "";
    protected string strCopyright = "";
    public string strsite_url = "";
      private void Page_Load(object sender, EventArgs e)
    {    
          PoweredUrl();
          if (Request.Cookies["StateOpenClose"] == null || Request.Cookies["StateOpenClose"].Value.Length == 0 || Request.Cookies["StateOpenClose"].Value == "close")            
              Response.Redirect(strsite_url + "default.aspx");          
          else
          {
            if (Request["shop_id"] != null)
                  shop_id = Convert.ToInt32(Request["shop_id"].ToString());
              if (Request.Form["deleID"] != null && Request.Form["deleID"].Length != 0)
              {
                  // Convert.ToInt32 throws when deleID is not numeric; the same holds for shopid,
                  // intcount and each strcount entry.
                  deleteTable(Convert.ToInt32(Request.Form["deleID"].ToString()));
                  shop_id = 0;
              }
              if (Request.Form["intcount"] != null && Request.Form["shopid"] != null && Request.Form["intcount"].Length != 0 && Request.Form["shopid"].Length != 0)
              {
                  shopid = Convert.ToInt32(Request.Form["shopid"].ToString());
                  intcount = Convert.ToInt32(Request.Form["intcount"].ToString());
                  update(shopid, intcount);
                  shop_id = 0;
              }
              if (Request.Form["strcount"] != null && Request.Form["strcount"].Length != 0)
              {
                  // Example: "2,5,1" splits into three counts for cart rows 0, 1 and 2.
                  strcount = Request.Form["strcount"].Split(',');
                  updateFor(strcount);
                  shop_id = 0;
              }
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
        if (Request.Cookies["loginname"] != null)
        {
            HttpCookie userName = Request.Cookies["loginname"];            
            username = userName.Value.ToString();
        }
        else         
            username = "游客";
        string strSite = "select * from sylatec_setup";
        System.Data.DataSet dsSite = access.ExceExecuteNonQuery(strSite, "sylatec_setup");
        strKess = dsSite.Tables[0].Rows[0]["site_keyword"].ToString();
        strName = dsSite.Tables[0].Rows[0]["site_name"].ToString() + "-";
        strTitle = strName + dsSite.Tables[0].Rows[0]["site_title"].ToString() + "|sylatec V1.0";
        DataSet dsLogion = access.ExceExecuteNonQuery("select * from sylatec_logion", "sylatec_logion");
        if (dsLogion != null)
        {
            // An isupfile of 0 or 1 yields the framed block, 2 yields the bare site_copyright, and
            // any other value leaves strCopyright empty.
            if (Convert.ToInt32(dsLogion.Tables[0].Rows[0]["isupfile"].ToString()) == 0)
                strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.example' target='_blank'>NORVITOR CO.</a><br/>" + dsSite.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>"; 
            if (Convert.ToInt32(dsLogion.Tables[0].Rows[0]["isupfile"].ToString()) == 1)                   
                strCopyright = " <div align='center'>SYLATEC  <a href='http://bbs.sylatec.example' target='_blank'>V1.0</a> &copy;2007 POWERED BY <a href='http://www.norvitor.example' target='_blank'>NORVITOR CO.</a><br/>" + dsSite.Tables[0].Rows[0]["site_copyright"].ToString() + "</div>"; 
            if (Convert.ToInt32(dsLogion.Tables[0].Rows[0]["isupfile"].ToString()) == 2)                   
                strCopyright = dsSite.Tables[0].Rows[0]["site_copyright"].ToString();
        }
        string returnString = "";        
        returnString += "<table width='100%' border='0' cellpadding='0' cellspacing='1' class='table_width'>\n";
        returnString += "<tr class='table_style_title'>\n";
        returnString += "<td width='30'>选择</td>\n";
        returnString += "<td>物品名称</td>\n";
        returnString += "<td width='70'>商品数量</td>\n";
        returnString += "<td width='80'>商品价格</td>\n";
        returnString += "<td width='70'>删除商品</td>\n";
        returnString += "</tr>\n";
        // Must run before the cast below; it makes sure the session table exists, and it also
        // applies the shop_id add or increment.
        UpdateShoppingCart();
        System.Data.DataTable dt = (System.Data.DataTable)Session["myCartTable"];
        if (dt.Rows.Count > 0)
        {           
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                returnString += "<tr>\n";
                returnString += "<td width='30' align='center' class='table_style_color1'><div align='center'>\n";
                returnString += "<input type='checkbox' name='checkbox6' value='checkbox' />\n";
                returnString += "</div></td>\n";
                returnString = returnString + "<td align='left' class='table_style_color1'><a href='shopping_read.aspx?id=" + dt.Rows[i]["shop_id"].ToString() + "'>" + dt.Rows[i]["shop_name"].ToString() + "</a></td>\n"; 
                returnString += "<td width='70' align='center' valign='middle' class='table_style_color1'><div align='center'>\n";
                // Each count box calls the client function shopCountSum with its current value and
                // the row's shop_id on every key press.
                returnString = returnString + "<input name='txtcount' type='text' class='box' value='" + dt.Rows[i]["ProdCount"].ToString() + "' size='4' onkeydown=\"shopCountSum(this.value," + dt.Rows[i]["shop_id"].ToString() + ")\"/>\n";
                returnString += "</div></td>";
                returnString = returnString + "<td width='80' align='center' class='table_style_color1'><div align='center'>" + dt.Rows[i]["shop_price"].ToString() + "元/" + dt.Rows[i]["shop_unit"].ToString() + "</div>";
                returnString += "</td>";
                // Delete links call the client function deleMethod with the row's shop_id.
                returnString = returnString + "<td width='70' align='center' class='table_style_color1'><a href='#' onclick='return deleMethod(" + dt.Rows[i]["shop_id"].ToString() + ")'>删除</a></td>\n";
                returnString += "</tr>\n";
            }        
        }    
        returnString += "</table><br>\n";
        returnString += "<table width='50' border='0' cellpadding='0' cellspacing='0' class='table_width'>\n";
        returnString += "<tr>\n";
        returnString += "<td width='30'>&nbsp;</td>\n";
        // Both totals are read from the session table after UpdateShoppingCart, so they include
        // this request's add or increment.
        returnString = returnString + "<td align='left'>商品总数：<font color='#FF0000'>" + shopCount().ToString() + "件</font>  您需要支付:<font color='#FF0000'>" + Caculator().ToString() + "￥</font></td>\n";
        returnString += "<td width='270' align='right'><input name='btnup' type='button' class='btn_bg' value='更新购物车' onclick=\"upbtnCountsum();\"/>\n";
        returnString += "<input name='Submit22' type='button' class='btn_bg' value='继续购物' onClick=\"window.location='shopping.aspx'\"/>\n";
        returnString += "<input name='Submit22' type='button' class='btn_bg' value='确认支付' onClick=\" window.location='shopping_information.aspx'\"/></td>\n";
        returnString += "</tr>\n";
        returnString += "</table>\n";
        returnString += "<br>"; 

       string strSqlSkin = "select skin_aux from sylatec_skin where isdefault=1";
       System.Data.DataSet dsSkin = access.ExceExecuteNonQuery(strSqlSkin,"sylatec_skin");
       string strFrontSkin = dsSkin.Tables[0].Rows[0]["skin_aux"].ToString().Replace("''","'");
       strSkin_Temp = strFrontSkin.Replace("$content$", returnString);
       strSkinBottom = strSkin_Temp.Replace("$copyright$", strCopyright);
    }
    
    /// <summary>
    /// Builds the cart table with columns in this order: 0 shop_id, 1 shop_name, 2 shop_price, 3
    /// shop_unit and 4 ProdCount (default 1). Other methods read columns 0, 2 and 4 by position, so
    /// the order must stay fixed. Only the DataTable, not its DataSet, is stored in the session.
    /// </summary>
    private void CreateCartTable()
     {
         System.Data.DataSet dsCart = new System.Data.DataSet();
         System.Data.DataTable CartTable = new System.Data.DataTable("CartTable");
         dsCart.Tables.Add(CartTable);

         System.Data.DataColumn cartColumn = new System.Data.DataColumn("shop_id", System.Type.GetType("System.Int32"));
         dsCart.Tables["CartTable"].Columns.Add(cartColumn);

         cartColumn = new System.Data.DataColumn("shop_name", System.Type.GetType("System.String"));
         dsCart.Tables["CartTable"].Columns.Add(cartColumn);

         cartColumn = new System.Data.DataColumn("shop_price", System.Type.GetType("System.Double"));
         dsCart.Tables["CartTable"].Columns.Add(cartColumn);

         cartColumn = new System.Data.DataColumn("shop_unit", System.Type.GetType("System.String"));
         dsCart.Tables["CartTable"].Columns.Add(cartColumn);

         cartColumn = new System.Data.DataColumn("ProdCount", System.Type.GetType("System.Int32"));
         cartColumn.DefaultValue = 1;
         dsCart.Tables["CartTable"].Columns.Add(cartColumn);            
         Session["myCartTable"] = CartTable;
     }
    /// <summary>
    /// Either way, the session table exists before WriteShoppingCart reads it.
    /// </summary>
    private void UpdateShoppingCart()
    {       
        if (Session["myCartTable"] == null)
        {
            CreateCartTable();
            WriteShoppingCart();
        }
        else        
            WriteShoppingCart();       
    }

    public void ViewShoppingCart()
    {
        if (Session["myCartTable"] != null)
        {
            System.Data.DataTable dt = (System.Data.DataTable)Session["myCartTable"];            
        }
    }

    /// <summary>
    /// Searches column 0 in order for shop_id. When the item is found and intcount differs from its
    /// stored count, a request without strcount adds 1; for example, opening the page again with
    /// shop_id=5 and count 2 makes it 3. With strcount present, the count is incremented once for
    /// each entry except the last that differs from the current count.
    /// </summary>
    private void WriteShoppingCart()
    {
        System.Data.DataTable dt = (System.Data.DataTable)Session["myCartTable"];
        int rsCount = dt.Rows.Count;

        int i = 0;

        bool isFind = false;
        while (i < rsCount && !isFind)
        {
            int iChkID = int.Parse(dt.Rows[i][0].ToString());
            if (iChkID == shop_id)
                isFind = true;
            else
                i++;
        }
        if (isFind)
        {
            System.Data.DataRow rUpdate = dt.Rows[i];
            if (intcount != int.Parse(rUpdate["ProdCount"].ToString()))
            {
                if (strcount == null || strcount.Length == 0)
                    rUpdate["ProdCount"] = int.Parse(rUpdate["ProdCount"].ToString()) + 1;
                else
                {
                    for (int j = 0; j < strcount.Length - 1; j++)
                    {
                        if (Convert.ToInt32(strcount[j]) != int.Parse(rUpdate["ProdCount"].ToString()))
                            rUpdate["ProdCount"] = int.Parse(rUpdate["ProdCount"].ToString()) + 1;
                    }
                }
            }
        }
        else
        {
            System.Data.DataRow rwNew;
            // When the item is not in the cart, it is looked up in sylatec_shop. A row is added
            // with count 1 only if the item exists; otherwise the cart is unchanged, which is what
            // happens for shop_id 0 after an edit.
            string strShopInfo = "select *  from sylatec_shop where shop_id=" + shop_id;
            System.Data.DataSet dsShopInfo = access.ExceExecuteNonQuery(strShopInfo, "sylatec_shop");                
            rwNew = dt.NewRow();
            if (dsShopInfo.Tables[0].Rows.Count > 0)
            {
                rwNew[0] = shop_id;
                rwNew[1] = dsShopInfo.Tables["sylatec_shop"].Rows[0]["shop_name"].ToString();
                rwNew[2] = double.Parse(dsShopInfo.Tables["sylatec_shop"].Rows[0]["shop_price"].ToString());
                rwNew[3] = dsShopInfo.Tables["sylatec_shop"].Rows[0]["shop_unit"].ToString();
                rwNew[4] = 1;
                dt.Rows.Add(rwNew);
            }
        }
        // Stores the same table reference back into the session.
        Session["myCartTable"] = dt;
    }

    /// <summary>
    /// Sums count times price over all rows; for example, 2 × 12.5 plus 1 × 3 gives 28. An absent
    /// or empty cart gives 0.
    /// </summary>
    private double Caculator()
    {

        double Cart_Total = 0;
        if (Session["myCartTable"] != null)
        {
            System.Data.DataTable dt = (System.Data.DataTable)Session["myCartTable"];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; ++i)
                    Cart_Total += int.Parse(dt.Rows[i][4].ToString()) * Convert.ToDouble(dt.Rows[i][2].ToString());
            }          
        }
        return Cart_Total;

    }

    /// <summary>
    /// Adds up column 4 across all rows; an absent or empty cart gives 0.
    /// </summary>
    private int shopCount()
    {
        int shopcount=0;
        if (Session["myCartTable"] != null)
        {
            System.Data.DataTable dt = (System.Data.DataTable)Session["myCartTable"];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; ++i)                
                    shopcount += int.Parse(dt.Rows[i][4].ToString());               
            }          
        }
        return shopcount;

    }

    /// <summary>
    /// Rows added in this class never go through AcceptChanges here. Delete therefore removes a
    /// matching row from Rows at once, and the rows after it shift down one index while the loop
    /// counter still advances.
    /// </summary>
    private void deleteTable(int shopid)
    {
        if (Session["myCartTable"] != null)
        {
            System.Data.DataTable dt = (System.Data.DataTable)Session["myCartTable"];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; ++i)
                {
                    if (Convert.ToInt32(dt.Rows[i][0].ToString()) == shopid)
                        dt.Rows[i].Delete();
                }
            }
            Session["myCartTable"] = dt;
        }
    }

    /// <summary>
    /// Sets column 4 of the row whose shop_id matches. A count of 0 or less leaves the row as it
    /// was.
    /// </summary>
    private void update(int shopid, int intcounttemp)
    {
        if (Session["myCartTable"] != null)
        {
            System.Data.DataTable dt = (System.Data.DataTable)Session["myCartTable"];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; ++i)
                {
                    if (Convert.ToInt32(dt.Rows[i][0].ToString()) == shopid && intcounttemp > 0)
                        dt.Rows[i][4] = intcounttemp;
                }
            }
            Session["myCartTable"] = dt;
        }
    }

    /// <summary>
    /// Applies strCountTemp[i] to row i, so the posted list must be in cart order and have at least
    /// as many entries as rows, or the indexer throws. Entries of 0 or less leave that row's count
    /// unchanged.
    /// </summary>
    private void updateFor(string[] strCountTemp)
    {
        if (Session["myCartTable"] != null)
        {
            System.Data.DataTable dt = (System.Data.DataTable)Session["myCartTable"];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; ++i)
                {
                    if (Convert.ToInt32(strCountTemp[i]) > 0)
                        dt.Rows[i][4] = Convert.ToInt32(strCountTemp[i]);

                }
            }
            Session["myCartTable"] = dt;
        }
    }



}
}
