/*
 * Tests seed rows with recognisable W3 names, fetch a widget with its t1..t6 query parameters, and
 * compare exact HTML fragments or the whole trimmed output. Almost every test removes its rows in
 * a finally block. The Site and its database are shared with the other classes in the "site"
 * collection, and later tests count or list the same tables. Get builds a fresh browser for each
 * call, so no cookie carries from one fetch to the next. Id returns the new row's id through a
 * returning clause.
 */
using Xunit;

namespace Sylatec.Tests;

// The home page's widget pages (loaded by main.aspx into its divs) and the small front pages they link.
[Collection("site")]
public class WidgetTests(Site site)
{
    /// <summary>
    /// A new Browser with no home-page visit, unlike Visitor, so each fetch comes from a first-time
    /// client; VisitFigureCountsEachNewVisitorOnce depends on that.
    /// </summary>
    string Get(string path) => site.Browser().Get(path);

    /// <summary>
    /// Appending returning rowid makes the insert's single result the new row's id, which
    /// ExecuteScalar hands back.
    /// </summary>
    long Id(string sql, params object[] values) => Convert.ToInt64(site.Sql(sql + " returning rowid", values));

    [Fact]
    public void PlacardWidgetShowsNewestTextOrTitleList()
    {
        // A far-future add time makes this placard the newest, whatever else the shared database
        // holds.
        site.Sql("insert into sylatec_placard (pm_topic, pm_content, pm_addtime) values ('W3公告标题', '<b>W3</b>placard body', '2099-01-01 00:00:00')");
        try
        {
            // With t3=1 the newest placard's content is expected as text, without its bold tags
            // and without the title list; with t3=2 only the GongGaoTable title list is expected,
            // followed by a date.
            var text = Get("/test_biaoqian.aspx?t1=5&t2=20&t3=1&t4=100&t5=0");
            Assert.Contains("<span id=\"GongGaoContent\">W3placard body</span>", text);
            Assert.DoesNotContain("GongGaoTable", text);
            var list = Get("/test_biaoqian.aspx?t1=5&t2=20&t3=2&t4=0&t5=1");
            Assert.Contains("<span id=\"GongGaoTable\"><UL><li>W3公告标题 ", list);
            Assert.Contains("2099", list);
            Assert.DoesNotContain("GongGaoContent", list);
        }
        finally { site.Sql("delete from sylatec_placard where pm_topic='W3公告标题'"); }
    }

    [Fact]
    public void ArticleWidgetListsTitlesInEachSortOrder()
    {
        // Each of the three articles wins one sort: newest by add time, most viewed, and most
        // replied. The draft beats them all on views but must never be listed.
        var cls = Id("insert into sylatec_article_class (class_name) values ('W3文章类')");
        var newest = Id("insert into sylatec_article (a_topic, a_text, a_type_id, a_addtime) values ('W3new', 'x', @p0, '2099-01-01 00:00:00')", cls);
        var viewed = Id("insert into sylatec_article (a_topic, a_text, a_view_num) values ('W3viewed', 'x', 999999)");
        var replied = Id("insert into sylatec_article (a_topic, a_text, a_text_num) values ('W3replied', 'x', 999999)");
        site.Sql("insert into sylatec_article (a_topic, a_text, a_isdraft, a_view_num) values ('W3draft', 'x', 1, 9999999)");
        try
        {
            // The pairs tie t4 to a sort (1 newest, 2 views, 3 replies), and each sort's winner
            // must be the first article_read link.
            foreach (var (order, id) in new[] { (1, newest), (2, viewed), (3, replied) })
            {
                var html = Get($"/show_article.aspx?t1=3&t2=30&t3=0&t4={order}&t5=1&t6=111");
                Assert.StartsWith("<table  border='0' cellpadding='0' cellspacing='0' class='table_width'><tr><td height='25' align='left'><img src='/skin/default/css/img/ico_list.gif'", html);
                // Equal positions prove that this id's link is the first article link, and the
                // trailing & stops an id like 12 from matching 123.
                Assert.Equal(html.IndexOf("article_read.aspx?id="), html.IndexOf($"article_read.aspx?id={id}&"));
                Assert.DoesNotContain("W3draft", html);
            }
            // With t1=1 only the newest article is expected, with its class link, the title
            // separator and its date.
            var first = Get("/show_article.aspx?t1=1&t2=30&t3=0&t4=1&t5=1&t6=111");
            Assert.Contains($"onclick='typeid({cls})'>W3文章类</a>", first);
            Assert.Contains("W3new</a>&nbsp;|&nbsp;", first);
            Assert.Contains("2099", first);
        }
        finally
        {
            // Deletes by topic prefix so the draft, whose id was not kept, goes too.
            site.Sql("delete from sylatec_article where a_topic like 'W3%'");
            site.Sql("delete from sylatec_article_class where class_id=@p0", cls);
        }
    }

