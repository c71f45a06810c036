/*
 * Drives the running site end to end for the records area and checks both the pages and the
 * database. Each test opens a signed-in Site session and seeds rows directly with Sql (subjects,
 * documents, users). It then moves through pages by posting forms with Click and Raise and by
 * following signed links scraped from the HTML. Assertions read the entity-decoded page through
 * Msg, or query the tables the pages write. Codes and names carry a Uniq suffix so repeated runs
 * against one database do not trip the pages' duplicate checks. Any link whose signature part is
 * altered (for example @@@=abc) must land on /timeout.aspx.
 */
using static Site;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

// Records management: the file plan, a document's subjects, storage sections and a document's place,
// disposal plans, disposal runs and their approval, documents kept out of disposal; through the running site.
public class RecordsTests
{
    // The reports are written in windows-1254.
    static RecordsTests() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
    /// <summary>
    /// Appends the first six hex characters of a new GUID, so Uniq("T.") gives something like "T."
    /// plus six hex digits. That allows 16^6 suffixes per prefix.
    /// </summary>
    static string Uniq(string p) => p + Guid.NewGuid().ToString("N")[..6];
    /// <summary>
    /// Each call opens a separate session, which is why tests can hold an admin page and a second
    /// admin "dialog" session at the same time.
    /// </summary>
    static Site Admin() => new Site().SignIn("admin", "admin123");
    /// <summary>
    /// Decodes entities so Turkish text and quotes in the page match plain C# strings; raw s.Html
    /// is used only where markup itself is asserted.
    /// </summary>
    static string Msg(Site s) => WebUtility.HtmlDecode(s.Html);

    /// <summary>
    /// Sends the page's current drop-down selections, then the given values, then the button name
    /// with a dummy value; the WebForms handler identifies the pressed asp:Button by its name being
    /// present in the post.
    /// </summary>
    static Site Click(Site s, string button, params (string, string)[] values) =>
        s.Post("_", Selects(s).Concat(values).Append((button, "x")).ToArray());
    /// <summary>
    /// Plays the client-side __doPostBack by filling the two standard WebForms event fields, which
    /// is how auto-postback drop-downs and tree-node links are triggered.
    /// </summary>
    static Site Raise(Site s, string target, string arg, params (string, string)[] values) =>
        s.Post("_", Selects(s).Concat(values).Append(("__EVENTTARGET", target)).Append(("__EVENTARGUMENT", arg)).ToArray());

    // A signed link the page writes into a button or a row, e.g. 'Evrak2Klasor.aspx?@=5&@@=0&@@@=...'.
    static string Link(Site s, string page) => Regex.Match(Msg(s), Regex.Escape(page) + @"\?[^'""\s]*").Value;

    // Selects the tree node whose text contains the given text (the node's own postback link).
    static Site Node(Site s, string tree, string text, params (string, string)[] values)
    {
        // Finds the tree's postback call and captures its argument, but only when the node's
        // anchor text reaches the given text with no tag in between; the text is escaped so
        // brackets in "[code]" match literally.
        var m = Regex.Match(Msg(s), @"__doPostBack\('" + tree + @"','([^']*)'\)[^>]*>[^<]*" + Regex.Escape(text));
        // The whole page is put in the failure message so a missing node can be diagnosed from the
        // test output.
        Assert.True(m.Success, "no node '" + text + "' in " + tree + ":\n" + s.Html);
        return Raise(s, tree, m.Groups[1].Value, values);
    }


    // The check box of the tree node whose text starts with the given text.
    static string Box(Site s, string tree, string text) =>
        Regex.Match(s.Html, @"<input name=""(" + tree + @"_cs_[\d_]+)"" type=""checkbox"" /><a [^>]*>" + Regex.Escape(text)).Groups[1].Value;

    // A subject of the file plan under the first section (made on the file-plan page in the first test; here as its row).
    static (string id, string code) Subject()
    {
        // Inserts the subject under the root row with the smallest id, with retention 10;
        // RETURNING hands back the new id, and the code is returned too so trees can be searched
        // for "[code]".
        string code = Uniq("T.");
        return (Sql($"INSERT INTO Klasorler (parentId, itemcode, itemval, ssuresi) SELECT min(id), '{code}', 'Konu {code}', 10 " +
                    "FROM Klasorler WHERE parentId IS NULL RETURNING id;"), code);
    }

