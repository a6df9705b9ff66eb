/*
 * Drives the admin back office end to end through the shared site fixture: captcha login, logout,
 * page guards, closing and reopening the site, licence serial checks, site settings, password
 * changes and registration terms. Each test uses a Browser from site.Browser(), or an already
 * signed-in one from site.Admin(), to request pages, then checks both the returned HTML and the
 * database through site.Sql and site.Count. Tests that change shared rows restore them in a
 * finally block. Later tests assume the seeded values, such as the free serial, the title and the
 * stored password hash, so every change must be undone.
 */
using System.Net;
using Xunit;

namespace Sylatec.Tests;

/// <summary>
/// xUnit runs the tests of one collection one after another on a single fixture instance, so these
/// tests share one site and database.
/// </summary>
[Collection("site")]
public class AdminLoginTests(Site site)
{
    /// <summary>
    /// The seeded admin's stored admin_pwd value. The password tests check it is unchanged after a
    /// refused edit and write it back during cleanup.
    /// </summary>
    const string AdminMd5 = "21232F297A57A5A743894A0E4A801FC3";

    /// <summary>
    /// Loads the login page first, then reads the code with browser.Captcha() and posts the form as
    /// user "admin". A non-null captcha argument replaces the code that was read, which lets a test
    /// force a wrong one.
    /// </summary>
    Browser Login(string password, string captcha = null)
    {
        var browser = site.Browser();
        browser.Get("/admin/admin_login.aspx");
        var code = browser.Captcha();
        browser.Post("/admin/admin_login.aspx", ("txtUserName", "admin"), ("txtUserPwd", password), ("txtCheckCode", captcha ?? code), ("Button1", "登录"));
        return browser;
    }

    /// <summary>
    /// Uses a fresh HttpClient with redirects turned off, so the caller sees the 302 response and
    /// its Location header. It sends no cookies, so the request is always anonymous.
    /// </summary>
    static HttpResponseMessage GetWithoutRedirect(string url)
    {
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        return client.GetAsync(url).Result;
    }

    [Fact]
    public void AdminLogsInWithCaptcha()
    {
        // The counter is read before logging in, so the assertion below proves one admin login
        // adds exactly one to admin_counts.
        var counts = site.Count("select admin_counts from sylatec_admin_login where admin_id=1");
        var browser = site.Admin();
        // After login the "login" cookie holds the admin's id, "1" for the seeded row.
        Assert.Equal("1", browser.Cookie("login"));
        Assert.EndsWith("/admin/default.aspx", browser.Location);
        Assert.Contains("src=\"include/menu.aspx\"", browser.Html);
        Assert.Contains("src=\"main.aspx\"", browser.Html);
        Assert.Equal(counts + 1, site.Count("select admin_counts from sylatec_admin_login where admin_id=1"));
    }

    [Fact]
    public void WrongCaptchaIsRefused()
    {
        // Passing "00X" replaces the real code, so only the captcha is wrong and the password is
        // correct.
        var browser = Login("admin", "00X");
        Assert.Contains("验证码错误", browser.Html);
        Assert.Null(browser.Cookie("login"));
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        var browser = Login("not-the-password");
        Assert.Contains("用户名或密码错误", browser.Html);
        Assert.Null(browser.Cookie("login"));
    }

    [Fact]
    public void SkinWithoutCopyrightClosesSiteAndRefusesLogin()
    {
        // Changing the placeholder's case leaves the default skin without the lowercase tag. Login
        // is then refused and web_state is set to 1, so the finally block restores both the tag
        // and web_state.
        site.Sql("update sylatec_skin set skin_aux=replace(skin_aux,'$copyright$','$COPYRIGHT$') where isdefault=1");
        try
        {
            var browser = Login("admin");
            Assert.Contains("没有版权标签", browser.Html);
            Assert.Null(browser.Cookie("login"));
            Assert.Equal(1, site.Count("select web_state from sylatec_setup where id=1"));
        }
        finally
        {
            site.Sql("update sylatec_skin set skin_aux=replace(skin_aux,'$COPYRIGHT$','$copyright$') where isdefault=1");
            site.Sql("update sylatec_setup set web_state=0 where id=1");
        }
    }

    [Fact]
    public void NonFreeSerialIsRefusedByLicenceServer()
    {
        // Any serial other than the seeded free one. The test asserts only that login does not
        // reach the dashboard, then restores the free serial.
        site.Sql("update sylatec_logion set loginnum='TEST-1234-5678-9ABC-DEF0'");
        try
        {
            var browser = Login("admin");
            Assert.Null(browser.Cookie("login"));
            Assert.DoesNotContain("/admin/default.aspx", browser.Location);
        }
        finally { site.Sql("update sylatec_logion set loginnum='FREE-XXXX-XXXX-XXXX-XXXX'"); }
    }

    [Fact]
    public void LogoutExpiresTheLoginCookie()
    {
        var browser = site.Admin();
        // After logout the cookie is gone, and the next request for default.aspx is sent back to
        // the login page.
        browser.Get("/admin/admin_login.aspx?logout=1");
        Assert.Null(browser.Cookie("login"));
        browser.Get("/admin/default.aspx");
        Assert.EndsWith("/admin/admin_login.aspx", browser.Location);
    }

