using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Sylatec.Tests;

// Starts ./start on a free port over a copy of the built site with a fresh database, and stops it.
public sealed class Site : IDisposable
{
    public readonly string Root, Url;
    readonly Process process;

    public Site()
    {
        var repo = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        Root = Path.Combine(Path.GetTempPath(), "sylatec-test-" + Guid.NewGuid().ToString("N"));
        Copy(Path.Combine(repo, "site"), Root);
        File.Delete(Path.Combine(Root, "App_Data/sylatec.db"));
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = "http://127.0.0.1:" + port;
        var info = new ProcessStartInfo(Path.Combine(repo, "start")) { RedirectStandardOutput = true, RedirectStandardError = true };
        info.Environment["SITE"] = Root;
        info.Environment["PORT"] = port.ToString();
        info.Environment["FCGI_PORT"] = (port > 60000 ? port - 1000 : port + 1000).ToString();
        process = Process.Start(info);
        using var client = new HttpClient();
        for (var until = DateTime.Now.AddSeconds(90); ; Thread.Sleep(500))
        {
            try { if (client.GetAsync(Url + "/close.aspx").Result.StatusCode == HttpStatusCode.OK) break; }
            catch (Exception) when (DateTime.Now < until) { }
        }
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (var d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }

    public Browser Browser() => new Browser(Url);

    // A browser that came in through the home page, as the front pages require (StateOpenClose cookie).
    public Browser Visitor()
    {
        var browser = Browser();
        browser.Get("/");
        return browser;
    }

    // A browser logged in as the seeded admin through the login page and its captcha.
    public Browser Admin()
    {
        var browser = Browser();
        browser.Get("/admin/admin_login.aspx");
        browser.Post("/admin/admin_login.aspx", ("txtUserName", "admin"), ("txtUserPwd", "admin"), ("txtCheckCode", browser.Captcha()), ("Button1", "登录"));
        Assert.NotNull(browser.Cookie("login"));
        return browser;
    }

    // Runs SQL against the test database and gives the first column of the first row.
    public object Sql(string sql, params object[] values)
    {
        using var db = new SqliteConnection("Data Source=" + Path.Combine(Root, "App_Data/sylatec.db") + ";Pooling=False");
        db.Open();
        using var command = new SqliteCommand(sql, db);
        for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
        return command.ExecuteScalar();
    }

    public long Count(string sql, params object[] values) => Convert.ToInt64(Sql(sql, values));

    // The bytes the site serves at `url`, or null when it does not answer 200.
    public byte[] Served(string url)
    {
        using var client = new HttpClient();
        var response = client.GetAsync(Url + url).Result;
        return response.StatusCode == HttpStatusCode.OK ? response.Content.ReadAsByteArrayAsync().Result : null;
    }

    public void Dispose()
    {
        try { Process.Start("kill", "-INT " + process.Id).WaitForExit(); process.WaitForExit(10000); } catch (Exception) { }
        try { Directory.Delete(Root, true); } catch (Exception) { }
    }
}

// Values the tests make: a name no other row has, and a password hashed the way the site stores it.
public static class Make
{
    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];

    public static string Md5(string text) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(text)));
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

// A browser of its own: cookies, the last page, and Web Forms posts with the page's hidden fields.
public sealed class Browser
{
    public readonly CookieContainer Cookies = new();
    readonly HttpClient client;
    readonly string url;
    public string Html = "", Location = "";
    public HttpStatusCode Status;