    // An incoming document of the administrator's registry unit filed under the subject (registered on its own page in use),
    // and its detail page reached as from the quick find box.
    static Site Detail(Site s, string konuID, out string id)
    {
        // Builds a nine-character barcode: "7" followed by eight digits, since Next's upper bound
        // is exclusive (10000000..99999998).
        string bar = "7" + Random.Shared.Next(10000000, 99999999);
        // The registry number is the current maximum plus one, computed in the same statement, and
        // konuID files the document under the given subject.
        id = Sql($@"INSERT INTO GelenEvrak (sube_ID, msube_ID, EvrakKayitNo, gEvrakNo, gEvrakTarihi, gYer, gEvrakKonusu, konuID, evrakturu,
            ekleyenKullaniciID, pibar) SELECT 2, 1, coalesce(max(EvrakKayitNo), 0) + 1, 'D-{bar}', now(), 'Arşiv Kurumu', 'Belge {bar}', {konuID}, 1, 1, '{bar}'
            FROM GelenEvrak RETURNING geEvrakID;");
        // Quick find in mode 2 searches by barcode; the result page stores the detail link in
        // Hidden1's value instead of navigating.
        s.Get("hizli_bul.aspx?@=" + bar + "&@@=&@@@=2");
        // Following that stored link reaches the detail page, whose links the tests then scrape.
        s.Get(Site.Attr(s.Tag("Hidden1"), "value"));
        Assert.Equal("/gelenevrak_detay.aspx", s.Path);
        return s;
    }