    [Fact]
    public void ArticleWidgetSummaryShowsTheFlagsItIsGiven()
    {
        var cls = Id("insert into sylatec_article_class (class_name) values ('W3摘要类')");
        // Distinct view and reply counts let each one be looked for on its own.
        var id = Id("insert into sylatec_article (a_topic, a_text, a_type_id, a_view_num, a_text_num, a_addtime) values ('W3summary', '<p>Summary body</p>', @p0, 4321, 77, '2099-01-01 00:00:00')", cls);
        try
        {
            // t3=50 leaves room for a summary: the text without its paragraph tags, then a
            // read-more link carrying id and class. This fetch expects the class link, the date
            // and the reply count but not the view count; the t5=0, t6=010 fetch expects the view
            // count and neither the class link nor the reply count.
            var html = Get("/show_article.aspx?t1=1&t2=30&t3=50&t4=1&t5=1&t6=101");
            Assert.Contains($"1:W3summary</a>", html);
            Assert.Contains($"Summary body<img src='/skin/default/css/img/read_ico.gif' width='16' height='16' align='absmiddle' /><a href='article_read.aspx?id={id}&class_id={cls}' target='_blank'>阅读全文</a>", html);
            Assert.Contains($"<a href='/article.aspx?typeidtemp={cls}'><img src='/skin/default/css/img/type_ico.gif' align='absmiddle' />W3摘要类&nbsp;</a>", html);
            Assert.Contains("date_ico.gif", html);
            Assert.DoesNotContain("4321", html);
            Assert.Contains("回复数：77", html);
            var plain = Get("/show_article.aspx?t1=1&t2=30&t3=50&t4=1&t5=0&t6=010");
            Assert.DoesNotContain("typeidtemp", plain);
            Assert.Contains("browser_ico.gif' align='absmiddle' />4321", plain);
            Assert.DoesNotContain("回复数", plain);
        }
        finally
        {
            site.Sql("delete from sylatec_article where a_id=@p0", id);
            site.Sql("delete from sylatec_article_class where class_id=@p0", cls);
        }
    }

    [Fact]
    public void CategoryWidgetsListNamesVerticallyAndHorizontally()
    {
        // Photo and file classes are expected as links by typeidtemp, article and shop classes as
        // plain names; t1=1 gives list items and t1=0 one line with separators.
        var article = Id("insert into sylatec_article_class (class_name) values ('W3文章分类')");
        var photo = Id("insert into sylatec_photo_class (class_name) values ('W3相册分类')");
        var files = Id("insert into sylatec_files_class (class_name) values ('W3文件分类')");
        var shop = Id("insert into sylatec_shop_class (class_name) values ('W3商品分类')");
        try
        {
            Assert.Contains("<li>W3文章分类</li>", Get("/artical_class.aspx?t1=1"));
            Assert.Contains("W3文章分类 | &nbsp;", Get("/artical_class.aspx?t1=0"));
            Assert.Contains($"<li><a href='/photo.aspx?typeidtemp={photo}'>W3相册分类</a></li>", Get("/photo_class.aspx?t1=1"));
            Assert.Contains($"<a href='/photo.aspx?typeidtemp={photo}'>W3相册分类</a>&nbsp;", Get("/photo_class.aspx?t1=0"));
            Assert.Contains($"<li><a href='/files.aspx?typeidtemp={files}'>W3文件分类</a></li>", Get("/files_class.aspx?t1=1"));
            Assert.Contains($"<a href='/files.aspx?typeidtemp={files}'>W3文件分类</a>&nbsp;", Get("/files_class.aspx?t1=0"));
            Assert.Contains("<li>W3商品分类</li>", Get("/shopping_class.aspx?t1=1"));
            Assert.Contains("W3商品分类 | &nbsp;", Get("/shopping_class.aspx?t1=0"));
        }
        finally
        {
            site.Sql("delete from sylatec_article_class where class_id=@p0", article);
            site.Sql("delete from sylatec_photo_class where class_id=@p0", photo);
            site.Sql("delete from sylatec_files_class where class_id=@p0", files);
            site.Sql("delete from sylatec_shop_class where class_id=@p0", shop);
        }
    }

