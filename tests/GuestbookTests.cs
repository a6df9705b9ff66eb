/*
 * Drives the guestbook and message-board pages through a Browser from the shared site fixture,
 * then checks both the rendered HTML and the sylatec_message, sylatec_circle and
 * sylatec_circle_shopping rows through site.Sql and site.Count. Posting tests go through
 * PostMessage, which fills a valid form and lets a test swap single fields. Listing tests seed
 * rows directly in SQL and delete them in finally blocks. Private messages are seeded by
 * SeedPrivateMessage and then unlocked by posting their id and plaintext password back to
 * messages.aspx.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

/// <summary>
/// Every class here joins the "site" collection, so in xUnit they share one Site fixture and its
/// database and their tests do not run in parallel with each other.
/// </summary>
[Collection("site")]
public class GuestbookTests(Site site)
{
    // A visitor who came in through the home page (which sets the StateOpenClose cookie).

    // Opens the guestbook and posts a message with the given captcha; extra fields override.
    Browser PostMessage(string name, string captcha = null, params (string, object)[] extra)
    {
        var browser = site.Visitor();
        browser.Get("/guestbook.aspx");
        // The captcha is read after the form is loaded and is posted unless the caller passes its
        // own value, as WrongCaptchaIsRefused does with "xxxx".
        var code = browser.Captcha();
        var fields = new List<(string, object)> { ("txtName", name), ("dropSex", "2"), ("dropStates", "1"),
            ("txtInternate", "http://example.com/"), ("txtContent", "内容 " + name), ("txtYanzhenMa", captcha ?? code), ("btnOK", "提交留言") };
        // Extras are appended after the defaults, so an override such as ("txtContent", "  ")
        // comes last in the posted list.
        fields.AddRange(extra);
        browser.Post("/guestbook.aspx", fields.ToArray());
        return browser;
    }

    [Fact]
    public void VisitorLeavesPublicMessage()
    {
        var browser = PostMessage("gb-public");
        Assert.Contains("alert('添加留言成功')", browser.Html);
        // A public post is stored with mess_user_ispwd=1, an empty mess_user_pwd, is_mess=0 and an
        // add time. The count of exactly 1 also needs the name to be new in the table.
        Assert.Equal(1, site.Count("select count(*) from sylatec_message where user_name='gb-public' and mess_user_ispwd=1 and mess_sex=2 and mess_user_pwd='' and mess_text='内容 gb-public' and user_homepage='http://example.com/' and is_mess=0 and mess_addtime is not null"));
    }

    [Fact]
    public void VisitorLeavesPrivateMessageWithPassword()
    {
        var browser = site.Visitor();
        browser.Get("/guestbook.aspx");
        // Posting __EVENTTARGET=dropStates replays the dropdown's postback with the private choice
        // (2). The page must then render the password box enabled, with its prompt text, before
        // the message is posted.
        browser.Post("/guestbook.aspx", ("dropStates", "2"), ("__EVENTTARGET", "dropStates"));
        var box = Regex.Match(browser.Html, "<input[^>]*name=\"txtMD5PWD\"[^>]*>").Value;
        Assert.Contains("value=\"请在这里输入悄悄话密码\"", box);
        Assert.DoesNotContain("disabled", box);
        browser.Post("/guestbook.aspx", ("txtName", "gb-private"), ("dropSex", "1"), ("txtMD5PWD", "secret"),
            ("txtContent", "悄悄话内容"), ("txtYanzhenMa", browser.Captcha()), ("btnOK", "提交留言"));
        Assert.Contains("alert('添加留言成功')", browser.Html);
        // The private password is stored as the MD5 of the plaintext, matching Md5("secret"), on a
        // row with mess_user_ispwd=2.
        Assert.Equal(Md5("secret"), site.Sql("select mess_user_pwd from sylatec_message where user_name='gb-private' and mess_user_ispwd=2 and mess_sex=1"));
    }

    [Fact]
    public void WrongCaptchaIsRefused()
    {
        var browser = PostMessage("gb-badcode", captcha: "xxxx");
        Assert.Contains("alert('验证码错误，请输入正确的验证码。')", browser.Html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_message where user_name='gb-badcode'"));
    }

    [Fact]
    public void EmptyMessageIsRefused()
    {
        // Whitespace-only content counts as empty, so no row is written.
        var browser = PostMessage("gb-empty", null, ("txtContent", "  "));
        Assert.Contains("alert('请输入您的留言内容')", browser.Html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_message where user_name='gb-empty'"));
    }

    [Fact]
    public void HomepageMustStartWithHttp()
    {
        var browser = PostMessage("gb-homepage", null, ("txtInternate", "www.example.com"));
        Assert.Contains("alert('主页网址必须以http://开头')", browser.Html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_message where user_name='gb-homepage'"));
    }

    [Fact]
    public void MessagesShowFifteenAPageNewestFirst()
    {
        // Sixteen rows with far-future times are the newest on the board. At fifteen a page, page
        // 1 holds indexes 15 down to 01 and page 2 holds only 00.
        for (int i = 0; i < 16; i++)
            site.Sql("insert into sylatec_message (user_name, mess_user_ispwd, mess_user_pwd, mess_text, mess_sex, mess_addtime) values (@p0, 1, '', @p1, 1, @p2)",
                $"gb-page-{i:00}", $"text-page-{i:00}", $"2099-01-01 00:00:{i:00}");
        // The reply stored on row 15 must be shown beside its message on page 1.
        site.Sql("update sylatec_message set revert_mess='gb-reply' where user_name='gb-page-15'");
        try
        {
            var browser = site.Visitor();
            var page1 = browser.Get("/messages.aspx");
            Assert.Contains("text-page-15", page1);
            Assert.Contains("gb-reply", page1);
            Assert.Contains("text-page-01", page1);
            Assert.DoesNotContain("text-page-00", page1);
            // Newest first: row 15 (00:00:15) must appear before row 14 (00:00:14).
            Assert.True(page1.IndexOf("text-page-15") < page1.IndexOf("text-page-14"));
            Assert.Contains("MM_openBrWindow('/guestbook.aspx')", page1);
            // The pager link keeps the leading '&' in its query string, and page 2 is fetched
            // through that same URL.
            Assert.Contains("href=\"messages.aspx?&Page_1=2\"", page1);
            var page2 = browser.Get("/messages.aspx?&Page_1=2");
            Assert.Contains("text-page-00", page2);
            Assert.DoesNotContain("text-page-01", page2);
        }
        finally { site.Sql("delete from sylatec_message where user_name like 'gb-page-%'"); }
    }

    // Seeds a private message (the newest, so on page 1) and returns its id.
    long SeedPrivateMessage(string name)
    {
        // The password column holds Md5("open-sesame"), which is the plaintext the tests later
        // post to unlock the message.
        site.Sql("insert into sylatec_message (user_name, mess_user_ispwd, mess_user_pwd, mess_text, mess_sex) values (@p0, 2, @p1, @p2, 2)",
            name, Md5("open-sesame"), "secret text of " + name);
        // The id is looked up by name, so each caller must pass a name that no other row uses.
        return site.Count("select mess_id from sylatec_message where user_name=@p0", name);
    }

    [Fact]
    public void PrivateMessageShowsOnlyWithItsPassword()
    {
        var id = SeedPrivateMessage("gb-locked");
        var browser = site.Visitor();
        var html = browser.Get("/messages.aspx");
        Assert.Contains("gb-locked 于", html);
        // A locked message shows only its author line and a click handler carrying the row id; its
        // text stays out of the HTML.
        Assert.Contains($"onclick=\"txtKeyPess1(this,'{id}')\"", html);
        Assert.DoesNotContain("secret text of gb-locked", html);
        // Unlocking posts the plaintext password together with the message id. The page then shows
        // the text and the not-yet-replied marker, because revert_mess was never set.
        html = browser.Post("/messages.aspx", ("txtmesspwd", "open-sesame"), ("txtmessid", id.ToString()));
        Assert.Contains("secret text of gb-locked", html);
        Assert.Contains("尚未回复", html);
    }

    [Fact]
    public void PrivateMessageStaysClosedWithWrongPassword()
    {
        var id = SeedPrivateMessage("gb-wrongpwd");
        var browser = site.Visitor();
        browser.Get("/messages.aspx");
        // A wrong password keeps the author line but does not reveal the text.
        var html = browser.Post("/messages.aspx", ("txtmesspwd", "guess"), ("txtmessid", id.ToString()));
        Assert.Contains("gb-wrongpwd 于", html);
        Assert.DoesNotContain("secret text of gb-wrongpwd", html);
    }

    [Fact]
    public void FriendSitesAndProductsArePagedByFifteen()
    {
        // Sixteen rows per table ensure at least two pages of fifteen, so both page-2 links must
        // appear.
        for (int i = 0; i < 16; i++)
        {
            site.Sql("insert into sylatec_circle (circle_nameboard, circle_sex, circle_internate) values (@p0, 1, @p1)", $"gb-site-{i:00}", $"http://site{i}.example/");
            site.Sql("insert into sylatec_circle_shopping (circle_shopping_name, circle_shopping_price, circle_shopping_internate) values (@p0, 9.5, @p1)", $"gb-goods-{i:00}", $"http://goods{i}.example/");
        }
        try
        {
            long sites = site.Count("select count(*) from sylatec_circle"), goods = site.Count("select count(*) from sylatec_circle_shopping");
            // Ceiling division gives the last page: 16 rows give (16 + 14) / 15 = 2, and 31 rows
            // give 45 / 15 = 3. The totals are read after seeding because rows that already
            // existed also count.
            long lastSites = (sites + 14) / 15, lastGoods = (goods + 14) / 15;
            var browser = site.Visitor();
            var html = browser.Get("/friend.aspx");
            // Page 1 of each list shows exactly fifteen items, counted by their row icons.
            Assert.Equal(15, Count(html, "img/friend_ico.gif"));
            Assert.Equal(15, Count(html, "img/shopping_type_ico.gif"));
            Assert.DoesNotContain("gb-site-15", html);
            Assert.Contains("href=\"friend.aspx?&Page_1=2\"", html);
            Assert.Contains("href=\"friend.aspx?&Page_2=2\"", html);
            // The two lists page independently through Page_1 and Page_2, so one request moves
            // both to their last pages.
            html = browser.Get($"/friend.aspx?&Page_1={lastSites}&Page_2={lastGoods}");
            // The last page holds the remainder, for example 16 - 15 * (2 - 1) = 1. Rows may show
            // either the friend icon or the woman icon, so both are counted.
            Assert.Equal(sites - 15 * (lastSites - 1), Count(html, "img/friend_ico.gif") + Count(html, "img/woman_ico.gif"));
            Assert.Contains("<td width='200' >gb-site-15</td>", html);
            Assert.Contains("<a href='http://site15.example/' class='link' target='_blank'>", html);
            Assert.Contains("<td >gb-goods-15</td>", html);
            Assert.Contains("9.5￥", html);
            // Each list's pager links keep the other list's current page, so sending sites back to
            // page 1 keeps goods at lastGoods, and the other way round.
            Assert.Contains($"href=\"friend.aspx?&Page_1=1&Page_2={lastGoods}\"", html);
            Assert.Contains($"href=\"friend.aspx?&Page_1={lastSites}&Page_2=1\"", html);
        }
        finally
        {
            site.Sql("delete from sylatec_circle where circle_nameboard like 'gb-site-%'");
            site.Sql("delete from sylatec_circle_shopping where circle_shopping_name like 'gb-goods-%'");
        }
    }

    /// <summary>
    /// Splitting on the text yields one more piece than there are matches: "a-b-c" split on "-"
    /// gives 3 pieces and so 2 matches.
    /// </summary>
    static int Count(string html, string text) => html.Split(text).Length - 1;
}
