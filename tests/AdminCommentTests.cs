/*
 * Drives the admin pages for guestbook messages, article comments and photo comments through a
 * scripted browser. Rows are seeded straight into the database with site.Sql, and each fact checks
 * both the rendered HTML and the tables afterwards. The helpers read label spans and find the
 * posted names of grid row controls, so a fact can tick, click and delete the way an admin would.
 * Paging expectations are computed from the live table count, because the pages count every row
 * and not only the seeded ones. Facts that seed many rows delete them by their unique name prefix
 * in a finally block, so a failed assertion leaves no rows behind.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

// Admin: guestbook messages and their replies, article comments, photo comments.
[Collection("site")]
public class AdminCommentTests(Site site)
{
    // The grid row that shows `text`.
    // The form name of the control `id` (checkbox, image button, link) in the row that shows `text`.
    static string RowControl(Browser browser, string text, string id) =>
        Regex.Match(browser.Row(text), "name=\"([^\"]*\\$" + id + ")\"|__doPostBack\\(&#39;([^&]*\\$" + id + ")&#39;") is var m && m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;

    /// <summary>
    /// Returns the text of the span with exactly this id. When nothing matches it returns an empty
    /// string, because a failed Regex match yields empty group values, so an assertion against it
    /// fails instead of throwing.
    /// </summary>
    static string Label(string html, string id) => Regex.Match(html, "<span id=\"" + id + "\">([^<]*)</span>").Groups[1].Value;

    /// <summary>
    /// Inserts a review row into sylatec_{table}_review and returns its SQLite rowid. The time
    /// column is {prefix}_datatiem when the prefix is "ar" and {prefix}_addtime otherwise; for
    /// example Comment("photo", "ph", ...) writes ph_addtime in sylatec_photo_review.
    /// </summary>
    long Comment(string table, string prefix, string name, string title, string content, string time) =>
        (long)site.Sql($"insert into sylatec_{table}_review ({prefix}_name, {prefix}_title, {prefix}_content, {prefix}_{(prefix == "ar" ? "datatiem" : "addtime")}) values (@p0, @p1, @p2, @p3); select last_insert_rowid()",
            name, title, content, time);

    /// <summary>
    /// Eleven seeded rows are enough to spill onto a second page of ten. The assertions expect the
    /// newest rows first, so the oldest row, prefix00, lands on the last page.
    /// </summary>
    [Fact]
    public void AdminPagesAndDeletesGuestbookMessages()
    {
        var prefix = Unique("mp");
        // The two-digit suffixes 00 to 10 keep every name matchable by prefix + "%", and the
        // seconds 00 to 10 make the timestamp order follow i.
        for (int i = 0; i < 11; i++)
            site.Sql("insert into sylatec_message (user_name, mess_user_ispwd, mess_text, mess_sex, mess_addtime) values (@p0, 1, @p1, 1, @p2)",
                prefix + i.ToString("00"), "text " + prefix + i.ToString("00"), $"1990-01-01 00:00:{i:00}");
        try
        {
            // The count is taken after seeding and covers every message in the table, including
            // rows this fact did not insert.
            var total = site.Count("select count(*) from sylatec_message");
            var browser = site.Admin();
            var html = browser.Get("/admin/message.aspx");
            Assert.Equal(total.ToString(), Label(html, "lblRecordCount"));
            // Ceiling division by the page size of ten: 11 rows give (11+9)/10 = 2 pages, 20 give
            // 2 and 21 give 3.
            Assert.Equal(((total + 9) / 10).ToString(), Label(html, "lblPageCount"));
            Assert.DoesNotContain(prefix + "00", html);

            html = browser.Click("/admin/message.aspx", "Linklast");
            Assert.Equal(Label(html, "lblPageCount"), Label(html, "lblCurrentPage"));
            Assert.Contains("<td>text " + prefix + "00</td>", html);
            Assert.Contains("<img src='/admin/images/mess_face_man.gif'> " + prefix + "00", html);
            var id = site.Count("select mess_id from sylatec_message where user_name=@p0", prefix + "00");
            // luoSum must be the offset of the first row on the last page. For example, total 23
            // gives (23-1)/10*10 = 20.
            Assert.Contains("href='Message_Rep.aspx?mess_id=" + id + "&luoSum=" + (total - 1) / 10 * 10 + "'", browser.Row(prefix + "00"));

            // The delete control is an image button, so it is posted as name.x and name.y
            // coordinates rather than as a plain name/value pair.
            var delete = RowControl(browser, prefix + "00", "imgBtnDelete");
            html = browser.Post("/admin/message.aspx", (delete + ".x", "5"), (delete + ".y", "5"));
            Assert.Equal(0, site.Count("select count(*) from sylatec_message where mess_id=@p0", id));
            Assert.Equal(10, site.Count("select count(*) from sylatec_message where user_name like @p0", prefix + "%"));
            Assert.Equal((total - 1).ToString(), Label(html, "lblRecordCount"));
            // After the delete the list is expected to go back to the first page, although the
            // delete was clicked on the last one.
            Assert.Equal("1", Label(html, "lblCurrentPage"));
        }
        finally { site.Sql("delete from sylatec_message where user_name like @p0", prefix + "%"); }
    }

    [Fact]
    public void AdminRepliesToMessage()
    {
        var name = Unique("mr");
        // mess_sex 2 is checked below against the woman face icon; the paging fact used 1 for the
        // man icon.
        site.Sql("insert into sylatec_message (user_name, mess_user_ispwd, mess_text, mess_sex) values (@p0, 1, @p1, 2)", name, "问题 " + name);
        var id = site.Count("select mess_id from sylatec_message where user_name=@p0", name);
        var browser = site.Admin();
        browser.Get("/admin/message.aspx");
        Assert.Contains("<img src='/admin/images/mess_face_woman.gif'> " + name, browser.Row(name));
        // The reply link is taken from the row as rendered, so whatever luoSum the list computed
        // is carried over unchanged.
        var link = Regex.Match(browser.Row(name), "href='(Message_Rep.aspx[^']*)'").Groups[1].Value;
        var html = browser.Get("/admin/" + link);
        Assert.Contains("<td>" + name + "</td>", html);
        Assert.Contains("<td>问题 " + name + "</td>", html);
        // A second admin session opens the reply page of a different message before the first
        // session posts. The checks that follow prove the reply still lands on the first message.
        site.Admin().Get("/admin/Message_Rep.aspx?luoSum=0&mess_id=" + site.Sql("insert into sylatec_message (user_name, mess_user_ispwd, mess_text, mess_sex) values ('他', 1, '他问', 1); select last_insert_rowid()"));

        html = browser.Post("/admin/" + link, ("x", "谢谢 <b>O'Neil</b> "), ("btnHuiFu", "回复"));
        Assert.Contains("alert('留言回复成功')", html);
        Assert.Contains("<td>问题 " + name + "</td>", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_message where mess_id=@p0 and revert_mess='谢谢 <b>O''Neil</b>' and is_mess=1", id));
        // revert_mess_time comes back as text and is parsed, then must fall within two minutes of
        // the local clock.
        var time = DateTime.Parse((string)site.Sql("select revert_mess_time from sylatec_message where mess_id=@p0", id));
        Assert.InRange(time, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(2));
        var visitor = site.Visitor();
        // The visitor page shows the raw reply, two non-breaking spaces and the time in MM/dd/yyyy
        // HH:mm:ss form.
        Assert.Contains("O'Neil</b>&nbsp;&nbsp;" + time.ToString("MM/dd/yyyy HH:mm:ss"), visitor.Get("/messages.aspx"));

        html = browser.Get("/admin/" + link);
        // The textarea holds the reply HTML-encoded; decoding it must give back exactly the stored
        // text.
        Assert.Equal("谢谢 <b>O'Neil</b>", WebUtility.HtmlDecode(Regex.Match(html, "<textarea[^>]*>\\s*(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value));
        Assert.Contains("<td>谢谢 <b>O'Neil</b></td>", browser.Get("/admin/message.aspx"));
    }

    [Fact]
    public void AdminPagesDeletesAndEditsArticleComments()
    {
        var prefix = Unique("uc");
        // Twenty-six comments with minute-stepped 1901 times. The checks expect prefix24 to be the
        // last shown on page 1 and prefix25 to appear only on page 2.
        var ids = Enumerable.Range(0, 26).Select(i => Comment("article", "ar", prefix + i.ToString("00"), "标题" + i, "内容" + i, $"1901-01-01 00:{i:00}:00")).ToArray();
        try
        {
            var browser = site.Admin();
            var html = browser.Get("/admin/user_comments.aspx");
            Assert.Contains(">" + prefix + "24<", html);
            Assert.DoesNotContain(prefix + "25", html);
            Assert.Contains("function checkme(", html);
            Assert.Contains("onclick=\"checkme(this,tr0);\"", html);

            // Sets DropDownList1 to 2 and posts it back as the event target, which jumps straight
            // to page 2.
            html = browser.Click("/admin/user_comments.aspx", "DropDownList1", ("DropDownList1", "2"));
            Assert.Equal("2", Label(html, "lblCurrentPage"));
            Assert.Contains(">" + prefix + "25<", html);
            Assert.DoesNotContain(prefix + "24", html);

            html = browser.Click("/admin/user_comments.aspx", "LinkFirst");
            // Ticks Checkbox1 in the rows of comments 01 and 02 and posts lBtnDel. Both rows must
            // go, leaving 24 of the 26.
            html = browser.Click("/admin/user_comments.aspx", "lBtnDel",
                (RowControl(browser, prefix + "01", "Checkbox1"), "on"), (RowControl(browser, prefix + "02", "Checkbox1"), "on"));
            Assert.Equal(0, site.Count("select count(*) from sylatec_article_review where ar_id in (@p0,@p1)", ids[1], ids[2]));
            Assert.Equal(24, site.Count("select count(*) from sylatec_article_review where ar_name like @p0", prefix + "%"));
            Assert.DoesNotContain(prefix + "01", html);

            // The update link redirects to the edit page for that comment's ar_id;
            // browser.Location holds the final URL after the redirect.
            browser.Click("/admin/user_comments.aspx", RowControl(browser, prefix + "03", "lbtnUpdate"));
            Assert.EndsWith("/admin/user_comments_mofity.aspx?ar_id=" + ids[3], browser.Location);
            Assert.Contains("value=\"标题3\"", browser.Html);
            // Another admin session opens comment 4 in between, and the following post must still
            // change comment 3 only.
            site.Admin().Get("/admin/user_comments_mofity.aspx?ar_id=" + ids[4]);
            // The title and the content are both posted, yet the assertion expects only the
            // content saved, trimmed and with its apostrophes, while ar_title keeps its seeded
            // value.
            html = browser.Post("/admin/user_comments_mofity.aspx?ar_id=" + ids[3], ("txtTitle", "新标题"), ("txtContent", " 改过的 'it' "), ("btnOK", "修改评论"));
            Assert.Contains("alert('修改评论成功')", html);
            Assert.Equal(1, site.Count("select count(*) from sylatec_article_review where ar_id=@p0 and ar_content='改过的 ''it''' and ar_title='标题3'", ids[3]));
        }
        finally { site.Sql("delete from sylatec_article_review where ar_name like @p0", prefix + "%"); }
    }

    [Fact]
    public void AdminPagesDeletesAndEditsPhotoComments()
    {
        var prefix = Unique("pc");
        var ids = Enumerable.Range(0, 26).Select(i => Comment("photo", "ph", prefix + i.ToString("00"), "图题" + i, "图评" + i, $"1901-01-01 00:{i:00}:00")).ToArray();
        try
        {
            var browser = site.Admin();
            var html = browser.Get("/admin/photo_comments.aspx");
            Assert.Contains(">" + prefix + "24<", html);
            Assert.DoesNotContain(prefix + "25", html);

            // lbnNextPage moves one page forward; the first page shows prefix24 and the second
            // prefix25, as on the article page.
            html = browser.Click("/admin/photo_comments.aspx", "lbnNextPage");
            Assert.Equal("2", Label(html, "lblCurrentPage"));
            Assert.Contains(">" + prefix + "25<", html);
            Assert.DoesNotContain(prefix + "24", html);

            // Ticks prefix25's checkbox on page 2 and posts Linkbutton4. The row is deleted and
            // the list comes back on page 1.
            html = browser.Click("/admin/photo_comments.aspx", "Linkbutton4", (RowControl(browser, prefix + "25", "Checkbox1"), "on"));
            Assert.Equal(0, site.Count("select count(*) from sylatec_photo_review where ph_id=@p0", ids[25]));
            Assert.Equal(25, site.Count("select count(*) from sylatec_photo_review where ph_name like @p0", prefix + "%"));
            Assert.Equal("1", Label(html, "lblCurrentPage"));

            browser.Click("/admin/photo_comments.aspx", RowControl(browser, prefix + "04", "lbtnUpdate"));
            Assert.EndsWith("/admin/photo_comments_mofity.aspx?ar_id=" + ids[4], browser.Location);
            Assert.Contains("value=\"图题4\"", browser.Html);
            site.Admin().Get("/admin/photo_comments_mofity.aspx?ar_id=" + ids[5]);
            // The photo edit form posts its content in x11 and no title, and the title is expected
            // unchanged.
            html = browser.Post("/admin/photo_comments_mofity.aspx?ar_id=" + ids[4], ("x11", "很 'nice' 的图"), ("btnOK", "修改评论"));
            Assert.Contains("alert('修改评论成功')", html);
            // Apostrophes are dropped, not doubled, on this page.
            Assert.Equal(1, site.Count("select count(*) from sylatec_photo_review where ph_id=@p0 and ph_content='很 nice 的图' and ph_title='图题4'", ids[4]));
        }
        finally { site.Sql("delete from sylatec_photo_review where ph_name like @p0", prefix + "%"); }
    }

    [Fact]
    public void ClearButtonEmptiesTheBoxesWithoutSaving()
    {
        var id = Comment("article", "ar", Unique("cl"), "清题", "清文", "2001-01-01 00:00:00");
        var browser = site.Admin();
        browser.Get("/admin/user_comments_mofity.aspx?ar_id=" + id);
        // Posts only btnDraft. The response must no longer show the title or the content, while
        // the stored ar_content stays as seeded.
        var html = browser.Post("/admin/user_comments_mofity.aspx?ar_id=" + id, ("btnDraft", "清除"));
        Assert.DoesNotContain("清题", html);
        Assert.DoesNotContain("清文", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_article_review where ar_id=@p0 and ar_content='清文'", id));
    }

    /// <summary>
    /// Runs once without a login cookie and once with login set to 999. Every admin page listed
    /// must end on admin_login.aspx.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("999")]
    public void PagesSendStrangersToLogin(string login)
    {
        foreach (var page in new[] { "message.aspx", "Message_Rep.aspx?mess_id=1&luoSum=0", "user_comments.aspx", "user_comments_mofity.aspx?ar_id=1", "photo_comments.aspx", "photo_comments_mofity.aspx?ar_id=1" })
        {
            // A new browser for each page, so no cookie or state left by the previous redirect
            // carries over.
            var browser = site.Browser();
            if (login != null) browser.SetCookie("login", login);
            browser.Get("/admin/" + page);
            Assert.EndsWith("/admin/admin_login.aspx", browser.Location);
        }
    }
}
