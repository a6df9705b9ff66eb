/*
 * Checks the public article pages against rows written straight into the sylatec_ tables: listing
 * by category in both views, paging, password-protected articles, reading with paged comments and
 * adverts, and posting comments. Page size and comment limits live in the shared sylatec_setup
 * row, so tests that change them restore them in a finally block. Counts and ids come back through
 * site.Count, which the helpers also use to read last_insert_rowid. Each test uses fresh
 * categories and unique topics, so rows left by other tests do not change what it finds.
 */
using System.Security.Cryptography;
using System.Text;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

[Collection("site")]
public class ArticleTests(Site site)
{
    // A visitor who came in through the home page, which opens the site for the front pages.
    long NewClass(string name) => site.Count("insert into sylatec_article_class (class_name, class_id_sort) values (@p0, 99); select last_insert_rowid()", name);

    /// <summary>
    /// Inserts an article with body "text of " plus the topic, which the tests look for. hide and
    /// password put it behind a password; the password column holds the value as given, and the
    /// tests pass an Md5 hash.
    /// </summary>
    long NewArticle(string topic, long type, string time = "2001-01-01 10:00:00", int hide = 0, string password = "") =>
        site.Count("insert into sylatec_article (a_topic, a_text, a_type_id, a_addtime, a_ishide, a_ispassword) values (@p0, @p1, @p2, @p3, @p4, @p5); select last_insert_rowid()",
            topic, "text of " + topic, type, time, hide, password);

    // Runs the action with article_list_num set to one article a page.
    void OneAPage(Action action)
    {
        // This setting applies to the whole site, so the finally block puts back 20 even when the
        // action's assertions fail.
        site.Sql("update sylatec_setup set article_list_num=1");
        try { action(); }
        finally { site.Sql("update sylatec_setup set article_list_num=20"); }
    }

    [Fact]
    public void VisitorBrowsesCategoryPagedInBothViews()
    {
        var type = NewClass(Unique("cat"));
        var older = Unique("older");
        var newer = Unique("newer");
        NewArticle(older, type, "2001-01-01 10:00:00");
        NewArticle(newer, type, "2001-01-02 10:00:00");
        var draft = Unique("draft");
        // A draft dated newest of the three must still stay out of every list.
        site.Sql("update sylatec_article set a_isdraft=1 where a_id=@p0", NewArticle(draft, type, "2001-01-03 10:00:00"));
        OneAPage(() =>
        {
            var browser = site.Visitor();
            // Articles come newest first, so with one a page only the newer one is on page 1.
            var html = browser.Get("/article.aspx?typeidtemp=" + type);
            Assert.Contains(newer, html);
            Assert.DoesNotContain(older, html);
            Assert.DoesNotContain(draft, html);
            Assert.Contains($"<option selected=\"selected\" value=\"{type}\">", html);
            Assert.Contains($"href=\"article.aspx?type={type}&view=0&page=2\"", html);
            // The category picked through typeidtemp belongs to this visitor alone; a second
            // visitor's plain list still has 0 selected.
            browser.Post("/article.aspx?typeidtemp=" + type);
            Assert.Contains("<option selected=\"selected\" value=\"0\">", site.Visitor().Get("/article.aspx"));

            // view=0 shows the read-more link 阅读全文 and view=1 does not; page 2 holds the older
            // article in both.
            html = browser.Get($"/article.aspx?type={type}&view=0&page=2");
            Assert.Contains(older, html);
            Assert.Contains("阅读全文", html);
            Assert.DoesNotContain(newer, html);

            html = browser.Get($"/article.aspx?view=1&type={type}&page=2");
            Assert.Contains(older, html);
            Assert.DoesNotContain("阅读全文", html);
        });
    }

    [Fact]
    public void UncategorisedPagesKeepTheirFilter()
    {
        NewArticle(Unique("loose"), 0);
        NewArticle(Unique("loose"), 0);
        // One filed article makes sure the uncategorised list does not count or show articles from
        // other categories.
        NewArticle(Unique("filed"), NewClass(Unique("cat")));
        OneAPage(() =>
        {
            var browser = site.Visitor();
            var html = browser.Get("/article.aspx?typeidtemp=0&view=1");
            // Takes the page-2 link as rendered instead of building it, since the id used for the
            // uncategorised option is not known to the test.
            var link = System.Text.RegularExpressions.Regex.Match(html, "href=\"(article.aspx\\?type=\\d+&view=1&page=2)\"").Groups[1].Value;
            html = browser.Get("/" + link);
            // For example, "article.aspx?type=5&view=1&page=2" split on '=' and '&' gives
            // "article.aspx?type", "5", … so [1] is the type id 5. That id must be the option
            // labelled 未分类.
            Assert.Contains("<option selected=\"selected\" value=\"" + link.Split('=', '&')[1] + "\">未分类</option>", html);
            // Every typeid(...) call on page 2 must carry 0, so the filter holds across pages.
            Assert.Contains("typeid(0)", html);
            Assert.DoesNotMatch("typeid\\([1-9]", html);
        });
    }

