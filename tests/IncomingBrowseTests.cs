/*
 * Drives the running web site end to end through a `Site` session, which fetches pages, posts
 * forms and exposes the current path, query and HTML that the assertions check. Most tests sign in
 * with `Admin`, then call `Register`, which files a document under a unique subject and leaves the
 * session on its detail page. The test saves that detail URL so it can return after visiting other
 * pages. `Selects`, `Click` and `Raise` build WebForms postbacks, and regular expressions pull
 * links, table rows and postback targets out of the HTML. `SecondUser` creates a user through the
 * administration pages so that one test can run a second signed-in session as an approver.
 */
using System.Net;
using System.Text.RegularExpressions;

// Incoming documents: browse and view, edit, forward (havale), forwarding inbox, approve,
// track and cancel forwardings, send back, reply; through the running site.
public class IncomingBrowseTests
{
    // The selected option of each <select> of the page (the helper posts only <input> fields).
    static (string, string)[] Selects(Site s)
    {
        // For each select element, the value sent is its option marked selected, or else its first
        // option with a value; a select with neither is left out.
        var r = new List<(string, string)>();
        // Singleline lets `.*?` span line breaks, and the lazy match stops at the first closing
        // tag, so each select is captured on its own. The name must sit in the opening tag.
        foreach (Match m in Regex.Matches(s.Html, @"<select\b[^>]*\bname=""([^""]+)""[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            // The pattern needs `selected` to come before `value` inside the option tag; the
            // fallback on the next line takes the first option when no selected one matches.
            var o = Regex.Match(m.Groups[2].Value, @"<option[^>]*selected=""selected""[^>]*value=""([^""]*)""");
            if (!o.Success) o = Regex.Match(m.Groups[2].Value, @"<option[^>]*value=""([^""]*)""");
            // The option value is HTML-decoded so entity-encoded characters are posted as the text
            // a browser would submit.
            if (o.Success) r.Add((m.Groups[1].Value, WebUtility.HtmlDecode(o.Groups[1].Value)));
        }
        return r.ToArray();
    }

    // Clicks an asp:Button: its name goes with the form and the selects.
    static Site Click(Site s, string button, params (string, string)[] values) =>
        s.Post(button, Selects(s).Concat(new[] { (button, "x") }).Concat(values).ToArray());

    /// <summary>
    /// Returns the decoded text between the tag with this id and the next `&lt;/`. When nothing
    /// matches, `Groups[1].Value` is an empty string. The id is put into the pattern unescaped.
    /// </summary>
    static string Text(Site s, string id) =>
        WebUtility.HtmlDecode(Regex.Match(s.Html, @"id=""" + id + @"""[^>]*>(.*?)</", RegexOptions.Singleline).Groups[1].Value);

    // First link to the page in an onclick/href/src of the current page.
    static string Link(string html, string page) =>
        Regex.Match(WebUtility.HtmlDecode(html), Regex.Escape(page) + @"\?[^'""]+").Value;

    // Registers an incoming document from a free-text sender in the registry unit, approved by the administrator
    // (no receivers: it goes to him as the authorised user), and opens its detail page.
    static Site Register(Site s, string subject)
    {
        s.Get("gelenevrak_yeni.aspx");
        // An empty `idRecipients` with a text in `txtRecipients` registers the sender as free
        // text. The subject goes into `txtkonusu_ex` and the document number is built from it, so
        // both are unique to this run.
        Click(s, "btnkaydet", ("txtRecipients", "Deneme Kurumu"), ("idRecipients", ""), ("txtevrakno", "NO-" + subject),
            ("txttarih", DateTime.Today.ToString("dd.MM.yyyy")), ("txtkonusu", "Genel Yazışmalar"), ("idkonusu", "1"),
            ("txtkonusu_ex", subject), ("drpOnayci", "1;0"));
        // A successful save lands on a page whose path contains `gelenevrak_son`; anything else
        // means validation stopped the form.
        Assert.Contains("gelenevrak_son", s.Path);
        s.Get("gelenevrak.aspx");
        // Finds the list row whose `GoIFrame_v2` call opens a detail URL and is followed, after a
        // line break, by the subject. Decoding first turns `&amp;` in that URL back into `&`.
        var row = Regex.Match(WebUtility.HtmlDecode(s.Html), @"GoIFrame_v2\(this,'(gelenevrak_detay\.aspx\?[^']+)'\);"">[^<]*<br />\s*" + Regex.Escape(subject));
        Assert.True(row.Success, "registered document not in the list:\n" + s.Html);
        // `Get` returns the same session, so callers keep working on the detail page and can read
        // its URL from `s.Url`.
        return s.Get(row.Groups[1].Value);
    }

    static Site Admin() { var s = new Site(); s.SignIn("admin", "admin123"); return s; }

    [Fact]
    public void RegisteredDocumentIsListedAndShownInDetailAndPreview()
    {
        using var s = Admin();
        // Six hex characters of a new GUID make the subject distinct from documents left by
        // earlier runs. The tests below build their subjects the same way.
        string subject = "Göz atma " + Guid.NewGuid().ToString("N")[..6];
        Register(s, subject);
        Assert.Equal("/gelenevrak_detay.aspx", s.Path);
        Assert.Contains(subject, Text(s, "lblkonu"));
        Assert.Equal("Deneme Kurumu", Text(s, "lblgeldigiyer"));
        Assert.Equal("Aktif", Text(s, "lblkayitdrm"));

        // The preview is the page loaded by the `frmonizle` iframe; its `src` is followed
        // directly.
        s.Get(Site.Attr(s.Tag("frmonizle"), "src"));
        Assert.Equal("/gelenevrak_onizle.aspx", s.Path);
        Assert.Contains("Deneme Kurumu", s.Html);

        // The list opened with `@=2` must not show the new document.
        s.Get("gelenevrak.aspx?@=2");
        Assert.Equal("/gelenevrak.aspx", s.Path);
        Assert.DoesNotContain(subject, WebUtility.HtmlDecode(s.Html));
    }

    [Fact]
    public void DetailRejectsLinkWithWrongHash()
    {
        using var s = Admin();
        // An `@@` value that does not belong to the `@` value sends the request to `timeout.aspx`
        // with query `@=5`.
        s.Get("gelenevrak_detay.aspx?@=1&@@=abc");
        Assert.Equal("/timeout.aspx", s.Path);
        Assert.Equal("?@=5", s.Url.Query);
    }

    [Fact]
    public void EditChangesNumberUntilForwardingIsTakenUp()
    {
        using var s = Admin();
        string subject = "Düzelt " + Guid.NewGuid().ToString("N")[..6];
        Register(s, "Ön " + subject);
        Register(s, subject);
        // The detail URL and, below, the edit URL are kept so they can be requested again after
        // other pages have loaded.
        string detail = s.Url.PathAndQuery;
        Click(s, "btnDuzelt");
        Assert.Equal("/gelenevrak_duzelt.aspx", s.Path);
        string edit = s.Url.PathAndQuery;

        // An empty subject keeps the form open and shows the required-field label.
        Click(s, "btnkaydet", ("txtkonusu", ""));
        Assert.Contains("*Evrak Konusu", s.Html);

        // The new number is saved, and the detail page reloaded afterwards must show it.
        Click(s, "btnkaydet", ("txtevrakno", "YENI-42"), ("txtkonusu", subject));
        Assert.Equal("/gelenevrak_son2.aspx", s.Path);
        Assert.Contains("Gelen evrak güncellendi.", WebUtility.HtmlDecode(s.Html));
        s.Get(detail);
        Assert.Equal("YENI-42", Text(s, "lblEvrakNo"));

        // The registration routed the documents to the administrator; marking them seen takes the forwarding up.
        s.Get("gelenevrak_havale_yeni.aspx?@=1");
        Click(s, "btnAllOf");
        // After the forwarding has been taken up, the saved edit URL redirects to `timeout.aspx`
        // with `@=38` instead of opening the form.
        s.Get(edit);
        Assert.Equal("/timeout.aspx", s.Path);
        Assert.Equal("?@=38", s.Url.Query);
    }

    [Fact]
    public void EditPageAttachesAFileThatOpensAndIsRemoved()
    {
        using var s = Admin();
        string subject = "Ekli " + Guid.NewGuid().ToString("N")[..6];
        // The file body embeds the subject, so the byte comparison after download can only pass
        // for this run's upload.
        byte[] pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n% " + subject + "\n%%EOF\n");
        Register(s, subject);
        string detail = s.Url.PathAndQuery;
        Click(s, "btnDuzelt");
        // `up` is the first `multifileUpload.aspx` link on the edit page, and `list` is the `src`
        // of the `tmpFile` frame that lists the uploaded files.
        string up = Link(s.Html, "multifileUpload.aspx"), list = Site.Attr(s.Tag("tmpFile"), "src");

        // The "Ekle" dialog: a file and its description in the upload page's own fields.
        Assert.Contains("Tüm dosyalar başarılı", IncomingTests.Attach(s.Http, up, pdf, "ek.pdf", "ek açıklaması"));

        // The list as the dialog's close fills it (Hidden1 = "1"): the file opens; its select button takes it off the document.
        s.Get(list).Post("_", ("Hidden1", "1"));
        Assert.Contains("<td>ek.pdf</td><td>ek açıklaması</td>", WebUtility.HtmlDecode(s.Html));
        // The download link from the list must return exactly the uploaded bytes.
        Assert.Equal(pdf, s.Http.GetByteArrayAsync(Link(s.Html, "prepareFile.ashx")).Result);
        Assert.Contains("ek.pdf", s.Get(detail).Html);
        // The list is loaded and filled again because the previous line moved the session to the
        // detail page.
        s.Get(list).Post("_", ("Hidden1", "1"));
        // Posts the first button whose name ends in `lnksbSec`, which removes that file from the
        // document.
        s.Post(Regex.Match(s.Html, @"name=""([^""]*lnksbSec)""").Groups[1].Value);
        Assert.DoesNotContain("ek.pdf", s.Html);
        s.Get(detail);
        Assert.DoesNotContain("ek.pdf", s.Html);
    }

