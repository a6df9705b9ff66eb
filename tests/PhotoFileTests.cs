/*
 * Covers the photo album, slideshow and file download pages. Small builders insert categories,
 * albums, photos, file entries and files straight into the database and return each new row id, so
 * every test builds its own data under names from Unique. WithSetup changes sylatec_setup columns,
 * such as page sizes or comment rules, for one test body and then restores them. Page output is
 * read with regex helpers: Unclassified finds the uncategorised option's id, Pages pulls out the
 * pager markup, and Strip lists the photo ids in an album's thumbnail strip. Rows dated 2099 sort
 * as the newest, and the tests that create them delete them.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

[Collection("site")]
public class PhotoFileTests(Site site)
{
    // A visitor who came in through the home page, which sets the StateOpenClose cookie.
    long Id(string sql, params object[] values) => Convert.ToInt64(site.Sql(sql + " returning rowid", values));

    /// <summary>
    /// Every builder goes through Id, which adds "returning rowid" so the insert itself yields the
    /// new row's id, converted to a long.
    /// </summary>
    long PhotoClass(string name) => Id("insert into sylatec_photo_class (class_name, class_id_sort) values (@p0, 0)", name);

    /// <summary>
    /// Albums default to a 2020 add time, visible (photolog_ishide 0) and with no password. Hidden
    /// albums get hide 1 and the MD5 of their password.
    /// </summary>
    long Album(string topic, long type, string addtime = "2020-01-01 00:00:00", int hide = 0, string password = null) =>
        Id("insert into sylatec_photo_log (photolog_topic, photolog_type_id, addtime, photolog_ishide, photolog_ispassword) values (@p0, @p1, @p2, @p3, @p4)",
            topic, type, addtime, hide, password);

    /// <summary>
    /// A photo is an sylatec_upfile row with Isphoto=1 and logid pointing at its album. file_path
    /// and preview use the same file name under the max and min folders.
    /// </summary>
    long Photo(long album, string name, string addtime = "2020-01-01 00:00:00") =>
        Id("insert into sylatec_upfile (file_name, file_path, preview, file_ext, file_size, Isphoto, logid, addtime) values (@p0, @p1, @p2, '.jpg', 10, 1, @p3, @p4)",
            name, "/files/uploadfiles/t/max/" + name, "/files/uploadfiles/t/min/" + name, album, addtime);

    long FileClass(string name) => Id("insert into sylatec_files_class (class_name, class_id_sort) values (@p0, 0)", name);

    long Entry(string topic, long type, string addtime = "2020-01-01 00:00:00", int hide = 0, string password = null) =>
        Id("insert into sylatec_files_log (fileslog_topic, fileslog_type_id, addtime, fileslog_ishide, fileslog_ispassword) values (@p0, @p1, @p2, @p3, @p4)",
            topic, type, addtime, hide, password);

    /// <summary>
    /// A downloadable file is an upfile row with Isphoto=2. Its extension comes from
    /// Path.GetExtension, which is empty for a name with no dot, such as the readme file.
    /// </summary>
    long File(long entry, string name) =>
        Id("insert into sylatec_upfile (file_name, file_path, file_ext, file_size, Isphoto, logid) values (@p0, @p1, @p2, 3, 2, @p3)",
            name, "/files/uploadfiles/t/files/" + name, Path.GetExtension(name), entry);

    // Sets sylatec_setup columns for the test body and puts the old values back afterwards.
    void WithSetup(string columns, object[] values, Action body)
    {
        var names = columns.Split(',');
        // Old values are read one column at a time before anything changes, so the finally block
        // can restore them even if the body fails.
        var old = names.Select(c => site.Sql("select " + c + " from sylatec_setup where id=1")).ToArray();
        // Builds one UPDATE with one parameter per column, in order. For
        // "photo_num,photo_list_num" it is "set photo_num=@p0,photo_list_num=@p1 where id=1".
        // Column names are spliced in as given; values go as parameters.
        void Set(object[] v) => site.Sql("update sylatec_setup set " + string.Join(",", names.Select((c, i) => c + "=@p" + i)) + " where id=1", v);
        Set(values);
        try { body(); } finally { Set(old); }
    }

    /// <summary>
    /// Returns the value of the uncategorised option in the category dropdown. A failed match gives
    /// an empty string.
    /// </summary>
    static string Unclassified(string html) => Regex.Match(html, "<option[^>]*value=\"(\\d+)\">未分类</option>").Groups[1].Value;

    /// <summary>
    /// Captures the pager label's inner markup, up to the first &lt;/span&gt;&lt;/div&gt;.
    /// </summary>
    static string Pages(string html) => Regex.Match(html, "<span id=\"LabelPageList\">(.*?)</span></div>").Groups[1].Value;

    [Fact]
    public void PhotoWallShowsNewestPhotosOfTheChosenCategory()
    {
        var type = PhotoClass(Unique("风景"));
        var album = Album(Unique("山水"), type);
        var older = Photo(album, Unique("old") + ".jpg", "2020-01-01 00:00:00");
        var newer = Photo(album, Unique("new") + ".jpg", "2020-02-01 00:00:00");
        var other = Photo(Album(Unique("别的"), PhotoClass(Unique("人物"))), Unique("x") + ".jpg");

        // view=0 is the photo wall for one category.
        var html = site.Visitor().Get("/photo.aspx?view=0&type=" + type);

        // The newer photo (February) must be listed before the older one (January), and a photo
        // from another category must not be listed at all.
        var newerAt = html.IndexOf($"photo_read.aspx?id={album}&photoid={newer}'");
        Assert.True(newerAt > 0);
        Assert.True(html.IndexOf($"photo_read.aspx?id={album}&photoid={older}'") > newerAt);
        Assert.DoesNotContain($"photoid={other}'", html);
        Assert.Contains($"playphoto.aspx?type={type}", html);
    }

    [Fact]
    public void AlbumListPagesByItsOwnPageSize()
    {
        var type = PhotoClass(Unique("类"));
        var first = Unique("旧相册");
        var second = Unique("新相册");
        Album(first, type, "2020-01-01 00:00:00");
        Album(second, type, "2020-02-01 00:00:00");
        // photo_list_num=1 puts one album on each page. The two albums therefore make exactly two
        // pages: the February album on page 1, the January one on page 2, and no page 3 link.
        WithSetup("photo_num,photo_list_num", [5, 1], () =>
        {
            var browser = site.Visitor();
            var html = browser.Get($"/photo.aspx?view=1&type={type}");
            Assert.Contains(second, html);
            Assert.DoesNotContain(first, html);
            Assert.Contains($"photo.aspx?type={type}&view=1&page=2", Pages(html));
            Assert.DoesNotContain("page=3", Pages(html));

            html = browser.Get($"/photo.aspx?type={type}&view=1&page=2");
            Assert.Contains(first, html);
            Assert.DoesNotContain(second, html);
        });
    }

    [Fact]
    public void UncategorisedAlbumsKeepTheirFilterOnLaterPages()
    {
        var first = Unique("未归类旧");
        var second = Unique("未归类新");
        // Type 0 marks an album with no category. The 2099 dates keep these albums newest,
        // whatever else the table holds.
        Album(first, 0, "2099-01-01 00:00:00");
        Album(second, 0, "2099-01-02 00:00:00");
        var classified = Unique("已归类");
        Album(classified, PhotoClass(Unique("类")), "2099-01-03 00:00:00");
        WithSetup("photo_list_num", [1], () =>
        {
            var browser = site.Visitor();
            // The uncategorised filter's id is read from the dropdown rather than assumed.
            var none = Unclassified(browser.Get("/photo.aspx?view=1"));
            // With one album per page, the newer uncategorised album fills page 1 and page 2 holds
            // the older one. The classified album, newest of all, must be filtered out, and the
            // dropdown must still select the filter.
            var html = browser.Get($"/photo.aspx?type={none}&view=1&page=2");
            Assert.Contains(first, html);
            Assert.DoesNotContain(classified, html);
            Assert.Contains($"photo.aspx?type={none}&view=1&page=1", Pages(html));
            Assert.Contains($"<option selected=\"selected\" value=\"{none}\">未分类</option>", html);
        });
        site.Sql("delete from sylatec_photo_log where addtime like '2099-%'");
    }

    [Fact]
    public void AlbumCategoryLinksAndLabelsKeepTheirCategory()
    {
        var type = PhotoClass(Unique("链"));
        var photo = Photo(Album(Unique("甲册"), type, "2020-01-01 00:00:00"), Unique("p") + ".jpg");
        Album(Unique("乙册"), type, "2020-02-01 00:00:00");
        var other = Photo(Album(Unique("别册"), PhotoClass(Unique("别"))), Unique("o") + ".jpg");
        WithSetup("photo_list_num", [1], () =>
        {
            var browser = site.Visitor();
            // typeidtemp picks the category from a link, so the wall shows this category's photo
            // and not the other one.
            var html = browser.Get("/photo.aspx?typeidtemp=" + type);
            Assert.Contains($"photoid={photo}'", html);
            Assert.DoesNotContain($"photoid={other}'", html);
            html = browser.Get($"/photo.aspx?typeidtemp={type}&view=1");
            Assert.Contains($"<option selected=\"selected\" value=\"{type}\">", html);
            Assert.Contains($"photo.aspx?type={type}&view=1&page=2", Pages(html));
            // After a postback on the typeidtemp URL, a new visitor opening photo.aspx still sees
            // category 0 selected.
            browser.Post($"/photo.aspx?typeidtemp={type}&view=1");
            Assert.Contains("<option selected=\"selected\" value=\"0\">", site.Visitor().Get("/photo.aspx"));

            browser.Get("/photo.aspx?view=1");
            // A category chosen through the posted type_id field must also carry into the pager
            // links.
            html = browser.Post("/photo.aspx?view=1", ("type_id", type.ToString()));
            Assert.Contains($"photo.aspx?type={type}&view=1&page=2", Pages(html));

            html = site.Visitor().Get("/photo.aspx");
            Assert.Contains("<option selected=\"selected\" value=\"0\">", html);
            Assert.Contains($"photoid={other}'", html);
        });
    }

    [Fact]
    public void HiddenAlbumOpensWithItsPassword()
    {
        var type = PhotoClass(Unique("私密"));
        var topic = Unique("私房");
        var album = Album(topic, type, hide: 1, password: Md5("secret"));
        var photo = Photo(album, Unique("p") + ".jpg");
        var browser = site.Visitor();

        // Without the password, opening the hidden album redirects to the album list.
        browser.Get($"/photo_read.aspx?id={album}");
        Assert.EndsWith("/photo.aspx?view=1", browser.Location);

        var html = browser.Get($"/photo.aspx?view=1&type={type}");
        Assert.Contains("ico_lock.gif", html);
        // The right password stores the album id in a photoid cookie, and the list then shows the
        // photo's link.
        html = browser.Post($"/photo.aspx?view=1&type={type}", ("txtmesspwd", "secret"), ("txtmessid", album.ToString()));
        Assert.Equal(album.ToString(), browser.Cookie("photoid"));
        Assert.Contains($"photo_read.aspx?id={album}&photoid={photo}'", html);

        // With that cookie the album page opens and shows the large image path.
        html = browser.Get($"/photo_read.aspx?id={album}&photoid={photo}");
        Assert.Contains(topic, html);
        Assert.Contains("/files/uploadfiles/t/max/", html);
    }

    [Fact]
    public void WrongAlbumPasswordKeepsItLocked()
    {
        var type = PhotoClass(Unique("私密"));
        var album = Album(Unique("私房"), type, hide: 1, password: Md5("secret"));
        var browser = site.Visitor();
        browser.Get($"/photo.aspx?view=1&type={type}");
        var html = browser.Post($"/photo.aspx?view=1&type={type}", ("txtmesspwd", "wrong"), ("txtmessid", album.ToString()));
        // A wrong password sets no cookie, keeps the lock icon and shows no link to the album.
        Assert.Null(browser.Cookie("photoid"));
        Assert.Contains("ico_lock.gif", html);
        Assert.DoesNotContain($"photo_read.aspx?id={album}", html);
    }

    [Fact]
    public void AlbumShowsLargePhotoAndAStripOfFiveWithNext()
    {
        var album = Album(Unique("七张"), 0);
        var photos = Enumerable.Range(1, 7).Select(i => Photo(album, Unique("s") + i + ".jpg")).ToArray();
        var large = site.Sql("select file_path from sylatec_upfile where fileid=@p0", photos[6]);
        var browser = site.Visitor();

        // Opening at photos[6] shows that photo large, while the strip shows the first five of the
        // seven, photos[0] to photos[4].
        var html = browser.Get($"/photo_read.aspx?id={album}&photoid={photos[6]}");
        Assert.Contains($"<div id='article_view' style='display:none;'><table width='100%'  border='0' cellpadding='0' cellspacing='0' class='table_width'><tr><td align='center'><img src='{large}' />", html);
        Assert.Equal(new[] { photos[0], photos[1], photos[2], photos[3], photos[4] }, Strip(html));
        Assert.Contains("MM_openBrWindow('playphoto.aspx?id=" + album + "')", html);
        // The first GET counts one view.
        Assert.Equal(1L, site.Count("select photolog_view_num from sylatec_photo_log where photolog_id=@p0", album));

        // Next moves the strip to the remaining two photos, photos[5] and photos[6]. A fresh
        // visitor asking for page=1 starts again at photos[0].
        html = browser.Post($"/photo_read.aspx?id={album}&photoid={photos[6]}", ("actives", "Next"));
        Assert.Equal(new[] { photos[5], photos[6] }, Strip(html));
        Assert.Equal(photos[0], Strip(site.Visitor().Get($"/photo_read.aspx?id={album}&page=1"))[0]);

        // Prv with selects=photos[1] shows that photo large, with a strip starting at photos[0].
        // Postbacks leave the view count at 1.
        html = browser.Post($"/photo_read.aspx?id={album}&photoid={photos[6]}", ("actives", "Prv"), ("selects", photos[1].ToString()));
        Assert.Equal(photos[0], Strip(html)[0]);
        Assert.Contains($"<td align='center'><img src='{site.Sql("select file_path from sylatec_upfile where fileid=@p0", photos[1])}' />", html);
        Assert.Equal(1L, site.Count("select photolog_view_num from sylatec_photo_log where photolog_id=@p0", album));
    }

    /// <summary>
    /// Lists thumbnail ids in page order, taken from their PhotoPass click handlers.
    /// </summary>
    static long[] Strip(string html) =>
        Regex.Matches(html, "onclick='PhotoPass\\((\\d+)\\)'").Select(m => long.Parse(m.Groups[1].Value)).ToArray();

    [Fact]
    public void AlbumWithoutPhotosOpens()
    {
        var topic = Unique("空相册");
        var album = Album(topic, 0);
        var browser = site.Visitor();
        // An album with no photos still renders with status 200, without the large-image block.
        // The script's reference to that block is removed first, so only the element itself is
        // checked.
        var html = browser.Get($"/photo_read.aspx?id={album}");
        Assert.Equal(System.Net.HttpStatusCode.OK, browser.Status);
        Assert.Contains(topic, html);
        Assert.DoesNotContain("article_view", html.Replace("getElementById(\"article_view\")", ""));
        // With no id, the page shows no album topic.
        Assert.DoesNotContain(topic, site.Visitor().Get("/photo_read.aspx"));
    }

    [Fact]
    public void PostbackWithoutActivesKeepsTheAlbum()
    {
        var topic = Unique("回发");
        var album = Album(topic, 0);
        Photo(album, Unique("a") + ".jpg");
        var browser = site.Visitor();
        browser.Get($"/photo_read.aspx?id={album}");
        // actives is posted with a null value, and the postback must still return the album.
        var html = browser.Post($"/photo_read.aspx?id={album}", ("actives", null));
        Assert.Equal(System.Net.HttpStatusCode.OK, browser.Status);
        Assert.Contains(topic, html);
    }

    [Fact]
    public void VisitorReadsAndPostsAlbumComments()
    {
        var album = Album(Unique("评论"), 0);
        Photo(album, Unique("c") + ".jpg");
        var old = Unique("旧评论");
        // A comment inserted directly is shown as its author followed by " | ".
        site.Sql("insert into sylatec_photo_review (photo_id, ph_name, ph_title, ph_content, ph_addtime) values (@p0, '老王', 't', @p1, '2020-01-01 00:00:00')", album, old);
        var browser = site.Visitor();
        var html = browser.Get($"/photo_read.aspx?id={album}");
        Assert.Contains("老王 | ", html);
        Assert.Contains(old, html);

        var text = Unique("好看");
        html = browser.Post($"/photo_read.aspx?id={album}", ("username", "小李"), ("content", text), ("txtYanzhenMa", browser.Captcha()), ("BtnFaBiao", "发表评论"));
        Assert.Contains("alert('评论已成功发表!')", html);
        Assert.Equal(1L, site.Count("select count(*) from sylatec_photo_review where photo_id=@p0 and ph_name='小李' and ph_content=@p1", album, text));
        // The album's comment counter rises to 1 for the posted comment. The seeded comment was
        // inserted without touching it, yet the page lists two comments.
        Assert.Equal(1L, site.Count("select photolog_text_num from sylatec_photo_log where photolog_id=@p0", album));

        html = browser.Get($"/photo_read.aspx?id={album}&page=1");
        Assert.Contains("评论内容(2条)", html);
        Assert.Contains(text, html);
    }

    [Fact]
    public void CommentWithWrongCaptchaIsRefused()
    {
        var album = Album(Unique("验证"), 0);
        var browser = site.Visitor();
        browser.Get($"/photo_read.aspx?id={album}");
        // A captcha is fetched, but a different code is posted.
        browser.Captcha();
        var html = browser.Post($"/photo_read.aspx?id={album}", ("username", "小李"), ("content", "内容"), ("txtYanzhenMa", "wrong"), ("BtnFaBiao", "发表评论"));
        Assert.Contains("验证码错误", html);
        Assert.Equal(0L, site.Count("select count(*) from sylatec_photo_review where photo_id=@p0", album));
    }

    [Fact]
    public void ClosedGuestCommentsNeedALoggedInMember()
    {
        var album = Album(Unique("会员"), 0);
        // is_guest_comment=2 closes comments to guests.
        WithSetup("is_guest_comment", [2], () =>
        {
            var browser = site.Visitor();
            browser.Get($"/photo_read.aspx?id={album}");
            var html = browser.Post($"/photo_read.aspx?id={album}", ("username", "游客"), ("content", "来过"), ("txtYanzhenMa", browser.Captcha()), ("BtnFaBiao", "发表评论"));
            Assert.Contains("游客回复功能已经关闭", html);
            Assert.Equal(0L, site.Count("select count(*) from sylatec_photo_review where photo_id=@p0", album));

            var member = Unique("m");
            site.Sql("insert into sylatec_user (user_name, user_pwd, user_Auditing, user_ingear) values (@p0, @p1, 1, 0)", member, Md5("pw"));
            browser.SetCookie("loginname", member); // a member's name set by hand is no login
            browser.Get($"/photo_read.aspx?id={album}");
            // With only a hand-set cookie, the post is still refused as a guest's.
            html = browser.Post($"/photo_read.aspx?id={album}", ("username", "会员"), ("content", "来过"), ("ifguest", "1"), ("txtYanzhenMa", browser.Captcha()), ("BtnFaBiao", "发表评论"));
            Assert.Contains("游客回复功能已经关闭", html);

            browser.Get("/login.aspx");
            // After a real login, a comment with ifguest=1 is accepted and stored under the name
            // 匿名 instead of the posted 会员.
            browser.Post("/login.aspx", ("actions", "1"), ("userName", member), ("userPwd", "pw"));
            browser.Get($"/photo_read.aspx?id={album}");
            html = browser.Post($"/photo_read.aspx?id={album}", ("username", "会员"), ("content", "来过"), ("ifguest", "1"), ("txtYanzhenMa", browser.Captcha()), ("BtnFaBiao", "发表评论"));
            Assert.Contains("评论已成功发表", html);
            Assert.Equal(1L, site.Count("select count(*) from sylatec_photo_review where photo_id=@p0 and ph_name='匿名'", album));
        });
    }

    [Fact]
    public void ClosedCommentsHideTheCommentForm()
    {
        var album = Album(Unique("关闭"), 0);
        // is_comment=2 removes both the submit button and the captcha field.
        WithSetup("is_comment", [2], () =>
        {
            var html = site.Visitor().Get($"/photo_read.aspx?id={album}");
            Assert.DoesNotContain("BtnFaBiao", html);
            Assert.DoesNotContain("txtYanzhenMa", html);
        });
    }

    [Fact]
    public void CommentLengthLimitAndBadWordsApply()
    {
        var album = Album(Unique("限制"), 0);
        // max_comment_word=6 caps a comment's length, and max_badstr_num holds the bad words
        // separated by '|'.
        WithSetup("max_comment_word,max_badstr_num", [6, "坏话|脏字"], () =>
        {
            var browser = site.Visitor();
            browser.Get($"/photo_read.aspx?id={album}");
            // Seven characters exceed the limit of six, so the post is refused and nothing is
            // stored.
            var html = browser.Post($"/photo_read.aspx?id={album}", ("username", "小李"), ("content", "一二三四五六七"), ("txtYanzhenMa", browser.Captcha()), ("BtnFaBiao", "发表评论"));
            Assert.Contains("评论内容字数请限制在6个字符之间", html);
            Assert.Equal(0L, site.Count("select count(*) from sylatec_photo_review where photo_id=@p0", album));

            browser.Get($"/photo_read.aspx?id={album}");
            browser.Post($"/photo_read.aspx?id={album}", ("username", "小李"), ("content", "你说坏话"), ("txtYanzhenMa", browser.Captcha()), ("BtnFaBiao", "发表评论"));
            // The two-character bad word is replaced by three asterisks, so 你说坏话 is stored as
            // 你说***.
            Assert.Equal("你说***", site.Sql("select ph_content from sylatec_photo_review where photo_id=@p0", album));
        });
    }

    [Fact]
    public void SlideshowPlaysPhotosOfACategoryOrAnAlbum()
    {
        var type = PhotoClass(Unique("幻灯"));
        var album = Album(Unique("甲"), type);
        var a = Unique("a") + ".jpg";
        var b = Unique("b") + ".jpg";
        Photo(album, a);
        Photo(Album(Unique("乙"), type), b);
        var other = Unique("o") + ".jpg";
        Photo(Album(Unique("丙"), PhotoClass(Unique("别"))), other);
        var browser = site.Visitor();

        // type= gathers the photos of every album in the category into bannerAD, in order, and
        // none from another category.
        var html = browser.Get("/playphoto.aspx?type=" + type);
        Assert.Contains("bannerAD[0]='/files/uploadfiles/t/max/" + a + "';", html);
        Assert.Contains("bannerAD[1]='/files/uploadfiles/t/max/" + b + "';", html);
        Assert.DoesNotContain(other, html);
        Assert.Contains("var bannerAD = new Array();", html);

        // id= plays a single album: bannerADlink lists its photo, and there is no second bannerAD
        // entry.
        html = browser.Get("/playphoto.aspx?id=" + album);
        Assert.Contains("bannerADlink[0]='/files/uploadfiles/t/max/" + a + "';", html);
        Assert.DoesNotContain("bannerAD[1]", html);
    }

    [Fact]
    public void FileEntriesPageByCategoryWithTheirFiles()
    {
        var type = FileClass(Unique("软件"));
        var oldest = Unique("最早");
        Entry(oldest, type, "2020-01-01 00:00:00");
        // The fifteen February entries are newer than the January one, so at fifteen a page the
        // oldest falls to page 2. The files are attached to the newest entry, which is on page 1.
        var entries = Enumerable.Range(1, 15).Select(i => Entry(Unique("条目"), type, $"2020-02-{i:00} 00:00:00")).ToArray();
        var song = Unique("song") + ".mp3";
        var zip = Unique("pack") + ".zip";
        File(entries[14], song);
        File(entries[14], zip);
        File(entries[14], Unique("readme")); // no extension
        var browser = site.Visitor();

        var html = browser.Get($"/files.aspx?type={type}");
        Assert.DoesNotContain(oldest, html);
        Assert.Contains(song, html);
        // The mp3 opens in fileplay.aspx, the zip gets a direct link, and the file with no
        // extension shows the play_no icon.
        Assert.Contains($"MM_openBrWindow('fileplay.aspx?file=/files/uploadfiles/t/files/{song}')", html);
        Assert.Contains($"<a href='/files/uploadfiles/t/files/{zip}' target='_blank'>", html);
        Assert.Contains("play_no.gif", html);
        Assert.Contains($"files.aspx?type={type}&view=1&page=2", Pages(html));

        html = browser.Get($"/files.aspx?type={type}&view=1&page=2");
        Assert.Contains(oldest, html);
        Assert.DoesNotContain(song, html);
    }

    [Fact]
    public void UnfilteredFileListCountsEveryEntry()
    {
        var type = FileClass(Unique("多"));
        for (int i = 0; i < 16; i++) Entry(Unique("项"), type);
        // Without a filter every entry counts, so the last page is the ceiling of the table total
        // over 15. For example, 31 rows give (31 + 14) / 15 = 3.
        var pages = (site.Count("select count(*) from sylatec_files_log") + 14) / 15;
        var html = site.Visitor().Get("/files.aspx");
        Assert.Contains($"files.aspx?type=0&view=1&page={pages}\"", Pages(html));
        // The closing quote in the pattern stops a link to page 2 from matching page 20 or higher.
        Assert.DoesNotContain($"page={pages + 1}\"", Pages(html));
    }

    [Fact]
    public void UncategorisedFileEntriesKeepTheirFilterOnLaterPages()
    {
        var last = Unique("未归类末");
        Entry(last, 0, "2099-01-01 00:00:00");
        // The single 2099-01-01 entry is older than the fifteen that follow, so it alone falls on
        // page 2 of the uncategorised list.
        for (int i = 0; i < 15; i++) Entry(Unique("未归类"), 0, "2099-01-02 00:00:00");
        var classified = Unique("已归类");
        Entry(classified, FileClass(Unique("类")), "2099-01-03 00:00:00");
        try
        {
            var browser = site.Visitor();
            var none = Unclassified(browser.Get("/files.aspx"));
            var html = browser.Get($"/files.aspx?type={none}&view=1&page=2");
            Assert.Contains(last, html);
            Assert.DoesNotContain(classified, html);
            Assert.Contains($"files.aspx?type={none}&view=1&page=1", Pages(html));
        }
        finally { site.Sql("delete from sylatec_files_log where addtime like '2099-%'"); }
    }

    [Fact]
    public void FileCategoryLinksAndLabelsKeepTheirCategory()
    {
        var type = FileClass(Unique("链"));
        for (int i = 0; i < 16; i++) Entry(Unique("条"), type);
        var other = Unique("别条");
        // The other category's entry is dated 2099 so it would top an unfiltered list. Only 2099
        // rows are removed in the finally block.
        Entry(other, FileClass(Unique("别")), "2099-01-01 00:00:00");
        try
        {
            var browser = site.Visitor();
            var html = browser.Get("/files.aspx?typeidtemp=" + type);
            Assert.Contains($"<option selected=\"selected\" value=\"{type}\">", html);
            Assert.DoesNotContain(other, html);
            Assert.Contains($"files.aspx?type={type}&view=1&page=2", Pages(html));
            // A postback on the typeidtemp URL does not change the category a new visitor sees.
            browser.Post("/files.aspx?typeidtemp=" + type);
            Assert.Contains("<option selected=\"selected\" value=\"0\">", site.Visitor().Get("/files.aspx"));

            browser.Get("/files.aspx");
            html = browser.Post("/files.aspx", ("type_id", type.ToString()));
            Assert.Contains($"files.aspx?type={type}&view=1&page=2", Pages(html));

            html = site.Visitor().Get("/files.aspx");
            Assert.Contains("<option selected=\"selected\" value=\"0\">", html);
            Assert.Contains(other, html);
        }
        finally { site.Sql("delete from sylatec_files_log where addtime like '2099-%'"); }
    }

    [Fact]
    public void HiddenFileEntryOpensWithItsPassword()
    {
        var type = FileClass(Unique("私有"));
        var entry = Entry(Unique("内部"), type, hide: 1, password: Md5("secret"));
        var name = Unique("doc") + ".wmv";
        File(entry, name);
        var browser = site.Visitor();

        var html = browser.Get($"/files.aspx?type={type}");
        Assert.DoesNotContain(name, html);
        // Until the right password is posted with the entry id, the entry's file names stay out of
        // the page.
        html = browser.Post($"/files.aspx?type={type}", ("txtmesspwd", "wrong"), ("txtmessid", entry.ToString()));
        Assert.DoesNotContain(name, html);
        html = browser.Post($"/files.aspx?type={type}", ("txtmesspwd", "secret"), ("txtmessid", entry.ToString()));
        Assert.Contains(name, html);
    }

    [Fact]
    public void VisitorDownloadsAFile()
    {
        var type = FileClass(Unique("下载"));
        var name = Unique("readme") + ".txt";
        File(Entry(Unique("说明"), type), name);
        // The file is written under the site root at the path stored in file_path, so the download
        // link on the page serves its contents.
        Directory.CreateDirectory(Path.Combine(site.Root, "files/uploadfiles/t/files"));
        System.IO.File.WriteAllText(Path.Combine(site.Root, "files/uploadfiles/t/files", name), "hello file");
        var browser = site.Visitor();
        var html = browser.Get($"/files.aspx?type={type}");
        // Takes the link that wraps the download icon and whose target ends in the file name.
        var link = Regex.Match(html, "<a href='([^']*" + Regex.Escape(name) + ")' target='_blank'><img[^>]*download.gif").Groups[1].Value;
        Assert.Equal("hello file", browser.Get(link));
    }

    [Fact]
    public void MediaFilePlaysInThePlayerPage()
    {
        var browser = site.Visitor();
        // The file query value becomes the embed's src as given, inside the skinned page with its
        // own title.
        var html = browser.Get("/fileplay.aspx?file=/files/uploadfiles/t/files/song.mp3");
        Assert.Contains("<embed id=\"player\" src=\"/files/uploadfiles/t/files/song.mp3\"", html);
        Assert.Contains("POWERED BY", html);
        Assert.Contains("<title>sylatec-sylatec|sylatec V1.0</title>", html);
    }
}
