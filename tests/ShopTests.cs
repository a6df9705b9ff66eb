/*
 * Drives the shop pages through a visitor browser against the shared site. Each test seeds
 * products, categories, pictures or orders directly with Sql, then fetches or posts pages and
 * checks HTML fragments and the rows the site writes back. Class and Product return the new rowid,
 * which the tests build into URLs and expected markup. The exact totals expected from each fresh
 * Visitor show that a cart belongs to the browser that filled it, so the cart steps within a test
 * depend on running in the order written.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Sylatec.Tests;

/// <summary>
/// Shares one running Site with the other classes in the "site" collection, so xUnit runs them one
/// after another and their rows stay visible to each other; suffixes such as B1 or V2 keep each
/// test's names apart.
/// </summary>
[Collection("site")]
public class ShopTests(Site site)
{
    // A visitor who came in through the home page (it sets the site-open cookie).
    long Class(string name) =>
        (long)site.Sql("insert into sylatec_shop_class (class_name, class_id_sort) values (@p0, 0); select last_insert_rowid()", name);

    long Product(string name, long classId, double price, string unit, string text, string addtime = "2020-01-01 00:00:00") =>
        (long)site.Sql("insert into sylatec_shop (shop_name, shop_class_id, shop_price, shop_unit, shop_text, shop_addtime) values (@p0, @p1, @p2, @p3, @p4, @p5); select last_insert_rowid()",
            name, classId, price, unit, text, addtime);

    // The cart's "count/sum" line.
    static string Total(string html)
    {
        // Group 1 is the item count and group 2 the amount due, so a cart of 3 items costing 9
        // reads "3/9"; when the line is absent both groups are empty and the result is "/".
        var m = Regex.Match(html, "商品总数：<font color='#FF0000'>(\\d+)件</font>  您需要支付:<font color='#FF0000'>([\\d.]+)￥");
        return m.Groups[1].Value + "/" + m.Groups[2].Value;
    }

    [Fact]
    public void VisitorBrowsesProductsPagedAndByCategory()
    {
        // Two categories; the books get explicit add times so the test can tell which book lands
        // on which page.
        var books = Class("书籍B1");
        var tools = Class("工具B1");
        Product("旧书B1", books, 10, "本", "旧的", "2021-01-01 10:00:00");
        Product("新书B1", books, 20, "本", "新的", "2021-02-01 10:00:00");
        Product("锤子B1", tools, 30, "把", "铁的");
        // One product per page makes paging visible with only two books; the finally block
        // restores 10 because every other test shares this database.
        site.Sql("update sylatec_setup set shop_list_num=1");
        try
        {
            var browser = site.Visitor();
            // With one product per page, the assertions expect page 2 to hold the older book
            // alone, so the newer book must fill page 1.
            var html = browser.Get("/shopping.aspx?type=" + books + "&page=2");
            Assert.Contains("<b>旧书B1</b>", html);
            Assert.DoesNotContain("新书B1", html);
            Assert.Contains("<a href=\"shopping.aspx?type=" + books + "&page=1\">1</a>", html);
            Assert.Contains("【<a href='shopping.aspx?type=" + books + "' target='_blank'>书籍B1</a>】", html);

            // Setting __EVENTTARGET to SelectType mimics the drop-down's AutoPostBack, and Post
            // also sends the current page's hidden fields with it.
            html = browser.Post("/shopping.aspx", ("SelectType", tools.ToString()), ("__EVENTTARGET", "SelectType"));
            Assert.Contains("<b>锤子B1</b>", html);
            // "书B1</b>" ends both book names, so this one check rules out either book.
            Assert.DoesNotContain("书B1</b>", html);
            Assert.Contains("<option selected=\"selected\" value=\"" + tools + "\">工具B1</option>", html);
        }
        finally { site.Sql("update sylatec_setup set shop_list_num=10"); }
    }

    [Fact]
    public void VisitorViewsProductAndBuysItIntoTheCart()
    {
        // The cup goes into the cart first, so the later purchase has to add to an existing cart
        // instead of starting one.
        var other = Product("茶杯V2", 0, 5, "个", "白瓷");
        var id = Product("茶壶V2", 0, 12.5, "把", "紫砂 茶壶");
        // An upload with Isphoto 3 and logid set to the product id is what the product page is
        // expected to show, using file_path as the image.
        site.Sql("insert into sylatec_upfile (file_name, file_path, preview, Isphoto, logid) values ('v2', '/files/uploadfiles/v2.jpg', '/files/uploadfiles/v2_s.jpg', 3, @p0)", id);
        var browser = site.Visitor();
        browser.Get("/shopping_vehicle.aspx?shop_id=" + other);

        var html = browser.Get("/shopping_read.aspx?id=" + id);
        Assert.Contains("<span class='font14_color_noline'>茶壶V2</span>", html);
        Assert.Contains("<img src='/files/uploadfiles/v2.jpg'>", html);
        Assert.Contains("12.5元/把", html);
        Assert.Contains("紫砂 茶壶", html);
        Assert.Contains("onclick=\"Recrid(" + id + ");\"", html);

        // The URL is pulled from the buy button's script rather than built here, so the test
        // follows whatever query the page emits.
        var buy = Regex.Match(html, "window.location='(shopping_information.aspx\\?[^']*)'").Groups[1].Value;
        html = browser.Get("/" + buy);
        // Get follows the redirect, and Location keeps the last redirect target, which must be the
        // cart page for the teapot.
        Assert.EndsWith("/shopping_vehicle.aspx?shop_id=" + id, browser.Location);
        Assert.Contains("<a href='shopping_read.aspx?id=" + id + "'>茶壶V2</a>", html);
        Assert.Contains("<a href='shopping_read.aspx?id=" + other + "'>茶杯V2</a>", html);
        // One cup at 5 plus one teapot at 12.5 gives 2 items and 17.5.
        Assert.Equal("2/17.5", Total(html));
    }

    [Fact]
    public void VisitorFillsCartChangesQuantitiesAndRemovesOne()
    {
        var pen = Product("钢笔C3", 0, 2.5, "支", "");
        var ink = Product("墨水C3", 0, 4, "瓶", "");
        var browser = site.Visitor();
        browser.Get("/shopping_vehicle.aspx?shop_id=" + pen);
        browser.Get("/shopping_vehicle.aspx?shop_id=" + ink);
        // A second add of the pen must raise its count instead of adding a row: 2 pens at 2.5 plus
        // 1 ink at 4 gives 3/9.
        var html = browser.Get("/shopping_vehicle.aspx?shop_id=" + pen);
        Assert.Equal("3/9", Total(html));

        // strcount carries one comma-terminated count per cart row in display order; pen first
        // gives 4×2.5 + 5×4 = 30, whereas the reverse order would give 28.5.
        html = browser.Post("/shopping_vehicle.aspx", ("strcount", "4,5,"));
        Assert.Equal("9/30", Total(html));
        // A count below one is not taken, and an update posted to a product's address adds nothing.
        html = browser.Post("/shopping_vehicle.aspx?shop_id=" + ink, ("strcount", "-4,5,"));
        Assert.Equal("9/30", Total(html));

        // shopid with intcount sets a single row's count: 4 pens at 2.5 plus 1 ink at 4 gives
        // 5/14.
        html = browser.Post("/shopping_vehicle.aspx", ("shopid", ink.ToString()), ("intcount", "1"));
        Assert.Equal("5/14", Total(html));

        // deleID removes the pen row, leaving 1 ink at 4.
        html = browser.Post("/shopping_vehicle.aspx", ("deleID", pen.ToString()));
        Assert.DoesNotContain("钢笔C3", html);
        Assert.Contains("墨水C3", html);
        Assert.Equal("1/4", Total(html));
    }

    [Fact]
    public void VisitorChecksOutAndTheOrderIsSavedWithItsLines()
    {
        var id = Product("台灯O4", 0, 99.5, "盏", "");
        var browser = site.Visitor();
        // Visiting the checkout page with an id puts the lamp in the cart through the redirect
        // seen in the previous test; the strcount post then sets its count to 2.
        browser.Get("/shopping_information.aspx?id=" + id);
        browser.Post("/shopping_vehicle.aspx", ("strcount", "2,"));

        // Without an id the page shows the order form, so the Post that follows sends that form's
        // fields back.
        var html = browser.Get("/shopping_information.aspx");
        Assert.Contains("id=TextNumber name=TextNumber", html);
        Assert.Contains("function OKSub()", html);
        html = browser.Post("/shopping_information.aspx", ("select_num1", "1"), ("Textusername", "买家O4"), ("Textaddress", "长安街1号"),
            ("TextNumber", "010081"), ("TextTel", "010-1234"), ("SelectPayMoneny", "2"), ("SelectCendreder", "3"), ("TEXTAREA1", "请尽快"));
        Assert.Contains("alert('保存定单信息成功!');window.location.href='/shopping.aspx';", html);

        // The order is found by every posted value plus the initial state and a set add time; if
        // no row matches, ExecuteScalar gives null and the unboxing cast throws.
        var order = (long)site.Sql("select oder_id from sylatec_order where oder_name='买家O4' and oder_address='长安街1号' and oder_code='010081' and oder_phone='010-1234' and oder_pay_mode=2 and oder_collect_mode=3 and oder_state='等待处理' and oder_remark='请尽快' and oder_addtime is not null");
        // or_shop_id holds the order id, and the line copies the product's name, price and unit
        // with the count 2.
        Assert.Equal(1, site.Count("select count(*) from sylatec_order_shop where or_shop_id=@p0 and or_shopname='台灯O4' and or_shopprice=99.5 and or_shopunit='盏' and or_shopsum=2", order));
        // A completed checkout must leave the cart empty.
        Assert.Equal("0/0", Total(browser.Get("/shopping_vehicle.aspx")));
    }

    [Fact]
    public void CheckoutWithoutPostcodeIsRefused()
    {
        var browser = site.Visitor();
        browser.Get("/shopping_information.aspx?id=" + Product("闹钟O5", 0, 8, "个", ""));
        browser.Get("/shopping_information.aspx");
        // Every field is valid except the empty postcode, which must be refused with an alert that
        // goes back a page.
        var html = browser.Post("/shopping_information.aspx", ("select_num1", "1"), ("Textusername", "买家O5"), ("Textaddress", "某路"),
            ("TextNumber", ""), ("TextTel", "123"), ("SelectPayMoneny", "1"), ("SelectCendreder", "1"), ("TEXTAREA1", ""));
        Assert.Contains("alert('请输入正确的邮编格式(非字符)!');history.go(-1);", html);
        // No order may exist for this buyer, so the refusal happens before anything is saved.
        Assert.Equal(0, site.Count("select count(*) from sylatec_order where oder_name='买家O5'"));
    }

    [Fact]
    public void VisitorListsOrdersAndViewsOneWithItsTotal()
    {
        // Pay mode 1 is what the listing below is expected to print as 邮局支付.
        var order = (long)site.Sql("insert into sylatec_order (oder_number, oder_name, oder_pay_mode, oder_collect_mode, oder_state) values ('L6-20240101', '买家L6', 1, 1, '完成配送'); select last_insert_rowid()");
        site.Sql("insert into sylatec_order_shop (or_shop_id, or_shopname, or_shopprice, or_shopunit, or_shopsum) values (@p0, '毛巾L6', 3.5, '条', 4), (@p0, '牙刷L6', 2, '支', 3)", order);
        // Listing pages hold 20 orders and the test expects the new one on the last page; rounding
        // up, 45 orders give (45 + 19) / 20 = 3.
        var page = (site.Count("select count(*) from sylatec_order") + 19) / 20;
        var browser = site.Visitor();

        var html = browser.Get("/shopping_order.aspx?Page=" + page);
        Assert.Contains("<td width='80' align='center' >L6-20240101</td>", html);
        Assert.Contains("<td width='85' align='center'>邮局支付</td><td width='85' align='center'>完成配送</td><td width='85' align='center'><a href='vieworder.aspx?a_id=" + order + "'>", html);

        html = browser.Get("/vieworder.aspx?a_id=" + order);
        Assert.Contains("L6-20240101", html);
        // No add time was inserted, yet today's date in yyyy-MM-dd is expected; a run that crosses
        // midnight can see a different day.
        Assert.Contains("<span class='font11_red_bold'>" + DateTime.Now.ToString("yyyy-MM-dd") + "</span>", html);
        // Each line shows its count with the unit and a subtotal: 4 towels at 3.5 make 14.
        Assert.Contains("<td height='20' align='center' >毛巾L6</td><td height='20' align='center'>4条</td><td height='20' align='center'>14元</td>", html);
        // 3 toothbrushes at 2 make 6, and 14 + 6 is the 20 in the total.
        Assert.Contains("<td height='20' align='center'>6元</td>", html);
        Assert.Contains("总计：<span class='font11_color'>20元</span>", html);
    }
}