    [Fact]
    public void LogoutWithoutCookieRedirects()
    {
        // No cookie is sent here, and the raw 302 points to Article_Post.aspx rather than to the
        // login page.
        var response = GetWithoutRedirect(site.Url + "/admin/admin_login.aspx?logout=1");
        Assert.Equal(HttpStatusCode.Found, response.StatusCode);
        Assert.EndsWith("/admin/Article_Post.aspx", response.Headers.Location.ToString());
    }

    [Fact]
    public void FramesetAndMenuOpenForAdmin()
    {
        var browser = site.Admin();
        var menu = browser.Get("/admin/include/menu.aspx");
        Assert.Equal(HttpStatusCode.OK, browser.Status);
        Assert.Contains("<a href=\"../Management.aspx\" target=\"main\">", menu);
        Assert.Contains("<a href=\"../shopping_Subject.aspx\" target=\"main\">", menu);
        Assert.Contains("../admin_login.aspx?logout=1", browser.Get("/admin/include/head.aspx"));
    }

    [Fact]
    public void AdminPagesSendStrangersToLogin()
    {
        foreach (var login in new[] { null, "1" }) // no cookie, or the seeded admin's id set by hand
        foreach (var page in new[] { "default.aspx", "include/menu.aspx", "main.aspx", "Management.aspx", "admin_password.aspx", "admin_reg.aspx" })
        {
            var browser = site.Browser();
            // Even a hand-set cookie carrying the right id does not get in, so the guard must
            // check more than this cookie value.
            if (login != null) browser.SetCookie("login", login);
            browser.Get("/admin/" + page);
            Assert.EndsWith("/admin/admin_login.aspx", browser.Location);
            // The status is 200 because the browser has followed the redirect to the login page.
            Assert.Equal(HttpStatusCode.OK, browser.Status);
        }
    }

    [Fact]
    public void DashboardClosesAndReopensTheSite()
    {
        try
        {
            var admin = site.Admin();
            var html = admin.Get("/admin/main.aspx");
            Assert.Contains("正常运行中", html);
            Assert.Contains("value=\"FREE-XXXX-XXXX-XXXX-XXXX\"", html);
            Assert.Contains("(免费版用户)", html);
            // Posting a message with btnClose sets web_state to 1. Anonymous visitors to "/" are
            // then sent to close.aspx and shown that message.
            Assert.Contains("系统已经关闭", admin.Post("/admin/main.aspx", ("TEXTAREA1", "dashboard 维护中"), ("btnClose", "关闭系统")));
            Assert.Equal(1, site.Count("select web_state from sylatec_setup where id=1"));
            var visitor = site.Browser();
            Assert.Contains("dashboard 维护中", visitor.Get("/"));
            Assert.Contains("/close.aspx", visitor.Location);
            // The same button with the other caption reopens the site, and visitors land on
            // main.aspx again.
            Assert.Contains("正常运行中", admin.Post("/admin/main.aspx", ("btnClose", "启动系统")));
            Assert.Equal(0, site.Count("select web_state from sylatec_setup where id=1"));
            visitor = site.Browser();
            visitor.Get("/");
            Assert.EndsWith("/main.aspx", visitor.Location);
        }
        finally { site.Sql("update sylatec_setup set web_state=0, web_state_content='' where id=1"); }
    }

    [Fact]
    public void LicenceVerificationIsRefused()
    {
        var admin = site.Admin();
        admin.Get("/admin/main.aspx");
        // Verifying a non-free serial ends on error.aspx, and both loginnum and isupfile keep
        // their seeded values.
        var html = admin.Post("/admin/main.aspx", ("txtlogion", "TEST-1234-5678-9ABC-DEF0"), ("btnYanzheng", "授权验证"));
        Assert.EndsWith("/error.aspx", admin.Location);
        Assert.Contains("系统未知错误，请和管理员联系", html);
        Assert.Equal("FREE-XXXX-XXXX-XXXX-XXXX", site.Sql("select loginnum from sylatec_logion"));
        Assert.Equal(0, site.Count("select isupfile from sylatec_logion"));
    }

    [Fact]
    public void FreeSerialCannotBeVerified()
    {
        var admin = site.Admin();
        admin.Get("/admin/main.aspx");
        // While the free serial is installed, the verify button is refused with a message about
        // free users.
        Assert.Contains("您是免费版用户,无权入授权序列号", admin.Post("/admin/main.aspx", ("btnYanzheng", "授权验证")));
    }

    [Fact]
    public void SiteSettingsChangeTheFrontTitle()
    {
        try
        {
            var admin = site.Admin();
            admin.Get("/admin/Management.aspx");
            var html = admin.Post("/admin/Management.aspx", ("txtSite_title", "settings-title"), ("txtSite_url", site.Url + "/"), ("btnSave", "保存设置"));
            Assert.Contains("保存站点设置信息成功", html);
            Assert.Equal("settings-title", site.Sql("select site_title from sylatec_setup where id=1"));
            Assert.Contains("<title>sylatec-settings-title</title>", site.Browser().Get("/"));
        }
        finally { site.Sql("update sylatec_setup set site_title='sylatec', site_url='/' where id=1"); }
    }

