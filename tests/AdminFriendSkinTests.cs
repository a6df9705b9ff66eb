/*
 * Covers the admin pages for friend sites (sylatec_circle), their products
 * (sylatec_circle_shopping) and skins (sylatec_skin). Friends and products are seeded with sort =
 * max + 1, and moves, deletes and sort renumbering are checked through the Sort helper. The
 * product checks expect the page to look the product up in the friend's shop.xml. So friends point
 * at site.Url, and the site's own files/localfiles/shop.xml is written for the duration and
 * restored in finally. Skin facts create image files under files/skinphotos and check that they
 * appear and disappear. Many facts let a second admin session act between loading and posting a
 * form, to show the first session's save is not redirected.
 */
using System.Data;
using System.Text.RegularExpressions;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

// Admin: friend sites (圈友), their products, and skins (模板).
[Collection("site")]
public class AdminFriendSkinTests(Site site)
{
    // The <input> tag of the field named `name`.
    static string Field(string html, string name) => Regex.Match(html, "<input[^>]*name=\"" + name + "\"[^>]*>").Value;

    // A visitor who came in through the home page (which sets the StateOpenClose cookie).
    long AddFriend(string name, string url) =>
        (long)site.Sql("insert into sylatec_circle (circle_name, circle_nameboard, circle_sex, circle_remark, circle_internate, circle_sort) " +
            "values (@p0, @p0 || '站', 1, '', @p1, (select ifnull(max(circle_sort),0)+1 from sylatec_circle)); select last_insert_rowid()", name, url);

    /// <summary>
    /// The table name forms both the column and the table. Sort("circle", "circle_id", id) reads
    /// circle_sort from sylatec_circle, and "circle_shopping" reads circle_shopping_sort.
    /// </summary>
    long Sort(string table, string key, long id) => (long)site.Sql($"select {table}_sort from sylatec_{table} where {key}=@p0", id);

    // ---- friend sites ----

    static (string, object)[] FriendForm(string name, string url) =>
        [("txtName", name), ("txtNameboard", name + "站"), ("txtInternate", url), ("txtRemark", "备注"), ("sex", "raSexWom"), ("top", "raZhiDing"), ("popedom", "raHigh"), ("Button1", "添加圈友")];

    [Fact]
    public void AdminAddsFriendSiteShownOnFriendPageAndWidget()
    {
        var name = Unique("cf");
        var browser = site.Admin();
        browser.Get("/admin/Circle_Friend.aspx");
        var html = browser.Post("/admin/Circle_Friend.aspx", FriendForm(name, "http://" + name + ".example/"));
        Assert.Contains("alert('添加圈友成功')", html);
        Assert.Contains(">" + name + "<", html);
        // Adding the same name again is refused.
        Assert.Contains("alert('圈友姓名不能重复,请重新输入')", browser.Post("/admin/Circle_Friend.aspx", FriendForm(name, "http://" + name + ".example/")));
        // The new friend must carry the highest sort, so it is appended after every existing
        // friend.
        Assert.Equal(1, site.Count("select count(*) from sylatec_circle where circle_name=@p0 and circle_nameboard=@p1 and circle_internate=@p2 and circle_sex=2 and circle_top=1 and circle_popedom=1 and circle_remark='备注' and circle_sort=(select max(circle_sort) from sylatec_circle)",
            name, name + "站", "http://" + name + ".example/"));
        Assert.Contains("http://" + name + ".example/", site.Visitor().Get("/friend.aspx"));
        // show_cf.aspx, with the t1 and t2 query values used here, renders the friend as a link to
        // its URL.
        Assert.Contains("<a href='http://" + name + ".example/'target='_blank'>" + name + "</a>", site.Browser().Get("/show_cf.aspx?t1=1&t2=1000"));
        Assert.Contains("show_cf.aspx", site.Browser().Get("/main.aspx"));
    }

