/*
 * Drives the web application end to end. Each test seeds what it needs directly, as database rows
 * through Sql and as files that Store encrypts into the folders listed in .run/folders.config. It
 * then signs in as the administrator, walks the pages with Site's Get and Post, and checks both
 * the returned HTML and the rows left in the database. Click and Raise add the fields that tell
 * the server which button or control acted. Link and Sel read signed addresses and drop-down
 * values out of the last HTML so the next request can use them. Uniq suffixes every number,
 * subject and barcode, so rows from other tests or earlier runs never match a test's lookups.
 */
using static Site;
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

// Incoming documents: register a new document with attachments, scans, faxes, e-mails, documents
// sent inside the system, and the unit inbox, through the running site. What a device or an outside service
// brings (a scan, a fax, a fetched mail, a letter another unit sent, a file-plan subject) is put where the
// program expects it: a row in the database and a file, encrypted as stored files are, in the folder named
// by the settings.
public class IncomingTests
{
    /// <summary>
    /// Appends the first eight hex digits of a new GUID. Subject relies on this fixed length: "Konu
    /// " plus eight characters, cut at index 5, leaves exactly the eight random characters.
    /// </summary>
    static string Uniq(string p) => p + Guid.NewGuid().ToString("N")[..8];
    /// <summary>
    /// Each call opens its own signed-in session, so the dialog in the group test keeps its page
    /// state apart from the main session.
    /// </summary>
    static Site Admin() => new Site().SignIn("admin", "admin123");
    /// <summary>
    /// Two-digit day and month and a four-digit year joined by dots, the form the date fields are
    /// posted in.
    /// </summary>
    static string Today => DateTime.Today.ToString("dd.MM.yyyy");
    /// <summary>
    /// A small byte array starting with %PDF. Uploaded, stored and downloaded copies are compared
    /// byte for byte with it, so any change made on the way fails the test.
    /// </summary>
    static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj<<>>endobj\ntrailer<<>>\n%%EOF\n");

    /// <summary>
    /// Adds the button's name with a value, the way a browser reports which submit button was
    /// pressed; the button goes after the field values.
    /// </summary>
    static Site Click(Site s, string button, params (string, string)[] values) => s.Post("_", values.Append((button, "x")).ToArray());
    /// <summary>
    /// Sets __EVENTTARGET and an empty __EVENTARGUMENT, the WebForms postback fields a
    /// script-driven control fills, so the server runs that control's event rather than a button
    /// click.
    /// </summary>
    static Site Raise(Site s, string target, params (string, string)[] values) =>
        s.Post("_", values.Append(("__EVENTTARGET", target)).Append(("__EVENTARGUMENT", "")).ToArray());
    /// <summary>
    /// Decodes entities so Turkish messages can be compared as written.
    /// </summary>
    static string Text(Site s) => WebUtility.HtmlDecode(s.Html);
    static HttpClient Http(Site s) => s.Http;
    /// <summary>
    /// Blocks on the download; a failing status makes GetByteArrayAsync throw, which fails the
    /// test.
    /// </summary>
    static byte[] Bytes(Site s, string url) => Http(s).GetByteArrayAsync(url).Result;

    // A signed link the page writes, e.g. gelenevrak_scan2havale.aspx?@=5&@@=...
    static string Link(Site s, string page) => Regex.Match(WebUtility.HtmlDecode(s.Html), Regex.Escape(page) + @"[?&][^'""\s]*").Value;

    // The selected (else the first) value of a drop-down list.
    static string Sel(Site s, string id)
    {
        // The lazy match stops at the first closing tag, so options of later lists are never read.
        string select = Regex.Match(s.Html, @"<select[^>]*\bid=""" + id + @"""[^>]*>[\s\S]*?</select>").Value;
        // Only matches the attribute order the server renders, selected before value.
        var o = Regex.Match(select, @"<option selected=""selected"" value=""([^""]*)""");
        // Falls back to the first option, which is what a browser submits when none is marked; a
        // missing list yields an empty string.
        if (!o.Success) o = Regex.Match(select, @"<option[^>]*value=""([^""]*)""");
        return WebUtility.HtmlDecode(o.Groups[1].Value);
    }

    // ---------- what devices and outside services bring ----------

