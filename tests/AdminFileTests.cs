/*
 * Exercises the admin file library: file classes and their sort order, multipart uploads on
 * Files_Post and files_update, the entry list with its search, paging and bulk actions, uploads
 * whose logid is 0, and the all-attachments page. Entries, classes and upload rows are seeded with
 * SQL helpers. Attachment also writes the file under site.Root, so deletions can be checked on
 * disk. Bulk actions are posted as an "actions" code plus a "selectid" value. The same code means
 * different things on different pages: 4 deletes one file on files_List but filters by extension
 * on FilesAll_Annex. Several facts load a page in a second admin session before posting, to show
 * that one session's choices don't reach another's save.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static Sylatec.Tests.Make;

namespace Sylatec.Tests;

// Admin: the file library (classes, upload and edit of entries, the entry list, orphan uploads, all attachments).
[Collection("site")]
public class AdminFileTests(Site site)
{
    /// <summary>
    /// A file field value for Post: the file name paired with the UTF-8 bytes of the text.
    /// </summary>
    static (string, byte[]) Upload(string name, string text) => (name, Encoding.UTF8.GetBytes(text));

    /// <summary>
    /// The new class gets sort value count + 1. When the existing sorts run 1..n, that places it
    /// right after the last class.
    /// </summary>
    long FileClass(string name) =>
        (long)site.Sql("insert into sylatec_files_class (class_name, class_id_sort) values (@p0, (select count(*)+1 from sylatec_files_class)); select last_insert_rowid()", name);

    /// <summary>
    /// Seeds an entry with an empty password. A classId of 0, the default, means the entry is in no
    /// class.
    /// </summary>
    long Entry(string title, long classId = 0) =>
        (long)site.Sql("insert into sylatec_files_log (fileslog_topic, fileslog_type_id, fileslog_ispassword) values (@p0, @p1, ''); select last_insert_rowid()", title, classId);

    /// <summary>
    /// Maps a site URL to a path under site.Root. The leading slash is trimmed because Path.Combine
    /// drops the first argument when the second is rooted.
    /// </summary>
    string Disk(string url) => Path.Combine(site.Root, url.TrimStart('/'));

    // An upload row (Isphoto 2 unless given) with its file on disk under /files/uploadfiles/t14/.
    long Attachment(long logId, string name, string ext, int isPhoto = 2)
    {
        // Every such file goes in the shared t14 folder, so callers pass unique names to avoid
        // overwriting one another.
        var url = "/files/uploadfiles/t14/" + name;
        Directory.CreateDirectory(Path.GetDirectoryName(Disk(url)));
        File.WriteAllText(Disk(url), "content of " + name);
        // file_name and file_title both take the name, and file_size is always 1 whatever was
        // written.
        return (long)site.Sql("insert into sylatec_upfile (file_name, file_title, file_path, file_ext, file_size, Isphoto, logid) values (@p0, @p0, @p1, @p2, 1, @p3, @p4); select last_insert_rowid()",
            name, url, ext, isPhoto, logId);
    }

    // The name of the image button `control` in the grid row that shows `text`.
    static string RowButton(Browser browser, string text, string control)
    {
        var row = browser.Row(text);
        // The name only has to end with the control id, so e.g. ImgBtnup matches the whole
        // grid-prefixed name of the up button in that row.
        return Regex.Match(row, "name=\"([^\"]*" + control + ")\"").Groups[1].Value;
    }

    /// <summary>
    /// Posts an image button click as coordinates; ASP.NET recognises the click from the
    /// name.x/name.y pair.
    /// </summary>
    static string ClickImage(Browser browser, string path, string name) =>
        browser.Post(path, (name + ".x", "3"), (name + ".y", "3"));

    /// <summary>
    /// Reads class_id_sort through Count, so the result is a long that can be compared with
    /// arithmetic on other sorts.
    /// </summary>
    long Sort(string className) => site.Count("select class_id_sort from sylatec_files_class where class_name=@p0", className);

    [Fact]
    public void AdminAddsRenamesMovesAndDeletesFileClasses()
    {
        var first = Unique("类A");
        var second = Unique("类B");
        var browser = site.Admin();
        browser.Get("/admin/files_Subject.aspx");
        browser.Post("/admin/files_Subject.aspx", ("textfiled", first), ("submit1", "增加新分类"));
        var html = browser.Post("/admin/files_Subject.aspx", ("textfiled", second), ("submit1", "增加新分类"));
        Assert.Contains("alert('添加分类成功!')", html);
        Assert.Contains("<td>" + second + "</td>", html);
        // Two classes added one after the other must get adjacent sort values, second = first + 1.
        Assert.Equal(Sort(first) + 1, Sort(second));

        html = ClickImage(browser, "/admin/files_Subject.aspx", RowButton(browser, second, "ImgBtnup"));
        Assert.EndsWith("/admin/files_Subject.aspx", browser.Location);
        Assert.Equal(Sort(first) - 1, Sort(second));

        ClickImage(browser, "/admin/files_Subject.aspx", RowButton(browser, second, "ImgBtndown"));
        Assert.Equal(Sort(first) + 1, Sort(second));

        html = ClickImage(browser, "/admin/files_Subject.aspx", RowButton(browser, second, "ImgBtnEdit"));
        Assert.Contains("value=\"修改分类\"", html);
        Assert.Contains("value=\"" + second + "\"", html);
        var renamed = second + "改";
        // Posts to browser.Location, the edit URL the image click led to, with the new name, and
        // expects a redirect back to the plain class list.
        html = browser.Post(browser.Location, ("textfiled", renamed), ("submit1", "修改分类"));
        Assert.EndsWith("/admin/files_Subject.aspx", browser.Location);
        Assert.Contains("<td>" + renamed + "</td>", html);

        var classId = site.Count("select class_id from sylatec_files_class where class_name=@p0", renamed);
        // An entry in the class about to be deleted; after the delete its fileslog_type_id must
        // read 0, not point at the removed class.
        var entry = Entry(Unique("分类文件"), classId);
        html = ClickImage(browser, "/admin/files_Subject.aspx", RowButton(browser, renamed, "Imagebtn_del"));
        Assert.Contains("alert('删除分类成功!')", html);
        Assert.DoesNotContain(renamed, html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_files_class where class_id=@p0", classId));
        Assert.Equal(0, site.Count("select fileslog_type_id from sylatec_files_log where fileslog_id=@p0", entry));
    }

    [Fact]
    public void DuplicateFileClassIsRefused()
    {
        var name = Unique("重复类");
        FileClass(name);
        var browser = site.Admin();
        browser.Get("/admin/files_Subject.aspx");
        // Adding a name that already exists is refused with an alert, and the class table still
        // holds exactly one row with that name.
        var html = browser.Post("/admin/files_Subject.aspx", ("textfiled", name), ("submit1", "增加新分类"));
        Assert.Contains("alert('已存在该分类请重新添加')", html);
        Assert.Equal(1, site.Count("select count(*) from sylatec_files_class where class_name=@p0", name));
    }

    [Fact]
    public void AdminUploadsFilesAndSavesAnEntry()
    {
        var className = Unique("上传类");
        var classId = FileClass(className);
        var title = Unique("下载");
        // Uses AdminPhotoTests.OtherAdmin's session so the saved file_author_id can be checked
        // against its adminId.
        var (browser, adminId) = AdminPhotoTests.OtherAdmin(site);
        browser.Get("/admin/Files_Post.aspx");
        Assert.Contains("enctype=\"multipart/form-data\"", browser.Html);
        var html = browser.Post("/admin/Files_Post.aspx", ("Fileupdate", Upload("readme.txt", "plain text")), ("btnUpload", "上传"));
        Assert.Contains("readme.txt----文件上传成功!", html);
        html = browser.Post("/admin/Files_Post.aspx", ("Fileupdate", Upload("data.csv", "csv bytes")), ("btnUpload", "继续上传"));
        Assert.Contains("data.csv----文件上传成功!", html);
        // Another admin opens Files_Post between the uploads and the save, and the first session's
        // two pending files must still be attached.
        site.Admin().Get("/admin/Files_Post.aspx");

        // Ticking Checkbox3 and posting it back is what makes the password box txtpwd appear.
        html = browser.Click("/admin/Files_Post.aspx", "Checkbox3", ("Checkbox3", "on"));
        Assert.Contains("id=\"txtpwd\"", html);
        html = browser.Post("/admin/Files_Post.aspx", ("textfield", title), ("dropTitile1", className), ("CheckBox1", "on"), ("txtpwd", "secret"), ("ok", "保存"));
        Assert.Contains("alert('保存文件记录成功!')", html);
        // After the save, the page shows its no-uploaded-file text again, so the pending list was
        // emptied.
        Assert.Contains("未上传文件", html);

        var id = site.Count("select fileslog_id from sylatec_files_log where fileslog_topic=@p0", title);
        Assert.Equal(classId, site.Count("select fileslog_type_id from sylatec_files_log where fileslog_id=@p0", id));
        // The four fields are joined with '/', so one string checks them all. With a password and
        // CheckBox1 ticked, the expected string is ishide 1, isfufei 1, show_hide 0, then the
        // author id.
        Assert.Equal("1/1/0/" + adminId, site.Sql("select fileslog_ishide||'/'||fileslog_isfufei||'/'||fileslog_show_hide||'/'||file_author_id from sylatec_files_log where fileslog_id=@p0", id));
        // The typed password is stored as the Md5 helper's value of it, not as plain text.
        Assert.Equal(Md5("secret"), site.Sql("select fileslog_ispassword from sylatec_files_log where fileslog_id=@p0", id));
        Assert.Equal(2, site.Count("select count(*) from sylatec_upfile where Isphoto=2 and logid=@p0 and file_title=@p1", id, title));
        var csv = (string)site.Sql("select file_path from sylatec_upfile where Isphoto=2 and logid=@p0 and file_ext='.csv'", id);
        // The stored path puts the file under a year-month folder with a 14-digit name and the
        // original extension; the original name is not kept.
        Assert.Matches("^/files/uploadfiles/\\d{4}-\\d\\d/files/\\d{14}\\.csv$", csv);
        // An anonymous browser can fetch the stored file and gets the uploaded bytes back.
        Assert.Equal("csv bytes", site.Browser().Get(csv));
        var visitor = site.Visitor();
        Assert.Contains(title, visitor.Get("/files.aspx?type=" + classId));
    }

    [Fact]
    public void UploadNeedsAFileThatIsNoServerPageAndKeepsNamesWithoutExtension()
    {
        var browser = site.Admin();
        browser.Get("/admin/Files_Post.aspx");
        var html = browser.Post("/admin/Files_Post.aspx", ("textfield", Unique("空")), ("ok", "保存"));
        Assert.Contains("alert('请上传要保存的文件!')", html);
        html = browser.Post("/admin/Files_Post.aspx", ("btnUpload", "上传"));
        Assert.Contains("alert('请选择上传文件!')", html);
        // A .aspx upload is refused, and no upload row with that extension exists afterwards.
        html = browser.Post("/admin/Files_Post.aspx", ("Fileupdate", Upload("page.aspx", "plain text")), ("btnUpload", "上传"));
        Assert.Contains("alert('不允许上传该类型的文件!')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where file_ext='.aspx'"));

        // A name with no extension is accepted. It is stored with an empty file_ext and a path
        // ending in the 14 digits with no dot.
        html = browser.Post("/admin/Files_Post.aspx", ("Fileupdate", Upload("README", "no extension")), ("btnUpload", "上传"));
        Assert.Contains("README----文件上传成功!", html);
        var url = (string)site.Sql("select file_path from sylatec_upfile where Isphoto=2 and file_ext='' order by fileid desc limit 1");
        Assert.Matches("/files/\\d{14}$", url);
        Assert.Equal("no extension", File.ReadAllText(Disk(url)));
        browser.Post("/admin/Files_Post.aspx", ("reset", "重置"));
        site.Sql("delete from sylatec_upfile where file_path=@p0", url);
    }

    [Fact]
    public void AdminEditsAnEntryAndUploadsMoreFiles()
    {
        var className = Unique("改类");
        var classId = FileClass(className);
        var entry = Entry(Unique("旧题"));
        // The entry is seeded as shown with a fixed addtime, so the edit can be seen turning
        // show_hide to 0 and replacing the time.
        site.Sql("update sylatec_files_log set fileslog_show_hide=1, addtime='2020-05-01 10:00:00' where fileslog_id=@p0", entry);
        Attachment(entry, Unique("old") + ".txt", ".txt");
        var articleName = Unique("article") + ".jpg";
        var article = Attachment(entry, articleName, ".jpg", isPhoto: 0);
        var browser = site.Admin();
        var html = browser.Get("/admin/files_update.aspx?a_id=" + entry);
        Assert.Contains("----已上传成功文件!", html);
        Assert.DoesNotContain(articleName, html);
        // The entry has class id 0, so the class dropdown opens on its 未选择 option.
        Assert.Contains("<option selected=\"selected\" value=\"未选择\">", html);
        var other = Entry(Unique("他题"));
        var otherFile = Attachment(other, Unique("o") + ".txt", ".txt");
        site.Admin().Get("/admin/files_update.aspx?a_id=" + other);

        html = browser.Post("/admin/files_update.aspx?a_id=" + entry, ("Fileupdate", Upload("page.aspx", "plain text")), ("btnUpload", "上传"));
        Assert.Contains("alert('不允许上传该类型的文件!')", html);
        html = browser.Post("/admin/files_update.aspx?a_id=" + entry, ("Fileupdate", Upload("setup.exe", "exe bytes")), ("btnUpload", "上传"));
        Assert.Contains("setup.exe----文件上传成功!", html);
        var title = Unique("新题");
        // Checkbox2 is given a null value while CheckBox1 is ticked; the saved row must have
        // isfufei 1 and show_hide 0.
        html = browser.Post("/admin/files_update.aspx?a_id=" + entry, ("textfield", title), ("dropTitile1", className), ("CheckBox1", "on"), ("Checkbox2", null), ("txtTime", "2021-06-02 08:30:00"), ("ok", "保存"));
        Assert.Contains("alert('修改文件记录成功!')", html);

        // For example the expected string is "<title>/<classId>/1/0/2021-06-02 08:30:00", with the
        // posted txtTime stored as addtime.
        Assert.Equal(title + "/" + classId + "/1/0/2021-06-02 08:30:00",
            site.Sql("select fileslog_topic||'/'||fileslog_type_id||'/'||fileslog_isfufei||'/'||fileslog_show_hide||'/'||addtime from sylatec_files_log where fileslog_id=@p0", entry));
        // Both library files, the seeded .txt and the new .exe, take the entry's new title.
        Assert.Equal(2, site.Count("select count(*) from sylatec_upfile where Isphoto=2 and logid=@p0 and file_title=@p1", entry, title));
        Assert.NotEqual(title, site.Sql("select file_title from sylatec_upfile where fileid=@p0", article));
        Assert.Equal(other, site.Count("select logid from sylatec_upfile where fileid=@p0", otherFile));
        var exe = (string)site.Sql("select file_path from sylatec_upfile where Isphoto=2 and logid=@p0 and file_ext='.exe'", entry);
        Assert.Equal("exe bytes", site.Browser().Get(exe));
    }

    [Fact]
    public void EditKeepsThePasswordUnlessANewOneIsTypedAndRefusesABadDate()
    {
        var entry = Entry(Unique("密码题"));
        site.Sql("update sylatec_files_log set fileslog_ishide=1, fileslog_ispassword='OLDHASH' where fileslog_id=@p0", entry);
        Attachment(entry, Unique("pw") + ".txt", ".txt");
        var browser = site.Admin();
        browser.Get("/admin/files_update.aspx?a_id=" + entry);
        Assert.Contains("id=\"txtpwd\"", browser.Html);
        // An unparsable txtTime is refused with an alert, and a valid one is saved as given.
        var html = browser.Post("/admin/files_update.aspx?a_id=" + entry, ("txtTime", "not a date"), ("ok", "保存"));
        Assert.Contains("alert('请输入正确的日期格式')", html);
        html = browser.Post("/admin/files_update.aspx?a_id=" + entry, ("txtTime", "2022-01-01 00:00:00"), ("ok", "保存"));
        Assert.Contains("alert('修改文件记录成功!')", html);
        Assert.Equal("1/OLDHASH/2022-01-01 00:00:00", site.Sql("select fileslog_ishide||'/'||fileslog_ispassword||'/'||addtime from sylatec_files_log where fileslog_id=@p0", entry));

        // Opening the edit page with no a_id redirects to the entry list.
        html = browser.Get("/admin/files_update.aspx");
        Assert.EndsWith("/admin/files_List.aspx", browser.Location);
    }

    [Fact]
    public void AdminListsSearchesAndPagesEntriesWithTheirFiles()
    {
        var className = Unique("列表类");
        var classId = FileClass(className);
        var prefix = Unique("条目");
        // Eleven entries in one class, one more than a page, so the second page holds only entry
        // -11.
        var entries = Enumerable.Range(1, 11).Select(i => Entry(prefix + "-" + i, classId)).ToList();
        var file = Unique("att") + ".zip";
        Attachment(entries[0], file, ".zip");
        var browser = site.Admin();
        browser.Get("/admin/files_List.aspx");
        var html = browser.Post("/admin/files_List.aspx", ("dropTitile1", className), ("Button2", "搜索"));
        Assert.Contains("<span id=\"lblRecordCount\">11</span>", html);
        Assert.Contains("<span id=\"lblPageCount\">2</span>", html);
        // Each entry row shows its class in brackets, a link to its edit page and its file count,
        // here (1个) for entry -1.
        Assert.Contains("<span class='font11_black'>【" + className + "】</span><a href='files_update.aspx?a_id=" + entries[0] + "' class='blue'>" + prefix + "-1</a> <span class='font11_red'>(1个) </span>", html);
        Assert.Contains("<a href='/files/uploadfiles/t14/" + file + "' class='link' target='_blank'>(1)" + file + "</a>", html);
        // The trailing "<" keeps a title from matching a longer one: "-1<" does not match "-10<"
        // or "-11<".
        Assert.DoesNotContain(prefix + "-11<", html);

        // Another admin loads the list in between, and the first session's class search must still
        // apply on page 2.
        site.Admin().Get("/admin/files_List.aspx");
        html = browser.Click("/admin/files_List.aspx", "DropDownList1", ("DropDownList1", "2"));
        Assert.Contains("<span id=\"lblCurrentPage\">2</span>", html);
        Assert.Contains(prefix + "-11<", html);
        Assert.DoesNotContain(prefix + "-1<", html);
        html = browser.Click("/admin/files_List.aspx", "lbnPrevPage");
        Assert.Contains("<span id=\"lblCurrentPage\">1</span>", html);
        Assert.Contains(prefix + "-1<", html);

        // A keyword search over all classes with "-3" finds exactly one of the eleven titles.
        html = browser.Post("/admin/files_List.aspx", ("dropTitile1", "所有文件"), ("txtKeyWord", prefix + "-3"), ("Button2", "搜索"));
        Assert.Contains("<span id=\"lblRecordCount\">1</span>", html);
        Assert.Contains(">" + prefix + "-3</a>", html);
    }

    [Fact]
    public void AdminMovesTickedEntriesToAClass()
    {
        var className = Unique("移动类");
        var classId = FileClass(className);
        var a = Entry(Unique("移A"));
        var b = Entry(Unique("移B"));
        var browser = site.Admin();
        browser.Get("/admin/files_List.aspx");
        Assert.Contains("<option value=\"" + className + "\">", browser.Html);
        // Code 3 moves every id in the comma-separated selectid to the class named in movetoid.
        var html = browser.Post("/admin/files_List.aspx", ("actions", "3"), ("selectid", a + "," + b), ("movetoid", className));
        Assert.Contains("alert('移动文件成功!')", html);
        Assert.Equal(2, site.Count("select count(*) from sylatec_files_log where fileslog_type_id=@p0", classId));
    }

    [Fact]
    public void AdminDeletesTickedEntriesWithTheirFiles()
    {
        var a = Entry(Unique("删A"));
        var b = Entry(Unique("删B"));
        var fa = Attachment(a, Unique("da") + ".txt", ".txt");
        var fb = Attachment(b, Unique("db") + ".txt", ".txt");
        // The disk paths are read before the delete, because the rows that hold them are removed
        // with it.
        var paths = new[] { fa, fb }.Select(f => Disk((string)site.Sql("select file_path from sylatec_upfile where fileid=@p0", f))).ToList();
        var browser = site.Admin();
        browser.Get("/admin/files_List.aspx");
        // Code 2 deletes the ticked entries together with their upload rows and their files on
        // disk.
        var html = browser.Post("/admin/files_List.aspx", ("actions", "2"), ("selectid", a + "," + b));
        Assert.Contains("alert('删除文件成功!')", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_files_log where fileslog_id in (@p0, @p1)", a, b));
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where fileid in (@p0, @p1)", fa, fb));
        Assert.All(paths, p => Assert.False(File.Exists(p)));
    }

    [Fact]
    public void AdminDeletesSingleFilesAndTheEntryGoesWithItsLastFile()
    {
        // The title carries markup and the file name an apostrophe, so the list must show the
        // title as &lt;/&gt; and the name as &#39; in both its href and its text.
        var title = Unique("单删") + " <b>";
        var entry = Entry(title);
        var name = Unique("s1") + "'.txt";
        var one = Attachment(entry, name, ".txt");
        var two = Attachment(entry, Unique("s2") + ".txt", ".txt");
        var path = Disk((string)site.Sql("select file_path from sylatec_upfile where fileid=@p0", one));
        var browser = site.Admin();
        var html = browser.Get("/admin/files_List.aspx");
        Assert.Contains("onclick='return delOnefile(" + one + ")'", html);
        Assert.Contains(">" + title.Replace("<", "&lt;").Replace(">", "&gt;") + "</a>", html);
        Assert.Contains("/t14/" + name.Replace("'", "&#39;") + "' class='link' target='_blank'>(1)" + name.Replace("'", "&#39;") + "</a>", html);
        // Code 4 on this page deletes the single file whose id is in selectid. The entry stays
        // while it still has a file.
        html = browser.Post("/admin/files_List.aspx", ("actions", "4"), ("selectid", one.ToString()));
        Assert.Contains("alert('删除文件成功!')", html);
        Assert.False(File.Exists(path));
        Assert.Equal(1, site.Count("select count(*) from sylatec_files_log where fileslog_id=@p0", entry));

        // Deleting the entry's last remaining file removes the entry as well.
        browser.Post("/admin/files_List.aspx", ("actions", "4"), ("selectid", two.ToString()));
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where fileid=@p0", two));
        Assert.Equal(0, site.Count("select count(*) from sylatec_files_log where fileslog_id=@p0", entry));
    }

    [Fact]
    public void AdminListsAndDeletesOrphanUploads()
    {
        var stem = Unique("orphan");
        var (name, keptName) = (stem + "'.rar", Unique("kept") + ".rar");
        // logid 0 gives uploads that belong to no entry; Files_ListAdd lists them for clearing.
        var orphan = Attachment(0, name, ".rar");
        var kept = Attachment(0, keptName, ".rar");
        var path = Disk("/files/uploadfiles/t14/" + name);
        var browser = site.Admin();
        var html = browser.Get("/admin/Files_ListAdd.aspx");
        Assert.Contains("以下文件为系统无效链接附件,可以清空。", html);
        var shown = name.Replace("'", "&#39;");
        // The listing links the file with its name encoded and shows an icon chosen from the
        // extension, here rar.gif.
        Assert.Contains("<A title='" + shown + "' href='/files/uploadfiles/t14/" + shown + "' target=_blank><IMG height=60 src='images/filestype/rar.gif'", html);
        Assert.Contains("<input type='checkbox' name='checkbox_log' value='" + orphan + "'>", html);

        var other = site.Admin();
        other.Get("/admin/Files_ListAdd.aspx");
        // Another admin posts code 4 with a filter matching nothing. The first session's delete
        // must still remove the ticked upload only and keep the other.
        other.Post("/admin/Files_ListAdd.aspx", ("actions", "4"), ("selectid", ".none"));
        html = browser.Post("/admin/Files_ListAdd.aspx", ("actions", "2"), ("selectid", orphan.ToString()));
        Assert.Contains("alert('删除文件成功!')", html);
        Assert.DoesNotContain(stem, html);
        Assert.Contains(keptName, html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where fileid=@p0", orphan));
        Assert.False(File.Exists(path));
        Assert.Equal(1, site.Count("select count(*) from sylatec_upfile where fileid=@p0", kept));
    }

    [Fact]
    public void AdminFiltersAllAttachmentsByExtensionAndDeletesOne()
    {
        var entry = Entry(Unique("附件题"));
        // A unique extension, so filtering by it matches only this fact's file.
        var ext = "." + Unique("x");
        var matchName = Unique("m") + "'" + ext;
        var match = Attachment(entry, matchName, ext);
        var other = Attachment(entry, Unique("o") + ".mp3", ".mp3");
        var browser = site.Admin();
        var html = browser.Get("/admin/FilesAll_Annex.aspx");
        Assert.Contains("onclick=\"btnAup('" + ext + "')\"", html);

        // Code 4 on FilesAll_Annex filters by the extension in selectid, leaving one record on the
        // page.
        html = browser.Post("/admin/FilesAll_Annex.aspx", ("actions", "4"), ("selectid", ext));
        Assert.Contains("<span id=\"lblRecordCount\">1</span>", html);
        Assert.Contains("value='" + match + "'", html);
        Assert.DoesNotContain("value='" + other + "'", html);
        Assert.Contains("<A title='" + matchName.Replace("'", "&#39;") + "'", html);

        site.Admin().Get("/admin/FilesAll_Annex.aspx");
        var path = Disk((string)site.Sql("select file_path from sylatec_upfile where fileid=@p0", match));
        // After deleting with code 2, the page must still hold the filter, so the other .mp3 stays
        // hidden. The entry itself is kept.
        html = browser.Post("/admin/FilesAll_Annex.aspx", ("actions", "2"), ("selectid", match.ToString()));
        Assert.Contains("alert('删除文件成功!')", html);
        Assert.DoesNotContain("value='" + other + "'", html);
        Assert.Equal(0, site.Count("select count(*) from sylatec_upfile where fileid=@p0", match));
        Assert.False(File.Exists(path));
        Assert.Equal(1, site.Count("select count(*) from sylatec_files_log where fileslog_id=@p0", entry));
    }
}
