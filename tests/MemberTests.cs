/*
 * Exercises member registration, login, profile editing and password changes through the public
 * pages, checking both page output and sylatec_user rows. Member writes an account straight into
 * the table with an MD5 password and a random name. Login posts the login form from a fresh
 * visitor. Register posts a complete registration form for a browser that has already loaded
 * register.aspx. Tests that change sylatec_setup or sylatec_clause values restore them in finally
 * blocks.
 */
using System.Security.Cryptography;
using System.Text;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

[Collection("site")]
public class MemberTests(Site site)
{
    // A member row (approved or not, locked or not) with a unique name; gives the name.
    string Member(string pwd, int auditing = 1, int ingear = 0)
    {
        // Guid format "N" gives 32 hex digits with no dashes. The first 8 produce names such as
        // "m3f9a0c12", so each test owns its own row.
        var name = "m" + Guid.NewGuid().ToString("N")[..8];
        // The auditing and ingear arguments let a test create an unapproved member (auditing 0) or
        // a locked one (ingear 1). The password column holds Md5 of the plaintext.
        site.Sql("insert into sylatec_user (user_name, user_pwd, user_sex, user_homepage, user_Auditing, user_ingear) values (@p0, @p1, 1, 'http://', @p2, @p3)",
            name, Md5(pwd), auditing, ingear);
        return name;
    }

    // A visitor who came in through the home page (which sets the open-site cookie).
    // Posts the login form as LoginMethod() does.
    Browser Login(string name, string pwd)
    {
        var browser = site.Visitor();
        browser.Get("/login.aspx");
        browser.Post("/login.aspx", ("actions", "1"), ("userName", name), ("userPwd", pwd));
        return browser;
    }

    // Posts the registration form as OKSub() does.
    string Register(Browser browser, string name) =>
        browser.Post("/register.aspx", ("select_num1", "1"), ("Text_name", name), ("Text_pwd", "secret1"), ("Text_pwd2", "secret1"),
            ("Text_email", "a@b.example"), ("Text_datatiem", "1990-5-6"), ("province", "江苏"), ("city", "南京"), ("Text_homepage", "http://a.example/"));

    [Fact]
    public void VisitorReadsRegistrationTerms()
    {
        // Clause 1 holds the member terms, which register_protocol.aspx shows as raw HTML.
        site.Sql("update sylatec_clause set clause_manage='<p>会员服务协议 T1</p>' where clause_id=1");
        try
        {
            var browser = site.Visitor();
            Assert.Contains("href='register_protocol.aspx'", browser.Get("/register.aspx"));
            var html = browser.Get("/register_protocol.aspx");
            Assert.Contains("<p>会员服务协议 T1</p>", html);
            Assert.Contains("POWERED BY", html);
        }
        finally { site.Sql("update sylatec_clause set clause_manage='' where clause_id=1"); }
    }

    [Fact]
    public void VisitorRegistersAndLogsIn()
    {
        var browser = site.Visitor();
        browser.Get("/register.aspx");
        // The script behind the registration form must define OKSub, whose fields Register copies;
        // the form is then loaded again before it is posted.
        Assert.Contains("function OKSub()", browser.Get("/js/member.js"));
        browser.Get("/register.aspx");
        var name = "r" + Guid.NewGuid().ToString("N")[..8];
        Assert.Contains("alert('保存用户信息成功!');window.location.href='/login.aspx'", Register(browser, name));
        // The posted 1990-5-6 is stored as 1990-05-06. A new member starts unapproved
        // (user_Auditing=0) and unlocked.
        Assert.Equal(1L, site.Count("select count(*) from sylatec_user where user_name=@p0 and user_pwd=@p1 and user_sex=1 and user_Auditing=0 and user_ingear=0 and user_city='南京' and user_datatiem like '1990-05-06%'", name, Md5("secret1")));
        // The seed setup needs no approval: the new member logs in at once.
        Assert.Contains(name + " 欢迎您", Login(name, "secret1").Html);
    }

    [Fact]
    public void RegisterButtonFollowsSetup()
    {
        // With is_user_reg=1 the login page offers an active register button, and with 2 it
        // renders it disabled. The finally block puts back 1, which the other tests expect.
        Assert.Contains("value='免费注册' onclick='RedirectMethon();'", site.Visitor().Get("/login.aspx"));
        site.Sql("update sylatec_setup set is_user_reg=2");
        try { Assert.Contains("disabled='disabled' value='免费注册'", site.Visitor().Get("/login.aspx")); }
        finally { site.Sql("update sylatec_setup set is_user_reg=1"); }
    }

    [Fact]
    public void TakenNameIsRefused()
    {
        var name = Member("secret1");
        var browser = site.Visitor();
        browser.Get("/register.aspx");
        // The name is posted again in upper case, so the duplicate check must ignore case. The
        // original row stays the only one with that name.
        Assert.Contains("alert('用户名已经存在!')", Register(browser, name.ToUpper()));
        Assert.Equal(1L, site.Count("select count(*) from sylatec_user where user_name=@p0", name));
    }

