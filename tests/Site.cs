/*
 * Wraps HttpClient so a test acts like a browser: each Site has its own cookie container, so an
 * instance from Admin() carries the login cookie while a plain new Site() stays anonymous.
 * Redirects are not followed, so a 302 and its Location reach the caller for AssertRedirect to
 * check. Every call blocks on .Result. Turning off parallel runs keeps tests one after another
 * against the one running site and its shared mail folder.
 */
using System.Net;
using System.Text.Json;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A browser session on the running site (scripts/test.sh starts it): cookies kept, redirects not followed.</summary>
public class Site
{
    public static readonly string Address = Environment.GetEnvironmentVariable("SITE_ADDRESS") ?? "http://127.0.0.1:8080";
    public readonly HttpClient Client;

    public Site()
    {
        var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
        Client = new HttpClient(handler) { BaseAddress = new Uri(Address) };
    }

    public static Site Admin()
    {
        var site = new Site();
        // Login must answer with a redirect to /Admin; otherwise the assertion fails before any
        // admin call is made.
        var r = site.Post("/Admin/Login", ("txt_taikhoan", "admin@shop.example"), ("txt_matkhau", "admin123"));
        Assert.Equal("/Admin", r.Headers.Location?.OriginalString);
        return site;
    }

    public HttpResponseMessage Get(string path) => Client.GetAsync(path).Result;

    public string Page(string path)
    {
        var r = Get(path);
        // Any status but 200, a redirect included, fails the test here.
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        return r.Content.ReadAsStringAsync().Result;
    }

    public HttpResponseMessage Post(string path, params (string, string)[] fields) =>
        Client.PostAsync(path, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)))).Result;

    /// <summary>A multipart form POST with one file (field "file") beside the text fields, names quoted as browsers send them.</summary>
    public HttpResponseMessage Upload(string path, byte[] file, string fileName, params (string, string)[] fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var (name, value) in fields)
        {
            var text = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(value));
            text.Headers.ContentDisposition = new("form-data") { Name = "\"" + name + "\"" };
            form.Add(text);
        }
        var part = new ByteArrayContent(file);
        part.Headers.ContentDisposition = new("form-data") { Name = "\"file\"", FileName = "\"" + fileName + "\"" };
        // The file part is always sent as image/png, whatever the file name.
        part.Headers.ContentType = new("image/png");
        form.Add(part);
        return Client.PostAsync(path, form).Result;
    }

    public JsonElement Json(string path, params (string, string)[] fields)
    {
        var r = Post(path, fields);
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        return JsonDocument.Parse(r.Content.ReadAsStringAsync().Result).RootElement;
    }

    // The page's text with entities decoded (Razor and HttpUtility.HtmlEncode write à, ô ... as &#224;, &#244;).
    public string Text(string path) => WebUtility.HtmlDecode(Page(path));

    // Every page of a paged list, one after the other.
    public string AllPages(string path)
    {
        var all = "";
        for (int p = 1; ; p++)
        {
            var html = Page(path + "?page=" + p);
            all += html;
            // Reads pages 1, 2, ... and stops at the first page without a link to the next, e.g.
            // page 2 lacking page=3"; entities are decoded once over the joined text.
            if (!html.Contains("page=" + (p + 1) + "\"")) return WebUtility.HtmlDecode(all);
        }
    }

    public static void AssertRedirect(HttpResponseMessage r, string to)
    {
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        // Location is compared as the raw string, so the site's relative paths match exactly.
        Assert.Equal(to, r.Headers.Location?.OriginalString);
    }

    /// <summary>
    /// Appends the first 8 hex digits of a new GUID, e.g. Shopcat followed by 8 lower-case hex
    /// characters.
    /// </summary>
    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
}