    /// <summary>
    /// Creates a user in department 2 with every right on each given page. The stored password is
    /// the hex SHA-256 of "p4ss" joined to a fixed suffix, which is why every SignIn with these
    /// users passes "p4ss". With no pages, string.Join yields ARRAY[''], and the p &lt;&gt; ''
    /// filter drops that element, so User() gets no page rights at all.
    /// </summary>
    static string User(params string[] pages)
    {
        // The "r" prefix plus six hex characters serves as both the login name and part of the
        // display name.
        string u = Uniq("r");
        Sql($@"INSERT INTO Users (sb_ID, USRType, namesurname, title, username, userpassword, pwdChange)
            VALUES (1, 2, 'Onaycı {u}', 'Müdür', '{u}', encode(sha256(convert_to('p4ss' || 'local-usrpass-1', 'UTF8')), 'hex'), false);
            INSERT INTO Users2Department (u_rid, department_id) SELECT urid, 2 FROM Users WHERE username = '{u}';
            INSERT INTO UserPerms (urid, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog)
            SELECT u.urid, p, true, true, true, true, true, true, true, true FROM Users u, unnest(ARRAY['{string.Join("','", pages)}']::varchar[]) p
            WHERE u.username = '{u}' AND p <> '';");
        return u;
    }

    // ---------- file plan ----------

    [Fact]
    public void SectionAndSubjectAreAddedEditedClosedAndMoved()
    {
        // The menu on the landing page must link to the file plan page, proving the admin holds
        // the right before the page is opened.
        using var s = Admin();
        Assert.Contains("dolapklasor.aspx", s.Html);
        s.Get("dolapklasor.aspx");
        // Four distinct codes: the section under test, its subject, and two target sections for
        // the two kinds of move.
        string sec = Uniq("S"), sub = Uniq("S"), sec2 = Uniq("S"), sec3 = Uniq("S");
        // Adds a top-level section with retention 10 and sak1 ticked; the later database check
        // shows this tick is stored as sk_idari and survives the edit.
        Click(s, "btnana", ("txt1", sec), ("txt2", "Bölüm " + sec), ("txt2x", "10"), ("sak1", "on"));
        // The tree labels each node as "[code] text", which is the form the later node lookups
        // search for.
        Assert.Contains("[" + sec + "] Bölüm " + sec, Msg(s));
        Click(s, "btnana", ("txt1", sec2), ("txt2", "Bölüm " + sec2), ("txt2x", "10"));
        Click(s, "btnana", ("txt1", sec3), ("txt2", "Bölüm " + sec3), ("txt2x", "10"));
        s.Get("dolapklasor.aspx");
        // The section's id is read from the table because the drop-down is posted by value, not by
        // text.
        string secId = Sql($"SELECT id FROM Klasorler WHERE itemcode = '{sec}';");
        // The auto-postback of drpAna loads the chosen section before the subject is added under
        // it.
        Raise(s, "drpAna", "", ("drpAna", secId));
        // rb3x switches btnana from adding a section to adding a child of the selected one; "yil"
        // is the retention unit for 5.
        Click(s, "btnana", ("drpAna", secId), ("rb3x", "rb3x"), ("txt1", sub), ("txt2", "Alt " + sub), ("txt2x", "5"), ("txt2x0", "yil"));
        Assert.Contains("[" + sub + "] Alt " + sub, Msg(s));   // in the section's tree
        // The unit is stored upper-cased ("yil" becomes "YIL"), and the parentId check proves the
        // row went under the section.
        Assert.Equal("YIL", Sql($"SELECT ssuresikd FROM Klasorler WHERE itemcode = '{sub}' AND parentId = {secId};"));

        // Edit the section from its edit link: rename and close it; the closed count appears on the plan page.
        string edit = Regex.Match(Msg(s), @"editRecord\('([^']+)'\)").Groups[1].Value;
        // The first editRecord argument on the page is a signed query; the code field check
        // confirms it opened this section.
        s.Get("dolapklasor_duzelt.aspx?" + edit);
        Assert.Equal(sec, Site.Attr(s.Tag("txt1"), "value"));
        // btnyeni saves the edit; drprecStatus "1" is the closing choice.
        Click(s, "btnyeni", ("txt2", "Kapanan " + sec), ("drprecStatus", "1"));
        Assert.Contains("Güncelleme işlemi tamamlandı!", Msg(s));
        // Name, recStatus and sk_idari are concatenated into one row check, e.g. "Kapanan S…;0;1":
        // the closing choice is stored as recStatus 0, not 1.
        Assert.Equal("Kapanan " + sec + ";0;1", Sql($"SELECT itemval || ';' || recStatus || ';' || sk_idari::int FROM Klasorler WHERE id = {secId};"));   // the retention tick stays
        s.Get("dolapklasor.aspx");
        // The plan page shows the closed-folder count in parentheses, matched as any number since
        // other tests also close folders.
        Assert.Matches(@"Kapalı Klasörler \(\d+\)", Msg(s));
        // Button1's response is the Excel list, so the renamed section text must appear in its
        // body.
        Assert.Contains("Kapanan " + sec, Click(s, "Button1").Html);   // its button gives the closed folders' Excel list

        // Move the subject under the other section.
        s.Get("dolapklasor_tasi.aspx?@=1");
        // Each Node call is its own postback: first the subject in the source tree tw1, then the
        // target section in tw2, and only then the move button.
        Node(s, "tw1", "[" + sub + "]");
        Node(s, "tw2", "[" + sec2 + "]");
        // btnana moves the single selected node and records the txtlog1 text with it.
        Click(s, "btnana", ("txtlog1", "yeniden düzenleme"));
        Assert.Contains("İşlem tamamlandı.", Msg(s));
        // After the move, the subject's parentId equals the second section's id.
        Assert.Equal(Sql($"SELECT id FROM Klasorler WHERE itemcode = '{sec2}';"), Sql($"SELECT parentId FROM Klasorler WHERE itemcode = '{sub}';"));

        // Move the ticked subjects under the third section.
        s.Get("dolapklasor_tasi.aspx?@=1");
        // The tick box name is read from the page before posting, and the tick rides along with
        // the postback that selects the target node, so both reach the server together.
        Node(s, "tw2", "[" + sec3 + "]", (Box(s, "tw1", "[" + sub + "]"), "on"));
        // btnana2 moves every ticked subject in one step, logged with txtlog2.
        Click(s, "btnana2", ("txtlog2", "toplu düzenleme"));
        Assert.Contains("İşlem tamamlandı.", Msg(s));
        Assert.Equal(Sql($"SELECT id FROM Klasorler WHERE itemcode = '{sec3}';"), Sql($"SELECT parentId FROM Klasorler WHERE itemcode = '{sub}';"));
    }

    // The menu's file-plan report covers the whole plan: a first section and the subjects under it.
    [Fact]
    public void MenuFilePlanReportCoversTheWholePlan()
    {
        using var s = Admin();
        // Follows the menu entry by its visible text, because its href carries a signed query that
        // cannot be built by hand.
        s.Get(Regex.Match(Msg(s), @"href=""(dolapklasor_rapor\.aspx\?[^""]*)""[^>]*>Dosya Planı Raporu<").Groups[1].Value);
        Click(s, "btnRaporla", ("DropDownList2", "1"));
        // Takes the first root section by id and its first child, returned as one
        // "section;subject" row and split in two.
        string[] codes = Sql("SELECT p.itemcode || ';' || c.itemcode FROM Klasorler p JOIN Klasorler c ON c.parentId = p.id " +
            "WHERE p.parentId IS NULL ORDER BY p.id, c.id LIMIT 1;").Split(';');
        // The report prints section codes in bold and subject codes as plain text.
        Assert.Contains("<b>" + codes[0] + "</b>", s.Html);
        Assert.Contains(codes[1], s.Html);
    }

    /// <summary>
    /// The file plan pages refuse bad input and outsiders. The first form post is checked for all
    /// three field messages together, showing that the checks do not stop at the first error.
    /// </summary>
    [Fact]
    public void FilePlanRefusesEmptyFieldsDuplicatesBadLinksAndOutsiders()
    {
        using var s = Admin();
        s.Get("dolapklasor.aspx");
        // Empty code, empty detail and retention 0 are posted together.
        Click(s, "btnana", ("txt1", ""), ("txt2", ""), ("txt2x", "0"));
        Assert.Contains("*Numara belirtiniz", Msg(s));
        Assert.Contains("*Detay belirtiniz", Msg(s));
        Assert.Contains("Saklama süresi sıfır", Msg(s));
        string code = Uniq("D");
        // The same code twice: the first post is accepted and the second gets the duplicate
        // message.
        Click(s, "btnana", ("txt1", code), ("txt2", "Bir"), ("txt2x", "1"));
        Click(s, "btnana", ("txt1", code), ("txt2", "İki"), ("txt2x", "1"));
        Assert.Contains("Kayıt tanımlı!", Msg(s));
        // An altered signature part on the edit link sends the session to the timeout page.
        s.Get("dolapklasor_duzelt.aspx?@=1&@@=1&@@@=abc");
        Assert.Equal("/timeout.aspx", s.Path);
        // A user with no page rights is sent to the timeout page from each records page.
        using var o = new Site().SignIn(User(), "p4ss");
        foreach (string page in new[] { "dolapklasor.aspx", "EvrakSaklamaBolumleri.aspx", "TasfiyePlanlari.aspx", "servis_hareketleri_tasfiye.aspx" })
            Assert.Equal("/timeout.aspx", o.Get(page).Path);
    }

    /// <summary>
    /// With option "0" of the report drop-down the response body is a PDF, recognised by its "%PDF"
    /// header, even for a section with no subjects.
    /// </summary>
    [Fact]
    public void FilePlanReportOfTheMenuOpensAsPdfWithNoRows()
    {
        using var s = Admin();
        // Unlike the menu test, this takes the first report link anywhere on the landing page, not
        // the one with the menu's text.
        s.Get(Regex.Match(s.Html, @"href=""(dolapklasor_rapor\.aspx\?[^""]*)""").Groups[1].Value);
        Click(s, "btnRaporla", ("DropDownList2", "0"));   // the summary PDF of a section with no subjects
        Assert.StartsWith("%PDF", s.Html);
    }

    // ---------- a document's subjects ----------

    [Fact]
    public void DocumentGetsAnotherSubjectAndLosesItWithAReason()
    {
        // Two subjects: one is the document's main subject and the other is added as an extra one.
        var (konu, _) = Subject();
        var (extra, code) = Subject();
        using var s = Admin();
        Detail(s, konu, out string id);
        // The link to the subject page is signed, so it is taken from the detail page rather than
        // built.
        s.Get(Link(s, "Evrak2Klasor.aspx"));
        Assert.Equal("/Evrak2Klasor.aspx", s.Path);
        // Picker fields are ";"-terminated lists: the id list in idkonusu and the matching text
        // list in txtkonusu.
        Click(s, "btnInsert", ("idkonusu", extra + ";"), ("txtkonusu", "Konu " + code + ";"));
        Assert.Contains("Konu " + code, Msg(s));
        // rc_type 0 marks an incoming document's row in gxEvrakKlasor; exactly one row for the
        // extra subject must exist.
        Assert.Equal("1", Sql($"SELECT count(*) FROM gxEvrakKlasor WHERE gxEvrakID = {id} AND rc_type = 0 AND konuID = {extra};"));

        // The negative lookahead keeps only the last "dlt" link on the page, the one with no other
        // dlt postback after it, taken as the extra subject's row.
        string dlt = Regex.Match(Msg(s), @"__doPostBack\('([^']+)','[^']*'\)[^>]*>dlt</a>(?![\s\S]*__doPostBack\('[^']+','[^']*'\)[^>]*>dlt</a>)").Groups[1].Value;
        // The row postback loads that subject into the form, so the delete below acts on it.
        Raise(s, dlt, "");
        Assert.Contains("Konu " + code, Site.Attr(s.Tag("txtkonusu"), "value"));
        // btnDelete2 needs the reason in TextBox1, which is then kept in the movement table.
        Click(s, "btnDelete2", ("TextBox1", "yanlış konu"));
        Assert.Equal("0", Sql($"SELECT count(*) FROM gxEvrakKlasor WHERE gxEvrakID = {id} AND konuID = {extra};"));
        // string_agg joins every movement note of the document (HareketTabloId 2) so the reason
        // can be found among them.
        Assert.Contains("yanlış konu", Sql($"SELECT string_agg(aciklama, '|') FROM TabloHareketleri WHERE DetailID = {id} AND HareketTabloId = 2;"));

        // The same page with an altered signature part must refuse access.
        s.Get($"Evrak2Klasor.aspx?@={id}&@@=0&@@@=abc");
        Assert.Equal("/timeout.aspx", s.Path);
    }

    [Fact]
    public void MainSubjectIsReplacedWithAReason()
    {
        var (konu, _) = Subject();
        var (other, code) = Subject();
        using var s = Admin();
        Detail(s, konu, out string id);
        s.Get(Link(s, "Evrak2Klasor.aspx"));
        // The first "edt" link loads the main subject row into the form.
        Raise(s, Regex.Match(Msg(s), @"__doPostBack\('([^']+)','[^']*'\)[^>]*>edt</a>").Groups[1].Value, "");
        // "Güncelle" asks, sets the hidden field the handler checks and clicks the hidden button
        var call = Regex.Match(Site.Attr(s.Tag("btnUpdate"), "onclick") ?? "", @"siteConfirmClick\('[^']*', '(\w+)', '(\w+)', '(\w+)'\)");
        Assert.True(call.Success, s.Tag("btnUpdate"));
        // Posts with the hidden button's name, the hidden field set to its value, the new subject
        // and the reason.
        s.Post(call.Groups[3].Value, Selects(s).Concat(new[] { (call.Groups[1].Value, call.Groups[2].Value), ("idkonusu", other + ";"),
            ("txtkonusu", "Konu " + code + ";"), ("TextBox1", "konu değişti") }).ToArray());
        // The document's own konuID is replaced, not just an extra row added.
        Assert.Equal(other, Sql($"SELECT konuID FROM GelenEvrak WHERE geEvrakID = {id};"));
        Assert.Contains("Konu " + code, Msg(s));
    }

    // ---------- storage sections and a document's place ----------

    [Fact]
    public void SectionIsMadeAndADocumentIsPutThereUntilTheQuotaIsFull()
    {
        var (konu, _) = Subject();
        // The section name is unique so the duplicate and quota checks see only this test's rows.
        string dolap = Uniq("Dolap ");
        using var s = Admin();
        s.Get("EvrakSaklamaBolumleri.aspx");
        // Creates a storage section in unit 2 with a quota of 1 document.
        Click(s, "btnana", ("drpBirim", "2"), ("txt2", dolap), ("txt2x", "1"));
        Assert.Contains(dolap, Msg(s));
        // The same name in the same unit is refused.
        Click(s, "btnana", ("drpBirim", "2"), ("txt2", dolap), ("txt2x", "1"));
        Assert.Contains("Kayıt tanımlı!", Msg(s));
        // Two users with full rights on the sections page, each then losing one right.
        string ins = User("EvrakSaklamaBolumleri.aspx"), del = User("EvrakSaklamaBolumleri.aspx"), raf1 = Uniq("Raf "), raf2 = Uniq("Raf ");
        // One user loses the delete right and the other the insert right, so adding is tested
        // against each right separately.
        Sql($"UPDATE UserPerms SET idDel = false WHERE urid = (SELECT urid FROM Users WHERE username = '{ins}');" +
            $"UPDATE UserPerms SET idIns = false WHERE urid = (SELECT urid FROM Users WHERE username = '{del}');");
        // The user who may add but not delete still adds.
        using (var o = new Site().SignIn(ins, "p4ss"))     // may add, may not delete: adds
            Click(o.Get("EvrakSaklamaBolumleri.aspx"), "btnana", ("drpBirim", "2"), ("txt2", raf1), ("txt2x", "1"));
        // The user who may delete but not add is refused.
        using (var o = new Site().SignIn(del, "p4ss"))     // may delete, may not add: refused
            Click(o.Get("EvrakSaklamaBolumleri.aspx"), "btnana", ("drpBirim", "2"), ("txt2", raf2), ("txt2x", "1"));
        // The table counts prove the outcome, since the pages' messages are not read here.
        Assert.Equal("1", Sql($"SELECT count(*) FROM SaklamaBolumleri WHERE itemval = '{raf1}';"));
        Assert.Equal("0", Sql($"SELECT count(*) FROM SaklamaBolumleri WHERE itemval = '{raf2}';"));

        // A document filed under the subject, whose storage page is reached from its detail page.
        Detail(s, konu, out string id);
        s.Get(Link(s, "Evrak2Depo.aspx"));
        Assert.Equal("/Evrak2Depo.aspx", s.Path);
        // Before any choice, the page shows that no place has been set.
        Assert.Contains("#Saklama konumu belirtilmemiş", Msg(s));
        Node(s, "tw1", dolap);
        Click(s, "btnSave");
        // lblKonum shows the chosen section after saving.
        Assert.Contains(dolap, Regex.Match(Msg(s), @"id=""lblKonum""[^>]*>([^<]*)").Groups[1].Value);

        // A second document placed in the same section exceeds the quota of 1 set above, so saving
        // is refused with the quota message.
        Detail(s, konu, out _);
        s.Get(Link(s, "Evrak2Depo.aspx"));
        Node(s, "tw1", dolap);
        Click(s, "btnSave");
        Assert.Contains("KOTASI DOLMUŞ", Msg(s));
    }

    // "Yeni" on a document's storage page opens the section tree in a dialog; closing it reloads the page's tree
    // (btnreLoad), where the section made there is picked and saved.
    [Fact]
    public void SectionIsMadeFromTheDocumentsStoragePage()
    {
        var (konu, _) = Subject();
        string raf = Uniq("Raf ");
        using var s = Admin();
        s.Get(Link(Detail(s, konu, out string id), "Evrak2Depo.aspx"));
        // privateDialog's last two arguments are the dialog page and the control posted when the
        // dialog closes.
        var m = Regex.Match(Attr(s.Tag("btnNew"), "onclick") ?? "", @"privateDialog\('[^']*',\d+,\d+,'([^']+)','([^']+)'\)");
        Assert.Equal("EvrakSaklamaBolumleri.aspx", m.Groups[1].Value);
        // A second admin session plays the dialog window, adding a section with quota 5.
        using (var d = Admin())     // the dialog
            Click(d.Get(m.Groups[1].Value), "btnana", ("drpBirim", "2"), ("txt2", raf), ("txt2x", "5"));
        // Posting the reload control rebuilds the tree so the section added in the dialog can be
        // picked.
        s.Post(m.Groups[2].Value);
        Node(s, "tw1", raf);
        Click(s, "btnSave");
        Assert.Contains(raf, Regex.Match(Msg(s), @"id=""lblKonum""[^>]*>([^<]*)").Groups[1].Value);
        // the detailed search's storage criterion: the section picked in the dialog's tree (tree2OnClick hands back
        // "id#name" to txtSaklamaOrtami) finds the document
        s.Get("evrakara_gelen.aspx");
        // The search page's picker opens through eDialog; its page address is the last argument.
        string picker = Regex.Match(Attr(s.Tag("txtsec"), "onclick") ?? "", @"eDialog\('[^']*',\d+,\d+,'([^']+)'\)").Groups[1].Value;
        string sec;
        using (var d = Admin())     // the dialog
            sec = Regex.Match(WebUtility.HtmlDecode(d.Get(picker).Html), @"tree2OnClick\('(\d+#[^']*)'\)[^>]*>[^<]*" + Regex.Escape(raf)).Groups[1].Value;
        Assert.NotEqual("", sec);
        // That "id#name" value goes into txtSaklamaOrtami as the storage criterion, limited to
        // unit 2.
        Click(s, "yenikl", ("txtSaklamaOrtami", sec), ("drpBirim", "2"));
        // The document's subject read from the table must appear in the results.
        Assert.Contains(Sql($"SELECT gEvrakKonusu FROM GelenEvrak WHERE geEvrakID = {id};"), Msg(s));
    }

    // ---------- disposal plans ----------

    // A new plan of branch 1 made on its page, with the subject added on the detail page: the plan list page.
    static Site Plan(Site s, string name, string subjectCode)
    {
        // The list page must carry its tsfd1 script call before a plan is made.
        s.Get("TasfiyePlanlari.aspx");
        Assert.Contains("tsfd1(", s.Html);
        s.Get("TasfiyePlanlariYeni.aspx");
        // Saves a new plan for branch 1 with the given name.
        Click(s, "btnkaydet", ("drpBirim", "1"), ("TextBox1", name));
        s.Get("TasfiyePlanlari.aspx");
        Assert.Contains(name, Msg(s));
        // The plan is found by its name, which callers make unique.
        string pid = Sql($"SELECT tasfiyeID FROM TasfiyePlanlari WHERE tasfiyeAciklama = '{name}';");
        // tsfd2 carries the signed detail query of each plan; the regex takes the one starting
        // with this plan's id.
        s.Get("TasfiyePlanlariDetay.aspx?" + Regex.Match(Msg(s), @"tsfd2\('\?(@=" + pid + @"&[^']+)'").Groups[1].Value);
        Assert.Equal("/TasfiyePlanlariDetay.aspx", s.Path);
        // The subject is selected in tw1 and added with btnana; the session is left on the detail
        // page for the caller.
        Node(s, "tw1", "[" + subjectCode + "]");
        Click(s, "btnana");
        // Only the markup from tw2 to the end is searched, so a hit in tw1 does not count.
        Assert.Contains("[" + subjectCode + "]", Regex.Match(Msg(s), @"id=""tw2""[\s\S]*").Value);
        return s;
    }

    [Fact]
    public void PlanIsMadeGivenSubjectsAndReported()
    {
        var (_, code) = Subject();
        var (_, code2) = Subject();
        string name = Uniq("Plan ");
        using var s = Admin();
        Plan(s, name, code);
        // btnana2 adds every ticked subject of tw1, here the second one.
        Click(s, "btnana2", (Box(s, "tw1", "[" + code2 + "]"), "on"));   // a ticked subject is added too
        Assert.Contains("[" + code2 + "]", Regex.Match(Msg(s), @"id=""tw2""[\s\S]*").Value);
        // The plan now holds two detail rows, one for each subject.
        Assert.Equal("2", Sql($"SELECT count(*) FROM TasfiyePlanlariDetay d JOIN TasfiyePlanlari p USING (tasfiyeID) WHERE p.tasfiyeAciklama = '{name}';"));

        s.Get("TasfiyePlanlari.aspx");
        string pid = Sql($"SELECT tasfiyeID FROM TasfiyePlanlari WHERE tasfiyeAciklama = '{name}';");
        // tsfd3 carries the signed report query, taken the same way as the detail one.
        s.Get("TasfiyePlanlari_Rapor.aspx?" + Regex.Match(Msg(s), @"tsfd3\('\?(@=" + pid + @"&[^']+)'").Groups[1].Value);
        Assert.Contains(name, Msg(s));
        // chr(350), chr(287) and chr(305) put the characters "Şğı" into the subject name, so the
        // report's encoding is put to the test.
        Sql($"UPDATE Klasorler SET itemval = 'Konu ' || chr(350) || chr(287) || chr(305) || ' {code}' WHERE itemcode = '{code}';");
        // Option "1" of DropDownList2 gives the file checked for the Turkish characters.
        Click(s, "btnRaporla", ("DropDownList2", "1"));
        Assert.Contains("Konu Şğı " + code, Msg(s));   // the file says windows-1254, and so is its text
        // Removing only the report right must leave the plan list open to the user.
        string u = User("TasfiyePlanlari.aspx");   // without the report right the list still opens
        Sql($"UPDATE UserPerms SET idReport = false WHERE urid = (SELECT urid FROM Users WHERE username = '{u}');");
        using (var o = new Site().SignIn(u, "p4ss"))
            Assert.Contains(name, Msg(o.Get("TasfiyePlanlari.aspx")));

        s.Get("TasfiyePlanlariYeni.aspx");
        // A description of one space is refused like an empty one.
        Click(s, "btnkaydet", ("drpBirim", "1"), ("TextBox1", " "));
        Assert.Contains("Açıklama giriniz", Msg(s));
        // A second plan with the same name is refused.
        Click(s, "btnkaydet", ("drpBirim", "1"), ("TextBox1", name));
        Assert.Contains("Kayıt tanımlı!", Msg(s));
        // An altered signature on the plan detail link is refused.
        s.Get($"TasfiyePlanlariDetay.aspx?@={pid}&@@=abc");
        Assert.Equal("/timeout.aspx", s.Path);
    }

    // ---------- disposal runs and their approval ----------

    [Fact]
    public void RunIsPreviewedStartedApprovedByTheApproverAndLogged()
    {
        var (konu, code) = Subject();
        // The approver gets rights on the plan list page and is picked below by urid.
        string name = Uniq("Tasfiye "), approver = User("TasfiyePlanlari.aspx");
        string aid = Sql($"SELECT urid FROM Users WHERE username = '{approver}';");
        using var s = Admin();
        // The document is registered today under the new subject, the only document that plan can
        // reach.
        Detail(s, konu, out _);
        Plan(s, name, code);
        // Retention 0 years in the plan: the document registered today is due.
        Node(s, "tw2", "[" + code + "]");
        Click(s, "Button1", ("txt2x", "0"));
        string pid = Sql($"SELECT tasfiyeID FROM TasfiyePlanlari WHERE tasfiyeAciklama = '{name}';");

        s.Get("TasfiyeIslemleri.aspx");
        // The unit's auto-postback fills the plan list before a plan can be chosen.
        Raise(s, "drpBirim", "", ("drpBirim", "1"));
        // btnTasfiye previews the run for the plan with action 1 and type 0.
        Click(s, "btnTasfiye", ("drpBirim", "1"), ("drpTasfiyeler", pid), ("drpAksiyon", "1"), ("drpEturu", "0"));
        // The preview total is 1: only the document seeded above falls under this fresh subject.
        Assert.Contains("Toplam Evrak Sayısı</td><td class=\"prvt2\">1<", s.Html);
        // The report link is taken now, while the preview page still shows it.
        string rep = Link(s, "TasfiyeIslemleriRapor.aspx");
        // btnReport1 brings up the confirmation question, a product of two numbers shown as "a *
        // b".
        Click(s, "btnReport1");
        var ops = Regex.Match(Msg(s), @"(\d+) \* (\d+)");
        // The answer "1" is refused with the numeric check message.
        Click(s, "btnTasfiye2", ("txtAciklama", "süresi dolan evraklar"), ("drpOnaycilar", aid + ";0"), ("TextBox1", "1"));
        Assert.Contains("Sayısal doğrulamayı kontrol ediniz", Msg(s));
        // The product of the two shown numbers is sent, e.g. "3 * 4" gives "12"; the approver
        // value is "urid;0".
        Click(s, "btnTasfiye2", ("txtAciklama", "süresi dolan evraklar"), ("drpOnaycilar", aid + ";0"),
            ("TextBox1", (int.Parse(ops.Groups[1].Value) * int.Parse(ops.Groups[2].Value)).ToString()));
        Assert.Contains("onay için gönderildi", Msg(s));

        // The run report lists the seeded document, whose subject begins with "Belge ".
        s.Get(rep);
        Assert.Contains("Belge ", Msg(s));

        // The approver, in his own session, sees the run by plan name and approves it with a note.
        using (var a = new Site().SignIn(approver, "p4ss"))
        {
            a.Get("TasfiyeIslemleriOnay.aspx");
            Assert.Contains(name, Msg(a));
            Click(a, "btnOkay", ("TextBox1", "uygun görülmüştür"), ("drpOnaycilar", aid + ";0"));
        }
        // After approval the run row shows durum 1 and recOk true.
        Assert.Equal("1;true", Sql($"SELECT durum || ';' || recOk FROM TasfiyePlanlariProgram WHERE tasfiyeID = {pid};"));

        // The run log, with the disposal service's state from the service controller ("#Bağlantı Hatası" when it is down).
        s.Get("servis_hareketleri_tasfiye.aspx");
        Assert.Contains(name, Msg(s));
        Assert.Contains("Programlandı", Msg(s));
        // The service status label has one of three texts, so the test passes whether or not the
        // disposal service is running.
        Assert.Matches(@"id=""lblStatus"">(Çalışmıyor|Çalışıyor|#Bağlantı Hatası)<", Msg(s));
        // The approvers' page of the run shows the approval note.
        s.Get(Link(s, "TasfiyeIslemleriOnayKullanicilar.aspx"));
        Assert.Contains("uygun görülmüştür", Msg(s));

        // A second run of the same plan and type waits for the first.
        s.Get("TasfiyeIslemleri.aspx");
        Raise(s, "drpBirim", "", ("drpBirim", "1"));
        // The same plan, action and type are posted again, this time with approver "1;0".
        Click(s, "btnTasfiye", ("drpBirim", "1"), ("drpTasfiyeler", pid), ("drpAksiyon", "1"), ("drpEturu", "0"));
        Click(s, "btnReport1");
        ops = Regex.Match(Msg(s), @"(\d+) \* (\d+)");
        Click(s, "btnTasfiye2", ("txtAciklama", "ikinci deneme işlemi"), ("drpOnaycilar", "1;0"),
            ("TextBox1", (int.Parse(ops.Groups[1].Value) * int.Parse(ops.Groups[2].Value)).ToString()));
        // The second run is refused while the first one is still open.
        Assert.Contains("tamamlanmamış işlem var", Msg(s));
    }

    [Fact]
    public void RunNeedsAPlanAndAnActionAndARightLink()
    {
        using var s = Admin();
        s.Get("TasfiyeIslemleri.aspx");
        // "-1" in the plan list means no plan is chosen.
        Click(s, "btnTasfiye", ("drpTasfiyeler", "-1"));
        Assert.Contains("Tasfiye planı seçiniz !", Msg(s));
        // The Excel report link with an altered signature part is refused.
        s.Get("TasfiyeIslemleriRapor.aspx?r=xls&@=0&@@=1&@@@=1&@@@@=abc");
        Assert.Equal("/timeout.aspx", s.Path);
    }

    // ---------- documents kept out of disposal ----------

    [Fact]
    public void DocumentIsKeptOutOfDisposalListedAndTakenBack()
    {
        var (konu, _) = Subject();
        using var s = Admin();
        Detail(s, konu, out string id);
        // The subject shown on the detail page ("Belge" plus digits) is kept to look for in the
        // list page.
        string subject = Regex.Match(Msg(s), @"Belge \d+").Value, ayar = Link(s, "gxTasfiyeAyar.aspx");
        s.Get(ayar);
        // btnEkle keeps the document out of disposal with the given reason.
        Click(s, "btnEkle", ("txtaciklama", "dava süresince saklanacak"));
        Assert.Contains("Evrak Tasfiye dışı bırakıldı", Msg(s));

        // The list of kept-out documents shows both the subject and the reason.
        s.Get("TasfiyeDisiEvraklar.aspx");
        Assert.Contains(subject, Msg(s));
        Assert.Contains("dava süresince saklanacak", Msg(s));

        // Reopening the same page shows the stored reason.
        s.Get(ayar);
        Assert.Contains("dava süresince saklanacak", Msg(s));
        // btnCikart takes the document back into disposal.
        Click(s, "btnCikart");
        Assert.Contains("istisna listesinden çıkartıldı", Msg(s));
        // No kept-out row is left for the incoming document.
        Assert.Equal("0", Sql($"SELECT count(*) FROM TasfiyeDisiEvraklar WHERE gxEvrakID = {id} AND rc_type = 0;"));

        // Even with the parameters in a different order, the altered signature part is refused.
        s.Get($"gxTasfiyeAyar.aspx?@@=0&@={id}&@@@=abc");
        Assert.Equal("/timeout.aspx", s.Path);
    }
}
