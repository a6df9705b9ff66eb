/*
 * Drives the admin pages for article classes, articles, drafts, attachments and announcements
 * through a browser from site.Admin(), then checks each outcome in the returned HTML and in the
 * database through site.Sql and site.Count. AddClass, AddArticle and AddAttachment insert the rows
 * a test needs straight into the database and return the new id or file url. Grid rows are found
 * by the text they show, and the control names to post are read from that row's markup, so the
 * page must be fetched before a helper clicks in it. Several tests load a page in a second admin
 * session between two posts of the first one and then assert that the first session's next post
 * still acts on its own record.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

// Admin: article classes, writing, editing, drafts, the article list, attachments and announcements.
[Collection("site")]
public class AdminArticleTests(Site site)
{
    /// <summary>
    /// The bytes that are uploaded and then compared with what the site serves back; every image
    /// and attachment body in these tests uses this array.
    /// </summary>
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");

    /// <summary>
    /// The new class goes to the end of the sort order, one past the highest class_id_sort, or 1 in
    /// an empty table; with sorts 1 to 4 present it gets 5. last_insert_rowid in the same batch
    /// returns its id.
    /// </summary>
    long AddClass(string name) =>
        (long)site.Sql("insert into sylatec_article_class (class_name, class_id_sort) values (@p0, (select ifnull(max(class_id_sort),0)+1 from sylatec_article_class)); select last_insert_rowid()", name);

    /// <summary>
    /// By default the article is a non-draft with type 0, which the pages show as unclassified. A
    /// null addtime falls back through ifnull to the current local time, so only callers that pass
    /// addtime fix where the row sorts by date.
    /// </summary>
    long AddArticle(string topic, string text = "", long classId = 0, int draft = 0, string addtime = null) =>
        (long)site.Sql("insert into sylatec_article (a_topic, a_text, a_type_id, a_isdraft, a_addtime) values (@p0, @p1, @p2, @p3, ifnull(@p4, datetime('now','localtime'))); select last_insert_rowid()",
            topic, text, classId, draft, addtime);

    // An attachment row of the article with its file written under /files/uploadfiles/test/.
    string AddAttachment(long article, string ext)
    {
        // The file lives under a test folder with a unique name, so the delete tests can check
        // that exactly this file disappears.
        var url = "/files/uploadfiles/test/files/" + Unique("f") + ext;
        Directory.CreateDirectory(Path.GetDirectoryName(site.Root + url));
        File.WriteAllBytes(site.Root + url, Gif);
        // Isphoto 0 and logid set to the article id are the values the delete tests count on when
        // they check that an article's attachments are gone.
        site.Sql("insert into sylatec_upfile (file_name, file_path, file_ext, file_size, Isphoto, logid) values (@p0, @p1, @p2, 1, 0, @p3)", Path.GetFileName(url), url, ext, article);
        return url;
    }

    // The grid row that shows `text`.
    static string Name(string row, string control) => Regex.Match(row, "name=\"([^\"]*\\$" + control + ")\"").Groups[1].Value;

    // Posts the image button `control` in the grid row showing `text`.
    static string ClickImage(Browser browser, string path, string text, string control)
    {
        // The row is matched by ">text<", so the text must be the whole content of one element in
        // that row.
        var name = Name(browser.Row(">" + text + "<"), control);
        // An image button posts its click as name.x and name.y coordinates; any values do.
        return browser.Post(path, (name + ".x", "5"), (name + ".y", "5"));
    }

    // Follows the grid row's edit link.
    static string Edit(Browser browser, string path, string text)
    {
        // A link button renders as a __doPostBack call with HTML-encoded quotes (&#39;). Posting
        // the target that ends in lbtnUpdate as __EVENTTARGET replays the click.
        var target = Regex.Match(browser.Row(">" + text + "<"), "__doPostBack\\(&#39;([^&]*lbtnUpdate)&#39;").Groups[1].Value;
        return browser.Post(path, ("__EVENTTARGET", target));
    }

    // Ticks the grid row showing `text` and clicks the link button `button`.
    static string Tick(Browser browser, string path, string button, string text, params (string, object)[] fields) =>
        browser.Post(path, fields.Append((Name(browser.Row(">" + text + "<"), "CheckBox1"), "on")).Append(("__EVENTTARGET", button)).ToArray());

    /// <summary>
    /// Reads a class's current position so the tests can compare two classes after each move.
    /// </summary>
    long Sort(long classId) => (long)site.Sql("select class_id_sort from sylatec_article_class where class_id=@p0", classId);

    [Fact]
    public void AdminAddsRenamesMovesAndDeletesArticleClasses()
    {
        var (a, b) = (Unique("文类A"), Unique("文类B"));
        var browser = site.Admin();
        browser.Get("/admin/Article_Subject.aspx");
        var html = browser.Post("/admin/Article_Subject.aspx", ("textfiled", a), ("submit1", "增加新分类"));
        Assert.Contains("alert('添加分类成功')", html);
        browser.Post("/admin/Article_Subject.aspx", ("textfiled", b), ("submit1", "增加新分类"));
        var (idA, idB) = ((long)site.Sql("select class_id from sylatec_article_class where class_name=@p0", a), (long)site.Sql("select class_id from sylatec_article_class where class_name=@p0", b));
        // A class added second sits exactly one place after the class added first.
        Assert.Equal(Sort(idA) + 1, Sort(idB));

        // After Up on B, A is one past B, for example A=7 and B=8 become B=7 and A=8. Down then
        // restores the first order.
        ClickImage(browser, "/admin/Article_Subject.aspx", b, "Imagebtn_up");
        Assert.Equal(Sort(idB) + 1, Sort(idA));
        ClickImage(browser, "/admin/Article_Subject.aspx", b, "Imagebtn_down");
        Assert.Equal(Sort(idA) + 1, Sort(idB));

        // Edit redirects to the same page with action=Edit, where the button reads 修改分类 and the
        // old name is filled in.
        html = ClickImage(browser, "/admin/Article_Subject.aspx", a, "Imagebtn_edit");
        Assert.EndsWith("action=Edit", browser.Location);
        Assert.Contains("value=\"修改分类\"", html);
        Assert.Contains("value=\"" + a + "\"", html);
        var renamed = Unique("文改名");
        html = browser.Post(browser.Location, ("textfiled", renamed), ("submit1", "修改分类"));
        Assert.Equal(renamed, site.Sql("select class_name from sylatec_article_class where class_id=@p0", idA));
        Assert.Contains(">" + renamed + "<", html);

        // The article in the class being deleted must end up with a_type_id 0 rather than pointing
        // at a missing class.
        var article = AddArticle(Unique("文在类"), classId: idA);
        html = ClickImage(browser, "/admin/Article_Subject.aspx", renamed, "Imagebtn_del");
        Assert.Contains("alert('删除成功')", html);
        Assert.DoesNotContain(renamed, html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_article_class where class_id=@p0", idA));
        Assert.Equal(0L, site.Sql("select a_type_id from sylatec_article where a_id=@p0", article));
        // Checked across the whole table: after the delete, no two classes share a class_id_sort
        // value.
        Assert.Equal(0, site.Count("select count(*) from sylatec_article_class c where (select count(*) from sylatec_article_class d where d.class_id_sort=c.class_id_sort) > 1"));
    }

    [Fact]
    public void AdminPublishesPasswordArticleWithUploadedPicture()
    {
        var (cls, title) = (Unique("文类P"), Unique("加密文"));
        var classId = AddClass(cls);
        var browser = site.Admin();
        browser.Get("/admin/Article_Post.aspx");
        var html = browser.Upload("/admin/Article_Post.aspx", "m_file", "Button1", "pic.GIF", Gif);
        // The response shows the inserted img tag HTML-encoded. The path has a folder of the form
        // dddd-dd and a 14-digit file name, and it keeps the upper-case extension as uploaded.
        var url = Regex.Match(html, "&lt;img src=&#39;(/files/uploadfiles/\\d{4}-\\d{2}/files/\\d{14}\\.GIF)&#39;/&gt;").Groups[1].Value;
        Assert.NotEqual("", url);
        Assert.Equal(Gif, site.Served(url));
        var file = (long)site.Sql("select fileid from sylatec_upfile where file_path=@p0 and file_ext='.GIF' and Isphoto=0 and logid=0", url);
        // A second admin session opens the same page here, and the first session's upload still
        // goes to the first article.
        site.Admin().Get("/admin/Article_Post.aspx");

        // Ticking chkEncrypt is an automatic postback that reveals txtpwd, so it has to come
        // before the post that fills in the password.
        html = browser.Post("/admin/Article_Post.aspx", ("chkEncrypt", "on"), ("__EVENTTARGET", "chkEncrypt"));
        Assert.Contains("name=\"txtpwd\"", html);
        html = browser.Post("/admin/Article_Post.aspx", ("txtTitle", title), ("dropTitile", cls), ("chkEncrypt", "on"), ("txtpwd", "secret12"),
            ("chkTop", "on"), ("chkRevert", "on"), ("btnOK", "发表文章"));
        Assert.Contains("alert('保存正式记录成功')", html);
        // After saving, the page no longer shows the title, so the form comes back empty.
        Assert.DoesNotContain(title, html);

        // Encryption sets a_ishide 1 and stores the MD5 of the password. chkTop gives a_istop 1,
        // while ticking chkRevert gives a_iscomment 0.
        var id = (long)site.Sql("select a_id from sylatec_article where a_topic=@p0 and a_isdraft=0 and a_ishide=1 and a_ispassword=@p1 and a_istop=1 and a_iscomment=0 and a_type_id=@p2 and a_addtime is not null",
            title, Md5("secret12"), classId);
        Assert.Contains("<img src='" + url + "'/>", (string)site.Sql("select a_text from sylatec_article where a_id=@p0", id));
        Assert.Equal(id, site.Sql("select logid from sylatec_upfile where fileid=@p0", file));
    }

    [Fact]
    public void EachArticleGetsOnlyItsOwnUploads()
    {
        var browser = site.Admin();
        browser.Get("/admin/Article_Post.aspx");
        long Publish()
        {
            browser.Upload("/admin/Article_Post.aspx", "m_file", "Button1", "pic.GIF", Gif);
            var title = Unique("附图文");
            Assert.Contains("alert('保存正式记录成功')", browser.Post("/admin/Article_Post.aspx", ("txtTitle", title), ("btnOK", "发表文章")));
            return (long)site.Sql("select a_id from sylatec_article where a_topic=@p0", title);
        }
        // Each of the two publishes uploads one file, and each article owns exactly one upload
        // row, so the second publish does not also claim the first publish's file.
        foreach (var article in new[] { Publish(), Publish() })
            Assert.Equal(1, site.Count("select count(*) from sylatec_upfile where logid=@p0 and Isphoto=0", article));
    }

    [Fact]
    public void AdminEditsADraftKeepsItAsDraftThenPublishesIt()
    {
        var (title, cls) = (Unique("草稿"), Unique("文类D"));
        var classId = AddClass(cls);
        var browser = site.Admin();
        browser.Get("/admin/Article_Post.aspx");
        var html = browser.Post("/admin/Article_Post.aspx", ("txtTitle", title), ("x", "初稿<b>粗</b>"), ("btnDraft", "保存到草稿箱"));
        Assert.Contains("alert('保存为草稿箱记录成功')", html);
        // A draft saved without a class or chkRevert gets type 0, a_iscomment 1 and the abstract
        // 'sss'.
        var id = (long)site.Sql("select a_id from sylatec_article where a_topic=@p0 and a_isdraft=1 and a_abstract='sss' and a_type_id=0 and a_iscomment=1", title);
        // A fixed addtime lets the later asserts prove that saving the draft again and publishing
        // it both keep the original time.
        site.Sql("update sylatec_article set a_addtime='2021-03-04 05:06:07' where a_id=@p0", id);

        browser.Get("/admin/Article_Draft.aspx");
        Assert.Contains("<td>未分类</td>", browser.Row(">" + title + "<"));
        html = Edit(browser, "/admin/Article_Draft.aspx", title);
        Assert.EndsWith("/admin/Article_update.aspx?a_id=" + id, browser.Location);
        Assert.Contains("value=\"" + title + "\"", html);
        // Replacing &gt; first lets the assert accept either encoding of '>', while '<' must be
        // &lt;.
        Assert.Contains("初稿&lt;b>粗&lt;/b>", html.Replace("&gt;", ">"));

        var path = "/admin/Article_update.aspx?a_id=" + id;
        // An upload on the update page is tied to the article at once (logid = id), unlike on the
        // post page, where logid stays 0 until the save.
        html = browser.Upload(path, "m_file", "Button1", "readme.txt", Encoding.UTF8.GetBytes("附件E3"));
        var link = Regex.Match(html, "&lt;a href=&#39;(/files/uploadfiles/\\d{4}-\\d{2}/files/\\d{14}\\.txt)&#39;&gt;").Groups[1].Value;
        Assert.Equal("附件E3", Encoding.UTF8.GetString(site.Served(link)));
        Assert.Equal(1, site.Count("select count(*) from sylatec_upfile where file_path=@p0 and logid=@p1 and Isphoto=0", link, id));

        var edited = title + "改";
        html = browser.Post(path, ("txtTitle", edited), ("dropTitile", cls), ("btnDraft", "保存到草稿箱"));
        Assert.Contains("alert('保存为草稿箱记录成功')", html);
        // A second draft save changes the title and class but keeps the draft flag and the
        // addtime.
        Assert.Equal(1, site.Count("select count(*) from sylatec_article where a_id=@p0 and a_topic=@p1 and a_isdraft=1 and a_type_id=@p2 and a_addtime='2021-03-04 05:06:07'", id, edited, classId));
        Assert.Contains("<a href='" + link + "'>", (string)site.Sql("select a_text from sylatec_article where a_id=@p0", id));

        browser.Get(path);
        // Publishing with only btnOK keeps the title and class that the fresh Get filled into the
        // form.
        html = browser.Post(path, ("btnOK", "发表"));
        Assert.Contains("alert('修改文章成功')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_article where a_id=@p0 and a_topic=@p1 and a_isdraft=0 and a_type_id=@p2 and a_addtime='2021-03-04 05:06:07'", id, edited, classId));
        Assert.DoesNotContain(edited, browser.Get("/admin/Article_Draft.aspx"));
    }

    [Fact]
    public void AdminDeletesDraftsWithTheirAttachments()
    {
        var (gone, kept) = (Unique("删稿"), Unique("留稿"));
        var id = AddArticle(gone, draft: 1);
        AddArticle(kept, draft: 1);
        var file = AddAttachment(id, ".txt");
        var browser = site.Admin();
        browser.Get("/admin/Article_Draft.aspx");
        // Only the ticked draft goes; the other draft stays listed.
        var html = Tick(browser, "/admin/Article_Draft.aspx", "lBtnDel", gone);
        Assert.DoesNotContain(gone, html);
        Assert.Contains(kept, html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_article where a_id=@p0", id));
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where Isphoto=0 and logid=@p0", id));
        // Deleting the draft removes both its upload rows and the file on disk.
        Assert.False(File.Exists(site.Root + file));
    }

    [Fact]
    public void AdminSearchesAndPagesArticles()
    {
        var (key, cls) = (Unique("K"), Unique("文类S"));
        var classId = AddClass(cls);
        var inClass = AddArticle("甲" + key, "", classId);
        AddArticle("乙" + key);
        var bing = Unique("丙");
        AddArticle(bing, "正文里有" + key);
        AddArticle(key + "草稿", "", 0, 1);
        var oldest = Unique("最旧");
        site.Sql("with recursive n(i) as (select 1 union all select i+1 from n where i<25) insert into sylatec_article (a_topic, a_addtime) select @p0 || i, '1999-01-01 00:00:00' from n", Unique("旧"));
        AddArticle(oldest, addtime: "1998-01-01 00:00:00");

        var browser = site.Admin();
        var html = browser.Get("/admin/Article_List.aspx");
        Assert.DoesNotContain(oldest, html);
        // Drafts are never shown in the article list.
        Assert.DoesNotContain(key + "草稿", html);
        html = browser.Post("/admin/Article_List.aspx", ("__EVENTTARGET", "Linklast"));
        Assert.Contains(">" + oldest + "<", html);
        var pages = Regex.Match(html, "<span id=\"lblPageCount\">(\\d+)</span>").Groups[1].Value;
        // Linklast shows the last page, so the current page equals the page count.
        Assert.Contains("<span id=\"lblCurrentPage\">" + pages + "</span>", html);
        html = browser.Post("/admin/Article_List.aspx", ("__EVENTTARGET", "dropPage"), ("dropPage", "1"));
        Assert.Contains("<span id=\"lblCurrentPage\">1</span>", html);
        Assert.DoesNotContain(oldest, html);

        // dropTiaoJian 1 searches titles: 甲 and 乙 match, but 丙, which has the key only in its
        // text, does not. The draft is left out as well.
        html = browser.Post("/admin/Article_List.aspx", ("txtKeyWord", key), ("dropTiaoJian", "1"), ("dropTitile1", "所有栏目"), ("Button2", "搜索"));
        Assert.Contains(">甲" + key + "<", html);
        Assert.Contains(">乙" + key + "<", html);
        Assert.DoesNotContain(bing, html);
        Assert.DoesNotContain(key + "草稿", html);
        Assert.Contains("<td>" + cls + "</td>", browser.Row(">" + "甲" + key + "<"));

        // Filtering by class keeps only 甲, the one article placed in cls.
        html = browser.Post("/admin/Article_List.aspx", ("txtKeyWord", key), ("dropTiaoJian", "1"), ("dropTitile1", cls), ("Button2", "搜索"));
        Assert.Contains(">甲" + key + "<", html);
        Assert.DoesNotContain(">乙" + key + "<", html);
        site.Admin().Get("/admin/Article_List.aspx");
        // After another session's visit, paging back to the first page still applies this
        // session's keyword and class filter.
        html = browser.Post("/admin/Article_List.aspx", ("__EVENTTARGET", "LinkFirst"));
        Assert.Contains(">甲" + key + "<", html);
        Assert.DoesNotContain(">乙" + key + "<", html);

        // dropTiaoJian 2 searches the text, and with 未分类 it keeps only unclassified articles, so 丙
        // is the only match.
        html = browser.Post("/admin/Article_List.aspx", ("txtKeyWord", key), ("dropTiaoJian", "2"), ("dropTitile1", "未分类"), ("Button2", "搜索"));
        Assert.Contains(">" + bing + "<", html);
        // Both titles end with the key, so no ">…key<" may appear; 甲 also stays in its class.
        Assert.DoesNotContain(key + "<", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_article where a_id=@p0 and a_type_id=@p1", inClass, classId));
    }

    [Fact]
    public void AdminMovesArticlesToAClassAndDeletesThemWithAttachments()
    {
        var (key, cls, bottom) = (Unique("M"), Unique("文类M"), Unique("文类N"));
        var (classId, bottomId) = (AddClass(cls), AddClass(bottom));
        var (moved, deleted) = (AddArticle("移" + key), AddArticle("删" + key));
        AddArticle("稿" + key, classId: classId, draft: 1);
        var file = AddAttachment(deleted, ".zip");
        var browser = site.Admin();
        browser.Get("/admin/Article_List.aspx");
        browser.Post("/admin/Article_List.aspx", ("txtKeyWord", key), ("Button2", "搜索"));
        // lBtnMove moves the ticked article to the class in dropTitile2.
        Tick(browser, "/admin/Article_List.aspx", "lBtnMove", "移" + key, ("dropTitile2", cls), ("dropTitile3", bottom));
        Assert.Equal(classId, site.Sql("select a_type_id from sylatec_article where a_id=@p0", moved));

        browser.Post("/admin/Article_List.aspx", ("txtKeyWord", key), ("dropTitile1", cls), ("Button2", "搜索"));
        // Linkbutton5 moves the ticked article to the class in dropTitile3, and the draft in cls
        // is not listed even under that class.
        var html = Tick(browser, "/admin/Article_List.aspx", "Linkbutton5", "移" + key, ("dropTitile2", cls), ("dropTitile3", bottom));
        Assert.Equal(bottomId, site.Sql("select a_type_id from sylatec_article where a_id=@p0", moved));
        Assert.DoesNotContain("稿" + key, html);

        browser.Post("/admin/Article_List.aspx", ("txtKeyWord", key), ("dropTitile1", "所有栏目"), ("Button2", "搜索"));
        html = Tick(browser, "/admin/Article_List.aspx", "lBtnDel", "删" + key);
        Assert.DoesNotContain("删" + key, html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_article where a_id=@p0", deleted));
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where Isphoto=0 and logid=@p0", deleted));
        // Deleting from the list also deletes the article's attachment rows and files, and leaves
        // the unticked article in place.
        Assert.False(File.Exists(site.Root + file));
        Assert.Equal(1, site.Count("select count(*) from sylatec_article where a_id=@p0", moved));
    }

    [Fact]
    public void AdminListsFiltersAndDeletesAttachments()
    {
        var (extA, extB) = ("." + Unique("a"), "." + Unique("b'"));
        var article = AddArticle(Unique("附件文"));
        var (fileA, fileB) = (AddAttachment(article, extA), AddAttachment(article, extB));
        var idA = (long)site.Sql("select fileid from sylatec_upfile where file_path=@p0", fileA);
        var browser = site.Admin();
        var html = browser.Get("/admin/Article_Annex.aspx");
        Assert.Contains("onclick=\"btnAup('" + extA + "')\"", html);
        Assert.Contains("onclick=\"btnAup('" + extB.Replace("'", "\\u0027") + "')\"", html);

        // actions 4 filters the attachments by the extension in selectid, so only file A is listed
        // and the record count is 1.
        html = browser.Post("/admin/Article_Annex.aspx", ("actions", "4"), ("selectid", extA));
        Assert.Contains("href='" + fileA + "'", html);
        Assert.Contains("<input type='checkbox' name='checkbox_log' value='" + idA + "'>", html);
        Assert.DoesNotContain(fileB, html);
        Assert.Contains("<span id=\"lblRecordCount\">1</span>", html);

        // actions 2 with a comma-terminated id list deletes those files. File B on disk is left,
        // and extension A drops out of the filter buttons.
        html = browser.Post("/admin/Article_Annex.aspx", ("actions", "2"), ("selectid", idA + ","), ("__EVENTTARGET", "lBtnDel"));
        Assert.Contains("alert('删除文件成功!')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where fileid=@p0", idA));
        Assert.False(File.Exists(site.Root + fileA));
        Assert.True(File.Exists(site.Root + fileB));
        Assert.DoesNotContain("btnAup('" + extA + "')", html);

        var extC = "." + Unique("c");
        // 41 rows with one extension. Page 3 holding a single row matches 20 rows per page: 20 +
        // 20 + 1 = 41.
        site.Sql("with recursive n(i) as (select 1 union all select i+1 from n where i<41) insert into sylatec_upfile (file_name, file_path, file_ext, Isphoto, logid) select 'c', '/c', @p0, 0, @p1 from n", extC, article);
        browser.Post("/admin/Article_Annex.aspx", ("actions", "4"), ("selectid", extC));
        site.Admin().Get("/admin/Article_Annex.aspx");
        // The dropdown selects page 2, and Next then lands on page 3, after another session has
        // opened the page in between.
        browser.Click("/admin/Article_Annex.aspx", "DropDownList1", ("DropDownList1", "2"));
        html = browser.Click("/admin/Article_Annex.aspx", "lbnNextPage");
        Assert.Contains("<span id=\"lblCurrentPage\">3</span>", html);
        Assert.Single(Regex.Matches(html, "name='checkbox_log'"));
        // Removes the 41 rows again; they have no files on disk.
        site.Sql("delete from sylatec_upfile where file_ext=@p0", extC);
    }

    // The placard widget (test_biaoqian.aspx) is another issue's page: checked here on the database and the served file.
    [Fact]
    public void AdminPostsEditsListsAndDeletesAnnouncements()
    {
        var title = Unique("公告");
        var browser = site.Admin();
        browser.Get("/admin/Placard_Post.aspx");
        // An announcement image upload returns the same encoded img tag as an article upload.
        var html = browser.Upload("/admin/Placard_Post.aspx", "m_file", "Button1", "notice.gif", Gif);
        var url = Regex.Match(html, "&lt;img src=&#39;(/files/uploadfiles/\\d{4}-\\d{2}/files/\\d{14}\\.gif)&#39;/&gt;").Groups[1].Value;
        Assert.NotEqual("", url);
        Assert.Equal(Gif, site.Served(url));
        html = browser.Post("/admin/Placard_Post.aspx", ("txtTitle", title), ("chboxZhiding", "on"), ("btnOK", "发表公告"));
        Assert.Contains("alert('发表公告成功')", html);
        // chboxZhiding ticked gives pm_zhiding 1, and a new announcement starts with pm_readed 0.
        var id = (long)site.Sql("select pm_id from sylatec_placard where pm_topic=@p0 and pm_zhiding=1 and pm_readed=0 and pm_addtime is not null", title);
        Assert.Contains("<img src='" + url + "'/>", (string)site.Sql("select pm_content from sylatec_placard where pm_id=@p0", id));

        browser.Get("/admin/Placard_List.aspx");
        // The listed row shows 1 for this announcement.
        Assert.Contains("<td>1</td>", browser.Row(">" + title + "<"));
        html = Edit(browser, "/admin/Placard_List.aspx", title);
        Assert.EndsWith("/admin/Placard_update.aspx?pm_id=" + id, browser.Location);
        // Another session opens a different announcement's edit page, yet the first session's post
        // below still updates id.
        site.Admin().Get("/admin/Placard_update.aspx?pm_id=" + site.Sql("insert into sylatec_placard (pm_topic) values ('他'); select last_insert_rowid()"));
        Assert.Contains("value=\"" + title + "\"", html);
        var edited = title + "改";
        // Posting with chZhiding unticked clears pm_zhiding to 0 and replaces the content with the
        // x11 text.
        html = browser.Post(browser.Location, ("txtTitle", edited), ("x11", "新内容"), ("chZhiding", null), ("btnOK", "修改公告"));
        Assert.Contains("alert('修改公告成功')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_placard where pm_id=@p0 and pm_topic=@p1 and pm_content='新内容' and pm_zhiding=0", id, edited));
        // The public page served to a visitor already shows the new title.
        Assert.Contains(edited, site.Visitor().Get("/test_biaoqian.aspx?t1=50&t2=50&t3=2&t4=0&t5=1"));

        browser.Get("/admin/Placard_List.aspx");
        html = Tick(browser, "/admin/Placard_List.aspx", "lBtnDel", edited);
        Assert.DoesNotContain(edited, html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_placard where pm_id=@p0", id));
    }

    [Fact]
    public void ArticleWithoutTitleOrWithoutItsPasswordIsRefused()
    {
        var title = Unique("无密码");
        var browser = site.Admin();
        browser.Get("/admin/Article_Post.aspx");
        // A title of a single space is refused like an empty title.
        var html = browser.Post("/admin/Article_Post.aspx", ("txtTitle", " "), ("x", "正文"), ("btnOK", "发表文章"));
        Assert.Contains("alert('请选择输入文章标题')", html);

        browser.Post("/admin/Article_Post.aspx", ("chkEncrypt", "on"), ("__EVENTTARGET", "chkEncrypt"));
        // With encryption on, an empty password is refused, and no article with that title is
        // saved.
        html = browser.Post("/admin/Article_Post.aspx", ("txtTitle", title), ("chkEncrypt", "on"), ("txtpwd", ""), ("btnOK", "发表文章"));
        Assert.Contains("alert('文章密码不能为空')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_article where a_topic=@p0", title));
    }

    [Fact]
    public void UploadWithoutAFileOrOfAServerPageIsRefusedButADataSheetIsSaved()
    {
        var browser = site.Admin();
        browser.Get("/admin/Article_Post.aspx");
        var before = site.Count("select count(*) from sylatec_upfile");
        // Clicking upload with no file chosen only shows an alert.
        var html = browser.Post("/admin/Article_Post.aspx", ("Button1", "上传"));
        Assert.Contains("alert('请选择上传的文件')", html);
        foreach (var page in new[] { "/admin/Article_Post.aspx", "/admin/Article_update.aspx?a_id=" + AddArticle(Unique("传")), "/admin/Placard_Post.aspx" })
        {
            browser.Get(page);
            // A .aspx file is refused on all three upload pages, with no upload row added and no
            // such file written under /files.
            Assert.Contains("alert('不能上传该类型的文件')", browser.Upload(page, "m_file", "Button1", "page.aspx", Encoding.UTF8.GetBytes("页")));
        }
        Assert.Equal(before, site.Count("select count(*) from sylatec_upfile"));
        Assert.Empty(Directory.GetFiles(site.Root + "/files", "*.aspx", SearchOption.AllDirectories));
        browser.Get("/admin/Article_Post.aspx");
        // A .csv file is accepted and comes back as a link, not an img tag, and its bytes are
        // served unchanged.
        html = browser.Upload("/admin/Article_Post.aspx", "m_file", "Button1", "data.csv", Encoding.UTF8.GetBytes("a,b"));
        var link = Regex.Match(html, "&lt;a href=&#39;(/files/uploadfiles/\\d{4}-\\d{2}/files/\\d{14}\\.csv)&#39;&gt;").Groups[1].Value;
        Assert.Equal("a,b", Encoding.UTF8.GetString(site.Served(link)));
    }

    [Fact]
    public void EditWithABadDateIsRefusedAndABlankPasswordKeepsTheOldOne()
    {
        var title = Unique("改日期");
        var id = AddArticle(title);
        // Marking the article hidden with a stored password hash makes the edit page show txtpwd.
        site.Sql("update sylatec_article set a_ishide=1, a_ispassword=@p1 where a_id=@p0", id, Md5("old"));
        var browser = site.Admin();
        var path = "/admin/Article_update.aspx?a_id=" + id;
        var html = browser.Get(path);
        Assert.Contains("name=\"txtpwd\"", html);
        site.Admin().Get("/admin/Article_update.aspx?a_id=" + AddArticle(Unique("他文")));
        // A date text that does not parse is refused before anything is saved.
        html = browser.Post(path, ("txtTime", "明天"), ("btnOK", "发表"));
        Assert.Contains("alert('请输入正确的日期格式')", html);

        // Leaving txtpwd blank keeps the old hash, while the new time and the hidden flag are
        // saved.
        html = browser.Post(path, ("txtTime", "2020-02-03 04:05:06"), ("txtpwd", ""), ("btnOK", "发表"));
        Assert.Contains("alert('修改文章成功')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_article where a_id=@p0 and a_addtime='2020-02-03 04:05:06' and a_ishide=1 and a_ispassword=@p1", id, Md5("old")));
    }

    [Fact]
    public void ArticlePagesSendVisitorsToLogin()
    {
        var browser = site.Browser();
        // A browser that has not logged in is sent to the admin login page from each of these
        // pages.
        foreach (var page in new[] { "Article_Post", "Article_List", "Article_Annex", "Placard_List" })
        {
            browser.Get("/admin/" + page + ".aspx");
            Assert.EndsWith("/admin/admin_login.aspx", browser.Location);
        }
        browser = site.Browser();
        // A cookie named login with any value is not enough to reach the admin pages.
        browser.SetCookie("login", "x");
        browser.Get("/admin/Article_Post.aspx");
        Assert.EndsWith("/admin/admin_login.aspx", browser.Location);
    }
}
