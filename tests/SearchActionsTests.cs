/*
 * Covers drafts, quick and detailed search, attachment search and the actions reachable from an
 * incoming document's detail page. Documents and users are seeded directly with Sql through Doc
 * and User. Each test reaches the detail page by barcode through quick find and follows the signed
 * links that page writes, so action pages are opened exactly as a user would open them. Checks are
 * made on the decoded HTML, on the database, and, for other users, in separate signed-in sessions,
 * showing who sees a document and who is sent to /timeout.aspx. Unlike the records tests, Uniq
 * here keeps eight hex characters.
 */
using static Site;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

// Drafts, quick and detailed search, search in attachments, and the document actions: share, lock,
// e-mail, notes, related documents, copy, cancel, history, barcode labels; through the running site.
public class SearchActionsTests
{
    /// <summary>
    /// Eight hex characters of a new GUID follow the prefix, about 4.3 billion suffixes.
    /// </summary>
    static string Uniq(string p) => p + Guid.NewGuid().ToString("N")[..8];
    static Site Admin() => new Site().SignIn("admin", "admin123");
    static string Msg(Site s) => WebUtility.HtmlDecode(s.Html);

    // Clicks an asp:Button with the form, its selects and the given values (given ones win).
    static Site Click(Site s, string button, params (string, string)[] values) =>
        s.Post("_", Selects(s).Concat(values).Append((button, "x")).ToArray());