    [Fact]
    public void WidgetCalledWithoutItsParametersWritesNothing()
    {
        // A photo class exists, so an empty reply cannot be put down to an empty table.
        site.Sql("insert into sylatec_photo_class (class_name) values ('W3无参')");
        try
        {
            var browser = site.Browser();
            // Without its parameters the widget must write nothing and still answer 200.
            Assert.Equal("", browser.Get("/photo_class.aspx").Trim());
            Assert.Equal(System.Net.HttpStatusCode.OK, browser.Status);
            Assert.Equal("", browser.Get("/show_photo.aspx").Trim());
            Assert.Equal("", browser.Get("/show_files.aspx").Trim());
        }
        finally { site.Sql("delete from sylatec_photo_class where class_name='W3无参'"); }
    }

    [Fact]
    public void LatestPhotosAndAlbumListShowTheNewestAlbums()
    {
        // The hidden album (photolog_ishide 1) holds a photo newer than both visible ones; it must
        // not appear, which shows that hiding an album hides its photos.
        var cls = Id("insert into sylatec_photo_class (class_name) values ('W3相册类')");
        var album = Id("insert into sylatec_photo_log (photolog_topic, photolog_type_id, photolog_view_num, photolog_text_num, addtime) values ('W3相册', @p0, 12, 5, '2099-01-01 00:00:00')", cls);
        var hidden = Id("insert into sylatec_photo_log (photolog_topic, photolog_ishide) values ('W3隐藏相册', 1)");
        var older = Id("insert into sylatec_upfile (file_path, preview, Isphoto, logid, addtime) values ('/files/uploadfiles/w3a.jpg', '/files/uploadfiles/w3a_s.jpg', 1, @p0, '2099-01-01 00:00:01')", album);
        var newer = Id("insert into sylatec_upfile (file_path, preview, Isphoto, logid, addtime) values ('/files/uploadfiles/w3b.jpg', '/files/uploadfiles/w3b_s.jpg', 1, @p0, '2099-01-01 00:00:02')", album);
        site.Sql("insert into sylatec_upfile (file_path, preview, Isphoto, logid, addtime) values ('/files/uploadfiles/w3h.jpg', '/files/uploadfiles/w3h_s.jpg', 1, @p0, '2099-06-01 00:00:00')", hidden);
        try
        {
            // The newer of the album's two photos is expected first, linked by album and photo id
            // around its preview image.
            var photos = Get("/show_photo.aspx?t1=2");
            Assert.StartsWith($"<div class='photo_pic'><span class='photo'><a href='photo_read.aspx?id={album}&photoid={newer}' target='_blank'><img src='/files/uploadfiles/w3b_s.jpg'></a></span></div>", photos);
            Assert.Contains($"photo_read.aspx?id={album}&photoid={older}'", photos);
            Assert.DoesNotContain("w3h_s.jpg", photos);
            // The album line shows class, title, photo count (2), a date, then the 12 views and 5
            // replies set above.
            var list = Get("/show_photolist.aspx?t1=5&t2=20&t3=1&t4=1&t5=111");
            Assert.StartsWith("<li>【W3相册类】&nbsp;W3相册&nbsp;(2)张 | 日期:", list);
            Assert.Contains("点击数:12&nbsp;回复数:5&nbsp;</li>", list);
        }
        finally
        {
            // Path and topic prefixes catch the hidden album's photo, whose id was not kept.
            site.Sql("delete from sylatec_upfile where file_path like '/files/uploadfiles/w3%'");
            site.Sql("delete from sylatec_photo_log where photolog_topic like 'W3%'");
            site.Sql("delete from sylatec_photo_class where class_id=@p0", cls);
        }
    }

    [Fact]
    public void FileAlbumWidgetListsAlbumsWithCountAndViews()
    {
        var cls = Id("insert into sylatec_files_class (class_name) values ('W3文件类')");
        var album = Id("insert into sylatec_files_log (fileslog_topic, fileslog_type_id, fileslog_view_num) values ('W3文件集', @p0, 999999)", cls);
        site.Sql("insert into sylatec_upfile (file_name, file_path, file_ext, Isphoto, logid) values ('w3.zip', '/files/uploadfiles/w3.zip', '.zip', 2, @p0)", album);
        try
        {
            // The whole trimmed output is compared, so this album must be the only entry printed,
            // with its class, its single upload (Isphoto 2) and its views.
            var html = Get("/show_files.aspx?t1=1&t2=20&t3=2&t4=1&t5=01");
            Assert.Equal("<li>【W3文件类】&nbsp;W3文件集&nbsp;(1)张 | 点击数:999999&nbsp;</li>", html.Trim());
        }
        finally
        {
            site.Sql("delete from sylatec_upfile where file_path='/files/uploadfiles/w3.zip'");
            site.Sql("delete from sylatec_files_log where fileslog_id=@p0", album);
            site.Sql("delete from sylatec_files_class where class_id=@p0", cls);
        }
    }