    [Fact]
    public void SiteSettingsRefuseUrlWithoutHttp()
    {
        var admin = site.Admin();
        admin.Get("/admin/Management.aspx");
        var html = admin.Post("/admin/Management.aspx", ("txtSite_title", "settings-refused"), ("txtSite_url", "www.example.com/"), ("btnSave", "保存设置"));
        Assert.Contains("网站完整URL地址必须以http://开头", html);
        Assert.Equal("sylatec", site.Sql("select site_title from sylatec_setup where id=1"));
    }

    [Fact]
    public void AdminChangesNicknameAndPassword()
    {
        // A second admin row whose password and nickname must survive the edit, which proves the
        // update touches only admin_id=1. Its id is passed as @p0 and removed in cleanup.
        var other = site.Sql("insert into sylatec_admin_login (admin_user, admin_pwd, nickname) values ('other', 'X', 'other'); select last_insert_rowid()");
        try
        {
            var admin = site.Admin();
            admin.Get("/admin/admin_password.aspx");
            // The confirmation differs from the new password, so nothing may change, including the
            // stored hash.
            var html = admin.Post("/admin/admin_password.aspx", ("textNice", "boss"), ("textPwdYs", "admin"), ("textPwdNew", "n3w-pass"), ("textPwdNewQr", "n3w-pas"), ("btnok", "确定修改"));
            Assert.Contains("两次输入的新密码不一致", html);
            Assert.Equal(AdminMd5, site.Sql("select admin_pwd from sylatec_admin_login where admin_id=1"));
            html = admin.Post("/admin/admin_password.aspx", ("textNice", "boss"), ("textPwdYs", "admin"), ("textPwdNew", "n3w-pass"), ("textPwdNewQr", "n3w-pass"), ("btnok", "确定修改"));
            Assert.Contains("修改管理员信息成功", html);
            Assert.Equal("boss", site.Sql("select nickname from sylatec_admin_login where admin_id=1"));
            Assert.Equal(1, site.Count("select count(*) from sylatec_admin_login where admin_id=@p0 and admin_pwd='X' and nickname='other'", other));
            // The new password now logs in and the old one is refused.
            Assert.Equal("1", Login("n3w-pass").Cookie("login"));
            Assert.Null(Login("admin").Cookie("login"));
        }
        finally { site.Sql("update sylatec_admin_login set admin_pwd=@p0, nickname='admin' where admin_id=1; delete from sylatec_admin_login where admin_id=@p1", AdminMd5, other); }
    }

    [Fact]
    public void WrongOldPasswordIsRefused()
    {
        var admin = site.Admin();
        admin.Get("/admin/admin_password.aspx");
        // With a wrong original password the edit is refused and the stored hash stays the same.
        var html = admin.Post("/admin/admin_password.aspx", ("textNice", "boss"), ("textPwdYs", "wrong"), ("textPwdNew", "other"), ("btnok", "确定修改"));
        Assert.Contains("原始密码不正确", html);
        Assert.Equal(AdminMd5, site.Sql("select admin_pwd from sylatec_admin_login where admin_id=1"));
    }

    [Fact]
    public void AdminEditsRegistrationTerms()
    {
        try
        {
            var admin = site.Admin();
            admin.Get("/admin/admin_reg.aspx");
            // The terms include tags, an apostrophe and Chinese text. They are stored verbatim,
            // HTML-encoded in the admin editor, and written unescaped on the public protocol page.
            var html = admin.Post("/admin/admin_reg.aspx", ("x", "<b>terms</b> it's 条款"), ("btnok", "保存"));
            Assert.Contains("保存注册条款成功", html);
            Assert.Equal("<b>terms</b> it's 条款", site.Sql("select clause_manage from sylatec_clause where clause_id=1"));
            Assert.Contains("&lt;b&gt;terms&lt;/b&gt; it&#39;s 条款", admin.Get("/admin/admin_reg.aspx"));
            var visitor = site.Visitor();
            Assert.Contains("<b>terms</b> it's 条款", visitor.Get("/register_protocol.aspx"));
        }
        finally { site.Sql("update sylatec_clause set clause_manage='' where clause_id=1"); }
    }

    [Fact]
    public void ErrorPageShowsTheMessageLeftByAFailedSave()
    {
        // Moving the row off clause_id 1 makes the save fail. The admin is sent to error.aspx,
        // which shows the failure message the save left behind plus a contact address. The row id
        // is restored afterwards.
        site.Sql("update sylatec_clause set clause_id=901 where clause_id=1");
        try
        {
            var admin = site.Admin();
            admin.Get("/admin/admin_reg.aspx");
            var html = admin.Post("/admin/admin_reg.aspx", ("x", "terms"), ("btnok", "保存"));
            Assert.EndsWith("/error.aspx", admin.Location);
            Assert.Contains("保存注册条款失败！", html);
            Assert.Contains("admin@example.com", html);
        }
        finally { site.Sql("update sylatec_clause set clause_id=1 where clause_id=901"); }
    }
}
