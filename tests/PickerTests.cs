using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

// Pickers: the AutoComplete service answers a search as sPicker (web/js/common.js) asks it,
// and the ids and texts a pick puts into a page's fields are what the page saves.
public class PickerTests
{
    static HttpClient Http(Site s) => s.Http;

    // POSTs JSON to AutoComplete.asmx/<method> as siteCall does and returns the answer's "d".
    public static string Call(HttpClient http, string method, object args)
    {
        var r = http.PostAsync("AutoComplete.asmx/" + method, new StringContent(JsonSerializer.Serialize(args), Encoding.UTF8, "application/json")).Result;
        string body = r.Content.ReadAsStringAsync().Result;
        Assert.True(r.IsSuccessStatusCode, $"{(int)r.StatusCode} {method}: {body}");
        return JsonDocument.Parse(body).RootElement.GetProperty("d").GetString();
    }

    // A pick in the picker of a text box as the page's script makes it: the box's sPicker(mode, ...) call read from the
    // page, the AutoComplete.asmx list that mode asks for (siteModes in web/js/common.js; tab 1: its user groups), and the
    // token and text that the row's rcins* handler (4 user, 8 user with e-mail, 4n user group, 13 branch) puts into the
    // id field and the box; the first row whose text holds `row`.
    public static (string id, string text) Pick(Site s, string box, string search, string row, int tab = 0)
    {
        string mode = Regex.Match(Site.Attr(s.Tag(box), "onclick") ?? "", @"^sPicker\((\d+),this").Groups[1].Value;
        string list = mode switch
        {
            "7" or "8" or "4" => Call(s.Http, "getUserList2", new { sText = search, listtype = tab == 1 ? 9 : mode == "4" ? 6 : 3, tobjy = "", insChkBox = mode == "4", tobjn = "" }),
            "11" or "12" => Call(s.Http, "getSubeList2", new { searchText = search }),
            _ => ""
        };
        Assert.True(mode != "" && list != "", $"no picker rows for {box}: {s.Tag(box)}");
        foreach (Match m in Regex.Matches(list, @"rcins(4|8|4n|13)\((?:event,|this,)?""([^""]+)""(?:,this)?(?:,(\d+),(\d+))?[^>]*>([^<]*)<"))
        {
            string text = WebUtility.HtmlDecode(m.Groups[5].Value);
            if (!text.Contains(row)) continue;
            if (m.Groups[3].Success) text = text[..int.Parse(m.Groups[3].Value)];
            if (m.Groups[1].Value == "8") text += " [" + Regex.Match(list, "id=\"chkeml" + m.Groups[4].Value + @""" type=""checkbox"" title=""([^""]*)""").Groups[1].Value + "]";
            return (m.Groups[1].Value == "8" ? m.Groups[2].Value : m.Groups[2].Value.Replace("?", ""), text.Replace(';', ',').Trim());
        }
        throw new Xunit.Sdk.XunitException($"{row} is not offered by the picker of {box}: {list}");
    }

    // The selected (else the first) value of a drop-down list.
    static string Sel(Site s, string id)
    {
        string select = Regex.Match(s.Html, @"<select[^>]*\bid=""" + id + @"""[^>]*>[\s\S]*?</select>").Value;
        var o = Regex.Match(select, @"<option selected=""selected"" value=""([^""]*)""");
        return WebUtility.HtmlDecode((o.Success ? o : Regex.Match(select, @"<option[^>]*value=""([^""]*)""")).Groups[1].Value);
    }