    public Browser(string url)
    {
        this.url = url;
        client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false });
    }

    // GETs a page, following redirects, and keeps its HTML.
    public string Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, Absolute(path)));

    public string Cookie(string name) => Cookies.GetCookies(new Uri(url))[name]?.Value;

    public void SetCookie(string name, string value) => Cookies.Add(new Uri(url), new Cookie(name, value));

    // Posts the current page's form back: its hidden and text fields, then the given ones.
    // A value of type (string name, byte[] data) is sent as a file.
    public string Post(string path, params (string name, object value)[] fields)
    {
        var values = new Dictionary<string, object>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase))
        {
            var type = Attribute(m.Value, "type")?.ToLower() ?? "text";
            var name = Attribute(m.Value, "name");
            if (name == null || type is "submit" or "button" or "image" or "file" or "reset") continue;
            if (type is "checkbox" or "radio" && !Regex.IsMatch(m.Value, "checked", RegexOptions.IgnoreCase)) continue;
            values[name] = WebUtility.HtmlDecode(Attribute(m.Value, "value") ?? (type is "checkbox" or "radio" ? "on" : ""));
        }
        foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            var option = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected", RegexOptions.IgnoreCase);
            if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            if (option.Success) values[m.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Success ? option.Groups[1].Value : option.Groups[2].Value);
        }
        foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            values[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
        foreach (var (name, value) in fields)
            if (value == null) values.Remove(name); else values[name] = value;
        var form = new MultipartFormDataContent();
        foreach (var (name, value) in values)
            if (value is ValueTuple<string, byte[]> file)
            {
                var part = new ByteArrayContent(file.Item2);
                part.Headers.ContentType = new("application/octet-stream");
                form.Add(part, name, file.Item1);
            }
            else form.Add(new StringContent(value.ToString()), name);
        return Send(new HttpRequestMessage(HttpMethod.Post, Absolute(path)) { Content = form });
    }

    // Posts the page back as a click on the control named `target` (a link button, an AutoPostBack field).
    public string Click(string path, string target, params (string name, object value)[] fields) =>
        Post(path, [("__EVENTTARGET", target), ("__EVENTARGUMENT", ""), .. fields]);

    // Uploads are named by the second: waits for a new second so that two uploads never share a file.
    static DateTime lastUpload;

    public string Upload(string path, string field, string button, string fileName, byte[] data)
    {
        while (DateTime.Now.ToString("yyyyMMddHHmmss") == lastUpload.ToString("yyyyMMddHHmmss")) Thread.Sleep(100);
        lastUpload = DateTime.Now;
        return Post(path, (field, (fileName, data)), (button, "上传"));
    }

    // The table row of the current page that holds `text`.
    public string Row(string text) =>
        Regex.Matches(Html, "<tr[ >](?:(?!</tr>).)*</tr>", RegexOptions.Singleline).First(m => m.Value.Contains(text)).Value;

    // The __doPostBack target of the link named `control` in the table row that shows `text`.
    public string RowTarget(string text, string control) =>
        Regex.Match(Row(text), "__doPostBack\\(&#39;([^&]*" + control + ")&#39;").Groups[1].Value;

    // The name of the checkbox in the table row that shows `text`.
    public string RowCheckbox(string text) => Regex.Match(Row(text), "type=\"checkbox\" name=\"([^\"]+)\"").Groups[1].Value;

    // Fills in the captcha from the CheckCode cookie that the captcha image sets.
    public string Captcha()
    {
        Send(new HttpRequestMessage(HttpMethod.Get, Absolute("/admin/CheckCode.aspx")), keep: false);
        return Cookie("CheckCode");
    }

    string Send(HttpRequestMessage request, bool keep = true)
    {
        var response = client.SendAsync(request).Result;
        var body = response.Content.ReadAsStringAsync().Result;
        if (!keep) return body;
        Status = response.StatusCode;
        Location = response.Headers.Location?.ToString() ?? Location;
        if ((int)Status is 301 or 302 or 303)
            return Send(new HttpRequestMessage(HttpMethod.Get, new Uri(request.RequestUri, response.Headers.Location)));
        return Html = body;
    }

    Uri Absolute(string path) => new Uri(new Uri(url), path);

    static string Attribute(string tag, string name)
    {
        var m = Regex.Match(tag, "\\b" + name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);
        return !m.Success ? null : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
    }
}