    // The value of the option with the given text in a drop-down list.
    static string Opt(Site s, string select, string text) =>
        Regex.Match(Regex.Match(Msg(s), @"<select\b[^>]*\bname=""" + select + @"""[\s\S]*?</select>").Value, @"value=""([^""]*)"">" + text + "<").Groups[1].Value;
    /// <summary>
    /// The day.month.four-digit-year form the search pages' date fields take, used for ranges that
    /// end today.
    /// </summary>
    static string Today => DateTime.Today.ToString("dd.MM.yyyy");

    // A signed link the page writes into a button, e.g. 'evrak_paylas.aspx?@=5&@@=...&@@@=0'.
    static string Link(Site s, string page) =>
        Regex.Match(Msg(s), Regex.Escape(page) + @"\?[^'""\s]*").Value;


    // An incoming document of the administrator's registry unit (registered on its own page in use): id, kayıt no, barcode.
    static (string id, string no, string bar) Doc(string subject)
    {
        // "9" plus eight digits; the records tests' barcodes start with "7", so the two helpers
        // cannot produce the same barcode.
        string bar = "9" + Random.Shared.Next(10000000, 99999999);
        // The subject is written to both subject columns because the detailed search filters on
        // the _Ex one; the id and registry number come back as one "id;no" value.
        var r = Sql($@"INSERT INTO GelenEvrak (sube_ID, EvrakKayitNo, gEvrakNo, gEvrakTarihi, gYer, gEvrakKonusu, gEvrakKonusu_Ex, ekleyenKullaniciID, pibar)
            SELECT 2, coalesce(max(EvrakKayitNo), 0) + 1, 'T-1', now(), 'Test Kurumu', '{subject}', '{subject}', 1, '{bar}' FROM GelenEvrak
            RETURNING geEvrakID || ';' || EvrakKayitNo;").Split(';');
        return (r[0], r[1], bar);
    }

    // The document's detail page, reached as from the quick find box (barcode search).
    static Site Detail(Site s, string bar)
    {
        // Mode 2 of quick find searches by barcode and leaves the detail link in Hidden1.
        s.Get("hizli_bul.aspx?@=" + bar + "&@@=&@@@=2");
        string url = Site.Attr(s.Tag("Hidden1"), "value");
        // A relative detail link is expected; anything else means the barcode was not found.
        Assert.StartsWith("gelenevrak_detay.aspx?", url);
        s.Get(url);
        Assert.Equal("/gelenevrak_detay.aspx", s.Path);
        return s;
    }

    // A user of the first branch with no page rights, or with the given ones (made by the user pages in use).
    internal static string User(params string[] pages)
    {
        // Uses USRType 5 with an address at example.com, which the mail test relies on. Rights are
        // granted only for names present in Pages, and only enter, detail, search and insert are
        // set. With no pages the IN list is (''), so the user gets rights only if a page with an
        // empty name exists.
        string u = Uniq("t");
        Sql($@"INSERT INTO Users (sb_ID, USRType, namesurname, title, username, userpassword, pwdChange, mail)
            VALUES (1, 5, 'Deneme {u}', 'Memur', '{u}', encode(sha256(convert_to('p4ss' || 'local-usrpass-1', 'UTF8')), 'hex'), false, '{u}@example.com');
            INSERT INTO Users2Department (u_rid, department_id) SELECT urid, 2 FROM Users WHERE username = '{u}';
            INSERT INTO UserPerms (urid, PageName, idEnter, idDetail, idSearch, idIns)
            SELECT x.urid, p.PageName, true, true, true, true FROM Users x, Pages p WHERE x.username = '{u}' AND p.PageName IN ('{string.Join("','", pages)}');");
        return u;
    }

    /// <summary>
    /// Looks up the user's urid by login name, for matching picker rows and hidden fields.
    /// </summary>
    static string UserId(string u) => Sql($"SELECT urid FROM Users WHERE username = '{u}';");

    // ---------- drafts ----------

    [Fact]
    public void DraftIsSavedListedAndItsHistoryShown()
    {
        using var s = Admin();
        string acik = Uniq("Taslak ");
        s.Get("taslak_evrak_yeni.aspx");
        // An empty description is refused before anything is saved.
        Click(s, "btnkaydet", ("txtAciklama", ""), ("FCKeditor1", "<p>metin</p>"), ("idkonusu", "1"), ("txtkonusu", "Konu"));
        Assert.Contains("Taslak evrak için açıklama giriniz", Msg(s));
        // A valid draft; the page then shows the draft's history link.
        Click(s, "btnkaydet", ("txtAciklama", acik), ("FCKeditor1", "<p>taslak metni</p>"), ("idkonusu", "1"), ("txtkonusu", "Konu"),
            ("txtkonusu_ex", acik));
        string hist = Link(s, "x_evrak_hareket.aspx");
        // The page is dumped when the history link is missing.
        Assert.True(hist != "", Msg(s));
        // the newest draft heads the list; its row opens it again in the editor
        s.Get("taslak_evrak.aspx").Post("_", ("__EVENTTARGET", "gw1$ctl02$ctl00"), ("__EVENTARGUMENT", ""));
        Assert.Equal("/taslak_evrak_yeni.aspx", s.Path);
        // The editor reopens with the saved description in its textarea.
        Assert.Matches(@"id=""txtAciklama"">\s*" + Regex.Escape(acik) + "</textarea>", s.Html);
        // shared with a user of the unit, it is in his list of drafts shared with him
        string u = User("taslak_evrak.aspx");
        // btnShare on the editor opens the draft's share page.
        Click(s, "btnShare");
        Assert.Equal("/taslak_evrak_paylas.aspx", s.Path);
        // The row prefix is read from the hidden rid field that holds the new user's urid; the
        // row's shvl box is then ticked.
        string row = Regex.Match(s.Html, @"name=""(grdHavaleUsr\$ctl\d+)\$rid""[^>]*value=""" + UserId(u) + @"""").Groups[1].Value;
        Click(s, "btnShare", (row + "$shvl", "on"));
        Assert.Contains("Taslak evrak paylaşımı tamamlandı.", Msg(s));
        using (var o = new Site().SignIn(u, "p4ss"))
            Assert.Contains(acik, Msg(o.Get("taslak_evrak.aspx").Post("_", ("__EVENTTARGET", "drpListeTur"), ("__EVENTARGUMENT", ""), ("drpListeTur", "3"))));
        // The draft's history, all movement types
        s.Get(hist).Post("_", ("__EVENTTARGET", "drpHTuru"), ("__EVENTARGUMENT", ""), ("drpHTuru", "-1"));
        Assert.Contains("Taslak evrak kaydı", Msg(s));
    }

    [Fact]
    public void DraftListOffersANewDraft()
    {
        using var s = Admin();
        string acik = Uniq("Yeni taslak ");
        // Follows the list page's own plain link to the new-draft page, rather than opening it
        // directly.
        s.Get(Regex.Match(s.Get("taslak_evrak.aspx").Html, @"<a href=""(taslak_evrak_yeni\.aspx)"">").Groups[1].Value);
        Assert.Equal("/taslak_evrak_yeni.aspx", s.Path);
        // A new draft is saved from there and then shows up in the list.
        Click(s, "btnkaydet", ("txtAciklama", acik), ("FCKeditor1", "<p>yeni</p>"), ("idkonusu", "1"), ("txtkonusu", "Konu"), ("txtkonusu_ex", acik));
        Assert.Contains(acik, Msg(s.Get("taslak_evrak.aspx")));
    }

    // ---------- quick find ----------

    [Fact]
    public void QuickFindOpensDetailAndSearch()
    {
        string subject = Uniq("Hızlı ");
        var d = Doc(subject);
        using var s = Admin();
        Detail(s, d.bar);
        Assert.Contains(subject, Msg(s));
        // Mode 0 searches by registry number and year, which opens the incoming search page with
        // the result.
        s.Get("hizli_bul.aspx?@=" + d.no + "&@@=" + DateTime.Today.Year + "&@@@=0");
        Assert.Equal("/evrakara_gelen.aspx", s.Path);
        Assert.Contains(subject, Msg(s));
        // A barcode of zeros matches no document.
        s.Get("hizli_bul.aspx?@=00000000&@@=&@@@=2");
        Assert.Contains("Evrak bulunamadı.", Msg(s));
        // Year 1900 is outside the accepted 1980–2100 range.
        s.Get("hizli_bul.aspx?@=5&@@=1900&@@@=0");
        Assert.Contains("Yıl 1980-2100 aralığında olmalı!", Msg(s));
        // An empty number is refused before any search.
        s.Get("hizli_bul.aspx?@=&@@=&@@@=0");
        Assert.Contains("Evrak no belirtilmemiş!", Msg(s));
    }

    [Fact]
    public void QuickFindBoxOfTheFrameFindsByNumberAndByBarcode()
    {
        string subject = Uniq("Kutu ");
        var d = Doc(subject);
        using var s = Admin();
        // After sign-in the admin lands on emenu.aspx, whose frame carries the quick-find form.
        Assert.Equal("/emenu.aspx", s.Path);
        string box = Regex.Match(s.Html, @"<form id=""hizliBul""[\s\S]*?</form>").Value;
        Assert.True(box != "", "no quick-find box in the frame");
        string action = Site.Attr(Regex.Match(box, @"<form[^>]*>").Value, "action");
        // Collects the names of the box's inputs and selects in document order.
        var names = Regex.Matches(box, @"<(?:input|select)\b[^>]*\bname=""([^""]*)""").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();
        // Values are paired with those names by position, so each call must pass at least as many
        // values as there are fields.
        string Find(params string[] v) => action + "?" + string.Join("&", names.Select((n, i) => Uri.EscapeDataString(n) + "=" + Uri.EscapeDataString(v[i])));
        // Number, current year and mode 0, in the same order as the box's fields.
        s.Get(Find(d.no, DateTime.Today.Year.ToString(), "0"));
        Assert.Equal("/evrakara_gelen.aspx", s.Path);
        Assert.Contains(subject, Msg(s));
        // The barcode with an empty year and mode 2 leaves the detail link for the page's script
        // to open.
        s.Get(Find(d.bar, "", "2"));
        Assert.Contains("siteOpenCmd('Hidden1', 'Hidden2')", s.Html);   // the page's script opens the detail link
        s.Get(Site.Attr(s.Tag("Hidden1"), "value"));
        Assert.Equal("/gelenevrak_detay.aspx", s.Path);
        Assert.Contains(subject, Msg(s));
    }