    [Fact]
    public void ProductTeaserLinksToTheProductPage()
    {
        // The description holds italic tags that the teaser is expected to strip.
        var shop = Id("insert into sylatec_shop (shop_name, shop_price, shop_unit, shop_text, shop_addtime) values ('W3茶杯', 12.5, '个', '<i>好</i>杯子', '2000-01-01 00:00:00')");
        site.Sql("insert into sylatec_upfile (file_path, preview, Isphoto, logid) values ('/files/uploadfiles/w3cup.jpg', '/files/uploadfiles/w3cup_s.jpg', 3, @p0)", shop);
        try
        {
            // With t2=1 the price and description line is expected, and t2=0 drops it, as the last
            // assertion checks.
            var html = Get("/show_shopping.aspx?t1=1&t2=1&t3=10&t4=1&t5=10");
            Assert.Contains("<a href='/files/uploadfiles/w3cup.jpg'><img src='/files/uploadfiles/w3cup_s.jpg'", html);
            Assert.Contains($"<a href='shopping_read.aspx?id={shop}'><span class='font11_black_bold'>W3茶杯</span></a>", html);
            Assert.Contains("价格：<span class='font11_color'>12.5￥</span>/个<br>说明：好杯子", html);
            Assert.Contains($"[<a href='shopping_read.aspx?id={shop}'>详细信息</a>]", html);
            Assert.DoesNotContain("价格", Get("/show_shopping.aspx?t1=1&t2=0&t3=10&t4=1&t5=10"));
        }
        finally
        {
            site.Sql("delete from sylatec_upfile where logid=@p0 and Isphoto=3", shop);
            site.Sql("delete from sylatec_shop where shop_id=@p0", shop);
        }
    }

    [Fact]
    public void ProductWithoutPictureShowsWithoutOne()
    {
        // Two products a day apart, and only the later one has a picture; with t1=2 the bare one
        // must still render its row, starting with the category placeholder and its link.
        var bare = Id("insert into sylatec_shop (shop_name, shop_price, shop_unit, shop_text, shop_addtime) values ('W3无图', 1, '个', 'x', '1999-01-01 00:00:00')");
        var shop = Id("insert into sylatec_shop (shop_name, shop_price, shop_unit, shop_text, shop_addtime) values ('W3有图', 1, '个', 'x', '1999-01-02 00:00:00')");
        site.Sql("insert into sylatec_upfile (file_path, preview, Isphoto, logid) values ('/files/uploadfiles/w3has.jpg', '/files/uploadfiles/w3has_s.jpg', 3, @p0)", shop);
        try
        {
            var html = Get("/show_shopping.aspx?t1=2&t2=1&t3=10&t4=1&t5=10");
            Assert.Contains($"<tr> <td valign='top'>【<a href='#'>商品分类</a>】<a href='shopping_read.aspx?id={bare}'>", html);
            Assert.Contains("<img src='/files/uploadfiles/w3has_s.jpg'", html);
        }
        finally
        {
            site.Sql("delete from sylatec_upfile where logid=@p0 and Isphoto=3", shop);
            site.Sql("delete from sylatec_shop where shop_id in (@p0, @p1)", bare, shop);
        }
    }

    [Fact]
    public void FriendCircleAndCircleProductWidgets()
    {
        var circle = Id("insert into sylatec_circle (circle_name, circle_internate) values ('W3圈友', 'http://w3.example/')");
        site.Sql("insert into sylatec_circle_shopping (circle_id, circle_shopping_name, circle_shopping_price) values (@p0, 'W3圈货', 9.5)", circle);
        try
        {
            // Circles are listed as links, in list items with t1=1 and on one line with t1=0; with
            // t3 and t4 at 0 the product widget leaves out the price but keeps the product name.
            Assert.Contains("<li><a href='http://w3.example/'target='_blank'>W3圈友</a></li>", Get("/show_cf.aspx?t1=1&t2=1000"));
            Assert.Contains("<a href='http://w3.example/' target='_blank'>W3圈友</a> | &nbsp;", Get("/show_cf.aspx?t1=0&t2=1000"));
            Assert.Contains("W3圈货9.5&nbsp;W3圈友&nbsp;", Get("/show_cfshopping.aspx?t1=1000&t2=20&t3=1&t4=1"));
            var bare = Get("/show_cfshopping.aspx?t1=1000&t2=20&t3=0&t4=0");
            Assert.Contains("W3圈货", bare);
            Assert.DoesNotContain("9.5", bare);
        }
        finally
        {
            site.Sql("delete from sylatec_circle_shopping where circle_id=@p0", circle);
            site.Sql("delete from sylatec_circle where circle_id=@p0", circle);
        }
    }