    [Fact]
    public void SearchReturnsSeededUnitAndUserOnlyWithSession()
    {
        using var s = new Site().SignIn("admin", "admin123");
        string units = Call(Http(s), "pvtSearch", new { searchText = "Bilgi", jprmt = 1, xpr = false, tobjy = "", tobjn = "" });
        Assert.Matches(@"rcins3\(this,3\);"">Bilgi İşlem", units);
        string users = Call(Http(s), "getUserList2", new { sText = "Sistem", listtype = 3, tobjy = "", insChkBox = false, tobjn = "" });
        Assert.Matches(@"rcins4\(""1"",this,\d+,0,0\);'>Sistem Yöneticisi", WebUtility.HtmlDecode(users));

        using var anon = new HttpClient { BaseAddress = Site.Root };
        Assert.Equal("", Call(anon, "pvtSearch", new { searchText = "Bilgi", jprmt = 1, xpr = false, tobjy = "", tobjn = "" }));
    }

    [Fact]
    public void PickedSenderSubjectAndUserAreSavedByNewIncomingDocument()
    {
        string code = "P" + Guid.NewGuid().ToString("N")[..7], no = "PK-" + code;
        using var s = new Site().SignIn("admin", "admin123");
        s.Get("dolapklasor.aspx").Post("_", ("btnana", "x"), ("txt1", code), ("txt2", "Konu " + code), ("txt2x", "10"));
        var http = Http(s);

        s.Get("gelenevrak_yeni.aspx");
        // sPicker(3,...) with the page's own tobjy/tobjn, tab "Birimler"; rcins3(this,id) puts id and text in.
        var args = Regex.Match(Site.Attr(s.Tag("txtRecipients"), "onclick") ?? "", @"sPicker\(3,this,'([^']*)',null,null,'([^']*)'\)");
        var sender = Regex.Match(Call(http, "pvtSearch", new { searchText = "Bilgi", jprmt = 1, xpr = false, tobjy = args.Groups[1].Value, tobjn = args.Groups[2].Value }),
            @"rcins3\(this,(\d+)\);"">([^<]*)<");
        Assert.True(sender.Success, "no unit to pick as sender");
        // a single subject (sKlasorler2, prmt 2); rcins2 puts its id and its name without "[code] ".
        var konu = Regex.Match(Call(http, "sKlasorler2", new { prefixText = code, prmt = 2 }), @"rcins2\((\d+),this,1,2,0\);"">\[[^\]]*\] ([^<]*)<");
        Assert.True(konu.Success, "subject not found");
        // sPicker(6,...) forward to users; rcins8 keeps "id;" and "text ; ".
        var user = Regex.Match(Call(http, "getUserList2", new { sText = "Sistem", listtype = 3, tobjy = "", insChkBox = true, tobjn = "" }),
            @"rcins8\(""\??(\d+)"",this,(\d+),\d+\);'>([^<]*)<");
        Assert.True(user.Success, "no user to pick");
        string userText = WebUtility.HtmlDecode(user.Groups[3].Value)[..int.Parse(user.Groups[2].Value)];

        s.Post("_", ("btnkaydet", "x"), ("idRecipients", sender.Groups[1].Value), ("txtRecipients", WebUtility.HtmlDecode(sender.Groups[2].Value)),
            ("idkonusu", konu.Groups[1].Value), ("txtkonusu", WebUtility.HtmlDecode(konu.Groups[2].Value)),
            ("idtxtusers", user.Groups[1].Value + ";"), ("txtusers", userText + " ; "),
            ("txtevrakno", no), ("txttarih", DateTime.Today.ToString("dd.MM.yyyy")), ("txtgelissekli", "1"), ("txtturu", "0"),
            ("drpbilgiEdinme", "0"), ("drparsivFormati", "0"), ("drpLanguages", "0"), ("drpBirim", Sel(s, "drpBirim")), ("drpOnayci", "1;0"));

        Assert.True(s.Path == "/gelenevrak_son.aspx", WebUtility.HtmlDecode(s.Html));
        Assert.Contains(">" + no + "<", s.Html);
        Assert.Contains(">" + code + "<", s.Html);
    }