    // ---------- detailed search, saved search forms ----------

    [Fact]
    public void DetailedSearchFindsDocumentAndSavesTemplate()
    {
        string subject = Uniq("Ayrıntılı ");
        Doc(subject);
        using var s = Admin();
        s.Get("evrakara_gelen.aspx");
        // The registration date range runs from today to today, restricted to unit 2.
        Click(s, "yenikl", ("txtKonusu_Ex", subject), ("drpBirim", "2"), ("txtEvrakKayitTrhBsl", Today), ("txtEvrakKayitTrhBts", Today));
        Assert.Contains("<td>" + subject + "</td>", Msg(s));   // registered today: a range that ends today holds it
        string name = Uniq("Arama ");
        // btnInsert saves the current criteria as a template under a unique name.
        s.Post("btnInsert", Selects(s).Append(("txtKonusu_Ex", subject)).Append(("txtTemplateName", name)).ToArray());
        Assert.Contains("Şablon kaydı tamamlandı", Msg(s));
        Assert.Contains(name, Msg(s));
        // Saving a template with the same name is refused.
        s.Post("btnInsert", Selects(s).Append(("txtKonusu_Ex", subject)).Append(("txtTemplateName", name)).ToArray());
        Assert.Contains("Şablon tanımlı", Msg(s));
        // A subject no document has gives the no-result message.
        Click(s, "yenikl", ("txtKonusu_Ex", Uniq("yok ")), ("drpBirim", "2"));
        Assert.Contains("Belirlediğiniz kriterlere uyan kayıt bulunamadı!", Msg(s));
    }