    [Fact]
    public void CategoryLabelFiltersListAndItsPageLinks()
    {
        var type = NewClass(Unique("cat"));
        var topic = Unique("label");
        NewArticle(topic, type);
        NewArticle(Unique("label"), type);
        OneAPage(() =>
        {
            var browser = site.Visitor();
            browser.Get("/article.aspx");
            // Posting type_id from the list selects the category and passes it to the page links
            // and to typeid().
            var html = browser.Post("/article.aspx", ("type_id", type.ToString()));
            Assert.Contains($"<option selected=\"selected\" value=\"{type}\">", html);
            Assert.Contains($"href=\"article.aspx?type={type}&view=0&page=2\"", html);
            Assert.Contains($"typeid({type})", html);
        });
    }

    [Fact]
    public void PagersCountOnlyPublishedArticles()
    {
        var type = NewClass(Unique("cat"));
        NewArticle(Unique("shown"), type);
        NewArticle(Unique("loose"), 0);
        foreach (var draftType in new[] { type, 0 })
            site.Sql("update sylatec_article set a_isdraft=1 where a_id=@p0", NewArticle(Unique("draft"), draftType));
        OneAPage(() =>
        {
            var browser = site.Visitor();
            browser.Get("/article.aspx");
            // One published article in the category at one a page makes one page, so there is no
            // page=2 link.
            Assert.DoesNotContain("page=2", browser.Post("/article.aspx", ("type_id", type.ToString())));
        });
        // Sets the page size to the number of published uncategorised articles, so they fill
        // exactly one page; counting drafts would add a second.
        site.Sql("update sylatec_setup set article_list_num=(select count(*) from sylatec_article where a_type_id=0 and a_isdraft=0)");
        try
        {
            var browser = site.Visitor();
            var html = browser.Get("/article.aspx?typeidtemp=0");
            Assert.DoesNotContain("page=2", html);
            // The id of the uncategorised option is read from the list, and paging by that id must
            // also stay on one page.
            var none = System.Text.RegularExpressions.Regex.Match(html, "value=\"(\\d+)\">未分类</option>").Groups[1].Value;
            Assert.DoesNotContain("page=2", browser.Get("/article.aspx?type=" + none));
        }
        finally { site.Sql("update sylatec_setup set article_list_num=20"); }
    }

    [Fact]
    public void VisitorOpensProtectedArticleWithItsPassword()
    {
        var type = NewClass(Unique("cat"));
        var topic = Unique("secret");
        var hash = Md5("pw-" + topic);
        var id = NewArticle(topic, type, hide: 1, password: hash);
        var browser = site.Visitor();
        var html = browser.Get("/article.aspx?typeidtemp=" + type);
        // A protected article is listed with a password prompt script instead of a link to its
        // reading page.
        Assert.Contains($"txtKeyPess1(this,'{id}')", html);
        Assert.DoesNotContain($"article_read.aspx?id={id}&", html);

        // The plain password is posted; the page must match it against the stored hash, link the
        // article and set the acticleid cookie to its id.
        html = browser.Post("/article.aspx", ("txtmesspwd", "pw-" + topic), ("txtmessid", id.ToString()));
        Assert.Contains($"article_read.aspx?id={id}&class_id={type}", html);
        Assert.Equal(id.ToString(), browser.Cookie("acticleid"));
        Assert.Contains("text of " + topic, browser.Get($"/article_read.aspx?id={id}&class_id={type}"));
    }

    [Fact]
    public void WrongPasswordKeepsArticleLocked()
    {
        var topic = Unique("secret");
        var id = NewArticle(topic, 0, hide: 1, password: Md5("right"));
        var browser = site.Visitor();
        browser.Get("/article.aspx?typeidtemp=0");
        var html = browser.Post("/article.aspx", ("txtmesspwd", "wrong"), ("txtmessid", id.ToString()));
        Assert.DoesNotContain($"article_read.aspx?id={id}&", html);
        Assert.Null(browser.Cookie("acticleid"));
        // Setting the cookie by hand without the right password must not open the article: the
        // reading page redirects to the list.
        browser.SetCookie("acticleid", id.ToString());
        html = browser.Get($"/article_read.aspx?id={id}");
        Assert.EndsWith("/article.aspx", browser.Location);
        Assert.DoesNotContain("text of " + topic, html);
    }