    [Fact]
    public void FriendSiteWithoutHttpIsRefused()
    {
        var name = Unique("cfbad");
        var browser = site.Admin();
        browser.Get("/admin/Circle_Friend.aspx");
        var html = browser.Post("/admin/Circle_Friend.aspx", FriendForm(name, "www." + name + ".example"));
        Assert.Contains("alert('圈友网址网址必须以http://开头')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_circle where circle_name=@p0", name));
    }

    [Fact]
    public void AdminEditsMovesDeletesFriendSitesAndClearsTheForm()
    {
        var (a, b) = (Unique("cfa"), Unique("cfb"));
        var (ida, idb) = (AddFriend(a, "http://a.example/"), AddFriend(b, "http://b.example/"));
        var browser = site.Admin();
        browser.Get("/admin/Circle_Friend.aspx");
        // Clicking a row's update link loads that friend into the form and relabels the button
        // 修改圈友.
        var html = browser.Click("/admin/Circle_Friend.aspx", browser.RowTarget(a, "lbtnUpdate"));
        Assert.Contains("value=\"修改圈友\"", html);
        Assert.Contains("value=\"http://a.example/\"", Field(html, "txtInternate"));
        var other = site.Admin(); // another admin opens b
        other.Get("/admin/Circle_Friend.aspx");
        other.Click("/admin/Circle_Friend.aspx", other.RowTarget(b, "lbtnUpdate"));
        // Only two fields are posted; the save still lands on friend a, which this session opened,
        // not on b, which the other session opened last.
        html = browser.Post("/admin/Circle_Friend.aspx", ("txtNameboard", "改名站"), ("txtInternate", "http://a2.example/"), ("Button1", "修改圈友"));
        Assert.Contains("alert('修改圈友成功')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_circle where circle_id=@p0 and circle_nameboard='改名站' and circle_internate='http://a2.example/'", ida));
        // The other session, editing b, tries to take a's name and is refused as a duplicate.
        Assert.Contains("alert('圈友姓名不能重复,请重新输入')", other.Post("/admin/Circle_Friend.aspx", ("txtName", a), ("Button1", "修改圈友")));
        Assert.Contains("改名站", site.Visitor().Get("/friend.aspx"));

        // The sorts are captured before moving, so each swap can be checked as an exchange of the
        // two values.
        var (sa, sb) = (Sort("circle", "circle_id", ida), Sort("circle", "circle_id", idb));
        Assert.True(browser.Html.IndexOf(">" + a + "<") < browser.Html.IndexOf(">" + b + "<"));
        html = browser.Click("/admin/Circle_Friend.aspx", browser.RowTarget(b, "lbtnUp"));
        Assert.Equal((sb, sa), (Sort("circle", "circle_id", ida), Sort("circle", "circle_id", idb)));
        Assert.True(html.IndexOf(">" + b + "<") < html.IndexOf(">" + a + "<"));
        browser.Click("/admin/Circle_Friend.aspx", browser.RowTarget(b, "lbtnDown"));
        Assert.Equal((sa, sb), (Sort("circle", "circle_id", ida), Sort("circle", "circle_id", idb)));

        browser.Click("/admin/Circle_Friend.aspx", browser.RowTarget(b, "lbtnUpdate"));
        html = browser.Click("/admin/Circle_Friend.aspx", "lBtnDel", (browser.RowCheckbox(a), "on"));
        Assert.Equal(0, site.Count("select count(*) from sylatec_circle where circle_id=@p0", ida));
        browser.Post("/admin/Circle_Friend.aspx", ("txtRemark", "b备注"), ("Button1", "修改圈友")); // b moved up by the delete
        Assert.Equal("b备注", site.Sql("select circle_remark from sylatec_circle where circle_id=@p0", idb));
        Assert.DoesNotContain(">" + a + "<", html);
        // After the delete, max(circle_sort) equals the row count, so the sorts are renumbered
        // 1..n with no gap.
        Assert.Equal(site.Count("select count(*) from sylatec_circle"), site.Count("select max(circle_sort) from sylatec_circle"));
        Assert.DoesNotContain("http://a2.example/", site.Browser().Get("/show_cf.aspx?t1=1&t2=1000"));

        browser.Click("/admin/Circle_Friend.aspx", browser.RowTarget(b, "lbtnUpdate"));
        // Button2 clears the form: the name and URL fields are empty and the button reads 添加圈友
        // again.
        html = browser.Post("/admin/Circle_Friend.aspx", ("Button2", "清空"));
        Assert.DoesNotContain(b, Field(html, "txtName"));
        Assert.DoesNotContain("http://b.example/", Field(html, "txtInternate"));
        Assert.Contains("value=\"添加圈友\"", Field(html, "Button1"));
        var c = Unique("cfc");
        Assert.Contains("alert('添加圈友成功')", browser.Post("/admin/Circle_Friend.aspx", FriendForm(c, "http://c.example/")));
        // The add after clearing creates a new friend c and leaves b's row unchanged.
        Assert.Equal(1, site.Count("select count(*) from sylatec_circle where circle_id=@p0 and circle_name=@p1", idb, b));
        Assert.Equal(1, site.Count("select count(*) from sylatec_circle where circle_name=@p0", c));
    }

    // ---- friend products ----

    // This site's product list as the admin shop code publishes it for friends
    // (DataSet of "select * from sylatec_shop" named ss, WriteXml with the schema).
    string WriteShopXml(params (string name, double price, string unit)[] products)
    {
        // The same path under site.Root that a friend pointed at site.Url publishes.
        var path = Path.Combine(site.Root, "files/localfiles/shop.xml");
        // Keeps any existing file's text so RestoreShopXml can put it back; null means there was
        // none.
        var old = File.Exists(path) ? File.ReadAllText(path) : null;
        var table = new DataTable("ss");
        table.Columns.Add("shop_id", typeof(long));
        table.Columns.Add("shop_name", typeof(string));
        table.Columns.Add("shop_class_id", typeof(long));
        table.Columns.Add("shop_price", typeof(double));
        table.Columns.Add("shop_unit", typeof(string));
        table.Columns.Add("shop_text", typeof(string));
        table.Columns.Add("shop_addtime", typeof(DateTime));
        for (int i = 0; i < products.Length; i++)
            table.Rows.Add(i + 1, products[i].name, 0, products[i].price, products[i].unit, "text", new DateTime(2007, 5, 1));
        var set = new DataSet();
        set.Tables.Add(table);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The schema is written with the data, so a reader gets the typed columns back, e.g.
        // shop_price as a double.
        set.WriteXml(path, XmlWriteMode.WriteSchema);
        return old;
    }

    void RestoreShopXml(string old)
    {
        var path = Path.Combine(site.Root, "files/localfiles/shop.xml");
        // Deletes the file when none existed before, otherwise rewrites the saved text.
        if (old == null) File.Delete(path); else File.WriteAllText(path, old);
    }

    string PickFriend(Browser browser, string name)
    {
        // The page is loaded fresh before the postback, so the dropdown's posted value is read
        // against a current form.
        browser.Get("/admin/friend_shopping.aspx");
        // Posting dropQuanyuan as its own event target selects the friend whose products are added
        // next.
        return browser.Click("/admin/friend_shopping.aspx", "dropQuanyuan", ("dropQuanyuan", name));
    }

    [Fact]
    public void AdminAddsFriendProductFoundInFriendsShopXml()
    {
        var (friend, product, other) = (Unique("fs"), Unique("商品"), Unique("fsb"));
        // The friend's URL is this site, so its shop.xml is the one WriteShopXml writes.
        var id = AddFriend(friend, site.Url);
        AddFriend(other, site.Url);
        var old = WriteShopXml((product, 12.5, "台"));
        try
        {
            var browser = site.Admin();
            Assert.DoesNotContain("disabled", Field(PickFriend(browser, friend), "txtShopName"));
            PickFriend(site.Admin(), other);   // another admin picks another friend meanwhile
            var html = browser.Post("/admin/friend_shopping.aspx", ("txtShopName", product), ("txtShopAddress", "http://shop.example/" + product), ("Button1", "确认添加"));
            Assert.Contains("alert('添加圈友商品成功')", html);
            Assert.Contains(">" + product + "<", html);
            Assert.Equal(1, site.Count("select count(*) from sylatec_circle_shopping where circle_id=@p0 and circle_shopping_name=@p1 and circle_shopping_price=12.5 and circle_shopping_unit='台' and circle_shopping_internate=@p2",
                id, product, "http://shop.example/" + product));
            Assert.Contains(product, site.Visitor().Get("/friend.aspx"));
            // The product widget prints name, price, a non-breaking space and the friend's name
            // with nothing else between.
            Assert.Contains(product + "12.5&nbsp;" + friend, site.Browser().Get("/show_cfshopping.aspx?t1=1000&t2=100"));
        }
        finally { RestoreShopXml(old); }
    }

    [Fact]
    public void ProductMissingFromFriendsShopXmlIsRefused()
    {
        var (friend, product) = (Unique("fsno"), Unique("无此商品"));
        AddFriend(friend, site.Url);
        // The XML lists only another product, so adding the posted name is refused and nothing is
        // inserted.
        var old = WriteShopXml(("别的商品", 1, "个"));
        try
        {
            var browser = site.Admin();
            PickFriend(browser, friend);
            var html = browser.Post("/admin/friend_shopping.aspx", ("txtShopName", product), ("txtShopAddress", "http://shop.example/x"), ("Button1", "确认添加"));
            Assert.Contains("alert('该圈友不存在此商品')", html);
            Assert.Equal(0, site.Count("select count(*) from sylatec_circle_shopping where circle_shopping_name=@p0", product));
        }
        finally { RestoreShopXml(old); }
    }

    /// <summary>
    /// The sort is max + 1 over all products of every friend, so consecutive calls give adjacent
    /// sorts.
    /// </summary>
    long AddFriendProduct(long friend, string name) =>
        (long)site.Sql("insert into sylatec_circle_shopping (circle_id, circle_shopping_name, circle_shopping_internate, circle_shopping_sort, circle_shopping_unit, circle_shopping_price) " +
            "values (@p0, @p1, 'http://shop.example/', (select ifnull(max(circle_shopping_sort),0)+1 from sylatec_circle_shopping), '个', 1); select last_insert_rowid()", friend, name);

    [Fact]
    public void AdminEditsMovesAndDeletesFriendProducts()
    {
        var (friend, other, p1, p2, p3) = (Unique("fse"), Unique("fsx"), Unique("品一"), Unique("品二"), Unique("品三"));
        var id = AddFriend(friend, site.Url);
        AddFriend(other, "http://127.0.0.1:9");   // nothing answers there
        var (id1, id2) = (AddFriendProduct(id, p1), AddFriendProduct(id, p2));
        var old = WriteShopXml((p1, 1, "个"), (p2, 2, "个"), (p3, 33, "箱"));
        try
        {
            var browser = site.Admin();
            PickFriend(browser, other);   // the last friend picked is not the one of the edited product
            // The edit opens p1 although the last friend picked was another one; the save must
            // still use p1's own friend to find shop.xml.
            var html = browser.Click("/admin/friend_shopping.aspx", browser.RowTarget(p1, "lbtnUpdate"));
            Assert.Contains("value=\"确认修改\"", html);
            Assert.Contains("value=\"" + p1 + "\"", Field(html, "txtShopName"));
            var otherAdmin = site.Admin();   // another admin opens another product meanwhile
            otherAdmin.Get("/admin/friend_shopping.aspx");
            otherAdmin.Click("/admin/friend_shopping.aspx", otherAdmin.RowTarget(p2, "lbtnUpdate"));
            browser.Post("/admin/friend_shopping.aspx", ("txtShopName", p3), ("txtShopAddress", "http://shop.example/3"), ("Button1", "确认修改"));
            Assert.Equal(1, site.Count("select count(*) from sylatec_circle_shopping where circle_shopping_id=@p0 and circle_shopping_name=@p1 and circle_shopping_price=33 and circle_shopping_unit='箱' and circle_shopping_internate='http://shop.example/3'", id1, p3));

            var (s1, s2) = (Sort("circle_shopping", "circle_shopping_id", id1), Sort("circle_shopping", "circle_shopping_id", id2));
            browser.Click("/admin/friend_shopping.aspx", browser.RowTarget(p3, "lbtnDown"));
            Assert.Equal((s2, s1), (Sort("circle_shopping", "circle_shopping_id", id1), Sort("circle_shopping", "circle_shopping_id", id2)));
            browser.Click("/admin/friend_shopping.aspx", browser.RowTarget(p3, "lbtnUp"));
            Assert.Equal((s1, s2), (Sort("circle_shopping", "circle_shopping_id", id1), Sort("circle_shopping", "circle_shopping_id", id2)));

            html = browser.Click("/admin/friend_shopping.aspx", "lBtnDel", (browser.RowCheckbox(p2), "on"));
            Assert.Equal(0, site.Count("select count(*) from sylatec_circle_shopping where circle_shopping_id=@p0", id2));
            Assert.DoesNotContain(p2, html);
            // After deleting p2, the product sorts are renumbered so the maximum equals the row
            // count.
            Assert.Equal(site.Count("select count(*) from sylatec_circle_shopping"), site.Count("select max(circle_shopping_sort) from sylatec_circle_shopping"));
            Assert.DoesNotContain(p2, site.Visitor().Get("/friend.aspx"));

            var p4 = Unique("品四");   // a friend whose shop.xml is not there
            // This friend's URL points below the site where no shop.xml exists, so saving its
            // product gives the wrong-address alert.
            AddFriendProduct(AddFriend(Unique("fsn"), site.Url + "/none"), p4);
            browser.Get("/admin/friend_shopping.aspx");
            browser.Click("/admin/friend_shopping.aspx", browser.RowTarget(p4, "lbtnUpdate"));
            html = browser.Post("/admin/friend_shopping.aspx", ("txtShopName", p4), ("txtShopAddress", "http://shop.example/4"), ("Button1", "确认修改"));
            Assert.Contains("alert('圈友网址错误,请确认圈友的网址是否填写正确')", html);
        }
        finally { RestoreShopXml(old); }
    }

    [Fact]
    public void FriendMovedOnLastPageStaysThere()
    {
        var prefix = Unique("末友");
        // Twenty-six friends push the last one onto a later page of the list.
        for (int i = 0; i < 26; i++) AddFriend(prefix + i, "http://x.example/");
        try
        {
            var browser = site.Admin();
            browser.Get("/admin/Circle_Friend.aspx");
            // Goes to the last page and builds the current-page span that should read the page
            // count.
            var last = "<span id=\"lblCurrentPage\">" + Regex.Match(browser.Click("/admin/Circle_Friend.aspx", "Linklast"), "<span id=\"lblPageCount\">(\\d+)</span>").Groups[1].Value + "</span>";
            // Moving a row up on the last page must keep the list on that page rather than sending
            // it back to page 1.
            Assert.Contains(last, browser.Click("/admin/Circle_Friend.aspx", browser.RowTarget(prefix + 25, "lbtnUp")));
        }
        finally { site.Sql("delete from sylatec_circle where circle_name like @p0", prefix + "%"); }
    }

    [Fact]
    public void FriendProductMovedOrSavedOnLastPageStaysThere()
    {
        var (id, name) = (AddFriend(Unique("fsp"), site.Url), Unique("品末"));
        // Only name25 is in the XML, since that is the product saved from the last page.
        var old = WriteShopXml((name + "25", 1, "个"));
        try
        {
            for (int i = 0; i < 26; i++) AddFriendProduct(id, name + i);
            var browser = site.Admin();
            browser.Get("/admin/friend_shopping.aspx");
            var last = "<span id=\"lblCurrentPage\">" + Regex.Match(browser.Click("/admin/friend_shopping.aspx", "Linklast"), "<span id=\"lblPageCount\">(\\d+)</span>").Groups[1].Value + "</span>";
            browser.Click("/admin/friend_shopping.aspx", browser.RowTarget(name + "25", "lbtnUpdate"));
            // Saving the edit from the last page must show the new address and stay on that page;
            // so must the later move up.
            var html = browser.Post("/admin/friend_shopping.aspx", ("txtShopAddress", "http://shop.example/25"), ("Button1", "确认修改"));
            Assert.Contains(">http://shop.example/25<", html);
            Assert.Contains(last, html);
            Assert.Contains(last, browser.Click("/admin/friend_shopping.aspx", browser.RowTarget(name + "25", "lbtnUp")));
        }
        finally { site.Sql("delete from sylatec_circle_shopping where circle_id=@p0", id); RestoreShopXml(old); }
    }

    // ---- skins ----

    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");

    /// <summary>
    /// Seeded skins copy skin_aux from the skin with id 1.
    /// </summary>
    string SkinAux => (string)site.Sql("select skin_aux from sylatec_skin where id=1");

    /// <summary>
    /// Seeded skins are never the default (isdefault 0). The main template is given by the caller.
    /// </summary>
    long AddSkin(string name, string main, string pic = "", string yuan = "") =>
        (long)site.Sql("insert into sylatec_skin (skin_name, skin_author, skin_author_url, skin_pic_path, skin_yuan_path, skin_main, skin_aux, isdefault) " +
            "values (@p0, 'tester', '', @p1, @p2, @p3, @p4, 0); select last_insert_rowid()", name, pic, yuan, main, SkinAux);

    // Two image files under /files/skinphotos/, as the skin pages store them; gives (thumbnail, original) URLs.
    (string pic, string yuan) SkinImages(string stamp)
    {
        // The same bytes go into the min and max folders, the thumbnail and original pair the skin
        // rows point at.
        foreach (var dir in new[] { "min", "max" })
        {
            Directory.CreateDirectory(Path.Combine(site.Root, "files/skinphotos", dir));
            File.WriteAllBytes(Path.Combine(site.Root, "files/skinphotos", dir, stamp + ".gif"), Gif);
        }
        return ("/files/skinphotos/min/" + stamp + ".gif", "/files/skinphotos/max/" + stamp + ".gif");
    }

    /// <summary>
    /// Maps a site URL to a path under site.Root; the leading slash is trimmed so Path.Combine
    /// keeps the root.
    /// </summary>
    string FileOf(string url) => Path.Combine(site.Root, url.TrimStart('/'));

    [Fact]
    public void AdminListsSkinsAndMakesOneTheDefault()
    {
        var name = Unique("skin");
        var id = AddSkin(name, "<p>" + name + "首页</p>$copyright$");
        // The current default is saved so the finally block can restore it. There, id=@p0
        // evaluates to 1 or 0 for each row, leaving only that skin flagged.
        var before = (long)site.Sql("select id from sylatec_skin where isdefault=1");
        try
        {
            var browser = site.Admin();
            var html = browser.Get("/admin/template.aspx");
            Assert.Contains(">" + name + "<", html);
            Assert.Contains("template_update.aspx?idtemp=" + id, html);
            // Code 2 with the skin id in selectid makes it the default.
            html = browser.Post("/admin/template.aspx", ("actions", "2"), ("selectid", id.ToString()));
            Assert.Contains("alert('更新模板成功')", html);
            Assert.Equal(id, (long)site.Sql("select id from sylatec_skin where isdefault=1"));
            // Exactly one skin is the default after the switch.
            Assert.Equal(1, site.Count("select count(*) from sylatec_skin where isdefault=1"));
            Assert.Contains("当前默认模板：" + name, html);
            // The home page renders from the default skin's main template.
            Assert.Contains(name + "首页", site.Browser().Get("/main.aspx"));
        }
        finally { site.Sql("update sylatec_skin set isdefault=(id=@p0)", before); }
    }

    [Fact]
    public void AdminDeletesSkinWithItsImages()
    {
        var name = Unique("skindel");
        var (pic, yuan) = SkinImages(name);
        var id = AddSkin(name, "$copyright$", pic, yuan);
        var browser = site.Admin();
        browser.Get("/admin/template.aspx");
        // Code 1 with deleteid removes the skin row and both of its image files.
        var html = browser.Post("/admin/template.aspx", ("actions", "1"), ("deleteid", id.ToString()));
        Assert.Contains("alert('删除模板成功')", html);
        Assert.DoesNotContain(name, html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_skin where id=@p0", id));
        Assert.False(File.Exists(FileOf(pic)) || File.Exists(FileOf(yuan)));
    }

    /// <summary>
    /// x1 carries the main template and x2 the auxiliary one.
    /// </summary>
    static (string, object)[] SkinForm(string name, string main, string aux) =>
        [("Textskin_name", name), ("Textskin_aux", "作者"), ("x1", main), ("x2", aux), ("Button1", "保存模板")];

    [Fact]
    public void AdminAddsSkinWithPreviewImage()
    {
        var (name, next) = (Unique("skinadd"), Unique("skinnext"));
        var browser = site.Admin();
        browser.Get("/admin/template_add.aspx");
        // Uploading through Button2 stores the image and shows a link to the original under max/,
        // with a 14-digit name and the extension's case kept.
        var html = browser.Post("/admin/template_add.aspx", ("m_file", ("preview.GIF", Gif)), ("Button2", "上传"));
        var yuan = Regex.Match(html, "href='(/files/skinphotos/max/\\d{14}\\.GIF)'").Groups[1].Value;
        Assert.NotEqual("", yuan);
        var other = site.Admin();
        other.Get("/admin/template_add.aspx");
        // Another admin saves a skin without uploading in between. The first session's save must
        // still get the image it uploaded.
        other.Post("/admin/template_add.aspx", SkinForm(Unique("skinother"), "$copyright$", "$copyright$"));
        html = browser.Post("/admin/template_add.aspx", SkinForm(name, "<div class='main'>主</div>$copyright$", "<div>副</div>$copyright$"));
        Assert.Contains("alert('保存模板成功')", html);
        // The thumbnail URL is the original's with /max/ replaced by /min/.
        var pic = yuan.Replace("/max/", "/min/");
        Assert.Equal(1, site.Count("select count(*) from sylatec_skin where skin_name=@p0 and skin_author='作者' and isdefault=0 and skin_pic_path=@p1 and skin_yuan_path=@p2 and skin_main=@p3",
            name, pic, yuan, "<div class='main'>\n主</div>\n$copyright$"));
        Assert.True(File.Exists(FileOf(yuan)) && File.Exists(FileOf(pic)));
        // The thumbnail must be served over HTTP, not only exist on disk.
        Assert.Equal(System.Net.HttpStatusCode.OK, Status(pic));
        Assert.Contains("src='" + pic + "'", browser.Get("/admin/template.aspx"));

        // The next skin saved without an upload has no image (not the previous skin's one).
        browser.Get("/admin/template_add.aspx");
        // Saving a second skin in the same session with no new upload must store empty image
        // paths.
        browser.Post("/admin/template_add.aspx", SkinForm(next, "$copyright$", "$copyright$"));
        Assert.Equal(1, site.Count("select count(*) from sylatec_skin where skin_name=@p0 and skin_pic_path='' and skin_yuan_path=''", next));
    }

    System.Net.HttpStatusCode Status(string path)
    {
        // A fresh anonymous browser, so the status reflects a plain public request.
        var browser = site.Browser();
        browser.Get(path);
        return browser.Status;
    }

    [Fact]
    public void SkinWithoutCopyrightTagIsRefused()
    {
        var name = Unique("skinno");
        var browser = site.Admin();
        browser.Get("/admin/template_add.aspx");
        var html = browser.Post("/admin/template_add.aspx", SkinForm(name, "<p>主</p>", "$copyright$"));
        Assert.Contains("alert('主模板内容没有版权标签,无法添加该主模板')", html);
        html = browser.Post("/admin/template_add.aspx", SkinForm(name, "$copyright$", "<p>副</p>"));
        Assert.Contains("alert('副模板内容没有版权标签,无法添加该副模板')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_skin where skin_name=@p0", name));
    }

    [Fact]
    public void AdminEditsSkinAndReplacesItsImage()
    {
        var name = Unique("skinedit");
        var (oldPic, oldYuan) = SkinImages(name);
        // The seeded main holds a doubled apostrophe. The edit page is expected to show one
        // encoded apostrophe, and the saved text to hold one.
        var id = AddSkin(name, "<p>it''s</p>$copyright$", oldPic, oldYuan);
        var browser = site.Admin();
        var html = browser.Get("/admin/template_update.aspx?idtemp=" + id);
        Assert.Contains("value=\"" + name + "\"", Field(html, "TextBox1"));
        Assert.Contains("it&#39;s", html);
        // Another admin opens a different skin's edit page before this session uploads and saves.
        site.Admin().Get("/admin/template_update.aspx?idtemp=" + AddSkin(Unique("skinother"), "$copyright$"));
        // Uploading a new image for this skin, then saving, replaces both paths. The old thumbnail
        // and original are deleted from disk.
        html = browser.Post("/admin/template_update.aspx?idtemp=" + id, ("m_file", ("new.PNG", Gif)), ("Button2", "上传"));
        var yuan = Regex.Match(html, "href='(/files/skinphotos/max/\\d{14}\\.PNG)'").Groups[1].Value;
        Assert.NotEqual("", yuan);
        html = browser.Post("/admin/template_update.aspx?idtemp=" + id, ("TextBox1", name + "改"), ("btnUpdate", "保存修改"));
        Assert.Contains("alert('修改模板成功')", html);
        var pic = yuan.Replace("/max/", "/min/");
        // The new name, the new image pair and the main template, with newlines after each '>' and
        // one apostrophe, must all be on this skin's row.
        Assert.Equal(1, site.Count("select count(*) from sylatec_skin where id=@p0 and skin_name=@p1 and skin_pic_path=@p2 and skin_yuan_path=@p3 and skin_main=@p4", id, name + "改", pic, yuan, "<p>\nit's</p>\n$copyright$"));
        Assert.True(File.Exists(FileOf(yuan)) && File.Exists(FileOf(pic)));
        Assert.False(File.Exists(FileOf(oldPic)) || File.Exists(FileOf(oldYuan)));
    }
}
