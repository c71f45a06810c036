using System.Net;
using System.Text.RegularExpressions;

// A browser stand-in for the tests: keeps cookies, follows redirects, posts a page's form back.
public class Site : IDisposable
{
    public static readonly Uri Root = new Uri("http://127.0.0.1:8080/");
    readonly HttpClient http;
    readonly CookieContainer cookies = new CookieContainer();

    public Uri Url { get; private set; }
    public string Html { get; private set; } = "";
    public string Path => Url.AbsolutePath;

    public Site()
    {
        http = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = true })
        { BaseAddress = Root, Timeout = TimeSpan.FromMinutes(3) };
    }

    // The site's own client (with its cookies), for service calls and downloads.
    public HttpClient Http => http;

    // The session id: the links the pages sign carry a hash of it.
    public string SessionId => cookies.GetCookies(Root)["ASP.NET_SessionId"].Value;

    // Puts in place, through psql, what a host or an earlier job leaves in the database.
    public static string Sql(string sql)
    {
        var p = new System.Diagnostics.ProcessStartInfo("psql", "-h 127.0.0.1 -p 5433 -U edys -d edys -v ON_ERROR_STOP=1 -tAq")
        { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        p.Environment["PGPASSWORD"] = "edys";
        using var pr = System.Diagnostics.Process.Start(p);
        pr.StandardInput.Write("SET search_path = dbo, public;\n" + sql);
        pr.StandardInput.Close();
        string o = pr.StandardOutput.ReadToEnd(), e = pr.StandardError.ReadToEnd();
        pr.WaitForExit();
        Assert.True(pr.ExitCode == 0, e);
        return o.Trim();
    }

    public Site Get(string page) => Read(http.GetAsync(page).Result);

    // Posts the form of the current page with its fields (__VIEWSTATE, __EVENTVALIDATION, inputs)
    // and the given values; an ImageButton click is given as its name and posts name.x/name.y.
    public Site Post(string imageButton, params (string name, string value)[] values)
    {
        var fields = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            string name = Attr(input.Value, "name"), type = (Attr(input.Value, "type") ?? "text").ToLowerInvariant();
            if (name == null || type == "submit" || type == "image" || type == "button") continue;
            if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(input.Value, @"\bchecked\b")) continue;
            fields[name] = Attr(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (var (name, value) in values) fields[name] = value;
        fields[imageButton + ".x"] = "5";
        fields[imageButton + ".y"] = "5";
        string action = WebUtility.HtmlDecode(Regex.Match(Html, @"<form\b[^>]*\baction=""([^""]*)""").Groups[1].Value);
        return Read(http.PostAsync(new Uri(Url, action), new FormUrlEncodedContent(fields)).Result);
    }

    public static string Attr(string tag, string name)
    {
        var m = Regex.Match(tag, @"\b" + Regex.Escape(name) + @"=""([^""]*)""", RegexOptions.IgnoreCase);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    // The selected option of each <select> with a value (Post sends only <input> fields).
    public static (string, string)[] Selects(Site s) =>
        Regex.Matches(s.Html, @"<select\b[^>]*\bname=""([^""]+)""[^>]*>(.*?)</select>", RegexOptions.Singleline)
            .Select(m => (m.Groups[1].Value, Regex.Match(m.Groups[2].Value, @"<option[^>]*selected=""selected""[^>]*value=""([^""]*)""") is var o && o.Success
                ? o.Groups[1].Value : Regex.Match(m.Groups[2].Value, @"<option[^>]*value=""([^""]*)""").Groups[1].Value))
            .Where(x => x.Item2 != "").Select(x => (x.Item1, WebUtility.HtmlDecode(x.Item2))).ToArray();

    // The tag of the element with the given id.
    public string Tag(string id) => Regex.Match(Html, @"<[a-z]+\b[^>]*\bid=""" + Regex.Escape(id) + @"""[^>]*>", RegexOptions.IgnoreCase).Value;

    Site Read(HttpResponseMessage response)
    {
        Url = response.RequestMessage.RequestUri;
        Html = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode} at {Url}:\n{Html}");
        return this;
    }

    public Site SignIn(string user, string password) =>
        Get("elogin.aspx").Post("btnLogin", ("kullaniciadi", user), ("kullanicisifresi", password));

    public void Dispose() => http.Dispose();
}