    [Fact]
    public void VisitorReadsArticleWithPagedCommentsAndAdverts()
    {
        var type = NewClass(Unique("cat"));
        var topic = Unique("read");
        var id = NewArticle(topic, type);
        // 21 comments one second apart; the x after the number keeps comment1x from matching
        // inside comment10x to comment19x.
        for (int n = 1; n <= 21; n++)
            site.Sql("insert into sylatec_article_review (a_id, ar_name, ar_title, ar_content, ar_datatiem) values (@p0, 'reader', @p1, @p2, @p3)",
                id, topic, "comment" + n + "x", $"2001-01-01 10:00:{n:00}");
        var advert = Unique("advert");
        var stopped = Unique("stopped");
        // advert_star_stop 1 is shown and 2 is not.
        site.Sql("insert into sylatec_advert (advert_top, advert_content, advert_star_stop) values (1, @p0, 1), (1, @p1, 2)", advert, stopped);
        try
        {
            var browser = site.Visitor();
            var html = browser.Get($"/article_read.aspx?id={id}&class_id={type}");
            Assert.Contains("text of " + topic, html);
            // The heading counts all 21 comments, but page 1 holds the newest and not the oldest,
            // which is on page 2.
            Assert.Contains("评论内容(21条)", html);
            Assert.Contains("comment21x", html);
            Assert.DoesNotContain("comment1x", html);
            Assert.Contains($"href=\"article_read.aspx?id={id}&page=2\"", html);
            Assert.Contains(advert, html);
            Assert.DoesNotContain(stopped, html);
            Assert.Contains($"<option selected=\"selected\" value=\"{type}\">", html);
            // Each reading adds one to a_view_num: 1 after the first load and 2 after page 2.
            Assert.Equal(1, site.Count("select a_view_num from sylatec_article where a_id=@p0", id));

            html = browser.Get($"/article_read.aspx?id={id}&page=2");
            Assert.Contains("comment1x", html);
            Assert.DoesNotContain("comment21x", html);
            Assert.Equal(2, site.Count("select a_view_num from sylatec_article where a_id=@p0", id));
        }
        finally { site.Sql("delete from sylatec_advert where advert_content in (@p0, @p1)", advert, stopped); }
    }

    [Fact]
    public void CategoryDropdownOnArticleGoesToChosenCategory()
    {
        var type = NewClass(Unique("cat"));
        var other = NewClass(Unique("cat"));
        var id = NewArticle(Unique("read"), type);
        var browser = site.Visitor();
        browser.Get($"/article_read.aspx?id={id}&class_id={type}");
        // Setting __EVENTTARGET to SelectType fires the drop-down's change handler, which answers
        // with a script that goes to the chosen category.
        var html = browser.Post($"/article_read.aspx?id={id}&class_id={type}", ("SelectType", other.ToString()), ("__EVENTTARGET", "SelectType"));
        Assert.Contains($"location.replace(\"article.aspx?view=0&type={other}\")", html);
    }

    // Posts a comment on a fresh article; gives the browser and the article id.
    (Browser, long) Comment(params (string, object)[] fields)
    {
        var id = NewArticle(Unique("talk"), 0);
        var browser = site.Visitor();
        browser.Get($"/article_read.aspx?id={id}");
        // The captcha is read through the same browser, so it belongs to that browser's session.
        var captcha = browser.Captcha();
        // Caller fields come after the captcha and button fields, so a caller can add a second
        // txtYanzhenMa value.
        browser.Post($"/article_read.aspx?id={id}", [("txtYanzhenMa", captcha), ("BtnFaBiao", "发表评论"), .. fields]);
        return (browser, id);
    }

    [Fact]
    public void VisitorPostsCommentWithApostrophe()
    {
        var (browser, id) = Comment(("username", "Tom"), ("content", "it's fine\nthanks"));
        Assert.Contains("评论已成功发表", browser.Html);
        // Spaces are stored as &nbsp; and the newline as <br>, while the apostrophe is kept.
        // a_text_num counts the one comment.
        Assert.Equal("it's&nbsp;fine<br>thanks", site.Sql("select ar_content from sylatec_article_review where a_id=@p0 and ar_name='Tom'", id));
        Assert.Equal(1, site.Count("select a_text_num from sylatec_article where a_id=@p0", id));
    }

    [Fact]
    public void AnonymousCommentHasBadWordsStarred()
    {
        // The bad-word list is '|'-separated and shared site-wide, so the finally block clears it
        // again.
        site.Sql("update sylatec_setup set max_badstr_num='darn|heck'");
        try
        {
            var (browser, id) = Comment(("username", "Tom"), ("ifguest", "1"), ("content", "darn,what the heck"));
            // ifguest stores the comment under the name 匿名 and not the one posted, and each listed
            // word is replaced by ***.
            Assert.Equal("***,what&nbsp;the&nbsp;***", site.Sql("select ar_content from sylatec_article_review where a_id=@p0 and ar_name='匿名'", id));
        }
        finally { site.Sql("update sylatec_setup set max_badstr_num=''"); }
    }

    [Fact]
    public void CommentWithWrongCaptchaIsRefused()
    {
        // The extra txtYanzhenMa "nope" goes out after the real captcha, and nothing may be
        // stored.
        var (browser, id) = Comment(("username", "Tom"), ("content", "hello"), ("txtYanzhenMa", "nope"));
        Assert.Contains("验证码错误", browser.Html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_article_review where a_id=@p0", id));
    }

    [Fact]
    public void OverlongCommentIsRefused()
    {
        site.Sql("update sylatec_setup set max_comment_word=5");
        try
        {
            // "too long" is 8 characters against a limit of 5, so the comment is refused and no
            // row is added.
            var (browser, id) = Comment(("username", "Tom"), ("content", "too long"));
            Assert.Contains("评论内容字数请限制在5个字符之间", browser.Html);
            Assert.Equal(0, site.Count("select count(*) from sylatec_article_review where a_id=@p0", id));
        }
        finally { site.Sql("update sylatec_setup set max_comment_word=500"); }
    }
}