    // The report buttons of the detailed search and of a document's history give what they are named.
    [Fact]
    public void ReportButtonsGiveWhatTheyAreNamed()
    {
        string subject = Uniq("Rapor ");
        var d = Doc(subject);
        using var s = Admin();
        // Runs the search first on the search page, then presses the button whose visible value
        // equals the label, posting it by name.
        string Report(string page, string label)
        {
            s.Get(page);
            if (page == "evrakara_gelen.aspx")
                Click(s, "yenikl", ("txtKonusu_Ex", subject), ("drpBirim", "2"), ("txtEvrakKayitTrhBsl", ""), ("txtEvrakKayitTrhBts", ""));
            return Click(s, Attr(Regex.Match(s.Html, @"<input[^>]*value=""" + Regex.Escape(label) + @"""[^>]*>").Value, "name")).Html;
        }
        // The PDF button's body starts with the PDF header, and the Excel one's holds the subject.
        Assert.StartsWith("%PDF", Report("evrakara_gelen.aspx", "Rapor (PDF)"));
        Assert.Contains(subject, Report("evrakara_gelen.aspx", "Rapor (Excel)"));
        string hist = Link(Detail(s, d.bar), "x_evrak_hareket.aspx");
        // Locking the document adds a movement with the note "rapor için", which the history's
        // Excel report must contain.
        Click(s.Get(Link(s, "kilitledigim_evraklar_kayit.aspx")), "btnEkle", ("txtaciklama", "rapor için"));
        Assert.StartsWith("%PDF", Report(hist, "Rapor (PDF)"));
        Assert.Contains("rapor için", Report(hist, "Rapor (Excel)"));
    }

    [Fact]
    public void OutgoingSearchFindsFinishedDocument()
    {
        string subject = Uniq("Giden ara ");
        // A single statement inserts a finished (ebitti 1) outgoing document and, through the CTE,
        // its destination row, which the results show.
        Sql($@"WITH g AS (INSERT INTO GidenEvrak (sube_ID, usr_id, ekleyenKullaniciID, gEvrakNo, gEvrakKonusu, gEvrakKonusu_Ex, ebitti, onay_tip_id)
            VALUES (2, 1, 1, 1, '{subject}', '{subject}', 1, 2) RETURNING giEvrakID) INSERT INTO Giden2Sube (giEvrakID, gYer) SELECT giEvrakID, 'Bakanlık' FROM g;");
        using var s = Admin();
        s.Get("evrakara_giden.aspx");
        Click(s, "yenikl", ("txtKonusu_Ex", subject), ("drpBirim", "2"), ("txtEvrakKayitTrhBsl", Today), ("txtEvrakKayitTrhBts", Today));
        Assert.Contains(subject, Msg(s));
        Assert.Contains("Bakanlık", Msg(s));
    }

    // ---------- search inside attachments ----------

    [Fact]
    public void AttachmentSearchFindsIndexedWord()
    {
        string word = Uniq("kelime");
        var d = Doc(Uniq("Dosyalı "));
        // index_val holds the attachment's extracted text, and the unique word is searched in it.
        Sql($"INSERT INTO gxDosyaEkleri (gxEvrakID, rc_type, dosyaAdi, dosyaAciklama, index_val) VALUES ({d.id}, 0, 'ek_{word}.pdf', 'ek', 'metin {word} metin');");
        using var s = Admin();
        s.Get("evrakara_gelen_dosya.aspx?@=1");
        // Searches unit 2 in location 0 with no date limits.
        Click(s, "btnara", ("txtAranan", word), ("drpBirim", "2"), ("drpAramaKonumu", "0"), ("txtbaslangic", ""), ("txtbitis", ""));
        Assert.Contains("ek_" + word + ".pdf", Msg(s));
        // Unit -1 means no unit is chosen.
        Click(s, "btnara", ("txtAranan", word), ("drpBirim", "-1"));
        Assert.Contains("Arama yapılacak birim seçiniz!", Msg(s));
        // 31.02 is not a calendar date, so it is refused.
        Click(s, "btnara", ("txtAranan", word), ("drpBirim", "2"), ("txtbaslangic", "31.02.2024"));
        Assert.Contains("Geçerli bir tarih giriniz", Msg(s));
        // Sixty characters exceeds the 3–50 length rule.
        Click(s, "btnara", ("txtAranan", new string('x', 60)), ("drpBirim", "2"));
        Assert.Contains("3-50 karakter", Msg(s));
    }

    // ---------- share ----------

    [Fact]
    public void SharedDocumentReachesTheOtherUsersList()
    {
        string subject = Uniq("Paylaş ");
        // Markup in the subject must appear entity-encoded on the share page, not rendered.
        var d = Doc(subject + " <i>ek</i>");
        string u = User("evrak_paylasim_liste.aspx"), v = User("evrak_paylasim_liste.aspx");
        using var s = Admin();
        s.Get(Link(Detail(s, d.bar), "evrak_paylas.aspx"));
        Assert.Equal("/evrak_paylas.aspx", s.Path);
        Assert.Contains(subject + " &lt;i&gt;ek&lt;/i&gt;", s.Html);   // the subject is shown as typed
        // Empty picker fields are refused.
        Click(s, "btnkaydet", ("idtxtusers", ""), ("txtusers", ""));
        Assert.Contains("Değer belirtilmemiş!", Msg(s));
        // PickerTests.Pick returns the picked entry's id and text; here the signed-in admin is
        // picked.
        var me = PickerTests.Pick(s, "txtusers", "Sistem", "Sistem Yöneticisi");
        // Sharing with oneself is refused.
        Click(s, "btnkaydet", ("idtxtusers", me.id + ";"), ("txtusers", me.text + " ; "));
        Assert.Contains("Evrağı kendinizle paylaşamazsınız!", Msg(s));
        var (id, name) = PickerTests.Pick(s, "txtusers", u, u);
        // The title is given markup after picking, so the shared list must show it encoded.
        Sql($"UPDATE Users SET title = 'Memur <b>{u}</b>' WHERE username = '{u}';");
        Click(s, "btnkaydet", ("idtxtusers", id + ";"), ("txtusers", name + " ; "), ("txttarih", ""));
        Assert.Contains("Deneme " + u + ", Memur &lt;b&gt;" + u + "&lt;/b&gt;", s.Html);   // names and titles as typed
        // shared with a user group: the group's name heads its members' rows, as typed
        string x = User("evrak_paylasim_liste.aspx"), g = "Ar&Ge " + x;
        // A group whose name contains "&", linked to branch 1 and holding user x.
        Sql($@"INSERT INTO UserGroups (groupName) VALUES ('{g}');
            INSERT INTO UserGroups2Sb (grpId, sbID) SELECT groupId, 1 FROM UserGroups WHERE groupName = '{g}';
            INSERT INTO User2UserGroups (grpId, usrId) SELECT y.groupId, z.urid FROM UserGroups y, Users z WHERE y.groupName = '{g}' AND z.username = '{x}';");
        (id, name) = PickerTests.Pick(s, "txtusers", g, g, tab: 1);
        Click(s, "btnkaydet", ("idtxtusers", id + ";"), ("txtusers", name + " ; "), ("txttarih", ""));
        // The group name heads its members' rows, with "&" encoded once.
        Assert.Contains("<b>Ar&amp;Ge " + x + "</b>", s.Html);
        // Only the user the document was shared with sees it in his list; v does not.
        using var o = new Site().SignIn(u, "p4ss");
        o.Get("evrak_paylasim_liste.aspx");
        Assert.Contains(subject, Msg(o));
        using var w = new Site().SignIn(v, "p4ss");
        Assert.DoesNotContain(subject, Msg(w.Get("evrak_paylasim_liste.aspx")));
    }

    // ---------- lock ----------

    [Fact]
    public void LockedDocumentIsListedAndReleased()
    {
        string subject = Uniq("Kilit ");
        var d = Doc(subject);
        using var s = Admin();
        // Both links are taken from one visit to the detail page.
        string lockPage = Link(Detail(s, d.bar), "kilitledigim_evraklar_kayit.aspx");
        string hist = Link(s, "x_evrak_hareket.aspx");
        s.Get(lockPage);
        // btnEkle locks the document with the note "inceleme"; afterwards the release button is on
        // the page.
        Click(s, "btnEkle", ("txtaciklama", "inceleme"));
        Assert.Contains("btnCikart", s.Html);
        // a user allowed on the lock, picked in txtusers, is listed and gets the document; another user does not
        string u = User("evrak_paylasim_liste.aspx"), v = User("evrak_paylasim_liste.aspx");
        var (id, name) = PickerTests.Pick(s, "txtusers", u, u);
        // btnInsert receives only the picker fields, adding the user to those allowed on the lock.
        s.Post("btnInsert", ("idtxtusers", id + ";"), ("txtusers", name + " ; "));
        Assert.Contains("Deneme " + u, Msg(s));
        using (var o = new Site().SignIn(u, "p4ss"))
            Assert.Contains(subject, Msg(o.Get("evrak_paylasim_liste.aspx")));
        using (var w = new Site().SignIn(v, "p4ss"))
            Assert.DoesNotContain(subject, Msg(w.Get("evrak_paylasim_liste.aspx")));
        // a user of the document's unit is refused the locked document
        using var x = new Site().SignIn(User("gelenevrak.aspx"), "p4ss");
        x.Get("hizli_bul.aspx?@=" + d.bar + "&@@=&@@@=2");
        string detail = Site.Attr(x.Tag("Hidden1"), "value");
        // The refusal lands on the timeout page with @=33 in its query.
        Assert.StartsWith("/timeout.aspx?@=33", x.Get(detail).Url.PathAndQuery);
        s.Get("kilitledigim_evraklar.aspx");
        Assert.Contains(subject, Msg(s));
        // The lock is in the document's movement history
        s.Get(hist);
        // The lock and its note are written into the document's movement history.
        Assert.Contains("Evrak kilitlendi: inceleme", Msg(s));
        s.Get(lockPage);
        // btnCikart releases the lock, after which the same detail link opens for the unit's user.
        Click(s, "btnCikart");
        Assert.Contains("Kiliti Evrak serbest bırakıldı.", Msg(s));
        Assert.Equal("/gelenevrak_detay.aspx", x.Get(detail).Path);
        // An altered signature part on the lock page is refused.
        s.Get("kilitledigim_evraklar_kayit.aspx?@=" + d.id + "&@@=0&@@@=x");
        Assert.Equal("/timeout.aspx", s.Path);
    }

    [Fact]
    public void ShareOpensTheDocumentUntilItsEndDate()
    {
        var d = Doc(Uniq("Süreli "));
        string u = User("evrak_paylasim_liste.aspx", "gelenevrak.aspx");
        // Removing the user's department leaves the share as his only way to the document.
        Sql($"DELETE FROM Users2Department WHERE u_rid = {UserId(u)};");   // not of the document's unit
        using var s = Admin();
        s.Get(Link(Detail(s, d.bar), "evrak_paylas.aspx"));
        var (id, name) = PickerTests.Pick(s, "txtusers", u, u);
        // An empty end date shares the document with no end.
        Click(s, "btnkaydet", ("idtxtusers", id + ";"), ("txtusers", name + " ; "), ("txttarih", ""));
        using var o = new Site().SignIn(u, "p4ss");
        string detail = Link(o.Get("evrak_paylasim_liste.aspx"), "gelenevrak_detay.aspx");
        Assert.Equal("/gelenevrak_detay.aspx", o.Get(detail).Path);
        // Moving the share's end date into the past closes the same detail link to him.
        Sql($"UPDATE EvrakPaylas SET toxDate = now() - interval '1 day' WHERE gxEvrakID = {d.id};");   // the share's end date has passed
        Assert.Equal("/timeout.aspx", o.Get(detail).Path);
    }

    // ---------- e-mail ----------

    [Fact]
    public void DocumentIsQueuedForMailAndListedInEarlierSends()
    {
        var d = Doc(Uniq("Posta "));
        using var s = Admin();
        s.Get(Link(Detail(s, d.bar), "gxevrak2email.aspx"));
        Assert.Equal("/gxevrak2email.aspx", s.Path);
        // Empty recipients are refused.
        Click(s, "btnGonder", ("idRecipients", ""), ("txtRecipients", ""));
        Assert.Contains("Gönderi yapılacak kayıt bulunamadı !", Msg(s));
        // User() stores the address "<name>@example.com", which the earlier-sends page must show.
        string u = User(), mail = u + "@example.com";
        var (id, name) = PickerTests.Pick(s, "txtRecipients", u, u);     // a user with his address: "Deneme ... [address]"
        Click(s, "btnGonder", ("idRecipients", id + ";"), ("txtRecipients", name + " ; "));
        // One recipient gives one queued mail.
        Assert.Contains("1 E-Posta Gönderildi", Msg(s));
        s.Get(Link(Detail(s, d.bar), "gxevrak2email.aspx"));
        // btnOthers opens the list of earlier sends for the document.
        Click(s, "btnOthers");
        Assert.Equal("/gxevrak2email2.aspx", s.Path);
        Assert.Contains(mail, Msg(s));
    }

    // ---------- notes ----------

    [Fact]
    public void PrivateNoteIsShownToItsWriter()
    {
        var d = Doc(Uniq("Not "));
        using var s = Admin();
        string page = Link(Detail(s, d.bar), "gxEvrak_Notlari.aspx");
        s.Get(page);
        string note = Uniq("notum ");
        // chkP marks the note private, and its writer still sees it.
        Click(s, "btnEkle", ("txtNotes", note), ("chkP", "on"));
        Assert.Contains(note, Msg(s));
        // Inserting "0" right after "@@@=" alters the signed value, so the notes page refuses it.
        s.Get(page.Replace("&@@@=", "&@@@=0"));
        Assert.Equal("/timeout.aspx", s.Path);
    }

    // ---------- related documents ----------

    [Fact]
    public void RelatedDocumentIsAddedAndListed()
    {
        var a = Doc(Uniq("Ana "));
        var b = Doc(Uniq("Bağlı "));
        using var s = Admin();
        s.Get(Link(Detail(s, a.bar), "evrak_iliskili_evraklar.aspx"));
        // A non-numeric reference is refused.
        Click(s, "btnTamam", ("TextBox3", "abc"));
        Assert.Contains("Referans no sayısal değer içermeli !", Msg(s));
        // An id with no record behind it is refused.
        Click(s, "btnTamam", ("TextBox3", "987654321"), ("DropDownList1", "0"));
        Assert.Contains("Detay kayıt bulunamadı !", Msg(s));
        // Opt turns the option text "Gelen" into its value, so the posted type does not rely on a
        // fixed number.
        Click(s, "btnTamam", ("TextBox3", b.id), ("DropDownList1", Opt(s, "DropDownList1", "Gelen")));
        Assert.Contains("Gelen Evrak No: " + b.no, Msg(s));
        // Linking the same document twice is refused.
        Click(s, "btnTamam", ("TextBox3", b.id), ("DropDownList1", Opt(s, "DropDownList1", "Gelen")));
        Assert.Contains("daha önce aktif evrak kaydına bağlanmış", Msg(s));
        // an outgoing document is linked too
        string g = Sql("INSERT INTO GidenEvrak (sube_ID, usr_id, ekleyenKullaniciID, gEvrakNo, gEvrakKonusu, ebitti) VALUES (2, 1, 1, 7, 'Giden bağlı', 1) RETURNING giEvrakID;");
        Click(s, "btnTamam", ("TextBox3", g), ("DropDownList1", Opt(s, "DropDownList1", "Giden")));
        Assert.Contains("Giden Evrak No: 7", Msg(s));
    }

    // ---------- copy into a new record ----------

    [Fact]
    public void CopyPageOffersTheDocumentAndLinksToNewRecord()
    {
        var d = Doc(Uniq("Kopya "));
        using var s = Admin();
        Detail(s, d.bar);
        // btnCopy opens the copy page, which shows the document's registry number.
        Click(s, "btnCopy");
        Assert.Equal("/gxEvrak2GxEvrak.aspx", s.Path);
        Assert.Contains(d.no, Msg(s));
        // btnCopy1 puts the new-record address into hf1 rather than navigating.
        Click(s, "btnCopy1");
        string url = Site.Attr(s.Tag("hf1"), "value");
        Assert.StartsWith("gidenevrak_yeni.aspx?pt=1", url);
        s.Get(url);
        Assert.Equal("/gidenevrak_yeni.aspx", s.Path);
    }

    // ---------- cancel ----------

    [Fact]
    public void CancelledDocumentIsListedAndCannotBeCancelledTwice()
    {
        string subject = Uniq("İptal ");
        var d = Doc(subject);
        using var s = Admin();
        s.Get("evrak_iptal.aspx");
        // Type -1 means no document type is chosen.
        Click(s, "btnTamam", ("drpEvrakTuru1", "-1"), ("txtGxID", d.id), ("txtAciklama", "yanlış kayıt"));
        Assert.Contains("Evrak türü seçiniz.", Msg(s));
        // A valid type with an unknown id gives the not-found message.
        Click(s, "btnTamam", ("drpEvrakTuru1", "2"), ("txtGxID", "987654321"), ("txtAciklama", "yanlış kayıt"));
        Assert.Contains("Evrak bulunamadı !", Msg(s));
        // The first cancel succeeds and the second is refused, leaving eiptal 1.
        Click(s, "btnTamam", ("drpEvrakTuru1", "2"), ("txtGxID", d.id), ("txtAciklama", "yanlış kayıt"));
        Click(s, "btnTamam", ("drpEvrakTuru1", "2"), ("txtGxID", d.id), ("txtAciklama", "yanlış kayıt"));
        Assert.Contains("Evrak önceden iptal edilmiş !", Msg(s));
        Assert.Equal("1", Sql($"SELECT eiptal FROM GelenEvrak WHERE geEvrakID = {d.id};"));
        // the list of cancelled incoming documents holds it
        s.Post("_", Selects(s).Append(("drpEvrturu", Opt(s, "drpEvrturu", "Gelen evrak"))).Append(("__EVENTTARGET", "drpEvrturu")).Append(("__EVENTARGUMENT", "")).ToArray());
        Assert.Contains(subject, Msg(s));
    }

    // The undo button shows on a cancelled document only, and undoes the cancellation.
    [Fact]
    public void CancellationIsUndoneFromTheCancelledDocumentOnly()
    {
        var d = Doc(Uniq("Geri al "));
        using var s = Admin();
        // Tag gives "" for a missing control, so the undo button must be absent before the
        // cancellation and present after it.
        Assert.Equal("", Detail(s, d.bar).Tag("btnUndo"));
        Click(s.Get("evrak_iptal.aspx"), "btnTamam", ("drpEvrakTuru1", "2"), ("txtGxID", d.id), ("txtAciklama", "yanlış kayıt"));
        Assert.NotEqual("", Detail(s, d.bar).Tag("btnUndo"));
        // Undo sets eiptal back to 0.
        Click(s, "btnUndo");
        Assert.Equal("0", Sql($"SELECT eiptal FROM GelenEvrak WHERE geEvrakID = {d.id};"));
    }

    // ---------- barcode labels ----------

    [Fact]
    public void BarcodeLabelIsPrintedAsPdf()
    {
        using var s = Admin();
        s.Get("BarkodAyarlari_yazdir3.aspx?bar=" + Uniq("B"));
        // btnYazdir writes the label command into barprnCmd; the PDF address is taken out of it.
        Click(s, "btnYazdir");
        string cmd = Site.Attr(s.Tag("barprnCmd"), "value");
        string url = Regex.Match(cmd ?? "", @"BarkodAyarlari_yazdir\.aspx\?[^'""\s]*").Value;
        Assert.True(url != "", s.Html);
        s.Get(url);
        Assert.StartsWith("%PDF", s.Html);
        // Prefixing the signed value with "x" must be refused.
        s.Get(url.Replace("&@@@=", "&@@@=x"));
        Assert.Equal("/timeout.aspx", s.Path);
        // a series of new numbers on the layout chosen on the series page
        s.Get("BarkodAyarlari_seri.aspx");
        // Takes the first layout value offered in drpBars.
        string cnf = Regex.Match(s.Html, @"name=""drpBars""[\s\S]*?<option[^>]*value=""(\d+)""").Groups[1].Value;
        // Posts the series fields straight to the print page: 3 new numbers, 1 copy, 0 empty
        // labels.
        s.Get("BarkodAyarlari_yazdir2.aspx").Post("_", ("hfx", "1"), ("drpBars", cnf), ("drpType", "0"), ("txtNumber", "3"), ("txtCopy", "1"), ("txtEmty", "0"));
        Assert.StartsWith("%PDF", s.Html);
    }

    [Fact]
    public void LabelPagesOpenTheirPdf()
    {
        using var s = Admin();
        s.Get("BarkodAyarlari_yazdir3.aspx?bar=" + Uniq("B"));
        Click(s, "btnYazdir");
        // The page's script opens the value of barprnCmd, which here is itself the label address.
        Assert.Contains("siteOpenCmd('barprnCmd')", s.Html);   // the page's script opens the label address
        s.Get(Site.Attr(s.Tag("barprnCmd"), "value"));
        Assert.StartsWith("%PDF", s.Html);
        // the series page's "Yazdır" posts its fields to the page its call names
        s.Get("BarkodAyarlari_seri.aspx");
        // barSeri names the page the series fields are posted to.
        string page = Regex.Match(Site.Attr(s.Tag("btnYazdir"), "onclick") ?? "", @"barSeri\('([^']+)'\)").Groups[1].Value;
        string cnf = Regex.Match(s.Html, @"name=""drpBars""[\s\S]*?<option[^>]*value=""(\d+)""").Groups[1].Value;
        // Same fields as the series test, with 2 numbers and chkTest left empty.
        s.Get(page).Post("_", ("hfx", "1"), ("drpBars", cnf), ("drpType", "0"), ("txtNumber", "2"), ("txtCopy", "1"), ("txtEmty", "0"), ("chkTest", ""));
        Assert.StartsWith("%PDF", s.Html);
    }

    // ---------- rights ----------

    [Fact]
    public void PagesRefuseAUserWithoutPermission()
    {
        // A user with no page rights is sent to the timeout page from every listed page, and a
        // failure reports the page and the address reached.
        string u = User();
        using var o = new Site().SignIn(u, "p4ss");
        foreach (var page in new[] { "taslak_evrak.aspx", "taslak_evrak_yeni.aspx", "evrakara_gelen.aspx", "evrakara_giden.aspx?@=1",
                     "evrakara_gelen_dosya.aspx?@=1", "evrak_paylasim_liste.aspx", "kilitledigim_evraklar.aspx", "evrak_iptal.aspx", "email_giden.aspx" })
        {
            o.Get(page);
            Assert.True(o.Path == "/timeout.aspx", page + " -> " + o.Url);
        }
    }
}
