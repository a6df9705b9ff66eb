/*
 * Tests the admin album pages: photo classes on Photo_Subject.aspx, uploads and album saves on
 * Photo_Post.aspx, album edits on Photo_update.aspx, and search, paging, moves and deletes on
 * Photo_List.aspx. Helpers seed classes, albums and photos straight into the tables, and AddPhoto
 * also writes the two image files under site.Root at the paths its row records, so pages that list
 * or delete photos find real files. Uploads are checked both through the rows written and through
 * the bytes the site serves back, including the thumbnail's size read from its JPEG header. As in
 * the member tests, a second admin session acts between one session's load and its postback, so a
 * pass shows each page kept its own album or search.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

// Admin: album classes, uploading photos into albums, editing and listing albums.
[Collection("site")]
public class AdminPhotoTests(Site site)
{
    // A 100x80 RGB PNG, small enough to write out here, big enough to be shrunk into 80x60.
    static readonly byte[] Png = Convert.FromHexString(
        "89504E470D0A1A0A0000000D4948445200000064000000500802000000606B47B8000000874944415478DAEDD0010D00000803A047318AD18D66" +
        "8507602301B91D4A51204B962C59B2642990254B962C59B214C892254B962C590A64C992254B962C05B264C992254B960259B264C992254B812C59B2" +
        "64C992A540962C59B264C952204B962C59B2642990254B962C59B214C892254B962C590A64C992254B962C05B264C992254B9682DE030E8A2A0EED9BD8" +
        "370000000049454E44AE426082");

    // Width and height from the SOF0 segment of a JPEG.
    static (int, int) JpegSize(byte[] jpeg)
    {
        // Starts at offset 2, just past the two-byte start marker, and walks segment by segment.
        // Each marker is two bytes, followed by a big-endian length that counts itself, so the
        // next marker is at i + 2 + length. For example, a segment at 2 with length 16 puts the
        // next marker at 20. The walk stops at the first marker whose second byte is C0.
        int i = 2;
        while (jpeg[i + 1] != 0xC0) i += 2 + (jpeg[i + 2] << 8 | jpeg[i + 3]);
        // In SOF0, the length sits at i+2 and the precision byte at i+4. Height is therefore the
        // big-endian pair at i+5 and width the pair at i+7, and the tuple is returned as (width,
        // height).
        return (jpeg[i + 7] << 8 | jpeg[i + 8], jpeg[i + 5] << 8 | jpeg[i + 6]);
    }

    /// <summary>
    /// The new class gets the current highest class_id_sort plus 1, or 1 on an empty table through
    /// ifnull, so it sorts last. If the highest is 7, the new class gets 8.
    /// </summary>
    long AddClass(string name) =>
        (long)site.Sql("insert into sylatec_photo_class (class_name, class_id_sort) values (@p0, (select ifnull(max(class_id_sort),0)+1 from sylatec_photo_class)); select last_insert_rowid()", name);

    /// <summary>
    /// classId defaults to 0, the value the class-delete test expects albums to be left with once
    /// their class is gone.
    /// </summary>
    long AddAlbum(string topic, long classId = 0) =>
        (long)site.Sql("insert into sylatec_photo_log (photolog_topic, photolog_type_id) values (@p0, @p1); select last_insert_rowid()", topic, classId);

    // A photo row of the album with its two files, as an upload in January 2020 would have named and stored them.
    (long id, string max, string min) AddPhoto(long album)
    {
        // "202001" plus an eight-digit random number gives a 14-digit name. This is the same shape
        // the upload test expects for real uploads.
        var name = "202001" + Random.Shared.Next(10000000, 100000000) + ".png";
        var (max, min) = ("/files/uploadfiles/2020-01/max/" + name, "/files/uploadfiles/2020-01/min/" + name);
        // The same PNG is written as both the full image and the preview, creating the month
        // folders first when they are missing.
        foreach (var url in new[] { max, min })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(site.Root + url));
            File.WriteAllBytes(site.Root + url, Png);
        }
        // Links the photo to the album through logid with Isphoto=1. The max path goes in
        // file_path and the min path in preview, which is what list and delete pages read.
        var id = (long)site.Sql("insert into sylatec_upfile (file_name, file_path, file_ext, file_size, Isphoto, logid, preview) values (@p0, @p1, '.png', 1, 1, @p2, @p3); select last_insert_rowid()", name, max, album, min);
        return (id, max, min);
    }

    // Posts the image button named `button` in the class grid row that shows `text`.
    static string ClickClass(Browser browser, string text, string button)
    {
        // Row returns the grid row containing the exact cell text, so a name that is only a prefix
        // of another does not match.
        var row = browser.Row(">" + text + "<");
        // Takes the full generated field name ending in the button's id, so the post hits that
        // row's control.
        var name = Regex.Match(row, "name=\"([^\"]*" + button + ")\"").Groups[1].Value;
        // ASP.NET recognises an image-button click from the name.x and name.y coordinate fields,
        // so the point 5,5 serves as a click on it.
        return browser.Post("/admin/Photo_Subject.aspx", (name + ".x", "5"), (name + ".y", "5"));
    }

    // A browser logged in as a second admin made for the test, whose id is not the seeded admin's 1.
    public static (Browser, long) OtherAdmin(Site site)
    {
        var user = Unique("admin");
        // Inserts a fresh admin with password Md5("pw"), then logs in through the real form using
        // the captcha answer from browser.Captcha(). The returned id lets a test check which admin
        // is stored as an album's author.
        var id = (long)site.Sql("insert into sylatec_admin_login (admin_user, admin_pwd, nickname) values (@p0, @p1, @p0); select last_insert_rowid()", user, Md5("pw"));
        var browser = site.Browser();
        browser.Get("/admin/admin_login.aspx");
        browser.Post("/admin/admin_login.aspx", ("txtUserName", user), ("txtUserPwd", "pw"), ("txtCheckCode", browser.Captcha()), ("Button1", "登录"));
        return (browser, id);
    }

    /// <summary>
    /// Reads a class's position in the ordering that the up and down buttons change.
    /// </summary>
    long Sort(long classId) => (long)site.Sql("select class_id_sort from sylatec_photo_class where class_id=@p0", classId);

    [Fact]
    public void AdminAddsRenamesMovesAndDeletesAlbumClasses()
    {
        var (a, b) = (Unique("类A"), Unique("类B"));
        var browser = site.Admin();
        browser.Get("/admin/Photo_Subject.aspx");
        var html = browser.Post("/admin/Photo_Subject.aspx", ("textfiled", a), ("submit1", "增加新分类"));
        Assert.Contains("alert('添加分类成功!')", html);
        browser.Post("/admin/Photo_Subject.aspx", ("textfiled", b), ("submit1", "增加新分类"));
        var (idA, idB) = ((long)site.Sql("select class_id from sylatec_photo_class where class_name=@p0", a), (long)site.Sql("select class_id from sylatec_photo_class where class_name=@p0", b));
        // b was added after a, so its sort value is exactly one higher.
        Assert.Equal(Sort(idA) + 1, Sort(idB));

        // Moving b up swaps its sort value with a's, and moving it back down restores the original
        // order.
        ClickClass(browser, b, "Imagebtn_up");
        Assert.Equal(Sort(idB) + 1, Sort(idA));
        ClickClass(browser, b, "Imagebtn_down");
        Assert.Equal(Sort(idA) + 1, Sort(idB));

        // The edit button redirects to a URL ending in action=Edit, where the form shows the edit
        // caption and the current name.
        html = ClickClass(browser, a, "Imagebtn_edit");
        Assert.EndsWith("action=Edit", browser.Location);
        Assert.Contains("value=\"修改分类\"", html);
        Assert.Contains("value=\"" + a + "\"", html);
        var renamed = Unique("改名");
        // Posting to that same URL renames class idA, and the returned grid shows the new name.
        html = browser.Post(browser.Location, ("textfiled", renamed), ("submit1", "修改分类"));
        Assert.Equal(renamed, site.Sql("select class_name from sylatec_photo_class where class_id=@p0", idA));
        Assert.Contains(">" + renamed + "<", html);

        var album = AddAlbum(Unique("册"), idA);
        // Deleting a class that still has an album removes the class and sets the album's class to
        // 0 instead of deleting the album.
        html = ClickClass(browser, renamed, "Imagebtn_del");
        Assert.Contains("alert('删除成功!')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_photo_class where class_id=@p0", idA));
        Assert.Equal(0L, site.Sql("select photolog_type_id from sylatec_photo_log where photolog_id=@p0", album));
        Assert.DoesNotContain(renamed, html);
    }

    [Fact]
    public void DuplicateAlbumClassIsRefused()
    {
        var name = Unique("重复");
        AddClass(name);
        var browser = site.Admin();
        browser.Get("/admin/Photo_Subject.aspx");
        // A name already used by a class is refused with an alert, and there is still exactly one
        // row with it.
        var html = browser.Post("/admin/Photo_Subject.aspx", ("textfiled", name), ("submit1", "增加新分类"));
        Assert.Contains("alert('已存在该分类请重新添加')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_photo_class where class_name=@p0", name));
    }

    [Fact]
    public void DeletingAnEmptyClassRenumbersTheOthers()
    {
        var (a, b, c) = (Unique("甲"), Unique("乙"), Unique("丙"));
        var (idA, _, idC) = (AddClass(a), AddClass(b), AddClass(c));
        var browser = site.Admin();
        browser.Get("/admin/Photo_Subject.aspx");
        // Deleting the middle class closes the gap: with sorts n, n+1, n+2, c ends at a's sort +
        // 1.
        Assert.Contains("alert('删除成功!')", ClickClass(browser, b, "Imagebtn_del"));
        Assert.Equal(Sort(idA) + 1, Sort(idC));
        // Up on c only swaps with a if their numbers are adjacent, which the renumbering above
        // provides.
        ClickClass(browser, c, "Imagebtn_up");
        Assert.Equal(Sort(idC) + 1, Sort(idA));
    }

    [Fact]
    public void AdminUploadsAPhotoAndSavesAnAlbum()
    {
        var (className, title) = (Unique("旅行"), Unique("相册"));
        var classId = AddClass(className);
        // The upload is done by a second admin, so the author check below can tell the uploader
        // apart from the seeded admin.
        var (browser, adminId) = OtherAdmin(site);
        browser.Get("/admin/Photo_Post.aspx");
        var html = browser.Upload("/admin/Photo_Post.aspx", "Fileupdate", "btnUpload", "beach.png", Png);
        Assert.Contains("value=\"继续上传\"", html);
        // A photo uploaded but not yet saved into an album has logid=0, so the highest such PNG
        // row is this upload.
        var fileId = (long)site.Sql("select max(fileid) from sylatec_upfile where Isphoto=1 and file_ext='.png' and logid=0");
        var (max, min) = ((string)site.Sql("select file_path from sylatec_upfile where fileid=@p0", fileId), (string)site.Sql("select preview from sylatec_upfile where fileid=@p0", fileId));
        // Uploads land under a year-month folder with a 14-digit name, and the preview has the
        // same name under min.
        Assert.Matches("^/files/uploadfiles/\\d{4}-\\d\\d/max/\\d{14}\\.png$", max);
        Assert.Equal(max.Replace("/max/", "/min/"), min);
        Assert.Contains("<img src='" + min + "'", html);
        // The full image is served byte for byte as uploaded, but the preview is re-encoded as a
        // JPEG, hence the FF D8 start.
        Assert.Equal(Png, site.Served(max));
        var thumb = site.Served(min);
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, thumb[..2]);
        var (width, height) = JpegSize(thumb);
        // The thumbnail keeps its aspect ratio inside 80x60 and touches at least one edge. The
        // 100x80 PNG scales by min(80/100, 60/80) = 0.75 to 75x60.
        Assert.True(width <= 80 && height <= 60 && (width == 80 || height == 60), width + "x" + height);

        site.Admin().Get("/admin/Photo_Post.aspx");
        // Posting the Checkbox3 toggle as an event target makes the page render the txtpwd field.
        browser.Post("/admin/Photo_Post.aspx", ("Checkbox3", "on"), ("__EVENTTARGET", "Checkbox3"), ("__EVENTARGUMENT", ""));
        Assert.Contains("name=\"txtpwd\"", browser.Html);
        html = browser.Post("/admin/Photo_Post.aspx", ("textfield", title), ("dropTitile1", className), ("CheckBox1", "on"), ("Checkbox2", "on"),
            ("Checkbox3", "on"), ("txtpwd", "secret"), ("__EVENTTARGET", ""), ("ok", "保存"));
        Assert.Contains("alert('保存照片记录成功!')", html);
        var album = (long)site.Sql("select photolog_id from sylatec_photo_log where photolog_topic=@p0", title);
        // The saved album links the class id of the chosen name, has the three option flags at 1,
        // stores Md5 of the password and records the uploading admin as author.
        Assert.Equal(1, site.Count("select count(*) from sylatec_photo_log where photolog_id=@p0 and photolog_type_id=@p1 and photolog_isfufei=1 and photolog_show_hide=1 and photolog_ishide=1 and photolog_ispassword=@p2 and photo_author_id=@p3", album, classId, Md5("secret"), adminId));
        // Saving attaches the pending upload to the new album and copies the album title onto it.
        Assert.Equal(1, site.Count("select count(*) from sylatec_upfile where fileid=@p0 and logid=@p1 and file_title=@p2", fileId, album, title));
        var visitor = site.Visitor();
        // The public photo list for the class shows the new album.
        Assert.Contains(title, visitor.Get("/photo.aspx?view=1&type=" + classId));
    }

    [Fact]
    public void JpegPhotoKeepsItsExtension()
    {
        var browser = site.Admin();
        browser.Get("/admin/Photo_Post.aspx");
        // PNG bytes uploaded under a .jpeg name keep the .jpeg extension in the path, are served
        // unchanged and still get a preview.
        browser.Upload("/admin/Photo_Post.aspx", "Fileupdate", "btnUpload", "night.jpeg", Png);
        var max = (string)site.Sql("select file_path from sylatec_upfile where fileid=(select max(fileid) from sylatec_upfile where Isphoto=1)");
        Assert.EndsWith(".jpeg", max);
        Assert.Equal(Png, site.Served(max));
        Assert.NotNull(site.Served(max.Replace("/max/", "/min/")));
    }

    [Fact]
    public void NonImageUploadIsRefused()
    {
        var before = site.Count("select count(*) from sylatec_upfile");
        var browser = site.Admin();
        browser.Get("/admin/Photo_Post.aspx");
        // A .txt upload is refused with an alert.
        var html = browser.Upload("/admin/Photo_Post.aspx", "Fileupdate", "btnUpload", "notes.txt", Encoding.ASCII.GetBytes("hello"));
        Assert.Contains("alert('请上传照片!')", html);
        // Saving with no photo uploaded is refused with a second alert, and no upfile row is added
        // by either step.
        html = browser.Post("/admin/Photo_Post.aspx", ("textfield", Unique("空")), ("ok", "保存"));
        Assert.Contains("alert('请上传要保存的照片!')", html);
        Assert.Equal(before, site.Count("select count(*) from sylatec_upfile"));
    }

    [Fact]
    public void AdminAddsPhotosToAnAlbumAndChangesItsFields()
    {
        var (oldClass, newClass, newTitle) = (Unique("旧类"), Unique("新类"), Unique("新题"));
        var (oldId, newId) = (AddClass(oldClass), AddClass(newClass));
        var album = AddAlbum(Unique("旧题"), oldId);
        // Sets the option flags, password and add time directly, so the edit page has known values
        // to show.
        site.Sql("update sylatec_photo_log set photolog_isfufei=1, photolog_ishide=1, photolog_ispassword=@p0, addtime='2024-05-06 07:08:09' where photolog_id=@p1", Md5("old"), album);
        var photo = AddPhoto(album);
        var path = "/admin/Photo_update.aspx?a_id=" + album;
        var browser = site.Admin();
        var html = browser.Get(path);
        Assert.Contains("<img src='" + photo.min + "'", html);
        // The edit page preselects the album's current class and checks CheckBox1 from the stored
        // flag.
        Assert.Matches("<option selected=\"selected\" value=\"" + oldClass + "\">", html);
        Assert.Matches("id=\"CheckBox1\" type=\"checkbox\" name=\"CheckBox1\" checked", html);
        Assert.Contains("name=\"txtpwd\"", html);
        // The time box is parsed with the invariant culture so the check does not depend on the
        // machine's date format.
        var time = Regex.Match(html, "value=\"([^\"]+)\" name=\"txtTime\"").Groups[1].Value;
        Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), DateTime.Parse(time, System.Globalization.CultureInfo.InvariantCulture));
        // A second admin opens another album's edit page before this one uploads and saves.
        var other = AddAlbum(Unique("他册"));
        AddPhoto(other);
        site.Admin().Get("/admin/Photo_update.aspx?a_id=" + other);

        // Uploading from the edit page adds a photo, and its file is served unchanged.
        html = browser.Upload(path, "Fileupdate", "btnUpload", "more.png", Png);
        var added = (long)site.Sql("select max(fileid) from sylatec_upfile where Isphoto=1");
        Assert.Equal(Png, site.Served((string)site.Sql("select file_path from sylatec_upfile where fileid=@p0", added)));
        // CheckBox1 is posted with no value to uncheck it, and txtpwd is left out. The check below
        // expects photolog_isfufei=0 and the old password hash kept.
        html = browser.Post(path, ("textfield", newTitle), ("dropTitile1", newClass), ("CheckBox1", null), ("Checkbox2", "on"),
            ("txtTime", "2025-01-02 03:04:05"), ("ok", "保存"));
        Assert.Contains("alert('修改照片记录成功!')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_photo_log where photolog_id=@p0 and photolog_topic=@p1 and photolog_type_id=@p2 and photolog_isfufei=0 and photolog_show_hide=1 and photolog_ishide=1 and photolog_ispassword=@p3 and addtime='2025-01-02 03:04:05'", album, newTitle, newId, Md5("old")));
        // Both the seeded and the newly uploaded photo end up in this album, carrying the new
        // title.
        Assert.Equal(2, site.Count("select count(*) from sylatec_upfile where fileid in (@p0,@p1) and logid=@p2 and file_title=@p3", photo.id, added, album, newTitle));
    }

    [Fact]
    public void UploadListShowsEarlierPhotosFromTheirOwnMonth()
    {
        var album = AddAlbum(Unique("旧月"));
        var earlier = AddPhoto(album);
        var path = "/admin/Photo_update.aspx?a_id=" + album;
        var browser = site.Admin();
        browser.Get(path);
        // The seeded photo lives in the 2020-01 folder while the new upload goes under the current
        // month. The list shows both thumbnails, and each src must be served, so every path is
        // built from its own month.
        var html = browser.Upload(path, "Fileupdate", "btnUpload", "more.png", Png);
        var sources = Regex.Matches(html, "<img src='([^']+)'").Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(2, sources.Count);
        Assert.Contains(earlier.min, sources);
        Assert.All(sources, src => Assert.NotNull(site.Served(src)));
    }

    [Fact]
    public void AlbumWithWrongDateIsNotSaved()
    {
        var title = Unique("日期");
        var album = AddAlbum(title);
        AddPhoto(album);
        var browser = site.Admin();
        browser.Get("/admin/Photo_update.aspx?a_id=" + album);
        // An unparsable date is refused with an alert, and the album keeps its old title.
        var html = browser.Post("/admin/Photo_update.aspx?a_id=" + album, ("textfield", Unique("不存")), ("txtTime", "not a date"), ("ok", "保存"));
        Assert.Contains("alert('请输入正确的日期格式')", html);
        Assert.Equal(title, site.Sql("select photolog_topic from sylatec_photo_log where photolog_id=@p0", album));
    }

    [Fact]
    public void EditWithoutAlbumGoesToTheAlbumList()
    {
        var browser = site.Admin();
        // Without a_id the edit page redirects to the album list, which loads with status 200.
        var html = browser.Get("/admin/Photo_update.aspx");
        Assert.EndsWith("/admin/Photo_List.aspx", browser.Location);
        Assert.Equal(HttpStatusCode.OK, browser.Status);
        Assert.Contains("id=\"lblRecordCount\"", html);
    }

    /// <summary>
    /// Loads the list before posting its search, with the class picked by name in dropTitile1.
    /// </summary>
    static string Search(Browser browser, string className, string keyword)
    {
        browser.Get("/admin/Photo_List.aspx");
        return browser.Post("/admin/Photo_List.aspx", ("dropTitile1", className), ("txtKeyWord", keyword), ("Button2", "搜索"));
    }

    [Fact]
    public void AdminSearchesAndPagesAlbums()
    {
        var className = Unique("分页");
        var classId = AddClass(className);
        // Twelve albums in one class, each with one photo, are titled className-00 to
        // className-11.
        for (int i = 0; i < 12; i++) AddPhoto(AddAlbum(className + "-" + i.ToString("00"), classId));
        var browser = site.Admin();
        // This fixed keyword text is what the tests send to search by class only. The record count
        // shows it does not narrow the twelve albums.
        var html = Search(browser, className, "请输入关键字");
        Assert.Contains("<span id=\"lblRecordCount\">12</span>", html);
        Assert.Contains("<span id=\"lblPageCount\">2</span>", html);
        // Each listed album shows its class in 【】, so this counts the album rows on the page, 10
        // of the 12.
        Assert.Equal(10, Regex.Matches(html, "【" + className + "】").Count);
        // Each album row shows its photo count, here one.
        Assert.Contains("(1张)", html);
        // A second admin's search matching nothing comes between this search and the next-page
        // postback, which must still show this class's last 2 albums.
        Search(site.Admin(), "所有相册", Unique("无"));
        html = browser.Post("/admin/Photo_List.aspx", ("__EVENTTARGET", "lbnNextPage"), ("__EVENTARGUMENT", ""));
        Assert.Contains("<span id=\"lblCurrentPage\">2</span>", html);
        Assert.Equal(2, Regex.Matches(html, "【" + className + "】").Count);
        // Appends <b> to one title in SQL to check how the list renders markup in a title.
        site.Sql("update sylatec_photo_log set photolog_topic=photolog_topic||'<b>' where photolog_topic=@p0", className + "-07");
        html = Search(browser, "所有相册", className + "-07<b>");
        Assert.Contains("<span id=\"lblRecordCount\">1</span>", html);
        // The keyword search finds that single album, and the title is shown HTML-encoded.
        Assert.Contains(">" + className + "-07&lt;b&gt;</a>", html);
    }

    [Fact]
    public void AdminMovesAndDeletesCheckedAlbums()
    {
        var (from, className) = (Unique("移出"), Unique("移入"));
        var (fromId, classId) = (AddClass(from), AddClass(className));
        var (a, b) = (AddAlbum(Unique("移A"), fromId), AddAlbum(Unique("移B"), fromId));
        var photos = new[] { AddPhoto(a), AddPhoto(a), AddPhoto(b) };
        var browser = site.Admin();
        var html = Search(browser, from, "请输入关键字");
        // Each album row has a checkbox_log box whose value is the album id.
        Assert.Contains("name='checkbox_log' value='" + a + "'", html);
        // actions=3 moves every album id in the comma-separated selectid to the class named in
        // movetoid.
        html = browser.Post("/admin/Photo_List.aspx", ("__EVENTTARGET", "lBtnMove"), ("__EVENTARGUMENT", ""), ("actions", "3"), ("selectid", a + "," + b), ("movetoid", className));
        Assert.Contains("alert('移动成功!')", html);
        Assert.Equal(2, site.Count("select count(*) from sylatec_photo_log where photolog_id in (@p0,@p1) and photolog_type_id=@p2", a, b, classId));

        // actions=2 deletes the listed albums together with their photo rows and both files of
        // each photo.
        html = browser.Post("/admin/Photo_List.aspx", ("__EVENTTARGET", "lBtnDel"), ("__EVENTARGUMENT", ""), ("actions", "2"), ("selectid", a + "," + b));
        Assert.Contains("alert('删除成功!')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_photo_log where photolog_id in (@p0,@p1)", a, b));
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where Isphoto=1 and logid in (@p0,@p1)", a, b));
        Assert.All(photos, p => Assert.False(File.Exists(site.Root + p.max) || File.Exists(site.Root + p.min)));
    }

    [Fact]
    public void AdminDeletesAndMovesSinglePhotos()
    {
        var prefix = Unique("单");
        var (a, b) = (AddAlbum(prefix + "A"), AddAlbum(prefix + "B"));
        var (a1, a2, b1) = (AddPhoto(a), AddPhoto(a), AddPhoto(b));
        var browser = site.Admin();
        var html = Search(browser, "所有相册", prefix + "A");
        // Each photo in the list carries a delOnefile call with its upfile id.
        Assert.Contains("delOnefile(" + a1.id + ")", html);

        // actions=4 deletes one photo by id, with its row and both files, and leaves album a in
        // place with its other photo.
        html = browser.Post("/admin/Photo_List.aspx", ("actions", "4"), ("selectid", a1.id.ToString()));
        Assert.Contains("alert('删除成功!')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where fileid=@p0", a1.id));
        Assert.False(File.Exists(site.Root + a1.max) || File.Exists(site.Root + a1.min));
        Assert.Equal(1, site.Count("select count(*) from sylatec_photo_log where photolog_id=@p0", a));

        // Moving the last photo out of an album deletes the empty album.
        html = browser.Post("/admin/Photo_List.aspx", ("actions", "1"), ("selectid", a2.id.ToString()), ("movetoid", b.ToString()));
        Assert.Contains("alert('移动成功!')", html);
        // b now holds its own photo and the moved one.
        Assert.Equal(2, site.Count("select count(*) from sylatec_upfile where Isphoto=1 and logid=@p0", b));
        Assert.Equal(0, site.Count("select count(*) from sylatec_photo_log where photolog_id=@p0", a));

        // actions=0 deletes the listed photos. That empties b, and the album row is removed along
        // with them.
        html = browser.Post("/admin/Photo_List.aspx", ("actions", "0"), ("selectid", a2.id + "," + b1.id));
        Assert.Contains("alert('删除成功!')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where Isphoto=1 and logid=@p0", b));
        Assert.Equal(0, site.Count("select count(*) from sylatec_photo_log where photolog_id=@p0", b));
        Assert.False(File.Exists(site.Root + b1.max));
    }
}