    // From the detail page: forwards to the given receivers; stays on the forwarding form.
    static void Forward(Site s, string ids, string names)
    {
        Click(s, "btnHavale");
        Assert.Equal("/gelenevrak_havale_yap.aspx", s.Path);
        // Receivers are posted as a semicolon-terminated id list with matching display names in
        // the same order.
        Click(s, "btnkaydet", ("idtxtusers", ids), ("txtusers", names), ("txthavaleaciklama", "gereğini rica ederim"));
    }

    [Fact]
    public void ForwardReachesInboxesAndCanBeSentBack()
    {
        using var s = Admin();
        string subject = "Havale " + Guid.NewGuid().ToString("N")[..6];
        Register(s, subject);
        string detail = s.Url.PathAndQuery;

        // Empty receiver fields are rejected and the form shows the selection message.
        Forward(s, "", "");
        Assert.Contains("Havale yapılacak kullanıcı/şube seçiniz!", s.Html);

        s.Get(detail);
        Forward(s, "+3;", "Bilgi İşlem;");
        // On success, the hidden field `idRecordStatus` is set to `goMaster`. The HTML is passed
        // as the failure message.
        Assert.True(Site.Attr(s.Tag("idRecordStatus"), "value") == "goMaster", s.Html);

        s.Get(detail);
        // Forwarding the same document to the same unit a second time is refused.
        Forward(s, "+3;", "Bilgi İşlem;");
        Assert.Contains("Daha önce aktif evrak havale yapılmış", WebUtility.HtmlDecode(s.Html));

        s.Get("gelenevrak_havale_yeni.aspx?@=4");
        Assert.Contains(subject, WebUtility.HtmlDecode(s.Html));
        s.Get("gelenevrak_havale_gelen.aspx?@=3");
        // Simulates the `drpBirim` autopostback by naming it in `__EVENTTARGET`, so the inbox is
        // reloaded for unit 3.
        s.Post("none", ("drpBirim", "3"), ("__EVENTTARGET", "drpBirim"));
        Assert.Contains(subject, WebUtility.HtmlDecode(s.Html));

        s.Get("gelenevrak_havale_yeni.aspx?@=1");
        // The tempered `(?:(?!</tr>).)*` keeps the match inside one table row, so the result is
        // exactly the row holding the subject.
        var row = Regex.Match(WebUtility.HtmlDecode(s.Html), @"<tr>(?:(?!</tr>).)*" + Regex.Escape(subject) + @"(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
        s.Get(Link(row, "gelenevrak_havale_iptal.aspx"));
        Assert.Contains(subject, Text(s, "Label3"));
        // The cancel form requires an explanation: an empty one only brings back the prompt.
        Click(s, "btnOkay", ("txtExplain", ""));
        Assert.Contains("Açıklama giriniz", WebUtility.HtmlDecode(s.Html));
        // With an explanation the forwarding is cancelled, and the document leaves the `@=1` list.
        Click(s, "btnOkay", ("txtExplain", "birimimizle ilgili değil"));
        s.Get("gelenevrak_havale_yeni.aspx?@=1");
        Assert.DoesNotContain(subject, WebUtility.HtmlDecode(s.Html));
    }

    // The menu names every mode of the forwarding inbox; "Bana Havale Edilenler" is the personal list, which holds a
    // document routed to the user.
    [Fact]
    public void MenuOffersEveryForwardingInbox()
    {
        using var s = Admin();
        string menu = WebUtility.HtmlDecode(s.Html), subject = "Bana " + Guid.NewGuid().ToString("N")[..6];
        // Collects the mode digit of every menu link to the forwarding inbox and sorts them.
        // `"01234"` means modes 0 through 4 appear, each exactly once.
        Assert.Equal("01234", string.Concat(Regex.Matches(menu, @"href=""gelenevrak_havale_yeni\.aspx\?@=(\d)""").Select(m => m.Groups[1].Value).Order()));
        Register(s, subject);
        // The link is found by its text, so the test does not depend on which mode number the
        // personal list uses.
        s.Get(Regex.Match(menu, @"href=""(gelenevrak_havale_yeni\.aspx\?@=\d)""[^>]*>Bana Havale Edilenler<").Groups[1].Value);
        Assert.Contains(subject, WebUtility.HtmlDecode(s.Html));
    }

    [Fact]
    public void ForwardingEndsBackOnItsDocument()
    {
        using var s = Admin();
        string subject = "Dönüş " + Guid.NewGuid().ToString("N")[..6];
        Register(s, subject);
        string detail = s.Url.PathAndQuery;
        Forward(s, "+3;", "Bilgi İşlem;");
        // the page's script reads idRecordStatus: on goMaster it goes back to the document the form was opened from
        Assert.Contains("siteGoMaster('idRecordStatus')", s.Html);
        Assert.Equal("goMaster", Site.Attr(s.Tag("idRecordStatus"), "value"));
        s.Get(detail);
        // The `btnHavaleDty` onclick passes the forwarding list's key to `WHavaleDty`. That key is
        // reused as the `@` parameter of `evrak_havale2xlist.aspx`.
        string list = Regex.Match(WebUtility.HtmlDecode(Site.Attr(s.Tag("btnHavaleDty"), "onclick")), @"WHavaleDty\('([^']+)'").Groups[1].Value;
        Assert.Contains("Bilgi İşlem", WebUtility.HtmlDecode(s.Get("evrak_havale2xlist.aspx?@=" + list).Html));
    }

    [Fact]
    public void ForwardedDocumentIsMarkedSeenFromItsRow()
    {
        using var s = Admin();
        string subject = "Görüldü " + Guid.NewGuid().ToString("N")[..6];
        Register(s, subject);
        s.Get("gelenevrak_havale_yeni.aspx?@=1");
        var row = Regex.Match(WebUtility.HtmlDecode(s.Html), @"<tr>(?:(?!</tr>).)*" + Regex.Escape(subject) + @"(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
        // The `Görüldü` link in the row posts back with a `gw1$…` event target, which is captured
        // here.
        var seen = Regex.Match(row, @"__doPostBack\('(gw1\$[^']+)','[^']*'\)"">Görüldü<");
        Assert.True(seen.Success, row);
        // The current selects are posted along with the event, so the list's dropdowns keep their
        // values in the postback.
        s.Post("none", Selects(s).Concat(new[] { ("__EVENTTARGET", seen.Groups[1].Value), ("__EVENTARGUMENT", "") }).ToArray());
        Assert.DoesNotContain(subject, WebUtility.HtmlDecode(s.Html));
        // A fresh load confirms the change was saved, not only left out of the postback response.
        Assert.DoesNotContain(subject, WebUtility.HtmlDecode(s.Get("gelenevrak_havale_yeni.aspx?@=1").Html));
    }

    [Fact]
    public void ForwardingsMadeAreTrackedAndCancelled()
    {
        using var s = Admin();
        string subject = "İzle " + Guid.NewGuid().ToString("N")[..6];
        Register(s, subject);
        string detail = s.Url.PathAndQuery;
        Forward(s, "+3;", "Bilgi İşlem;");

        s.Get("gelenevrak_havale_edilen.aspx?@=2");
        Assert.Contains(subject, WebUtility.HtmlDecode(s.Html));

        s.Get(detail);
        string list = Regex.Match(WebUtility.HtmlDecode(Site.Attr(s.Tag("btnHavaleDty"), "onclick")), @"WHavaleDty\('([^']+)'").Groups[1].Value;
        s.Get("evrak_havale2xlist.aspx?@=" + list);
        // A local function, so each call reads the page the session holds at that moment.
        string unitRow() => Regex.Match(WebUtility.HtmlDecode(s.Html), @"<tr>(?:(?!</tr>).)*Bilgi İşlem(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
        Assert.Contains("Onaylandı", unitRow());
        // Raises the first postback link in the unit's row. The row must then show `İptal`.
        s.Post("none", ("__EVENTTARGET", Regex.Match(unitRow(), @"__doPostBack\('([^']+)'").Groups[1].Value), ("__EVENTARGUMENT", ""));
        Assert.Contains("İptal", unitRow());
    }

    [Fact]
    public void ReplyOffersSenderAndOpensNewLetter()
    {
        using var s = Admin();
        string subject = "Yanıt " + Guid.NewGuid().ToString("N")[..6];
        Register(s, subject);
        Click(s, "btnYanitla");
        Assert.Equal("/gelenevrak_yanit.aspx", s.Path);
        Assert.Contains(subject, Text(s, "Label1"));
        Assert.Contains("Gönderen Kişi veya Kurum - (Deneme Kurumu)", s.Html);
        // Keeps only the first value of each `rbList` radio group, choosing one option per group
        // as a click would.
        var radio = Regex.Matches(s.Html, @"name=""(rbList\d)""[^>]*value=""([^""]*)""").Select(m => (m.Groups[1].Value, m.Groups[2].Value))
            .GroupBy(x => x.Item1).Select(g => g.First()).ToArray();
        s.Post("none", radio.Append(("btnkaydet", "x")).ToArray());
        Assert.Equal("/gidenevrak_yeni.aspx", s.Path);
    }

    /// <summary>
    /// The event target and argument are appended after the given values, so the server sees the
    /// named control as the postback's source.
    /// </summary>
    static Site Raise(Site s, string target, string argument, params (string, string)[] values) =>
        s.Post("_", values.Append(("__EVENTTARGET", target)).Append(("__EVENTARGUMENT", argument)).ToArray());

    // A second person made through the program: a user of branch 1 (group with an empty permission template),
    // member of the unit Bilgi İşlem; (user name, temporary password, id).
    static (string user, string pwd, string id) SecondUser(Site s)
    {
        // Shadows the outer `Click`: this one posts only the given values and the button, without
        // the page's selects.
        Site Click(Site s, string button, params (string, string)[] values) => s.Post("_", values.Append((button, "x")).ToArray());
        // The template and group names are built from the random user name, so each can be found
        // uniquely in the lists that follow.
        string u = "i" + Guid.NewGuid().ToString("N")[..8], t = "Sablon " + u, g = "Grup " + u;
        Click(s.Get("yetki_sablonlari_yeni.aspx"), "btnkaydet", ("TextBox1", t), ("TextBox2", "test"), ("CheckBox1", "on"));
        // `Single` throws unless exactly one row holds the new template's name.
        string row = Regex.Matches(WebUtility.HtmlDecode(s.Get("yetki_sablonlari.aspx").Html), @"<tr[\s\S]*?</tr>").Select(m => m.Value).Single(r => r.Contains(t));
        string tid = Regex.Match(row, @"egrup\('\?@=(\d+)").Groups[1].Value;
        Click(s.Get("kullanici_gruplariyeni.aspx"), "btnkaydet", ("TextBox1", g), ("TextBox2", "test"), ("CheckBox1", "on"), ("CheckBox2", "on"), ("drpPerms", tid));
        var http = s.Http;
        var r = http.PostAsync("AutoComplete.asmx/getSubeList2", new FormUrlEncodedContent(new Dictionary<string, string> { ["searchText"] = "" })).Result;
        // From the branch list returned by the autocomplete service, takes the key ending in `_1`.
        string h = Regex.Match(WebUtility.HtmlDecode(r.Content.ReadAsStringAsync().Result), @"rcins13\(this,""([0-9a-f]+_1)""").Groups[1].Value;
        s.Get("kullanici_yeni.aspx").Post("btnSubeRefresh", ("idSube01", h));
        var box = Regex.Match(WebUtility.HtmlDecode(s.Html), @"name=""(CheckBoxList1\$\d+)""[^>]*value=""(\d+)"" /><label[^>]*>" + g + "<");
        Assert.True(box.Success, s.Html);
        var pick = (box.Groups[1].Value, box.Groups[2].Value);
        // Raises the group checkbox's own postback before the save, with the branch and the
        // checkbox value posted again.
        Raise(s, pick.Item1, "", ("idSube01", h), pick);
        Click(s, "btnguncelle", ("idSube01", h), pick, ("permsIds", tid), ("DropDownList1", "5"),
            ("TextBox1", "Onaycı " + u), ("TextBox2", "Müdür"), ("TextBox6", u), ("CheckBox6", "on"));
        // The confirmation message carries the new user's temporary password, which is digits
        // only.
        string pwd = Regex.Match(WebUtility.HtmlDecode(s.Html), @"geçici parolası: (\d+)").Groups[1].Value;
        Assert.True(pwd != "", s.Html);
        Click(s.Get("kullanicilar.aspx"), "btFind", ("TextBox1", u));
        Raise(s, "gw1", "Select$0", ("TextBox1", u));
        Click(s, "btnAta", ("TextBox1", u));
        // Selecting the user and pressing `btnAta` opens a page whose `@` query value is the
        // user's id.
        string id = Regex.Match(s.Url.Query, @"@=(\d+)").Groups[1].Value;
        // This HTML is not decoded, so the quotes in the tree node's postback appear as `&#39;`.
        string node = Regex.Match(s.Html, @"__doPostBack\(&#39;tw1&#39;,&#39;([^&]*)&#39;\)""[^>]*>Bilgi İşlem<").Groups[1].Value;
        Assert.True(node != "", s.Html);
        Raise(s, "tw1", node);
        Raise(s, "LinkButton2", "");
        Assert.Contains("Bilgi İşlem", Regex.Match(s.Html, @"id=""sUsers2Dep""[\s\S]*?</table>").Value);
        return (u, pwd, id);
    }

    [Fact]
    public void ForwardingWaitsForItsApproverWhoApprovesIt()
    {
        using var s = Admin();
        var (user, pwd, id) = SecondUser(s);
        string subject = "Onay " + Guid.NewGuid().ToString("N")[..6];
        s.Get("gelenevrak_yeni.aspx");
        // The new user's id, followed by `;`, must be offered as an approver in `drpOnayci`.
        Assert.Contains(id + ";", s.Tag("drpOnayci") + Regex.Match(s.Html, @"<select name=""drpOnayci""[\s\S]*?</select>").Value);
        Click(s, "btnkaydet", ("txtRecipients", "Deneme Kurumu"), ("txtevrakno", "NO-" + subject), ("txttarih", DateTime.Today.ToString("dd.MM.yyyy")),
            ("txtkonusu", "Genel Yazışmalar"), ("idkonusu", "1"), ("txtkonusu_ex", subject), ("idtxtusers", "+3;"), ("txtusers", "Bilgi İşlem;"),
            ("drpOnayci", id + ";0"));
        Assert.True(s.Path.Contains("gelenevrak_son"), Regex.Match(s.Html, @"formstatus[\s\S]{0,300}").Value);
        s.Get("gelenevrak_havale_yeni.aspx?@=4");
        // While it waits for approval, the forwarding is not shown in the `@=4` inbox.
        Assert.DoesNotContain(subject, WebUtility.HtmlDecode(s.Html));

        // The first sign-in with the temporary password must change it. This session is disposed,
        // and a new one signs in with the new password.
        using (var f = new Site().SignIn(user, pwd))
        {
            f.Get("elogin_first_login.aspx?@=" + Uri.EscapeDataString(user) + "&@@=" + Site.Attr(f.Tag("hf2"), "value"));
            f.Post("Button1", ("oldpassword", pwd), ("newpassword", "Parola2026x"), ("newpassword2", "Parola2026x"));
        }
        using var y = new Site().SignIn(user, "Parola2026x");
        y.Get("evrak_havale_onayla.aspx");
        Assert.True(WebUtility.HtmlDecode(y.Html).Contains(subject), y.Url + y.Html);
        // Narrows to the span that links to `evrak_havale_onayla2` and precedes the subject, then
        // takes the approval URL from it.
        string approve = Link(Regex.Match(WebUtility.HtmlDecode(y.Html), @"<span[^>]*evrak_havale_onayla2[^>]*>(?:(?!</span>).)*" + Regex.Escape(subject)).Value, "evrak_havale_onayla2.aspx");
        y.Get(approve);
        Assert.Contains("Bilgi İşlem", WebUtility.HtmlDecode(y.Html));
        Click(y, "btnkaydet");
        Assert.Equal("/htmlfl/NoMessage2.htm", y.Path);
        y.Get(approve);
        // Opening an already approved forwarding again yields `@=21`.
        Assert.Equal("?@=21", y.Url.Query);

        s.Get("gelenevrak_havale_yeni.aspx?@=4");
        // After approval the document appears in the administrator's `@=4` inbox.
        Assert.Contains(subject, WebUtility.HtmlDecode(s.Html));

        // The approver has no right on the incoming-document pages.
        y.Get("gelenevrak.aspx");
        Assert.Equal("/timeout.aspx", y.Path);
        Assert.Equal("?@=4", y.Url.Query);
    }
}
