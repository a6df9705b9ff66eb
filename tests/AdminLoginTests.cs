using Xunit;

namespace Sylatec.Tests;

[Collection("site")]
public class AdminLoginTests(Site site)
{
    [Fact]
    public void AdminLogsInWithCaptcha()
    {
        var browser = site.Admin();
        Assert.Equal("1", browser.Cookie("login"));
        Assert.EndsWith("/admin/default.aspx", browser.Location);
    }
}
