/*
 * Drives the shop admin pages the way a browser would and checks their effects in the database, on
 * disk, in the public shop page and in the generated shop.xml. The helpers insert rows straight
 * into the sylatec_ tables to set up each case. RowControl and RowLink pull ASP.NET control names
 * out of a rendered grid row, and each test posts back with those names. Several tests open a
 * second admin session between two steps of the first and then check that the first session's next
 * step still works on its own data. Every name passes through Unique, so rows from other tests in
 * the shared site never match a test's searches.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

// Admin: product classes, products and their pictures, orders.
[Collection("site")]
public class AdminShopTests(Site site)
{
    // A 4x3 red PNG.
    static readonly byte[] Png =
    [
        0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52, 0x00, 0x00, 0x00, 0x04,
        0x00, 0x00, 0x00, 0x03, 0x08, 0x02, 0x00, 0x00, 0x00, 0x3B, 0x96, 0x39, 0x91, 0x00, 0x00, 0x00, 0x10, 0x49, 0x44, 0x41,
        0x54, 0x78, 0xDA, 0x63, 0xF8, 0xCF, 0xC0, 0x00, 0x47, 0x0C, 0x38, 0x39, 0x00, 0xF5, 0x31, 0x0B, 0xF5, 0xDD, 0x7A, 0x54,
        0x0D, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82,
    ];

    // The name of the control `control` in the grid row that shows `text`.
    static string RowControl(Browser browser, string text, string control)
    {
        // Row gives the markup of the grid row whose text contains `text`; each lookup below reads
        // only that row.
        var row = browser.Row(text);
        // Matches a name attribute ending in "$" plus the control id, which is how ASP.NET names a
        // control inside a grid row. With no match, Groups[1].Value is "", so a caller then posts
        // a field with an empty name rather than failing here.
        return Regex.Match(row, "name=\"([^\"]*\\$" + control + ")\"").Groups[1].Value;
    }

    // The __doPostBack target of the link `control` in the grid row that shows `text`.
    static string RowLink(Browser browser, string text, string control)
    {
        var row = browser.Row(text);
        // The rendered postback call has its quotes HTML-encoded as &#39;, so the pattern matches
        // those entities and stops the target at the next '&'.
        return Regex.Match(row, "__doPostBack\\(&#39;([^&]*\\$" + control + ")&#39;").Groups[1].Value;
    }

    // Clicks the image button `control` in the grid row that shows `text`.
    static string ClickImage(Browser browser, string path, string text, string control, params (string, object)[] fields)
    {
        // The name is read from the page the browser holds now, so the grid must already be loaded
        // by an earlier Get or Post.
        var name = RowControl(browser, text, control);
        // An ASP.NET image button counts as clicked when its name.x and name.y coordinates are
        // posted. Extra fields come after them, for example a new value for a drop-down in the
        // same row.
        return browser.Post(path, [(name + ".x", "1"), (name + ".y", "1"), .. fields]);
    }

    /// <summary>
    /// Inserts straight into the class table and returns the new row id from last_insert_rowid. The
    /// sort value sets the class's place in the list.
    /// </summary>
    long Class(string name, int sort = 0) =>
        (long)site.Sql("insert into sylatec_shop_class (class_name, class_id_sort) values (@p0, @p1); select last_insert_rowid()", name, sort);

    /// <summary>
    /// A classId of 0 leaves the product unclassed, which the update form and the move test read as
    /// 未分类. Price, unit and add time are fixed, so tests only need the name.
    /// </summary>
    long Product(string name, long classId = 0, string text = "说明") =>
        (long)site.Sql("insert into sylatec_shop (shop_name, shop_class_id, shop_price, shop_unit, shop_text, shop_addtime) values (@p0, @p1, 9.5, '个', @p2, '2022-03-04 05:06:07'); select last_insert_rowid()", name, classId, text);

    // A product picture on disk and in sylatec_upfile; gives its id and its two files.
    (long id, string max, string min) Picture(long shopId)
    {
        // A fresh folder for each call keeps two pictures, even for the same product, from writing
        // over each other's p.png.
        var dir = "/files/uploadfiles/" + Unique("t") + "/";
        foreach (var sub in new[] { "max", "min" })
        {
            // The max and min copies hold the same bytes; the deletion tests only check that both
            // files go away.
            Directory.CreateDirectory(site.Root + dir + sub);
            File.WriteAllBytes(site.Root + dir + sub + "/p.png", Png);
        }
        // logid ties the picture to the product id, and file_path and preview hold site-relative
        // paths to the max and min files.
        var id = (long)site.Sql("insert into sylatec_upfile (file_name, file_path, preview, file_ext, file_size, Isphoto, logid) values ('p.png', @p0, @p1, '.png', 1, 3, @p2); select last_insert_rowid()",
            dir + "max/p.png", dir + "min/p.png", shopId);
        // Returns absolute disk paths rather than the stored relative ones, so callers can check
        // with File.Exists.
        return (id, site.Root + dir + "max/p.png", site.Root + dir + "min/p.png");
    }

    /// <summary>
    /// Fetches the XML from a fresh client with no session cookies, the way any outside reader
    /// would see it.
    /// </summary>
    string ShopXml()
    {
        using var client = new HttpClient();
        // Blocks on the async call with .Result, because the xUnit tests here are synchronous.
        return client.GetStringAsync(site.Url + "/files/localfiles/shop.xml").Result;
    }

    /// <summary>
    /// Walks one class pair through add, move up, edit and delete, checking the database and the
    /// re-rendered list after each step.
    /// </summary>
    [Fact]
    public void AdminAddsRenamesMovesAndDeletesProductClasses()
    {
        var (first, second) = (Unique("类A"), Unique("类B"));
        var browser = site.Admin();
        browser.Get("/admin/shopping_Subject.aspx");
        // The first add's response is not checked; the second add's alert covers both posts.
        browser.Post("/admin/shopping_Subject.aspx", ("textfiled", first), ("submit1", "增加新分类"));
        var html = browser.Post("/admin/shopping_Subject.aspx", ("textfiled", second), ("submit1", "增加新分类"));
        Assert.Contains("alert('添加分类成功')", html);
        var a = (long)site.Sql("select class_id from sylatec_shop_class where class_name=@p0", first);
        var b = (long)site.Sql("select class_id from sylatec_shop_class where class_name=@p0", second);
        // A new class gets the next sort number, so b, added second, sorts exactly one above a.
        Assert.Equal(site.Count("select class_id_sort from sylatec_shop_class where class_id=@p0", a) + 1, site.Count("select class_id_sort from sylatec_shop_class where class_id=@p0", b));

        // Moving b up must swap the two sort values and redirect back to the list, where b is now
        // rendered before a.
        html = ClickImage(browser, "/admin/shopping_Subject.aspx", second, "Imagebtn_up");
        Assert.EndsWith("/admin/shopping_Subject.aspx", browser.Location);
        Assert.True(site.Count("select class_id_sort from sylatec_shop_class where class_id=@p0", b) < site.Count("select class_id_sort from sylatec_shop_class where class_id=@p0", a));
        Assert.True(html.IndexOf(second) < html.IndexOf(first));

        // The edit button redirects to the same page with a_id and action=Edit, and the form comes
        // back filled with the old name and a relabelled submit button.
        ClickImage(browser, "/admin/shopping_Subject.aspx", first, "Imagebtn_edit");
        Assert.EndsWith("/admin/shopping_Subject.aspx?a_id=" + a + "&action=Edit", browser.Location);
        Assert.Contains("value=\"" + first + "\"", browser.Html);
        Assert.Contains("value=\"修改分类\"", browser.Html);
        // The rename posts to the edit URL, not the bare list URL, so the page knows which class
        // to update.
        html = browser.Post("/admin/shopping_Subject.aspx?a_id=" + a + "&action=Edit", ("textfiled", first + "改"), ("submit1", "修改分类"));
        Assert.Equal(first + "改", site.Sql("select class_name from sylatec_shop_class where class_id=@p0", a));
        Assert.Contains(first + "改", html);

        // Deleting b must drop its row and remove its name from the re-rendered list.
        html = ClickImage(browser, "/admin/shopping_Subject.aspx", second, "Imagebtn_del");
        Assert.Contains("alert('删除成功')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_shop_class where class_id=@p0", b));
        Assert.DoesNotContain(second, html);
    }

    [Fact]
    public void ClassHoldingProductsIsNotDeleted()
    {
        var name = Unique("满类");
        var id = Class(name, 99);
        // One product in the class is enough to block its deletion.
        Product(Unique("品"), id);
        var browser = site.Admin();
        browser.Get("/admin/shopping_Subject.aspx");
        var html = ClickImage(browser, "/admin/shopping_Subject.aspx", name, "Imagebtn_del");
        Assert.Contains("alert('请先删除该商品分类的所有商品')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_shop_class where class_id=@p0", id));
    }

    [Fact]
    public void DuplicateClassNameIsRefused()
    {
        var name = Unique("重类");
        Class(name, 98);
        var browser = site.Admin();
        browser.Get("/admin/shopping_Subject.aspx");
        // The name already exists from the direct insert above, so the page's check must find it
        // and insert nothing.
        var html = browser.Post("/admin/shopping_Subject.aspx", ("textfiled", name), ("submit1", "增加新分类"));
        Assert.Contains("alert('分类名称不能相同')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_shop_class where class_name=@p0", name));
    }

    [Fact]
    public void AdminAddsProductWithPictureThatShowsInShopAndShopXml()
    {
        var (cls, name) = (Unique("类P"), Unique("商品P"));
        var classId = Class(cls, 97);
        var browser = site.Admin();
        browser.Get("/admin/shopping_Post.aspx");
        // Uploading happens before saving: Button1 stores the picture and the page links to it,
        // and the product fields follow in a later post.
        var html = browser.Post("/admin/shopping_Post.aspx", ("textname", name), ("m_file", ("red.png", Png)), ("Button1", "上传"));
        // The stored path has a folder of four digits, a dash and two digits, then a max folder
        // and a fourteen-digit .png name. An empty match means the upload was not linked.
        var picture = Regex.Match(html, "<a href='(/files/uploadfiles/\\d{4}-\\d\\d/max/\\d{14}\\.png)' target='_blank'><img src='/admin/images/shop_ico.gif'").Groups[1].Value;
        Assert.NotEqual("", picture);
        // A second admin loads the form between the upload and the save, and the save below must
        // still attach the picture uploaded in the first session.
        site.Admin().Get("/admin/shopping_Post.aspx");   // another admin opens the form meanwhile

        // The unit drop-down is given 台 and the class drop-down is given the class name, and the
        // query below looks both up in the stored row.
        html = browser.Post("/admin/shopping_Post.aspx", ("textprice", "12.5"), ("DropDownList1", cls), ("DropDownList2", "台"), ("x", "红色的"), ("ok", "添加商品"));
        Assert.Contains("alert('添加商品信息成功')", html);
        var shopId = (long)site.Sql("select shop_id from sylatec_shop where shop_name=@p0 and shop_class_id=@p1 and shop_price=12.5 and shop_unit='台' and shop_text='红色的'", name, classId);
        // The upload row must end up pointing at the new product through logid and carry an
        // addtime; its preview path must be the max path with /max/ replaced by /min/.
        var preview = (string)site.Sql("select preview from sylatec_upfile where file_path=@p0 and logid=@p1 and Isphoto=3 and addtime is not null", picture, shopId);
        Assert.Equal(picture.Replace("/max/", "/min/"), preview);
        // The full picture is served byte for byte as uploaded; the preview's bytes differ, so
        // only its first two bytes are compared.
        Assert.Equal(Png, site.Served(picture));
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, site.Served(preview)[..2]);
        Assert.Contains("<shop_name>" + name + "</shop_name>", ShopXml());

        var visitor = site.Visitor();
        // The public shop page filters by class through type, and must show the name, the picture
        // linked through its preview, and the price, currency sign and unit together.
        html = visitor.Get("/shopping.aspx?type=" + classId);
        Assert.Contains("<b>" + name + "</b>", html);
        Assert.Contains("<a href='" + picture + "'><img src='" + preview + "'", html);
        Assert.Contains("12.5￥台", html);
    }

    [Fact]
    public void ProductWithTextPriceIsRefused()
    {
        var name = Unique("价错");
        var browser = site.Admin();
        browser.Get("/admin/shopping_Post.aspx");
        // A price that is not a number is refused with an alert and no row is written.
        var html = browser.Post("/admin/shopping_Post.aspx", ("textname", name), ("textprice", "十元"), ("DropDownList2", "个"), ("ok", "添加商品"));
        Assert.Contains("alert('商品价格应为数字')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_shop where shop_name=@p0", name));
    }

    [Fact]
    public void NonImagePictureIsRefused()
    {
        // The count before and after must match; a refused upload must not leave a row in
        // sylatec_upfile.
        var before = site.Count("select count(*) from sylatec_upfile");
        var browser = site.Admin();
        browser.Get("/admin/shopping_Post.aspx");
        var html = browser.Post("/admin/shopping_Post.aspx", ("m_file", ("notes.txt", "hello"u8.ToArray())), ("Button1", "上传"));
        Assert.Contains("alert('只能上传图片格式')", html);
        Assert.Equal(before, site.Count("select count(*) from sylatec_upfile"));
    }

    [Fact]
    public void AdminOpensProductFromListEditsItAndAddsPicture()
    {
        var name = Unique("改P");
        var cls = Unique("类E");
        Class(cls, 96);
        var id = Product(name);
        var browser = site.Admin();
        browser.Get("/admin/shopping_List.aspx");
        // Searching by the unique name puts the product's row in the grid, so RowLink finds its
        // update link.
        browser.Post("/admin/shopping_List.aspx", ("txtKeyWord", name), ("Button2", "搜索"));
        browser.Click("/admin/shopping_List.aspx", RowLink(browser, name, "lbtnUpdate"));
        Assert.EndsWith("/admin/shopping_update.aspx?shop_id=" + id, browser.Location);
        Assert.Contains("value=\"" + name + "\"", browser.Html);
        // The product was made with unit 个 and class id 0, and the update form must preselect
        // both, the class as 未分类.
        Assert.Contains("<option selected=\"selected\" value=\"个\">", browser.Html);
        Assert.Contains("<option selected=\"selected\" value=\"未分类\">", browser.Html);
        // A second admin opens a different product between loading and saving, and the saves below
        // must still go to shop_id id.
        site.Admin().Get("/admin/shopping_update.aspx?shop_id=" + Product(Unique("别")));   // another admin opens another product

        var path = "/admin/shopping_update.aspx?shop_id=" + id;
        // On the update page the upload button is named submit, not Button1, and the new picture
        // is linked under logid of this product right away.
        var html = browser.Post(path, ("m_file", ("blue.png", Png)), ("submit", "上传"));
        var picture = Regex.Match(html, "<a href='(/files/uploadfiles/[^']*\\.png)'").Groups[1].Value;
        Assert.Equal(1, site.Count("select count(*) from sylatec_upfile where file_path=@p0 and logid=@p1 and Isphoto=3", picture, id));
        Assert.Equal(Png, site.Served(picture));

        // The class is chosen by name, so the check below finds its id by name through a subquery.
        // txtTime sets the stored add time.
        html = browser.Post(path, ("textname", name + "新"), ("textprice", "20"), ("DropDownList1", cls), ("DropDownList2", "套"), ("txtTime", "2023-07-08 09:10:11"), ("ok", "保存修改"));
        Assert.Contains("alert('更新商品信息成功')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_shop where shop_id=@p0 and shop_name=@p1 and shop_price=20 and shop_unit='套' and shop_addtime='2023-07-08 09:10:11' and shop_class_id=(select class_id from sylatec_shop_class where class_name=@p2)", id, name + "新", cls));
        Assert.Contains("<shop_name>" + name + "新</shop_name>", ShopXml());
    }

    [Fact]
    public void AdminSearchesAndPagesProducts()
    {
        // 26 products fill one page of 25 plus a second page with one, judging by the counts
        // asserted below.
        var prefix = Unique("页");
        // Only product 03 carries the prefix in its text, so the text search below must find
        // exactly one.
        for (int i = 0; i < 26; i++) Product(prefix + i.ToString("00"), 0, i == 3 ? "带" + prefix + "的描述" : "普通");
        var browser = site.Admin();
        browser.Get("/admin/shopping_List.aspx");
        // dropTiaoJian 1 searches names: all 26 match, the page count is 2 and 25 rows are shown.
        var html = browser.Post("/admin/shopping_List.aspx", ("txtKeyWord", prefix), ("dropTiaoJian", "1"), ("Button2", "搜索"));
        Assert.Contains("<span id=\"lblRecordCount\">26</span>", html);
        Assert.Contains("<span id=\"lblPageCount\">2</span>", html);
        Assert.Equal(25, Regex.Matches(html, ">" + prefix + "\\d\\d<").Count);
        // A second admin's search that finds nothing must not change what the first admin's
        // next-page click shows.
        var other = site.Admin();   // another admin searches meanwhile
        other.Get("/admin/shopping_List.aspx");
        other.Post("/admin/shopping_List.aspx", ("txtKeyWord", Unique("无")), ("Button2", "搜索"));
        html = browser.Click("/admin/shopping_List.aspx", "lbnNextPage");
        Assert.Contains("<span id=\"lblCurrentPage\">2</span>", html);
        Assert.Equal(1, Regex.Matches(html, ">" + prefix + "\\d\\d<").Count);

        // dropTiaoJian 2 searches the text, which matches only product 03.
        html = browser.Post("/admin/shopping_List.aspx", ("txtKeyWord", prefix), ("dropTiaoJian", "2"), ("Button2", "搜索"));
        Assert.Contains("<span id=\"lblRecordCount\">1</span>", html);
        Assert.Contains(">" + prefix + "03<", html);
    }

    [Fact]
    public void AdminMovesCheckedProductsToClass()
    {
        var prefix = Unique("移");
        var cls = Unique("类M");
        var classId = Class(cls, 95);
        // Both products start unclassed, with shop_class_id 0.
        var (a, b) = (Product(prefix + "a"), Product(prefix + "b"));
        var browser = site.Admin();
        browser.Get("/admin/shopping_List.aspx");
        browser.Post("/admin/shopping_List.aspx", ("txtKeyWord", prefix), ("Button2", "搜索"));
        // lBtnMove moves the checked rows to the class picked in dropTitile2; only a is checked,
        // so b must keep class 0.
        browser.Click("/admin/shopping_List.aspx", "lBtnMove", (RowControl(browser, prefix + "a", "Checkbox1"), "on"), ("dropTitile2", cls));
        Assert.Equal(classId, site.Sql("select shop_class_id from sylatec_shop where shop_id=@p0", a));
        Assert.Equal(0L, site.Sql("select shop_class_id from sylatec_shop where shop_id=@p0", b));
        // The grid is searched again so RowControl reads b's checkbox from the page the move
        // returned.
        browser.Post("/admin/shopping_List.aspx", ("txtKeyWord", prefix), ("Button2", "搜索"));
        // Linkbutton5 takes the target class from dropTitile3. dropTitile2 is set to 未分类 here, and
        // b must still land in cls.
        browser.Click("/admin/shopping_List.aspx", "Linkbutton5", (RowControl(browser, prefix + "b", "Checkbox1"), "on"), ("dropTitile2", "未分类"), ("dropTitile3", cls));
        Assert.Equal(classId, site.Sql("select shop_class_id from sylatec_shop where shop_id=@p0", b));
    }

    [Fact]
    public void AdminDeletesCheckedProductsWithTheirPictures()
    {
        var prefix = Unique("删");
        var (gone, kept) = (Product(prefix + "a"), Product(prefix + "b"));
        var picture = Picture(gone);
        var browser = site.Admin();
        browser.Get("/admin/shopping_List.aspx");
        browser.Post("/admin/shopping_List.aspx", ("txtKeyWord", prefix), ("Button2", "搜索"));
        // Linkbutton4 deletes the checked rows; only a is checked.
        var html = browser.Click("/admin/shopping_List.aspx", "Linkbutton4", (RowControl(browser, prefix + "a", "Checkbox1"), "on"));
        Assert.Equal(0, site.Count("select count(*) from sylatec_shop where shop_id=@p0", gone));
        // Deleting a product must also delete its picture rows and both picture files on disk.
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where fileid=@p0", picture.id));
        Assert.False(File.Exists(picture.max) || File.Exists(picture.min));
        Assert.Equal(1, site.Count("select count(*) from sylatec_shop where shop_id=@p0", kept));
        // The trailing '<' keeps prefix+"a" from matching inside a longer name.
        Assert.DoesNotContain(prefix + "a<", html);
        Assert.Contains(prefix + "b<", html);
        // shop.xml must be rebuilt after the delete: the gone product is dropped and the kept one
        // stays.
        Assert.DoesNotContain("<shop_name>" + prefix + "a</shop_name>", ShopXml());
        Assert.Contains("<shop_name>" + prefix + "b</shop_name>", ShopXml());
    }

    [Fact]
    public void AdminListsAndDeletesProductPictures()
    {
        var shop = Product(Unique("图"));
        // Two pictures on one product, so deleting one can be told apart from deleting every
        // picture of the product.
        var (gone, kept) = (Picture(shop), Picture(shop));
        var browser = site.Admin();
        var html = browser.Get("/admin/shopping_Annex.aspx");
        var preview = (string)site.Sql("select preview from sylatec_upfile where fileid=@p0", gone.id);
        Assert.Contains("<IMG src='" + preview + "' border=0>", html);
        Assert.Contains("<input type='checkbox' name='checkbox_log' value='" + gone.id + "'>", html);

        // actions=2 with selectid deletes the listed picture ids; only gone's id is sent.
        html = browser.Post("/admin/shopping_Annex.aspx", ("actions", "2"), ("selectid", gone.id.ToString()));
        Assert.Contains("alert('删除文件成功!')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where fileid=@p0", gone.id));
        Assert.False(File.Exists(gone.max) || File.Exists(gone.min));
        // The other picture's row, files and checkbox must stay.
        Assert.True(File.Exists(kept.max) && File.Exists(kept.min));
        Assert.DoesNotContain("value='" + gone.id + "'", html);
        Assert.Contains("value='" + kept.id + "'", html);
    }

    // Picks page 2 from the drop-down `drop`, then goes on with 下一页; then picks the last page, where 下一页 is off.
    // Gives the page after 下一页.
    static string PageOnFromDropDown(Browser browser, string path, string drop)
    {
        // The drop-down is an auto-postback control, so a click on it with its own value posts
        // that page number. The caller's list must have at least four pages, because page 3 must
        // be followed by at least one more.
        browser.Click(path, drop, (drop, "2"));
        var html = browser.Click(path, "lbnNextPage");
        // After page 2, the next-page link must go to page 3, so the drop-down and the link share
        // one page number.
        Assert.Contains("<span id=\"lblCurrentPage\">3</span>", html);
        // The last page number is read from lblPageCount on page 3; on that page the next-page
        // link must not be rendered.
        browser.Click(path, drop, (drop, Regex.Match(html, "<span id=\"lblPageCount\">(\\d+)</span>").Groups[1].Value));
        Assert.DoesNotContain("__doPostBack(&#39;lbnNextPage", browser.Html);
        return html;
    }

    [Fact]
    public void AdminPagesProductPicturesFromDropDown()
    {
        // A recursive CTE inserts 41 picture rows in one statement, with logid -1 and shared
        // paths. No files exist for them, since the test only pages the list.
        site.Sql("insert into sylatec_upfile (file_name, file_path, preview, file_ext, Isphoto, logid, addtime) with recursive n(i) as (select 1 union all select i+1 from n where i<41) select 'p.png', '/p.png', '/p.png', '.png', 3, -1, '2001-01-01' from n");
        var browser = site.Admin();
        browser.Get("/admin/shopping_Annex.aspx");
        PageOnFromDropDown(browser, "/admin/shopping_Annex.aspx", "DropDownList1");
    }

    /// <summary>
    /// The name is used for both the order number and the order name. Pay mode 2 and collect mode 3
    /// are rendered as 网上支付 and EMS in the filter test.
    /// </summary>
    long Order(string name, string state) =>
        (long)site.Sql("insert into sylatec_order (oder_number, oder_name, oder_pay_mode, oder_collect_mode, oder_state, oder_code, oder_address, oder_phone, oder_addtime) values (@p0, @p0, 2, 3, @p1, '100081', '长安街1号', '010-1234', '2024-05-06 07:08:09'); select last_insert_rowid()", name, state);

    [Fact]
    public void AdminFiltersOrdersByStateAndChangesOne()
    {
        var (busy, waiting) = (Unique("处理中"), Unique("等待中"));
        var id = Order(busy, "正在处理");
        Order(waiting, "等待处理");
        var browser = site.Admin();
        browser.Get("/admin/shopping_orderform.aspx");
        // Filtering by state must show the busy order with a link to its view page and hide the
        // waiting one.
        var html = browser.Post("/admin/shopping_orderform.aspx", ("select", "正在处理"), ("btnselect", "查询"));
        Assert.Contains("<a href=\"vieworderform.aspx?oder_id=" + id + "\">" + busy + "</a>", html);
        Assert.Contains("<td>网上支付</td><td>EMS</td>", html);
        Assert.DoesNotContain(waiting, html);
        // A second admin filters by the other state in between, and the first admin's next
        // postback must keep its own filter.
        var other = site.Admin();   // another admin lists other orders meanwhile
        other.Get("/admin/shopping_orderform.aspx");
        other.Post("/admin/shopping_orderform.aspx", ("select", "等待处理"), ("btnselect", "查询"));

        // The state drop-down's name is read from the busy order's row, so the new state is posted
        // for that row only.
        var list = RowControl(browser, busy, "DropDownList1");
        // The new state is sent together with the row's edit image button; after the update, the
        // list must still leave out the waiting order.
        ClickImage(browser, "/admin/shopping_orderform.aspx", busy, "ImaBtnEdit", (list, "完成配送"));
        Assert.Contains("alert('修改成功!')", browser.Html);
        Assert.DoesNotContain(waiting, browser.Html);
        Assert.Equal("完成配送", site.Sql("select oder_state from sylatec_order where oder_id=@p0", id));
    }

    [Fact]
    public void AdminPagesOrdersFromDropDown()
    {
        // 51 orders are inserted in one statement, enough for the four or more pages
        // PageOnFromDropDown needs.
        site.Sql("insert into sylatec_order (oder_number, oder_name, oder_pay_mode, oder_collect_mode, oder_state) with recursive n(i) as (select 1 union all select i+1 from n where i<51) select 'n', 'n', 1, 1, '正在配送' from n");
        var browser = site.Admin();
        browser.Get("/admin/shopping_orderform.aspx");
        // The returned markup is page 3, and a cell holding 51 must appear on it.
        Assert.Contains("<td>51</td>", PageOnFromDropDown(browser, "/admin/shopping_orderform.aspx", "dropPage"));
    }

    [Fact]
    public void FinishedOrderCannotBeChanged()
    {
        var name = Unique("已完成");
        var id = Order(name, "完成配送");
        var browser = site.Admin();
        browser.Get("/admin/shopping_orderform.aspx");
        browser.Post("/admin/shopping_orderform.aspx", ("select", "完成配送"), ("btnselect", "查询"));
        var list = RowControl(browser, name, "DropDownList1");
        // A finished order's state drop-down is rendered with the aspNetDisabled class.
        Assert.Matches("<select name=\"" + Regex.Escape(list) + "\"[^>]*class=\"aspNetDisabled\"", browser.Html);
        // The new state is posted by hand past the disabled control, and the stored state must not
        // change.
        ClickImage(browser, "/admin/shopping_orderform.aspx", name, "ImaBtnEdit", (list, "等待处理"));
        Assert.DoesNotContain("修改成功", browser.Html);
        Assert.Equal("完成配送", site.Sql("select oder_state from sylatec_order where oder_id=@p0", id));
    }

    [Fact]
    public void AdminViewsOrderWithItemsAndTotal()
    {
        var name = Unique("看单");
        var id = Order(name, "等待处理");
        // Two order lines: 12.5 × 2 + 5 × 1 gives the total of 30 checked below.
        site.Sql("insert into sylatec_order_shop (or_shop_id, or_shopname, or_shopprice, or_shopunit, or_shopsum) values (@p0, '茶壶', 12.5, '把', 2), (@p0, '茶杯', 5, '个', 1)", id);
        var browser = site.Admin();
        var html = browser.Get("/admin/vieworderform.aspx?oder_id=" + id);
        Assert.Contains("<td>" + name + "</td>", html);
        // The stored add time is 2024-05-06 07:08:09, and the view shows only its date part.
        Assert.Contains("<td>2024-05-06</td>", html);
        Assert.Contains("<td>网上支付</td>", html);
        Assert.Contains("<td>长安街1号</td>", html);
        Assert.Contains(">茶壶</td><td height='20'><div align='center'>2把</div></td><td height='20'><div align='center'>12.5</div>", html);
        Assert.Contains("合计：30 元", html);
    }

    [Fact]
    public void ProductListNeedsAdminLogin()
    {
        // A bare browser with no admin session must be redirected to the admin login page.
        var browser = site.Browser();
        browser.Get("/admin/shopping_List.aspx");
        Assert.EndsWith("/admin/admin_login.aspx", browser.Location);
    }
}
