using Xunit;

namespace Sylatec.Tests;

[Collection("site")]
public class ArticleTests(Site site)
{
    static string Unique(string name) => name + Guid.NewGuid().ToString("N")[..8];

    // A visitor who came in through the home page, which opens the site for the front pages.
    Browser Visitor()
    {
        var browser = site.Browser();
        browser.Get("/");
        return browser;
    }

    long NewClass(string name) => site.Count("insert into sylatec_article_class (class_name, class_id_sort) values (@p0, 99); select last_insert_rowid()", name);

    long NewArticle(string topic, long type, string time = "2001-01-01 10:00:00", int hide = 0, string password = "") =>
        site.Count("insert into sylatec_article (a_topic, a_text, a_type_id, a_addtime, a_ishide, a_ispassword) values (@p0, @p1, @p2, @p3, @p4, @p5); select last_insert_rowid()",
            topic, "text of " + topic, type, time, hide, password);

    // Runs the action with article_list_num set to one article a page.
    void OneAPage(Action action)
    {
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
        NewArticle(Unique("draft"), type);
        site.Sql("update sylatec_article set a_isdraft=1 where a_topic like 'draft%' and a_type_id=@p0", type);
        OneAPage(() =>
        {
            var browser = Visitor();
            var html = browser.Get("/article.aspx?typeidtemp=" + type);
            Assert.Contains(newer, html);
            Assert.DoesNotContain(older, html);
            Assert.Contains($"<option selected=\"selected\" value=\"{type}\">", html);
            Assert.Contains($"href=\"article.aspx?type={type}&view=0&page=2\"", html);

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
        NewArticle(Unique("filed"), NewClass(Unique("cat")));
        OneAPage(() =>
        {
            var browser = Visitor();
            var html = browser.Get("/article.aspx?typeidtemp=0&view=1");
            var link = System.Text.RegularExpressions.Regex.Match(html, "href=\"(article.aspx\\?type=\\d+&view=1&page=2)\"").Groups[1].Value;
            html = browser.Get("/" + link);
            Assert.Contains("<option selected=\"selected\" value=\"" + link.Split('=', '&')[1] + "\">未分类</option>", html);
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
            var browser = Visitor();
            browser.Get("/article.aspx");
            var html = browser.Post("/article.aspx", ("type_id", type.ToString()));
            Assert.Contains($"<option selected=\"selected\" value=\"{type}\">", html);
            Assert.Contains($"href=\"article.aspx?type={type}&view=0&page=2\"", html);
            Assert.Contains($"typeid({type})", html);
        });
    }
}