    [Fact]
    public void MemberLogsInAndIsWelcomed()
    {
        var name = Member("secret1");
        var browser = Login(name, "secret1");
        // A successful login redirects to welcome.aspx and sets a loginname cookie holding the
        // member name.
        Assert.EndsWith("/welcome.aspx", browser.Location);
        Assert.Equal(name, browser.Cookie("loginname"));
        Assert.Contains(name + " 欢迎您", browser.Html);
        Assert.Contains("href='/changepasswd.aspx'", browser.Html);
        // The first login sets user_logintimes to 1 and stamps user_logintime; Count reads that
        // single value.
        Assert.Equal(1L, site.Count("select user_logintimes from sylatec_user where user_name=@p0 and user_logintime is not null", name));
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        var browser = Login(Member("secret1"), "secret2");
        Assert.Contains("alert('登录名和密码错误,请重新输入')", browser.Html);
        Assert.Null(browser.Cookie("loginname"));
    }

    [Fact]
    public void UnapprovedMemberWaitsWhenSetupAsksApproval()
    {
        // is_admin_chkreg=1 turns approval on. An auditing-0 member is then held back with no
        // cookie, while an approved member logs in. The value 2 is restored afterwards.
        site.Sql("update sylatec_setup set is_admin_chkreg=1");
        try
        {
            var browser = Login(Member("secret1", auditing: 0), "secret1");
            Assert.Contains("需要等待管理员审核通过", browser.Html);
            Assert.Null(browser.Cookie("loginname"));
            var approved = Member("secret1");
            Assert.Equal(approved, Login(approved, "secret1").Cookie("loginname"));
        }
        finally { site.Sql("update sylatec_setup set is_admin_chkreg=2"); }
    }

    [Fact]
    public void LockedMemberIsRefused()
    {
        var browser = Login(Member("secret1", ingear: 1), "secret1");
        Assert.Contains("您的帐户已被锁定", browser.Html);
        Assert.Null(browser.Cookie("loginname"));
    }

    [Fact]
    public void MemberEditsProfile()
    {
        var name = Member("secret1");
        var browser = Login(name, "secret1");
        // The edit page fills its form script with the name, two empty values and sex '1', all
        // from the seeded row.
        Assert.Contains("initQt('" + name + "','','','1',", browser.Get("/user_alter.aspx"));
        var renamed = name + "x";
        // select_num1=2 is stored as user_sex=2. Renaming the account must keep the login, because
        // the welcome page then greets the new name.
        var html = browser.Post("/user_alter.aspx", ("select_num1", "2"), ("Text_name", renamed), ("Text_truename", "张三"), ("Text_tel", "010-1234"),
            ("Text_datatiem", "1980-1-2"), ("province", "广东"), ("city", "深圳"), ("Text_homepage", "http://z.example/"), ("Text_address", "O'Neil Road"));
        Assert.Contains("alert('修改用户信息成功!');window.location.href='/welcome.aspx'", html);
        Assert.Equal(1L, site.Count("select count(*) from sylatec_user where user_name=@p0 and user_sex=2 and user_truename='张三' and user_tel='010-1234' and user_city='深圳' and user_datatiem like '1980-01-02%'", renamed));
        Assert.Contains(renamed + " 欢迎您", browser.Get("/welcome.aspx"));
        Assert.Contains("'O\\u0027Neil Road'", browser.Get("/user_alter.aspx"));
    }

    [Fact]
    public void MemberChangesPassword()
    {
        var name = Member("secret1");
        var browser = Login(name, "secret1");
        browser.Get("/changepasswd.aspx");
        Assert.DoesNotContain("$copyright$", browser.Html);
        var html = browser.Post("/changepasswd.aspx", ("actions", "1"), ("txtpwd1", "secret1"), ("txtpwd3", "secret9"));
        Assert.Contains("alert('修改密码成功')", html);
        // The new password is stored as Md5("secret9").
        Assert.Equal(Md5("secret9"), site.Sql("select user_pwd from sylatec_user where user_name=@p0", name));
    }

    [Fact]
    public void WrongOldPasswordIsRefused()
    {
        var name = Member("secret1");
        var browser = Login(name, "secret1");
        browser.Get("/changepasswd.aspx");
        var html = browser.Post("/changepasswd.aspx", ("actions", "1"), ("txtpwd1", "wrong"), ("txtpwd3", "secret9"));
        Assert.Contains("alert('您输入的旧密码错误,请重新输入')", html);
        // A wrong old password leaves the stored hash unchanged.
        Assert.Equal(Md5("secret1"), site.Sql("select user_pwd from sylatec_user where user_name=@p0", name));
    }
}
