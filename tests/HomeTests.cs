/*
 * Checks how the site greets a browser's first request: the root redirect and its StateOpenClose
 * cookie, the skinned main page, the charset in Content-Type, the closed-site page and the IP
 * blocklist. Tests that change sylatec_setup or sylatec_restrict put the rows back in a finally
 * block.
 */
using Xunit;

namespace Sylatec.Tests;

[Collection("site")]
public class HomeTests(Site site)
{
    [Fact]
    public void OpenSiteSendsVisitorToSkinnedHomePage()
    {
        var browser = site.Browser();
        var html = browser.Get("/");
        Assert.EndsWith("/main.aspx", browser.Location);
        Assert.Equal("open", browser.Cookie("StateOpenClose"));
        Assert.Contains("<title>sylatec-sylatec</title>", html);
        Assert.Contains("function GetShowTags(element, url)", html);
        Assert.Contains("function typeid(id)", html);
        Assert.Contains("window.location.href = \"article.aspx?typeidtemp=\" + id;", html);
        Assert.Contains("<div id=\"show_article\">", html);
        Assert.Contains("GetShowTags(document.getElementById(\"show_article\"),\"/show_article.aspx?t1=5&t2=30&t3=0&t4=1&t5=1&t6=111\");", html);
        // The skin is expected to hold fifteen GetShowTags panel loaders, counted by splitting on
        // their common prefix.
        Assert.Equal(15, html.Split("GetShowTags(document").Length - 1);
        Assert.Contains("POWERED BY", html);
        Assert.DoesNotContain("$copyright$", html);
    }

    [Fact]
    public async Task PagesNameTheirCharset()
    {
        // A plain HttpClient is used so the raw Content-Type header can be read for each page.
        using var client = new System.Net.Http.HttpClient();
        foreach (var page in new[] { "/main.aspx", "/admin/admin_login.aspx" })
            Assert.Equal("text/html; charset=utf-8", (await client.GetAsync(site.Url + page)).Content.Headers.ContentType.ToString());
    }

    [Fact]
    public void ClosedSiteShowsItsMessageWhole()
    {
        // The closing message holds an ampersand and a newline. It must come back HTML-encoded,
        // with the line break turned into <br>, and must not be cut off.
        site.Sql("update sylatec_setup set web_state=1, web_state_content=@p0", "维护中 A&B\n明天见");
        try
        {
            var browser = site.Browser();
            var html = browser.Get("/");
            Assert.Contains("/close.aspx?info=", browser.Location);
            Assert.Equal("close", browser.Cookie("StateOpenClose"));
            Assert.Contains("维护中 A&amp;B<br>明天见", html);
        }
        finally { site.Sql("update sylatec_setup set web_state=0, web_state_content=''"); }
    }

    [Fact]
    public void BlockedVisitorIsAlertedAndNotSentOn()
    {
        site.Sql("insert into sylatec_restrict (restrict_ip) values ('127.0.0.1')");
        try
        {
            var browser = site.Browser();
            var html = browser.Get("/");
            Assert.Equal(System.Net.HttpStatusCode.OK, browser.Status);
            Assert.Contains("您的IP地址被列入黑名单", html);
            Assert.Null(browser.Cookie("StateOpenClose"));
            // Setting the open cookie by hand does not get past the block: another page still
            // redirects to default.aspx.
            browser.SetCookie("StateOpenClose", "open");
            browser.Get("/fileplay.aspx");
            Assert.EndsWith("/default.aspx", browser.Location);
        }
        finally { site.Sql("delete from sylatec_restrict"); }
    }
}