    [Fact]
    public void FriendLinksBoxAndSiteStatistics()
    {
        // Keeps the current links setting so that finally can restore it; the box is expected to
        // echo the setting verbatim.
        var links = site.Sql("select upset_links from sylatec_setup");
        site.Sql("update sylatec_setup set upset_links=@p0", "<a href=\"http://w3.example/\">W3友链</a>");
        // One message row, so the message figure cannot be 0.
        site.Sql("insert into sylatec_message (user_name, mess_text) values ('W3留言', 'x')");
        try
        {
            Assert.Equal("<a href=\"http://w3.example/\">W3友链</a>", Get("/show_friends.aspx?t1=1").Trim());
            var html = Get("/show_count.aspx?t1=1");
            // Each figure is compared with a count taken now, so rows left by other tests do not
            // matter; photos are Isphoto 1 and files Isphoto 2.
            Assert.Contains($"<li>文章数:{site.Count("select count(*) from sylatec_article")}</li>", html);
            Assert.Contains($"<li>照片数:{site.Count("select count(*) from sylatec_upfile where Isphoto=1")}</li>", html);
            Assert.Contains($"<li>文件数:{site.Count("select count(*) from sylatec_upfile where Isphoto=2")}</li>", html);
            Assert.Contains($"<li>商品数:{site.Count("select count(*) from sylatec_shop")}</li>", html);
            Assert.Contains($"<li>留言数:{site.Count("select count(*) from sylatec_message")}</li>", html);
            Assert.DoesNotContain("留言数:0<", html);
        }
        finally
        {
            site.Sql("update sylatec_setup set upset_links=@p0", links);
            site.Sql("delete from sylatec_message where user_name='W3留言'");
        }
    }

    [Fact]
    public void VisitFigureCountsEachNewVisitorOnce()
    {
        static int Visits(string html) => int.Parse(System.Text.RegularExpressions.Regex.Match(html, "<li>访问数:(\\d+)</li>").Groups[1].Value);
        var browser = site.Browser();
        // The same browser, carrying its cookies, must see an unchanged figure, while the fresh
        // browser from Get is a new visitor and must raise it by one.
        var visits = Visits(browser.Get("/show_count.aspx?t1=1"));
        Assert.Equal(visits, Visits(browser.Get("/show_count.aspx?t1=1")));
        Assert.Equal(visits + 1, Visits(Get("/show_count.aspx?t1=1")));
    }

