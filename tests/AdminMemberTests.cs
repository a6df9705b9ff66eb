/*
 * Drives the admin pages for members, blocked IPs, friend links and adverts through Browser
 * sessions from the shared Site fixture, and checks each effect by querying the database directly
 * with site.Sql and site.Count. Rows are seeded straight into the tables with SQL and named
 * through Unique, so each test finds its own rows among those other tests in the collection leave
 * behind. Several tests open a second admin session between one session's load and its postback,
 * so a pass shows the page kept the first session's search or selected row. Tests that touch the
 * IP list, the setup row or the position of enabled adverts undo their changes in finally blocks.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

// Admin: members, blocked IPs, friend links, adverts.
[Collection("site")]
public class AdminMemberTests(Site site)
{
    /// <summary>
    /// Inserts a member directly, without the registration page, and returns the new id from
    /// SQLite's last_insert_rowid(). The password column gets Md5(pwd), so later checks compare
    /// against Md5 of the same text. The approval and lock columns are left to their defaults,
    /// which the checked-members test needs to read as 0.
    /// </summary>
    long AddMember(string name, string pwd = "x") =>
        (long)site.Sql("insert into sylatec_user (user_name, user_pwd, user_email) values (@p0, @p1, 'm@example.com'); select last_insert_rowid()", name, Md5(pwd));

    /// <summary>
    /// Loads the list page before posting, because the search is a postback of that page's form.
    /// DropDownList1 is set to "1" together with the key, and the returned HTML is the first page
    /// of results.
    /// </summary>
    static string SearchMembers(Browser browser, string key)
    {
        browser.Get("/admin/admin_user.aspx");
        return browser.Post("/admin/admin_user.aspx", ("textfield", key), ("DropDownList1", "1"), ("btnselect", "搜索"));
    }

    [Fact]
    public void AdminSearchesAndPagesMembers()
    {
        var prefix = Unique("pg");
        // Twelve members named prefix00 to prefix11 fill the first page and spill over. At the ten
        // rows per page these asserts expect, 12 rows give 2 pages: 10 on page 1 and 2 on page 2.
        for (int i = 0; i < 12; i++) AddMember(prefix + i.ToString("00"));
        var browser = site.Admin();
        var html = SearchMembers(browser, prefix);
        Assert.Contains("<span id=\"lblRecordCount\">12</span>", html);
        Assert.Contains("<span id=\"lblPageCount\">2</span>", html);
        // The pattern needs '>' before and '<' after the name plus two digits, so it counts grid
        // cells and not the bare prefix echoed back in the search box.
        Assert.Equal(10, Regex.Matches(html, ">" + prefix + "\\d\\d<").Count);
        // A second admin searches for a key matching nothing between this admin's search and the
        // paging click. Page 2 below must still list this prefix, so paging has to use this
        // browser's own search and not the latest one made.
        SearchMembers(site.Admin(), Unique("other")); // another admin's search
        // Paging is a postback of lbnNextPage on the same page, and it should show the remaining 2
        // of the 12 rows.
        html = browser.Click("/admin/admin_user.aspx", "lbnNextPage");
        Assert.Contains("<span id=\"lblCurrentPage\">2</span>", html);
        Assert.Equal(2, Regex.Matches(html, ">" + prefix + "\\d\\d<").Count);
    }

    [Fact]
    public void AdminApprovesAndLocksOneMember()
    {
        var name = Unique("one");
        var id = AddMember(name);
        var browser = site.Admin();
        SearchMembers(browser, name);
        // RowTarget picks the lbtnAuditing postback target from the grid row showing this name.
        // The first click sets user_Auditing to 1, and the re-rendered row shows the ys_ico.gif
        // image.
        var html = browser.Click("/admin/admin_user.aspx", browser.RowTarget(name, "lbtnAuditing"));
        Assert.Equal(1L, site.Sql("select user_Auditing from sylatec_user where user_id=@p0", id));
        Assert.Contains("/admin/images/ys_ico.gif", html);
        // lbtnIngear in the same row sets user_ingear to 1 without touching the approval column.
        browser.Click("/admin/admin_user.aspx", browser.RowTarget(name, "lbtnIngear"));
        Assert.Equal(1L, site.Sql("select user_ingear from sylatec_user where user_id=@p0", id));
        // Clicking lbtnAuditing again on an approved member toggles it back to 0, so the link
        // flips the value rather than only setting it.
        browser.Click("/admin/admin_user.aspx", browser.RowTarget(name, "lbtnAuditing"));
        Assert.Equal(0L, site.Sql("select user_Auditing from sylatec_user where user_id=@p0", id));
    }

    [Fact]
    public void AdminApprovesLocksAndDeletesCheckedMembers()
    {
        var prefix = Unique("many");
        var (a, b, c) = (AddMember(prefix + "a"), AddMember(prefix + "b"), AddMember(prefix + "c"));
        var browser = site.Admin();
        SearchMembers(browser, prefix);
        (string, object) Check(string who) => (browser.RowCheckbox(prefix + who), "on");
        // Each bulk action posts the checked rows' checkboxes along with a LinkButton target and
        // its drop-down value. Here a and b are approved and then locked, while c is never checked
        // and keeps 0 in both columns.
        browser.Click("/admin/admin_user.aspx", "lBtnMove", Check("a"), Check("b"), ("dropTitile2", "已审"));
        browser.Click("/admin/admin_user.aspx", "Linkbutton1", Check("a"), Check("b"), ("dropTitile5", "锁定"));
        Assert.Equal(2, site.Count("select count(*) from sylatec_user where user_id in (@p0,@p1) and user_Auditing=1 and user_ingear=1", a, b));
        Assert.Equal(1, site.Count("select count(*) from sylatec_user where user_id=@p0 and user_Auditing=0 and user_ingear=0", c));
        // Linkbutton3 and Linkbutton4 undo approval and lock for b alone. Both drop-downs of each
        // pair are posted, and b must end with 0 in both columns.
        browser.Click("/admin/admin_user.aspx", "Linkbutton3", Check("b"), ("dropTitile2", "已审"), ("dropTitile3", "待审"));
        browser.Click("/admin/admin_user.aspx", "Linkbutton4", Check("b"), ("dropTitile5", "锁定"), ("dropTitile4", "正常"));
        Assert.Equal(1, site.Count("select count(*) from sylatec_user where user_id=@p0 and user_Auditing=0 and user_ingear=0", b));
        // Linkbutton2 deletes only the checked rows: a and c go, b stays. The grid it returns is
        // rebuilt without a.
        var html = browser.Click("/admin/admin_user.aspx", "Linkbutton2", Check("a"), Check("c"));
        Assert.Equal(0, site.Count("select count(*) from sylatec_user where user_id in (@p0,@p1)", a, c));
        Assert.Equal(1, site.Count("select count(*) from sylatec_user where user_id=@p0", b));
        Assert.DoesNotContain(prefix + "a", html);
    }

    (string, object)[] MemberForm(string name, string homepage) =>
    [
        ("textID", name), ("textPwd", "secret1"), ("textEmail", name + "@example.com"), ("textName", "张三"),
        ("sex", "rbtnsex2"), ("textDate", "1980-01-31"), ("province", "北京"), ("city", "海淀"),
        ("texthomepage", homepage), ("Auditing", "rbnAuditing1"), ("ingear", "rbningear2"), ("btnok", "添加会员"),
    ];

    [Fact]
    public void AdminCreatesApprovedMemberWhoCanLogIn()
    {
        var name = Unique("new");
        var browser = site.Admin();
        browser.Get("/admin/admin_user_reg.aspx");
        browser.Post("/admin/admin_user_reg.aspx", MemberForm(name, "http://home.example/"));
        Assert.EndsWith("/admin/admin_user.aspx", browser.Location);
        // user_sex=2 comes from choosing rbtnsex2. The birth date is matched with like and a
        // trailing %, so any time part stored after the date does not matter. user_logintimes
        // starts at 0.
        Assert.Equal(1, site.Count("select count(*) from sylatec_user where user_name=@p0 and user_sex=2 and user_province='北京' and user_city='海淀' and user_datatiem like '1980-01-31%' and user_logintimes=0", name));
        var member = site.Visitor();
        member.Get("/login.aspx");
        // The member created with rbnAuditing1 logs in on the public form with the plain password
        // and is redirected to welcome.aspx.
        member.Post("/login.aspx", ("actions", "1"), ("userName", name), ("userPwd", "secret1"));
        Assert.EndsWith("/welcome.aspx", member.Location);
    }

    [Fact]
    public void MemberWithoutHttpHomepageIsRefused()
    {
        var name = Unique("bad");
        var browser = site.Admin();
        browser.Get("/admin/admin_user_reg.aspx");
        // A homepage without the http prefix is rejected with an alert, and no row is written for
        // the name.
        var html = browser.Post("/admin/admin_user_reg.aspx", MemberForm(name, "www.home.example"));
        Assert.Contains("alert('请输入正确的网址格式!')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_user where user_name=@p0", name));
    }

    [Fact]
    public void AdminEditsMemberAndKeepsPasswordLeftEmpty()
    {
        var name = Unique("ed");
        var id = AddMember(name, "keepme");
        // The city holds a single quote, doubled in the SQL literal, to check how the edit page
        // escapes it in script.
        site.Sql("update sylatec_user set user_province='陕西', user_city='Xi''an' where user_id=@p0", id);
        var browser = site.Admin();
        var html = browser.Get("/admin/admin_user_regmodi.aspx?a_id=" + id);
        Assert.Contains("value=\"" + name + "\"", html);
        // The stored password value must never appear in the form.
        Assert.DoesNotContain(Md5("keepme"), html);
        Assert.Contains("initprovcity('陕西','Xi\\u0027an');", html);
        // A second admin opens a different member's edit page before this admin saves. The save
        // below must still change member id only.
        site.Admin().Get("/admin/admin_user_regmodi.aspx?a_id=" + AddMember(Unique("ed"))); // another admin opens another member
        // The post leaves out textPwd, and the final check expects user_pwd to still equal
        // Md5("keepme"): an empty password field keeps the old one.
        browser.Post("/admin/admin_user_regmodi.aspx?a_id=" + id, ("textEmail", "changed@example.com"), ("texthomepage", "http://ed.example/"),
            ("province", "上海"), ("city", "浦东"), ("Auditing", "rbnAuditing1"), ("btnok", "保存修改"));
        Assert.EndsWith("/admin/admin_user.aspx", browser.Location);
        Assert.Equal(1, site.Count("select count(*) from sylatec_user where user_id=@p0 and user_email='changed@example.com' and user_city='浦东' and user_Auditing=1 and user_pwd=@p1", id, Md5("keepme")));
    }

    [Fact]
    public void AdminBlocksEditsAndUnblocksAnIp()
    {
        var browser = site.Admin();
        browser.Get("/admin/admin_ip.aspx");
        // The four octet boxes are joined with dots into restrict_ip, so 10, 9, 8, 7 is stored as
        // 10.9.8.7.
        var html = browser.Post("/admin/admin_ip.aspx", ("Text1", "10"), ("Text2", "9"), ("Text3", "8"), ("Text4", "7"), ("Button1", "确认添加"));
        var id = site.Sql("select restrict_id from sylatec_restrict where restrict_ip='10.9.8.7'");
        // other starts as null, so the cleanup in finally also works if the test fails before the
        // second address is inserted.
        object other = null;
        try
        {
            Assert.NotNull(id);
            Assert.Contains(">10.9.8.7</a>", html);
            // lbtnUpdate loads the row into the form. The button caption switches to edit mode,
            // and the last octet box shows 7.
            html = browser.Click("/admin/admin_ip.aspx", browser.RowTarget(">10.9.8.7<", "lbtnUpdate"));
            Assert.Contains("value=\"确认修改\"", html);
            Assert.Matches("name=\"Text4\"[^>]*value=\"7\"", html);
            other = site.Sql("insert into sylatec_restrict (restrict_ip) values ('10.1.2.3'); select last_insert_rowid()");
            var admin2 = site.Admin(); // another admin opens another IP
            admin2.Get("/admin/admin_ip.aspx");
            admin2.Click("/admin/admin_ip.aspx", admin2.RowTarget(">10.1.2.3<", "lbtnUpdate"));
            browser.Post("/admin/admin_ip.aspx", ("Text1", "127"), ("Text2", "0"), ("Text3", "0"), ("Text4", "1"), ("Button1", "确认修改"));
            Assert.Equal("127.0.0.1", site.Sql("select restrict_ip from sylatec_restrict where restrict_id=@p0", id));
            Assert.Contains("您的IP地址被列入黑名单", site.Browser().Get("/"));
            // lBtnDel removes the checked row, and the grid it returns no longer shows the
            // address.
            html = browser.Click("/admin/admin_ip.aspx", "lBtnDel", (browser.RowCheckbox(">127.0.0.1<"), "on"));
            Assert.Equal(0, site.Count("select count(*) from sylatec_restrict where restrict_id=@p0", id));
            Assert.DoesNotContain(">127.0.0.1<", html);
            var visitor = site.Visitor();
            // Once the address is off the list, a new visitor session ends up on main.aspx again.
            Assert.EndsWith("/main.aspx", visitor.Location);
        }
        finally { site.Sql("delete from sylatec_restrict where restrict_id in (@p0,@p1)", id, other); }
    }

    [Fact]
    public void IncompleteIpIsRefused()
    {
        var before = site.Count("select count(*) from sylatec_restrict");
        var browser = site.Admin();
        browser.Get("/admin/admin_ip.aspx");
        // An empty third octet is refused with an alert. The whole table is counted because no
        // full address was formed to look up.
        var html = browser.Post("/admin/admin_ip.aspx", ("Text1", "10"), ("Text2", "9"), ("Text3", ""), ("Text4", "7"), ("Button1", "确认添加"));
        Assert.Contains("alert('请输入完整的IP地址')", html);
        Assert.Equal(before, site.Count("select count(*) from sylatec_restrict"));
    }

    [Fact]
    public void AdminEditsFriendLinks()
    {
        // The current links are kept so finally can put them back, since the setup row with id 1
        // is shared by the whole site.
        var old = site.Sql("select upset_links from sylatec_setup where id=1");
        // The link text contains single quotes and unique text, which checks that quotes survive
        // the save unchanged.
        var links = "<a href=\"http://friend.example/\">友站 '" + Unique("") + "'</a>";
        try
        {
            var browser = site.Admin();
            browser.Get("/admin/admin_link.aspx");
            var html = browser.Post("/admin/admin_link.aspx", ("x", links), ("btnok", "保存"));
            Assert.Contains("alert('保存友情链接成功!')", html);
            var visitor = site.Visitor();
            // The public show_friends.aspx?t1=1 returns exactly the saved HTML and nothing else.
            Assert.Equal(links, visitor.Get("/show_friends.aspx?t1=1"));
            // The admin form shows the links HTML-encoded, so the page is decoded before
            // comparing.
            Assert.Contains(links, System.Net.WebUtility.HtmlDecode(browser.Get("/admin/admin_link.aspx")));
        }
        finally { site.Sql("update sylatec_setup set upset_links=@p0 where id=1", old); }
    }

    [Fact]
    public void AdminAddsEditsAndDeletesAdverts()
    {
        var explain = Unique("ad");
        var browser = site.Admin();
        browser.Get("/admin/admin_ad.aspx");
        // Position "2" from DropDownList1 is stored as advert_top=2. A new advert starts with
        // advert_star_stop=2, as the lookup below requires.
        var html = browser.Post("/admin/admin_ad.aspx", ("DropDownList1", "2"), ("Text1", explain), ("TEXTAREA1", "<img src=\"/ad.gif\">"), ("btnUpdate", "添加广告"));
        Assert.Contains("alert('添加广告信息成功')", html);
        var id = site.Sql("select advert_id from sylatec_advert where advert_explain=@p0 and advert_top=2 and advert_star_stop=2 and advert_content='<img src=\"/ad.gif\">'", explain);
        Assert.NotNull(id);
        // lbtnUpdate loads the advert into the form, and the button caption switches to edit mode.
        html = browser.Click("/admin/admin_ad.aspx", browser.RowTarget(explain, "lbtnUpdate"));
        Assert.Contains("value=\"修改广告\"", html);
        Assert.Contains("value=\"" + explain + "\"", html);
        // A second admin opens another advert between this admin's load and save. The save below
        // must rewrite id, and the extra row is deleted right after.
        var other = site.Sql("insert into sylatec_advert (advert_top, advert_explain, advert_content) values (2, @p0, 'other'); select last_insert_rowid()", explain + "o");
        var admin2 = site.Admin(); // another admin opens another advert
        admin2.Get("/admin/admin_ad.aspx");
        admin2.Click("/admin/admin_ad.aspx", admin2.RowTarget(explain + "o", "lbtnUpdate"));
        var quoted = "<a href='http://ad.example/'>ad</a>";
        // The new content uses single quotes, and the position changes from 2 to 1.
        html = browser.Post("/admin/admin_ad.aspx", ("DropDownList1", "1"), ("Text1", explain + "x"), ("TEXTAREA1", quoted), ("btnUpdate", "修改广告"));
        Assert.Contains("alert('修改广告信息成功')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_advert where advert_id=@p0 and advert_top=1 and advert_explain=@p1", id, explain + "x"));
        site.Sql("delete from sylatec_advert where advert_id=@p0", other);
        browser.Click("/admin/admin_ad.aspx", browser.RowTarget(explain + "x", "lbtnUpdate"));
        // The textarea body is taken from the re-opened edit form and decoded. It must equal the
        // saved content, quotes included.
        var box = Regex.Match(browser.Html, "<textarea[^>]*name=\"TEXTAREA1\"[^>]*>\\s*(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value;
        Assert.Equal(quoted, System.Net.WebUtility.HtmlDecode(box));
        // Setting advert_star_stop to 1 enables the advert, and the article page then renders its
        // content.
        site.Sql("update sylatec_advert set advert_star_stop=1 where advert_id=@p0", id);
        // site.Count returns the new article's id from last_insert_rowid() as a number to build
        // the URL.
        var article = site.Count("insert into sylatec_article (a_topic, a_text) values (@p0, 'text'); select last_insert_rowid()", explain);
        Assert.Contains(quoted, site.Visitor().Get("/article_read.aspx?id=" + article + "&class_id=0"));
        site.Sql("delete from sylatec_article where a_id=@p0", article);
        // The delete uses the row's checkbox. The grid it returns must no longer start any cell
        // with the explain text, which also covers the renamed one.
        html = browser.Click("/admin/admin_ad.aspx", "lBtnDel", (browser.RowCheckbox(explain + "x"), "on"));
        Assert.Equal(0, site.Count("select count(*) from sylatec_advert where advert_id=@p0", id));
        Assert.DoesNotContain(">" + explain, html);
    }

    [Fact]
    public void EnablingAnAdvertStopsTheOtherOfItsPosition()
    {
        var prefix = Unique("on");
        var ids = new List<object>();
        try
        {
            // All three adverts start stopped (2). a and b share position 1, and c alone has
            // position 2.
            foreach (var (who, top) in new[] { ("a", 1), ("b", 1), ("c", 2) })
                ids.Add(site.Sql("insert into sylatec_advert (advert_top, advert_explain, advert_content, advert_star_stop) values (@p0, @p1, @p2, 2); select last_insert_rowid()", top, prefix + who, "<i>" + prefix + who + "</i>"));
            var browser = site.Admin();
            browser.Get("/admin/admin_ad.aspx");
            // lbtnFettle toggles a row's state. c is enabled first, then a, then b.
            browser.Click("/admin/admin_ad.aspx", browser.RowTarget(prefix + "c", "lbtnFettle"));
            browser.Click("/admin/admin_ad.aspx", browser.RowTarget(prefix + "a", "lbtnFettle"));
            var html = browser.Click("/admin/admin_ad.aspx", browser.RowTarget(prefix + "b", "lbtnFettle"));
            // The ids are in a, b, c order. Enabling b set a back to 2 because they share position
            // 1, while c, alone at position 2, stays enabled.
            Assert.Equal([2L, 1L, 1L], ids.Select(id => (long)site.Sql("select advert_star_stop from sylatec_advert where advert_id=@p0", id)));
            var article = site.Count("insert into sylatec_article (a_topic, a_text) values (@p0, 'text'); select last_insert_rowid()", prefix);
            var visitor = site.Visitor();
            var front = visitor.Get("/article_read.aspx?id=" + article + "&class_id=0");
            site.Sql("delete from sylatec_article where a_id=@p0", article);
            // The article page renders b's content and not a's, so only the enabled advert of a
            // position is shown.
            Assert.Contains("<i>" + prefix + "b</i>", front);
            Assert.DoesNotContain("<i>" + prefix + "a</i>", front);
            Assert.Contains("/admin/images/qy_ico.gif' border=\"0\" alt='启用'", html);
            // Clicking lbtnFettle on an enabled advert stops it again.
            browser.Click("/admin/admin_ad.aspx", browser.RowTarget(prefix + "b", "lbtnFettle"));
            Assert.Equal(2L, site.Sql("select advert_star_stop from sylatec_advert where advert_id=@p0", ids[1]));
        }
        finally { foreach (var id in ids) site.Sql("delete from sylatec_advert where advert_id=@p0", id); }
    }
}