    static string Root
    {
        get
        {
            // Walks up from the test binaries' folder to the first folder holding run.sh. If none
            // is found, d ends as null and the return line throws.
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "run.sh"))) d = d.Parent;
            return d.FullName;
        }
    }

    /// <summary>
    /// Needs key and value adjacent in that order; an absent key gives an empty string.
    /// </summary>
    static string Setting(string file, string key) =>
        Regex.Match(File.ReadAllText(Path.Combine(Root, file)), @"key=""" + key + @"""\s+value=""([^""]*)""").Groups[1].Value;

    /// <summary>
    /// Keys such as EDir, FaxDir and EmlDir name the folders where stored files are kept.
    /// </summary>
    static string Folder(string key) => Setting(".run/folders.config", key);

    // Stored files are AES-256-CBC with the key SHA-256(fxk) and the IV in front (fscls.ixfx.ixe).
    static void Store(string folderKey, string name, byte[] plain)
    {
        using var aes = Aes.Create();
        // The SHA-256 digest is 32 bytes, which makes the cipher AES-256.
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(Setting("web/web.config", "fxk")));
        // A fresh random IV for each file; it is written ahead of the ciphertext, so a reader
        // splits off the first 16 bytes.
        aes.GenerateIV();
        // Default PKCS7 padding applies: the 45-byte Pdf pads to 48 bytes, so the file written is
        // 16 + 48 = 64 bytes.
        byte[] c = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
        File.WriteAllBytes(Path.Combine(Folder(folderKey), name), aes.IV.Concat(c).ToArray());
    }


    // A file-plan subject (made on the file-plan page in use; here as its row).
    static (string id, string name) Subject()
    {
        string name = Uniq("Konu ");
        // The row's id comes from RETURNING. The test posts both id and name, as a pick would.
        return (Sql($"INSERT INTO Klasorler (itemcode, itemval) VALUES ('{name[5..]}', '{name}') RETURNING id;"), name);
    }

    // The approver the user picks: the administrator himself ("urid;proxy"). The pages preselect one only when the
    // list holds a single user, and other tests add users to his unit.
    const string Approver = "1;0";

    // The registration form's fields: sender, subject, number, date, codes, unit, approver, receivers.
    static (string, string)[] Form(Site s, (string id, string name) konu, string no, string ids, string names, params (string, string)[] more) =>
        new[] { ("txtRecipients", "Deneme Ltd"), ("idRecipients", ""), ("txtkonusu", konu.name), ("idkonusu", konu.id), ("txtevrakno", no),
            ("txttarih", Today), ("txtgelissekli", "1"), ("txtturu", "0"), ("drpbilgiEdinme", "0"), ("drparsivFormati", "0"),
            ("drpLanguages", "0"), ("drpBirim", Sel(s, "drpBirim")), ("drpOnayci", Approver), ("idtxtusers", ids), ("txtusers", names) }
        .Concat(more).ToArray();

    // Registers a new incoming document forwarded to the unit Bilgi İşlem (3), the administrator's unit.
    static Site Register(Site s, (string, string) konu, string no)
    {
        // The form is loaded first because Form reads drpBirim from this page's HTML.
        s.Get("gelenevrak_yeni.aspx");
        // Posts the receivers as the picker leaves them: ids "+3;" with the matching names "Bilgi
        // İşlem;".
        return Click(s, "btnkaydet", Form(s, konu, no, "+3;", "Bilgi İşlem;"));
    }

    // The "Ekle" dialog as a browser posts it: multifileUpload's own multipart form with its hidden fields, a file and
    // its description (the TextField beside it); the page's answer.
    internal static string Attach(HttpClient http, string up, byte[] file, string name, string description)
    {
        // The upload page is fetched first because its hidden fields must be sent back with the
        // upload.
        string form = http.GetStringAsync(up).Result;
        Assert.Matches(@"<form\b[^>]*enctype=""multipart/form-data""", form);
        var mp = new MultipartFormDataContent();
        // Expects name, id and value in that order; values are decoded so the raw text is posted.
        foreach (Match h in Regex.Matches(form, @"<input type=""hidden"" name=""([^""]+)"" id=""[^""]*"" value=""([^""]*)"""))
            mp.Add(new StringContent(WebUtility.HtmlDecode(h.Groups[2].Value)), h.Groups[1].Value);
        // The description box is found by a name containing TextField, whatever prefix the page
        // gives it.
        mp.Add(new StringContent(description), Regex.Match(form, @"<input type=""text"" name=""([^""]*TextField[^""]*)""").Groups[1].Value);
        // The third argument is the part's file name, which the first test finds listed as the
        // attachment name.
        mp.Add(new ByteArrayContent(file), Regex.Match(form, @"<input type=""file"" name=""([^""]+)""").Groups[1].Value, name);
        mp.Add(new StringContent("x"), "Button1");
        // Returns the decoded answer so callers can look for its success message.
        return WebUtility.HtmlDecode(http.PostAsync(up, mp).Result.Content.ReadAsStringAsync().Result);
    }

    /// <summary>
    /// max picks the newest row if a number repeats; Uniq numbers leave one.
    /// </summary>
    static string DocId(string no) => Sql($"SELECT max(geEvrakID) FROM GelenEvrak WHERE gEvrakNo = '{no}';");

    // ---------- register a new incoming document ----------

    [Fact]
    public void NewDocumentWithAttachmentIsRegisteredAndNumbered()
    {
        var konu = Subject();
        string no = Uniq("G-");
        using var s = Admin();
        // The menu opens the registration page in the frame named frm1.
        Assert.Contains("href=\"gelenevrak_yeni.aspx\" target=\"frm1\"", s.Html);
        s.Get("gelenevrak_yeni.aspx");
        Assert.Equal("/gelenevrak_yeni.aspx", s.Path);

        // The attachment goes through multifileUpload's own fields (a file and its description) into the reserved
        // group, listed by multifileTmp once its script posts Hidden1 = "1".
        var http = Http(s);
        // Both addresses come from the registration page: the signed upload link and the src of
        // the tmpFile frame that lists uploads.
        string up = Link(s, "multifileUpload.aspx"), tmp = Site.Attr(s.Tag("tmpFile"), "src");
        Assert.Contains("Tüm dosyalar başarılı", Attach(http, up, Pdf, "dilekce.pdf", "dilekçe eki"));

        var t = new Site();  // a second view on the same session (not disposed: it shares the client)
        // Reflection puts s's HttpClient into t's private http field, so t sends the same cookies
        // and sees the upload while s keeps the form's HTML for Form.
        typeof(Site).GetField("http", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(t, http);
        t.Get(tmp);
        // The list page's own script sets Hidden1 to 1 and submits; the test checks that script,
        // then posts the field itself.
        Assert.Matches(@"getElementById\('Hidden1'\)[^<]*'1'[^<]*submit\(\)", t.Html);
        t.Post("_", ("Hidden1", "1"));
        Assert.Contains("<td>dilekce.pdf</td><td>dilekçe eki</td>", WebUtility.HtmlDecode(t.Html));
        // The list's download link must return the uploaded bytes unchanged.
        Assert.Equal(Pdf, Bytes(s, Link(t, "prepareFile.ashx")));

        Click(s, "btnkaydet", Form(s, konu, no, "+3;", "Bilgi İşlem;"));
        // The decoded page is the failure message, showing the server's error text if registration
        // stays on the form.
        Assert.True(s.Path == "/gelenevrak_son.aspx", Text(s));
        string id = DocId(no);
        // Exactly one row with rc_type 0 and this name ties the uploaded file to the new document.
        Assert.Equal("1", Sql($"SELECT count(*) FROM gxDosyaEkleri WHERE gxEvrakID = {id} AND rc_type = 0 AND dosyaAdi = 'dilekce.pdf';"));
        string kayitNo = Sql($"SELECT EvrakKayitNo FROM GelenEvrak WHERE geEvrakID = {id};");
        // The result page shows the stored registration number and pibar value.
        Assert.Contains(">" + kayitNo + "<", s.Html);
        Assert.Contains(Sql($"SELECT pibar FROM GelenEvrak WHERE geEvrakID = {id};"), s.Html);
    }

    // The result page's group button opens the group list in a dialog; closing it lists the group made there, which
    // takes the follow-up.
    [Fact]
    public void ResultPageGroupButtonMakesAGroupForTheFollowUp()
    {
        using var s = Admin();
        Register(s, Subject(), Uniq("G-"));
        Assert.True(s.Path == "/gelenevrak_son.aspx", Text(s));
        // The dialog address is the fifth argument of the button's siteDlgThen call.
        string list = Regex.Match(Attr(s.Tag("btngrpedt"), "onclick") ?? "", @"siteDlgThen\(this,'[^']*',\d+,\d+,'([^']+)'\)").Groups[1].Value, group = Uniq("Grup ");
        using (var d = Admin())     // the dialog
        {
            // Checks that the list page carries egrup('') before a group is saved through
            // evrakGruplarimYeni.aspx.
            Assert.Contains("egrup('')", Text(d.Get(list)));
            Click(d.Get("evrakGruplarimYeni.aspx"), "btnkaydet", ("TextBox1", group));
        }
        // Posts back with the current drpBars value so the page is rebuilt and lists the group
        // saved in the other session.
        s.Post("btngrpedt", ("drpBars", Sel(s, "drpBars")));
        // The new group's id is taken from the option whose text is exactly its name.
        string gid = Regex.Match(s.Html, @"<option value=""(\d+)"">" + Regex.Escape(group) + "<").Groups[1].Value;
        Click(s, "btnTakipTamam", ("drpEvrakGruplari", gid), ("drpOncelik", "2"), ("txtTakipAciklama", "yanıt bekleniyor"));
        Assert.Contains("İşlem kayıt edildi.", Text(s));
    }

    [Fact]
    public void RegisteredDocumentsLabelOpensAsPdf()
    {
        var konu = Subject();
        using var s = Admin();
        Register(s, konu, Uniq("L-"));
        Assert.True(s.Path == "/gelenevrak_son.aspx", Text(s));
        // The first numeric option of drpBars is the label to print.
        string bars = Regex.Match(s.Html, @"<select name=""drpBars""[\s\S]*?<option[^>]*value=""(\d+)""").Groups[1].Value;
        Click(s, "btnYazdir", ("drpBars", bars));
        Assert.Contains("siteOpenCmd('barprnCmd')", s.Html);   // the page's script opens the label address
        // The address in barprnCmd's value must answer with bytes starting %PDF.
        Assert.StartsWith("%PDF", s.Get(Site.Attr(s.Tag("barprnCmd"), "value")).Html);
    }

    [Fact]
    public void NewDocumentWithoutNumberSubjectOrSenderIsRefused()
    {
        using var s = Admin();
        s.Get("gelenevrak_yeni.aspx");
        // Number, subject and receivers are left empty, and an empty txtRecipients is posted after
        // the default sender.
        Click(s, "btnkaydet", Form(s, ("", ""), "", "", "", ("txtRecipients", "")));
        // Staying on the form path means nothing was saved; each missing field gets its own
        // message.
        Assert.Equal("/gelenevrak_yeni.aspx", s.Path);
        string t = Text(s);
        Assert.Contains("*Evrak No", t);
        Assert.Contains("*Evrak'ın geldiği yer", t);
        Assert.Contains("Dosya Planı belirtilmemiş", t);
    }

    [Fact]
    public void UserWithoutIncomingDocumentRightIsTurnedAway()
    {
        string user = Uniq("u");
        // The password column is the hex SHA-256 of the password followed by local-usrpass-1;
        // sign-in succeeding below shows the login computes the same.
        Sql($"INSERT INTO Users (sb_ID, USRType, namesurname, username, userpassword, pwdChange) VALUES (1, 2, 'Yetkisiz', '{user}', " +
            "encode(sha256(convert_to('Gizli.123' || 'local-usrpass-1', 'UTF8')), 'hex'), false);");
        using var s = new Site().SignIn(user, "Gizli.123");
        Assert.Equal("/emenu.aspx", s.Path);
        foreach (string page in new[] { "gelenevrak_yeni.aspx", "gelenevrak_scan2gelen.aspx", "GelenFax.aspx", "email_gelen.aspx" })
        {
            s.Get(page);
            // Each incoming-document page sends this user to timeout.aspx.
            Assert.Equal("/timeout.aspx", s.Path);
        }
    }

    // ---------- scanned documents ----------

    static (string id, string barcode) Scan()
    {
        // The barcode doubles as the document number so later steps can find the registration by
        // it.
        string file = Uniq("s") + ".ix", bar = Uniq("P");
        Store("EDir", file, Pdf);
        // The queue row points at the encrypted file through OrjFileName and returns its recID.
        return (Sql("INSERT INTO Scan2GelenEvrak (DispFileName, OrjFileName, OrjFileSize, OrjFileExt, Barcode, gEvrakNo, gEvrakTarihi, " +
            $"gEvrakKonusu, gYer, SbKalemID, usr_id) VALUES ('{bar}.pdf', '{file}', {Pdf.Length}, 'pdf', '{bar}', '{bar}', now(), 'Taranan', " +
            "'Tarama A.Ş.', 2, 1) RETURNING recID;"), bar);
    }

    [Fact]
    public void ScannedDocumentIsViewedAndRegisteredFromTheQueue()
    {
        var konu = Subject();
        var (scan, bar) = Scan();
        using var s = Admin();
        s.Get("gelenevrak_scan2gelen.aspx");
        Assert.Contains(bar, s.Html);
        // Link needs ? or & right after the id, so with recID 5 a link for recID 50 is not taken.
        string form = Link(s, "gelenevrak_scan2havale.aspx?@=" + scan);
        s.Get(form);
        Assert.Equal("/gelenevrak_scan2havale.aspx", s.Path);
        Assert.Equal(bar, Site.Attr(s.Tag("txtPiBarx"), "value"));
        Assert.Equal(Pdf, Bytes(s, Link(s, "prepareFile.ashx")));

        Click(s, "btnkaydet", Form(s, konu, bar, "", "", ("txtRecipients", "Tarama A.Ş.")));
        Assert.True(s.Path == "/gelenevrak_son.aspx", Text(s));
        // Registration stores the new document's id in the scan row; its pibar equals the barcode.
        Assert.Equal(bar, Sql($"SELECT g.pibar FROM GelenEvrak g JOIN Scan2GelenEvrak x ON x.GelenEvrakId = g.geEvrakID WHERE x.recID = {scan};"));

        s.Get("gelenevrak_scan2gelen.aspx");
        // A registered scan leaves the queue, and posting its form again is refused.
        Assert.DoesNotContain(bar, s.Html);
        s.Get(form);
        Click(s, "btnkaydet", Form(s, konu, bar, "", ""));
        Assert.Contains("Aktif kayıt işlemden geçmiş.", Text(s));
    }

    [Fact]
    public void ScanIsCancelledAndRestored()
    {
        var (scan, bar) = Scan();
        using var s = Admin();
        s.Get("gelenevrak_scan2gelen.aspx");
        s.Get(Link(s, "gelenevrak_scan2havale.aspx?@=" + scan));
        Click(s, "btniptal");
        Assert.Contains("İptal'den Dönüştür", Text(s));
        // The cancelled scan has drm 2; restoring it sets drm back to 0.
        Assert.Equal("2", Sql($"SELECT drm FROM Scan2GelenEvrak WHERE recID = {scan};"));
        // the list's "İptal edilenler" shows it and it is restored from there
        s.Get("gelenevrak_scan2gelen.aspx");
        Assert.DoesNotContain(bar, s.Html);
        // The cancelled list is a drpBirim option found by its label, chosen through Raise as an
        // auto-posting list is.
        Raise(s, "drpBirim", ("drpBirim", Regex.Match(Text(s), @"<option value=""(\d+)"">İptal edilenler<").Groups[1].Value));
        Assert.Contains(bar, s.Html);
        s.Get(Link(s, "gelenevrak_scan2havale.aspx?@=" + scan));
        // On a cancelled scan the same button restores it.
        Click(s, "btniptal");
        Assert.Contains("Kayıt İptal", Text(s));
        Assert.Equal("0", Sql($"SELECT drm FROM Scan2GelenEvrak WHERE recID = {scan};"));
    }

    // ---------- faxes ----------

    [Fact]
    public void FaxIsRegisteredAsIncomingDocument()
    {
        var konu = Subject();
        string file = Uniq("f") + ".ix", bar = Uniq("F");
        Store("FaxDir", file, Pdf);
        string fax = Sql("INSERT INTO FaxInbox (DispFileName, OrjFileName, OrjFileSize, OrjFileExt, FaxBarcode) " +
            $"VALUES ('{bar}.pdf', '{file}', {Pdf.Length}, 'pdf', '{bar}') RETURNING recID;");
        // Assigns the fax to user 1 so it shows in the administrator's fax inbox.
        Sql($"INSERT INTO FaxInbox2User (recID, usrid) VALUES ({fax}, 1);");
        using var s = Admin();
        s.Get("GelenFax.aspx");
        // Each fax row's element id is rx followed by its recID.
        Assert.Contains($"id=\"rx{fax}\"", s.Html);
        Assert.Equal(Pdf, Bytes(s, Link(s, "ImgViewer2.aspx?@=" + fax)));

        // lnkSend is raised with srcx holding the chosen id followed by a dot.
        Raise(s, "lnkSend", ("srcx", fax + "."), ("drpBirim", "0"));
        Assert.Equal("/GelenFax2Havale.aspx", s.Path);
        Assert.Equal(bar, Site.Attr(s.Tag("txtPiBarx"), "value"));
        Click(s, "btnkaydet", Form(s, konu, bar, "", "", ("txtRecipients", "Faks Gönderen")));
        Assert.True(s.Path == "/gelenevrak_son.aspx", Text(s));
        string doc = Sql($"SELECT geEvrakID FROM FaxInbox WHERE recID = {fax};");
        // The attachment keeps the stored file name in dosyaAdiMD5, and the file is also found in
        // EDir.
        Assert.Equal("1", Sql($"SELECT count(*) FROM gxDosyaEkleri WHERE gxEvrakID = {doc} AND rc_type = 0 AND dosyaAdiMD5 = '{file}';"));
        Assert.True(File.Exists(Path.Combine(Folder("EDir"), file)));

        s.Get("GelenFax.aspx");
        Assert.DoesNotContain($"id=\"rx{fax}\"", s.Html);
        // With drpBirim set to 1, the list shows the fax linked to the new document's details.
        Raise(s, "drpBirim", ("drpBirim", "1"));
        Assert.Contains("gelenevrak_detay.aspx?@=" + doc, s.Html);
    }

    // ---------- e-mails ----------

    [Fact]
    public void EmailIsRegisteredWithItsFiles()
    {
        var konu = Subject();
        string subject = Uniq("Başvuru "), body = Uniq("b") + ".ix", att = Uniq("a") + ".ix";
        Store("EmlDir", body, Pdf);
        Store("EmlDir", att, Pdf);
        string mail = Sql("INSERT INTO InboxMail (SubeId, FromDisplayName, FromAddress, Subjectx, DeliveryDate) " +
            $"VALUES (1, 'Ali Veli', 'ali@example.com', '{subject}', now()) RETURNING MailID;");
        // Both stored files are listed; isBody marks the body file.
        Sql($"INSERT INTO InboxMailFileAttach (MailID, dosyaAdi, dosyaAdiMD5, isBody) VALUES ({mail}, 'BodyHTML.pdf', '{body}', true), " +
            $"({mail}, 'dilekce.pdf', '{att}', false);");
        using var s = Admin();
        s.Get("email_gelen.aspx");
        Assert.Contains(subject, Text(s));
        string form = Link(s, "gelenevrak_eposta2havale.aspx?@=" + mail);
        s.Get(form);
        Assert.Equal("/gelenevrak_eposta2havale.aspx", s.Path);
        Assert.Equal(Pdf, Bytes(s, Link(s, "prepareFile.ashx")));

        Click(s, "btnkaydet", Form(s, konu, "E-1", "", "", ("txtRecipients", "Ali Veli")));
        Assert.True(s.Path == "/htmlfl/NoMessage2.htm", Text(s));
        string doc = Sql($"SELECT geEvrakID FROM InboxMail WHERE MailID = {mail};");
        // After registration both become attachments in insertion order, body first.
        Assert.Equal("BodyHTML.pdf,dilekce.pdf", Sql($"SELECT string_agg(dosyaAdi, ',' ORDER BY ekID) FROM gxDosyaEkleri WHERE gxEvrakID = {doc} AND rc_type = 0;"));
        Assert.True(File.Exists(Path.Combine(Folder("EDir"), att)));

        s.Get(form);
        // Opening the mail's form again reports it as already converted.
        Assert.Contains("E-Posta Gelen Evrak Olarak Dönüştürülmüş.", Text(s));
    }

    // ---------- documents sent inside the system ----------

    [Fact]
    public void DocumentFromAnotherUnitIsTakenInOnce()
    {
        string no = Uniq("BİM-");
        string gi = Sql("INSERT INTO GidenEvrak (sube_ID, usr_id, ekleyenKullaniciID, gEvrakNo, gEvrakTarihi, gEvrakKonusu, ebitti) " +
            "VALUES (3, 1, 1, 45, now(), 'Bilgi notu', 1) RETURNING giEvrakID;");
        // The pending row that the receiving list shows, linked to the sent document by
        // giEvrak_ID.
        string tmp = Sql($"INSERT INTO tmpGiden2Gelen (giEvrak_ID, tousr, tosbid, gEvrakNo, gEvrakTarihi, gEvrakKonusu) VALUES ({gi}, true, 1, '{no}', now(), 'Bilgi notu') RETURNING tmpID;");
        using var s = Admin();
        s.Get("gelenevrak_yeni_gelen.aspx?@=0");
        Assert.Contains(no, Text(s));
        string form = Link(s, "evrak_gelen2gelen.aspx?@=" + tmp);
        s.Get(form);
        Assert.Equal("/evrak_gelen2gelen.aspx", s.Path);
        // Only approver and empty receivers are posted; the registered number below matches the
        // one in the pending row.
        Click(s, "btnKaydet", ("drpOnayci", Sel(s, "drpOnayci")), ("idtxtusers", ""), ("txtusers", ""));
        Assert.True(s.Path == "/htmlfl/NoMessage2.htm", Text(s));
        // The pending row records the new incoming document's id in ggEvrakID.
        string doc = Sql($"SELECT ggEvrakID FROM tmpGiden2Gelen WHERE tmpID = {tmp};");
        Assert.Equal(no, Sql($"SELECT gEvrakNo FROM GelenEvrak WHERE geEvrakID = {doc};"));

        s.Get("gelenevrak_yeni_gelen.aspx?@=0");
        Assert.DoesNotContain(no, Text(s));
        s.Get(form);
        Click(s, "btnKaydet", ("drpOnayci", Sel(s, "drpOnayci")), ("idtxtusers", ""), ("txtusers", ""));
        // Once taken in, the row leaves the list and a second post is refused.
        Assert.Contains("Seçtiğiniz evrak işlem görmüş", Text(s));
    }

    // ---------- unit distribution inbox ----------

    [Fact]
    public void DocumentDistributedToMyUnitIsConfirmedAsRead()
    {
        var konu = Subject();
        string no = Uniq("D-");
        using var s = Admin();
        Register(s, konu, no);
        Assert.True(s.Path == "/gelenevrak_son.aspx", Text(s));
        string id = DocId(no);

        s.Get("gelenevrak_yeni_gelen3.aspx");
        Assert.Contains($"id=\"rx{id}\"", s.Html);
        // srcx holds each chosen id followed by a comma.
        Click(s, "btnTopluOnay", ("srcx", id + ","), ("drpSubeSec6", "0"));
        Assert.DoesNotContain($"id=\"rx{id}\"", s.Html);
        // Choosing 1 in drpSubeSec6 lists confirmed documents, where this one links to its
        // details.
        Raise(s, "drpSubeSec6", ("drpSubeSec6", "1"));
        Assert.Contains("gelenevrak_detay.aspx?@=" + id + "&", WebUtility.HtmlDecode(s.Html));
    }

    [Fact]
    public void SelectAllConfirmsEveryListedDocument()
    {
        var konu = Subject();
        string no = Uniq("D-");
        using var s = Admin();
        Register(s, konu, no);
        string id = DocId(no);
        s.Get("gelenevrak_yeni_gelen3.aspx");
        // "Tümünü Seç" ticks every row box, each through its rcChk into srcx
        Assert.Contains("siteChkAll()", Site.Attr(s.Tag("btnTumunuSec"), "onclick"));
        // Every row id is read from its rcChk call, the same ids the select-all button would tick.
        var all = Regex.Matches(WebUtility.HtmlDecode(s.Html), @"rcChk\('(\d+),'\)").Select(m => m.Groups[1].Value).ToList();
        Assert.Contains(id, all);
        // For ids 7 and 9 this posts srcx "7,9,".
        Click(s, "btnTopluOnay", ("srcx", string.Concat(all.Select(x => x + ","))), ("drpSubeSec6", "0"));
        foreach (string x in all) Assert.DoesNotContain($"id=\"rx{x}\"", s.Html);
    }
}