    // A task shared with the user picked in txtusers is in his shared tasks, not in another user's.
    [Fact]
    public void TaskIsSharedWithThePickedUserOnly()
    {
        string title = "Görev " + Guid.NewGuid().ToString("N")[..8], u = SearchActionsTests.User(), v = SearchActionsTests.User();
        using var s = new Site().SignIn("admin", "admin123").Get("gorevyeni.aspx");
        var (id, name) = Pick(s, "txtusers", u, u);
        s.Post("_", ("btnkaydet", "x"), ("TextBox1", title), ("TextBox2", "Ortak iş"), ("drpOncelik", Sel(s, "drpOncelik")),
            ("drpIslemDrm", Sel(s, "drpIslemDrm")), ("idtxtusers", id + ";"), ("txtusers", name + " ; "));
        Assert.Contains("disabled", s.Tag("txtusers"));     // saved: the form is closed
        using (var o = new Site().SignIn(u, "p4ss"))
            Assert.Contains(title, WebUtility.HtmlDecode(o.Get("gorevler.aspx?@=4").Html));
        using (var w = new Site().SignIn(v, "p4ss"))
            Assert.DoesNotContain(title, WebUtility.HtmlDecode(w.Get("gorevler.aspx?@=4").Html));
    }

    // An announcement for the user picked in txtusers reaches him only, one for a picked user group its members
    // only; one for the branch picked in txtSube01 (its signed key) reaches the branch's users.
    [Fact]
    public void AnnouncementReachesThePickedUserGroupOrBranchOnly()
    {
        string t1 = "Duyuru " + Guid.NewGuid().ToString("N")[..8], t2 = "Duyuru " + Guid.NewGuid().ToString("N")[..8], t3 = "Duyuru " + Guid.NewGuid().ToString("N")[..8],
            u = SearchActionsTests.User(), v = SearchActionsTests.User(), g = "Grup <b>" + v + "</b>";   // the picker shows a name as typed
        Site.Sql($@"INSERT INTO UserGroups (groupName) VALUES ('{g}');
            INSERT INTO UserGroups2Sb (grpId, sbID) SELECT groupId, 1 FROM UserGroups WHERE groupName = '{g}';
            INSERT INTO User2UserGroups (grpId, usrId) SELECT x.groupId, u.urid FROM UserGroups x, Users u WHERE x.groupName = '{g}' AND u.username = '{v}';");
        using var s = new Site().SignIn("admin", "admin123").Get("duyuru_yeni.aspx");
        var (id, name) = Pick(s, "txtusers", u, u);
        s.Post("_", ("btnkaydet", "x"), ("TextBox1", t1), ("htmlEditor1", "<p>x</p>"), ("idtxtusers", id + ";"), ("txtusers", name + " ; "));
        Assert.Contains("Duyuru yayınlandı.", s.Html);
        (id, name) = Pick(s.Get("duyuru_yeni.aspx"), "txtusers", g, g, tab: 1);
        s.Post("_", ("btnkaydet", "x"), ("TextBox1", t3), ("htmlEditor1", "<p>x</p>"), ("idtxtusers", id + ";"), ("txtusers", name + " ; "));
        Assert.Contains("Duyuru yayınlandı.", s.Html);
        var (sb, sbName) = Pick(s.Get("duyuru_yeni.aspx"), "txtSube01", "", "Merkez Şube");
        s.Post("_", ("btnkaydet", "x"), ("TextBox1", t2), ("htmlEditor1", "<p>x</p>"), ("idSube01", sb + ";"), ("txtSube01", sbName + " ; "));
        Assert.Contains("Duyuru yayınlandı.", s.Html);

        using (var o = new Site().SignIn(u, "p4ss"))
        {
            string own = WebUtility.HtmlDecode(o.Get("mmenu.aspx").Html);
            Assert.Contains(t1, own);
            Assert.DoesNotContain(t3, own);
        }
        using var w = new Site().SignIn(v, "p4ss");
        string menu = WebUtility.HtmlDecode(w.Get("mmenu.aspx").Html);
        Assert.DoesNotContain(t1, menu);
        Assert.Contains(t2, menu);
        Assert.Contains(t3, menu);
    }
}