    [Fact]
    public void AlbumPhotoThumbnailsAndFileTableWithPlayAndDownload()
    {
        var album = Id("insert into sylatec_photo_log (photolog_topic) values ('W3缩略图相册')");
        // Two photos a day apart; the later one must be linked first.
        var p1 = Id("insert into sylatec_upfile (preview, Isphoto, logid, addtime) values ('/files/uploadfiles/w3p1_s.jpg', 1, @p0, '2001-01-01 00:00:00')", album);
        var p2 = Id("insert into sylatec_upfile (preview, Isphoto, logid, addtime) values ('/files/uploadfiles/w3p2_s.jpg', 1, @p0, '2001-01-02 00:00:00')", album);
        var files = Id("insert into sylatec_files_log (fileslog_topic) values ('W3媒体')");
        // Three files added on days 1 to 3 are numbered newest first (wma 1, mp3 2, txt 3), and
        // the older row without a path or extension follows as 4.
        foreach (var (name, ext, day) in new[] { ("w3c.txt", ".txt", 1), ("w3b.mp3", ".MP3", 2), ("w3a.wma", ".wma", 3) })
            site.Sql("insert into sylatec_upfile (file_name, file_path, file_ext, file_size, Isphoto, logid, addtime) values (@p0, @p1, @p2, 42, 2, @p3, @p4)",
                name, "/files/uploadfiles/" + name, ext, files, $"2001-01-0{day} 00:00:00");
        site.Sql("insert into sylatec_upfile (file_name, Isphoto, logid, addtime) values ('w3d', 2, @p0, '2000-01-01 00:00:00')", files);
        try
        {
            var photos = Get($"/Show_LogPhotos.aspx?id={album}");
            Assert.True(photos.IndexOf($"photo_read.aspx?id={album}&photoid={p2}'") < photos.IndexOf($"photo_read.aspx?id={album}&photoid={p1}'"));
            Assert.Contains("<img src='/files/uploadfiles/w3p1_s.jpg'>", photos);
            var table = Get($"/Show_Logfiles.aspx?id={files}");
            Assert.Contains("(1)w3a.wma</td><td class='table_style_color1'>42</td>", table);
            // The wma opens a popup player with its URL-encoded path, and the page must carry that
            // popup function; the upper-case mp3 gets a plain player link, and the txt only a
            // download link.
            Assert.Contains("onclick=\"MM_openBrWindow('fileplay.aspx?file=%2ffiles%2fuploadfiles%2fw3a.wma')\"", table);
            Assert.Contains("function MM_openBrWindow(url)", table);
            Assert.Contains("(2)w3b.mp3", table);
            Assert.Contains("<a href=fileplay.aspx?file=%2ffiles%2fuploadfiles%2fw3b.mp3 target='_blank'>", table);
            Assert.Contains("(3)w3c.txt", table);
            Assert.DoesNotContain("file=%2ffiles%2fuploadfiles%2fw3c.txt", table);
            Assert.Contains("<a href='/files/uploadfiles/w3c.txt' target='_blank'><img src='/skin/default/css/img/download.gif'", table);
            Assert.Contains("(4)w3d</td>", table);
        }
        finally
        {
            // Removes both collections' uploads by their Isphoto and logid pairs.
            site.Sql("delete from sylatec_upfile where (Isphoto=1 and logid=@p0) or (Isphoto=2 and logid=@p1)", album, files);
            site.Sql("delete from sylatec_photo_log where photolog_id=@p0", album);
            site.Sql("delete from sylatec_files_log where fileslog_id=@p0", files);
        }
    }

    [Fact]
    public void SelfTestCreatesTheUploadFolderAndReportsItWritable()
    {
        var folder = Path.Combine(site.Root, "files/uploadfiles");
        var aside = folder + ".w3";
        // Moves the upload folder aside so the page must recreate it; finally discards what the
        // page made and moves the original back.
        Directory.Move(folder, aside);
        try
        {
            var html = Get("/HiTest.aspx");
            Assert.Contains("alert('您的files目录具有读写删除权限')", html);
            Assert.Contains("alert('您的网络空间安装了NET Framework')", html);
            // The text.txt left in the recreated folder shows the write step ran.
            Assert.True(File.Exists(Path.Combine(folder, "text.txt")));
        }
        finally
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.Move(aside, folder);
        }
    }

    [Fact]
    public void LoginBoxWidgetPostsAMemberLogin()
    {
        // The stored password value must accept the second password posted below and refuse the
        // first.
        site.Sql("insert into sylatec_user (user_name, user_pwd) values ('w3member', '5D41402ABC4B2A76B9719D911017C592')");
        try
        {
            var browser = site.Browser();
            // The home page must load the login box into show_login with these parameters, and the
            // box must post to /login.aspx.
            Assert.Contains("GetShowTags(document.getElementById(\"show_login\"),\"/show_login.aspx?t1=1&t2=1\");", browser.Get("/"));
            Assert.Contains("<form method=\"post\" action=\"/login.aspx\">", browser.Get("/show_login.aspx?t1=1&t2=1"));
            // A wrong password must leave no loginname cookie.
            browser.Post("/login.aspx", ("userName", "w3member"), ("userPwd", "wrong"));
            Assert.Null(browser.Cookie("loginname"));
            // Reloads the box so the second Post builds on its form rather than on whatever the
            // failed login returned.
            browser.Get("/show_login.aspx?t1=1&t2=1");
            browser.Post("/login.aspx", ("userName", "w3member"), ("userPwd", "hello"));
            // Success redirects to welcome.aspx, sets loginname and records exactly one login.
            Assert.EndsWith("/welcome.aspx", browser.Location);
            Assert.Equal("w3member", browser.Cookie("loginname"));
            Assert.Equal(1L, site.Count("select user_logintimes from sylatec_user where user_name='w3member'"));
        }
        finally { site.Sql("delete from sylatec_user where user_name='w3member'"); }
    }
}
