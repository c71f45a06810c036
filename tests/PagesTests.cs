using System.Net;
using System.Text.RegularExpressions;
using Xunit.Abstractions;

// Every menu page and every served file in web/ opens with its markup compiled.
public class PagesTests
{
    readonly ITestOutputHelper output;
    public PagesTests(ITestOutputHelper output) => this.output = output;

    static readonly string[] CompileMarks =
        { "Compilation Error", "Parser Error", "System.Web.HttpParseException", "System.Web.Compilation.CompilationException", "System.Web.HttpCompileException" };

    static string Web
    {
        get
        {
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "run.sh"))) d = d.Parent;
            return Path.Combine(d.FullName, "web");
        }
    }

    // The first line of an error page: the compiler's CS line, else the exception message, else its title.
    static string FirstLine(string html)
    {
        var m = Regex.Match(html, @"\bCS\d{4}:[^<\r\n]*");
        if (!m.Success) m = Regex.Match(html, @"<h2[^>]*>([\s\S]*?)</h2>");
        if (!m.Success) m = Regex.Match(html, @"<h1[^>]*>([\s\S]*?)</h1>");
        string s = m.Groups.Count > 1 && m.Groups[1].Success ? m.Groups[1].Value : m.Value;
        return WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", "")).Trim().Split('\n')[0];
    }

    // Opens each URL signed in (signing in again when a page ended the session) and returns the
    // pages whose markup did not compile or (when notFoundFails) that are not there; pages failing in their own code are printed.
    List<string> Open(IEnumerable<string> urls, bool notFoundFails)
    {
        var failures = new List<string>();
        using var site = new Site();
        site.SignIn("admin", "admin123");
        foreach (string url in urls)
        {
            int status = 200;
            for (int attempt = 0; attempt < 2; attempt++)
            {
                status = 200;
                try { site.Get(url); }
                catch (Xunit.Sdk.XunitException e) { status = int.Parse(Regex.Match(e.Message, @"\d{3}").Value); }
                if (status != 200 || (site.Path != "/ivldusr.aspx" && site.Path != "/elogin.aspx")) break;
                site.SignIn("admin", "admin123");
            }
            if (status == 404 && notFoundFails) failures.Add($"{url}: 404 not found");
            else if (CompileMarks.Any(site.Html.Contains) || (status == 500 && Regex.IsMatch(site.Html, @"\bCS\d{4}:")))
                failures.Add($"{url}: {FirstLine(site.Html)}");
            else if (status != 200) output.WriteLine($"runtime {status} {url}: {FirstLine(site.Html)}");
        }
        return failures;
    }

    [Fact]
    public void EveryMenuPageOpensCompiled()
    {
        using var site = new Site();
        site.SignIn("admin", "admin123");
        var links = Regex.Matches(site.Html, @"<a\b[^>]*\btarget=""frm1""[^>]*>")
            .Select(a => Site.Attr(a.Value, "href")).Where(h => !string.IsNullOrEmpty(h)).Distinct().ToList();
        Assert.True(links.Count > 50, $"menu has {links.Count} links");
        var failures = Open(links, true);
        Assert.True(failures.Count == 0, string.Join("\n", failures));
    }

    [Fact]
    public void EveryServedFileOpensCompiled()
    {
        var files = Directory.EnumerateFiles(Web, "*.as?x", SearchOption.AllDirectories)
            .Where(f => f.EndsWith(".aspx") || f.EndsWith(".asmx") || f.EndsWith(".ashx"))
            .Select(f => Path.GetRelativePath(Web, f).Replace('\\', '/')).Where(f => !f.StartsWith("bin/")).OrderBy(f => f).ToList();
        // These files exist in web/, so a 404 can only be the page's own answer (ImgViewer without a name).
        var failures = Open(files, false);
        Assert.True(failures.Count == 0, string.Join("\n", failures));
    }
}
