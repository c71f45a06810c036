/*
 * Exercises the program's SOAP web services the way its outside clients do. It builds SOAP 1.1
 * envelopes by hand, posts them through one shared HttpClient and reads named fields out of each
 * method's Result element. The helpers compute what a client must send: the password as AES text
 * keyed by today's day string plus the user name, and SHA-256 hex check values (obj1x, _hash, px2)
 * over parameters joined in each method's own order. Tests chain the calls (a reserved number
 * feeds Word2Edys, an archive record's id and hash feed its file calls) and then confirm the
 * outcome through browser sessions or SQL lookups.
 */
using static Site;
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

// Programs outside the browser: the external client (word-processor add-in, scanner operator tool,
// fax gateway, archive loader) and the signing applet reach the web services by SOAP over HTTP; each test sends
// the request as that client would and reads the result where the program shows it.
public class ServicesTests
{
    /// <summary>
    /// Appends the first eight hex digits of a new GUID, so "T-" becomes something like
    /// "T-3f9a0c1b"; subjects, numbers and user names then do not collide across runs on the same
    /// database.
    /// </summary>
    static string Uniq(string p) => p + Guid.NewGuid().ToString("N")[..8];
    /// <summary>
    /// Read afresh on every use and formatted as two-digit day, month and year joined by hyphens;
    /// the clients build their keys and hashes from this same text.
    /// </summary>
    static string Day => DateTime.Today.ToString("dd-MM-yy");
    static Site Admin() => new Site().SignIn("admin", "admin123");
    /// <summary>
    /// Decodes HTML entities so subjects with Turkish letters can be matched as plain strings.
    /// </summary>
    static string Text(Site s) => WebUtility.HtmlDecode(s.Html);

    static string Root
    {
        get
        {
            // Walks up from the test binary folder until it finds a folder holding run.sh; if none
            // is found d ends as null and the return line throws.
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "run.sh"))) d = d.Parent;
            return d.FullName;
        }
    }
    /// <summary>
    /// Reads web.config as plain text and takes the value attribute that directly follows the key
    /// attribute; an absent key gives "" because a failed match has an empty group.
    /// </summary>
    static string Setting(string key) =>
        Regex.Match(File.ReadAllText(Path.Combine(Root, "web/web.config")), @"key=""" + key + @"""\s+value=""([^""]*)""").Groups[1].Value;

    // What the clients compute: SHA-256 hex, and the AES text cipher of the program (key SHA-256 of the key text, IV in front).
    static string Sha(string s) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(s)));
    /// <summary>
    /// Encrypts with AES-256 using .NET defaults (CBC, PKCS7), with a fresh IV on each call;
    /// because of that, a test must encrypt a password once and reuse that exact string in both the
    /// password field and any hash built over it.
    /// </summary>
    static string Enc(string text, string key)
    {
        // The output is Base64 of the 16-byte IV followed by the ciphertext, which is what the
        // service reads back.
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        aes.GenerateIV();
        byte[] p = Encoding.UTF8.GetBytes(text);
        return Convert.ToBase64String(aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(p, 0, p.Length)).ToArray());
    }
    /// <summary>
    /// The key text is the day string followed by the user name, for example Day + "admin".
    /// </summary>
    static string Pwd(string user, string pw) => Enc(pw, Day + user);

    // A small valid PDF (the fax gateway's file gets a barcode stamped on its first page).
    static byte[] Pdf(string text)
    {
        // Three objects: the catalog, a page tree with one kid, and a single 595 x 842 point page.
        var objs = new[] { "<</Type/Catalog/Pages 2 0 R>>", "<</Type/Pages/Kids[3 0 R]/Count 1>>",
            "<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]>>" };
        // The caller's text goes into a comment line after the header, so each text gives
        // different bytes while the file stays a valid PDF.
        var sb = new StringBuilder("%PDF-1.4\n%" + text + "\n");
        var offs = new List<int>();
        // Each object's start offset is recorded before it is written; these become the xref
        // entries.
        for (int i = 0; i < objs.Length; i++) { offs.Add(sb.Length); sb.Append($"{i + 1} 0 obj\n{objs[i]}\nendobj\n"); }
        // Start of the xref table; its offset is written after startxref.
        int x = sb.Length;
        // Entry 0 is the free-list head, so with three objects the table declares 4 entries.
        sb.Append($"xref\n0 {objs.Length + 1}\n0000000000 65535 f \n");
        // Each entry is fixed width: a ten-digit offset, a five-digit generation and "n", with the
        // spaces and newline the format requires.
        foreach (int o in offs) sb.Append($"{o:D10} 00000 n \n");
        sb.Append($"trailer\n<</Size {objs.Length + 1}/Root 1 0 R>>\nstartxref\n{x}\n%%EOF\n");
        // ASCII encoding turns each character into one byte, with Turkish letters becoming '?', so
        // the character offsets taken from sb.Length stay valid byte offsets.
        return Encoding.ASCII.GetBytes(sb.ToString());
    }

    // ---------- SOAP 1.1 as the clients send it ----------

    const string Ws = "http://docservice.example/webserv3/", Sg = "http://webservices.example/webserv1/";
    /// <summary>
    /// Site.Root is written qualified because this class's own Root (the repository folder) would
    /// otherwise be chosen; the long timeout leaves room for slow calls such as stamping a PDF.
    /// </summary>
    static readonly HttpClient Http = new HttpClient { BaseAddress = Site.Root, Timeout = TimeSpan.FromMinutes(3) };

    static XElement Soap(string asmx, string ns, string method, params (string name, object value)[] args)
    {
        XNamespace n = ns;
        // The body element is named after the method in the service namespace, with one child per
        // argument in the given order.
        var body = new XElement(n + method, args.Select(a => new XElement(n + a.name, Val(n, a.value))));
        XNamespace env = "http://schemas.xmlsoap.org/soap/envelope/";
        var doc = new XDocument(new XElement(env + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", env), new XElement(env + "Body", body)));
        var req = new HttpRequestMessage(HttpMethod.Post, asmx) { Content = new StringContent(doc.ToString(), Encoding.UTF8, "text/xml") };
        // SOAP 1.1 routes on the quoted namespace plus method name.
        req.Headers.Add("SOAPAction", "\"" + ns + method + "\"");
        var resp = Http.SendAsync(req).Result;
        string xml = resp.Content.ReadAsStringAsync().Result;
        // A non-success status, such as a SOAP fault, fails the test and shows the response XML as
        // the message.
        Assert.True(resp.IsSuccessStatusCode, xml);
        // Returns the methodResult element; First throws if the reply lacks it.
        return XDocument.Parse(xml).Descendants(n + method + "Result").First();
    }
    /// <summary>
    /// Converts argument values to XML content: null gives an empty element, bools are lower case
    /// as xsd:boolean expects, bytes become Base64, dates are written without a zone, tuple arrays
    /// nest recursively, and XElement arrays pass through unchanged.
    /// </summary>
    static object Val(XNamespace n, object v) => v switch
    {
        null => null,
        bool b => b ? "true" : "false",
        byte[] b => Convert.ToBase64String(b),
        DateTime d => d.ToString("yyyy-MM-ddTHH:mm:ss"),
        (string, object)[] kids => kids.Select(k => new XElement(n + k.Item1, Val(n, k.Item2))),
        XElement[] xs => xs,
        _ => v.ToString()
    };
    static XElement Ex(string method, params (string, object)[] args) => Soap("ExEdysWebService.asmx", Ws, method, args);
    /// <summary>
    /// Matches on local name only, so the service namespace need not be given; a missing field
    /// reads as "".
    /// </summary>
    static string F(XElement r, string name) => r.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value ?? "";
    /// <summary>
    /// Throws a FormatException when returnCode is absent, because int.Parse("") fails.
    /// </summary>
    static int Code(XElement r) => int.Parse(F(r, "returnCode"));

    // ---------- N2 sign-in check and lookups ----------

    [Fact]
    public void ExternalClientChecksSignInAndReadsLookups()
    {
        string pw = Pwd("admin", "admin123");
        // checkLogin's hash is taken over the encrypted password, then the user, then the day;
        // success is code 1.
        var r = Ex("checkLogin", ("_username", "admin"), ("_userpassword", pw), ("obj1x", Sha(pw + "admin" + Day)));
        Assert.Equal(1, Code(r));
        Assert.Contains("0;Yeni Gelen Evrak", F(r, "returnVariable1"));

        // The hash order differs by method: user, password, day here; getSubeler uses only the
        // day, and getKonular and getFullUsrnm use the user and day.
        string obj = Sha("admin" + pw + Day);
        Assert.Contains("Merkez Şube", Ex("getSubeler", ("isCompress", false), ("obj1x", Sha(Day))).Value);
        Assert.Contains("<itemval>Bilgi İşlem</itemval>", Ex("getGxYerler", ("_username", "admin"), ("_userpassword", pw), ("obj1x", obj), ("_Compress", false), ("_rowFormat", ""), ("_addAll", true)).Value);
        Assert.Contains("<konu><id>", Ex("getKonular", ("_Compress", false), ("userName", "admin"), ("obj1x", Sha("admin" + Day))).Value);
        Assert.Equal("Sistem Yöneticisi, Yönetici", Ex("getFullUsrnm", ("_username", "admin"), ("obj1x", Sha("admin" + Day))).Value);
    }

    [Fact]
    public void SignInCheckRefusesWrongPasswordAndForgedRequest()
    {
        string bad = Pwd("nobody", "x");
        // An unknown user gives -1, while a correct user and password with a hash that does not
        // match gives -4.
        Assert.Equal(-1, Code(Ex("checkLogin", ("_username", "nobody"), ("_userpassword", bad), ("obj1x", Sha(bad + "nobody" + Day)))));
        string pw = Pwd("admin", "admin123");
        Assert.Equal(-4, Code(Ex("checkLogin", ("_username", "admin"), ("_userpassword", pw), ("obj1x", Sha("forged")))));
        string wrong = Pwd("admin", "wrong");
        // A wrong password on a lookup returns no rows instead of an error code.
        Assert.DoesNotContain("<dtrow>", Ex("getKalemler", ("_username", "admin"), ("_userpassword", wrong), ("obj1x", Sha("admin" + wrong + Day)),
            ("_Compress", false)).Value);
    }

    // ---------- word-processor letter: external sign-in, number, letter ----------

    // The add-in signs in on ex_elogin.aspx and takes its password token from the landing page.
    static string AddinToken(Site s, string user = "admin", string pw = "admin123")
    {
        // Signing in must land on ex_login_ok.aspx; the hf2 field's value then stands in for the
        // password in Word2Edys.
        s.Get("ex_elogin.aspx").Post("Button_Programa_Gir", ("txtusername", user), ("txtpassword", pw));
        Assert.Equal("/ex_login_ok.aspx", s.Path);
        return Site.Attr(s.Tag("hf2"), "value");
    }

    static (string no, string full) Number(string user = "admin", string password = "admin123", string kalem = "2;0", int konu = 1)
    {
        string pw = Pwd(user, password);
        // Reserves a number for unit kalem and subject konu; obj1x joins user, password, unit,
        // subject and day, so the defaults give Sha("admin" + pw + "2;0" + "1" + Day).
        var r = Ex("getEvrakNo", ("_username", user), ("_userpassword", pw), ("_KalemId", kalem), ("_konuId", konu), ("_kontrolyap", false),
            ("obj1x", Sha(user + pw + kalem + konu + Day)));
        Assert.Equal(0, Code(r));
        // returnVariable1 holds the number and the full number separated by ';'; a reply without
        // ';' would throw on p[1].
        var p = F(r, "returnVariable1").Split(';');
        return (p[0], p[1]);
    }

    static XElement Word2Edys(string token, string no, string full, string konu, byte[] file, string recId = "+3;", string recTx = "Bilgi İşlem ;",
        string user = "admin", string onayci = "1;0", byte[] video = null)
    {
        int yil = DateTime.Today.Year;
        // Joins the fields in the service's order: two empty strings, user, token, recipient ids
        // and texts, year, number, "0", full number, "2;0", approver, subject, a literal "1", an
        // empty string and the day; if an argument below changes, this line must change with it.
        string obj = Sha("" + "" + user + token + recId + recTx + yil + no + "0" + full + "2;0" + onayci + konu + "1" + "" + Day);
        XNamespace n = Ws;
        // With no file, _dosyalar is sent empty, which the service answers with -35.
        var files = file == null ? new XElement[0] : new[] { new XElement(n + "ExFileList", new XElement(n + "_FileName", "anayazi.pdf"),
            new XElement(n + "_FileDescription", "Ana yazı"), new XElement(n + "_File", Convert.ToBase64String(file)),
            new XElement(n + "_fileIsMaster", "true"), new XElement(n + "_fileExtension", "pdf"), new XElement(n + "_fileSize", file.Length)) };
        // The video is added as a second file that is not the master.
        if (video != null) files = files.Append(new XElement(n + "ExFileList", new XElement(n + "_FileName", "klip.mp4"), new XElement(n + "_FileDescription", ""),
            new XElement(n + "_File", Convert.ToBase64String(video)), new XElement(n + "_fileIsMaster", "false"), new XElement(n + "_fileExtension", "mp4"),
            new XElement(n + "_fileSize", video.Length))).ToArray();
        // The file list is an XElement array, which Val nests unchanged inside _dosyalar.
        return Ex("Word2Edys", ("_username", user), ("_userpassword", token), ("_evraksayiyil", yil), ("_evraksayi", no), ("_evraksayiUst", 0),
            ("_evraktamsayi", full), ("_KalemId", "2;0"), ("_Onayci", onayci), ("_konuId", 1), ("_konu", konu), ("_idRecipients", recId),
            ("_txtRecipients", recTx), ("_aciklama", "eklenti"), ("_onayaciklama", ""), ("_gidissekli", 1), ("_turu", 3), ("_duzeltmeId", ""),
            ("_duzeltmeIdx", ""), ("_konu_ex", ""), ("_dosyalar", files), ("obj1x", obj));
    }

    [Fact]
    public void WordAddinLetterIsRegisteredAndListed()
    {
        using var s = new Site();
        string token = AddinToken(s);
        Assert.Contains("ex_emenu", s.Get("ex_emenu.aspx").Path);
        // The options "2;0" and "1;0" checked next are the unit and approver values Word2Edys
        // sends.
        s.Get("ex_gidenevrak_yeni.aspx"); // the add-in's form: exit unit and approver to choose
        Assert.Contains("value=\"2;0\"", s.Html);
        Assert.Contains("value=\"1;0\"", s.Html);
        var (no, full) = Number();
        string konu = Uniq("Eklenti yazısı ");
        var r = Word2Edys(token, no, full, konu, Pdf("letter"));
        Assert.True(Code(r) == 0, F(r, "returnText"));
        // A separate admin session must see the subject in the outgoing list.
        Assert.Contains(konu, Text(Admin().Get("gidenevrak.aspx")));
    }

    [Fact]
    public void WordAddinLetterErrors()
    {
        using var s = new Site();
        string token = AddinToken(s);
        var (no, full) = Number();
        Assert.Equal(-35, Code(Word2Edys(token, no, full, "dosyasız", null)));
        // A number 500 past the reserved one was never reserved and gives -2; a token that was not
        // issued gives -1.
        Assert.Equal(-2, Code(Word2Edys(token, (int.Parse(no) + 500).ToString(), full, "rezervsiz", Pdf("x"))));
        Assert.Equal(-1, Code(Word2Edys("bozuk", no, full, "bozuk", Pdf("x"))));
        Assert.Equal(-1, Code(Ex("getEvrakNo", ("_username", "admin"), ("_userpassword", "x"), ("_KalemId", "2;0"), ("_konuId", 1),
            ("_kontrolyap", false), ("obj1x", "x"))));
    }

    [Fact]
    public void ExternalPagesNeedSignIn()
    {
        using var s = new Site();
        // A session that is not signed in is sent back to the external sign-in page, and a wrong
        // password lands on timeout2.aspx.
        Assert.Equal("/ex_elogin.aspx", s.Get("ex_gidenevrak_yeni.aspx").Path);
        s.Get("ex_elogin.aspx").Post("Button_Programa_Gir", ("txtusername", "admin"), ("txtpassword", "wrong"));
        Assert.Equal("/timeout2.aspx", s.Path);
    }

    // ---------- N2 scanner operator, fax gateway ----------

    static XElement Scan(string barcode, string no, string toUser = "", byte[] file = null)
    {
        string pw = Pwd("admin", "admin123"), konu = "Tarama " + no;
        // The hash joins barcode, subject, number, the word "tarama", the password, user and
        // target user, with empty strings where fields are blank.
        return Ex("sistemDisiEvrakKayit", ("_Dosya1", file ?? Pdf(no)), ("_Dosya2", null), ("_DosyaAdi", no + ".pdf"), ("_Barkod", barcode),
            ("_konuId", 1), ("_konu", konu), ("_ilgi", ""), ("_gxEvrakNo", no), ("_gxEvrakTarihi", DateTime.Today), ("_neredenGeldi", "Tarama Ltd"),
            ("_nereyeGidiyor", ""), ("_aciklama", ""), ("_dosyaAciklama", "tarama"), ("_ekler", ""), ("_kayitErisimNo", ""), ("_gelisSekliId", 1),
            ("_evrakTuruId", 0), ("_kalemId", 3), ("_username", "admin"), ("_userpassword", pw), ("_kelimeler", "tarama"), ("_evrakTipi", 0),
            ("_SeriGonderi", false), ("_toUsrNm", toUser), ("_onayciKullanici", ""), ("_konu_ex", ""),
            ("obj1x", Sha("" + barcode + konu + no + "tarama" + "" + pw + "admin" + toUser + "" + Day)));
    }

    [Fact]
    public void ScannerOperatorScanWaitsInTheScanQueue()
    {
        // With barcode "*" the service assigns one and returns it in returnVariable1, which must
        // then appear in the scan queue page.
        var r = Scan("*", Uniq("T-"));
        Assert.True(F(r, "returnType") == "_Ex_NoProblem", F(r, "returnText"));
        string bar = F(r, "returnVariable1");
        Assert.Contains(bar, Admin().Get("gelenevrak_scan2gelen.aspx").Html);
    }

    [Fact]
    public void ScannerOperatorErrors()
    {
        // A random P-prefixed ten-digit barcode is new on first use; a second scan with it gives
        // -3.
        string bar = "P" + Random.Shared.NextInt64(1_000_000_000, 9_999_999_999);
        Assert.Equal("_Ex_NoProblem", F(Scan(bar, Uniq("T-")), "returnType"));
        Assert.Equal(-3, Code(Scan(bar, Uniq("T-"))));
        // An unknown target user gives -10, an empty file a size message, and barcode "X1" a
        // message about the incoming barcode.
        Assert.Equal(-10, Code(Scan("*", Uniq("T-"), "yokboylebiri")));
        Assert.Equal("Dosya boyutu geçersiz.", F(Scan("*", Uniq("T-"), file: new byte[0]), "returnText"));
        Assert.StartsWith("Gelen evrak barkod", F(Scan("X1", Uniq("T-")), "returnText"));
    }

    [Fact]
    public void FaxGatewayFaxReachesTheFaxInbox()
    {
        string name = Uniq("fax ") + ".pdf";
        // The hash is over the file name plus the date in the same format as Day; a positive code
        // is success, and a forged hash gives -2.
        var r = Ex("Fax2Edys", ("faxFile", Pdf(name)), ("flName", name), ("flSHAx", Sha(name + DateTime.Now.ToString("dd-MM-yy"))));
        Assert.True(Code(r) > 0, F(r, "returnText"));
        Assert.Contains(name, Text(Admin().Get("GelenFax.aspx")));
        Assert.Equal(-2, Code(Ex("Fax2Edys", ("faxFile", Pdf("y")), ("flName", "y.pdf"), ("flSHAx", "forged"))));
    }

    // ---------- N2 archive loading ----------

    [Fact]
    public void ArchiveLoaderRegistersADocumentAndItsFile()
    {
        string pw = Pwd("admin", "admin123"), gno = Uniq("A-");
        int kno = Random.Shared.Next(100000, 999999);
        // Joins each argument's ToString in order and appends the day, so Obj(1, pw, "admin", kno)
        // hashes "1" + pw + "admin" + kno + Day.
        string Obj(params object[] p) => Sha(string.Concat(p) + Day);
        var r = Ex("arsivGelenEvrakKayit", ("_subeId", 1), ("_username", "admin"), ("_userpassword", pw), ("EvrakKayitNo", kno), ("gEvrakNo", gno),
            ("gYer", "Eski Firma"), ("konuID", 1), ("aciklama", ""), ("ekler", ""), ("bolumId", -1), ("saklamaBolumAciklama", ""),
            ("obj1x", Obj(1, pw, "admin", kno, gno, "Eski Firma", 1, "", "", -1, "")));
        // On success returnCode carries the new record's id.
        int id = Code(r);
        Assert.True(id > 0, F(r, "returnText"));
        // The menu's incoming archive lists it; its detail page and preview open.
        using var s = Admin().Get("gelenevrak.aspx?@=2");
        // Picks the detail link for this id from the archive list (@=2), including its extra query
        // parameters.
        s.Get(Regex.Match(Text(s), @"gelenevrak_detay_a\.aspx\?@=" + id + @"&[^']+").Value);
        Assert.Equal("/gelenevrak_detay_a.aspx", s.Path);
        s.Get(Site.Attr(s.Tag("frmonizle"), "src"));
        Assert.Equal("/gelenevrak_onizle.aspx", s.Path);
        Assert.Contains("Eski Firma", Text(s));
        // Sending the same record number and document number again gives -4.
        Assert.Equal(-4, Code(Ex("arsivGelenEvrakKayit", ("_subeId", 1), ("_username", "admin"), ("_userpassword", pw), ("EvrakKayitNo", kno),
            ("gEvrakNo", gno), ("gYer", "Eski Firma"), ("konuID", 1), ("aciklama", ""), ("ekler", ""), ("bolumId", -1), ("saklamaBolumAciklama", ""),
            ("obj1x", Obj(1, pw, "admin", kno, gno, "Eski Firma", 1, "", "", -1, "")))));

        var k = Ex("arsivGelenEvrakKontrol", ("_username", "admin"), ("_userpassword", pw), ("EvrakKayitNo", kno), ("gEvrakNo", ""), ("gYer", ""),
            ("_Compress", false), ("obj1x", Obj(pw, "admin", kno, "", "")));
        Assert.Contains("<gEvrakNo>" + gno + "</gEvrakNo>", F(k, "returnVariable1"));

        // The record hash is the id then the record number; it is sent both as _hash and inside
        // obj1x.
        string h = Obj(id, kno);
        byte[] pdf = Pdf(gno);
        var a = Ex("arsivGelenEvrakDosyaEkle", ("_username", "admin"), ("_userpassword", pw), ("geEvrakID", id), ("EvrakKayitNo", kno),
            ("gEvrakNo", gno), ("_hash", h), ("dosyaAdi", "sayfa1"), ("dosyaAciklama", "ilk"), ("_kelimeler", ""), ("_Dosya1", pdf), ("_Dosya2", null),
            ("dosya_gEvrakNo", ""), ("obj1x", Obj(pw, "admin", id, kno, gno, h, "sayfa1", "ilk")));
        Assert.True(F(a, "returnType") == "_Ex_NoProblem", F(a, "returnText"));

        var l = Ex("arsivGelenEvrakDosyaListesi", ("_username", "admin"), ("_userpassword", pw), ("geEvrakID", id), ("EvrakKayitNo", kno),
            ("_hash", h), ("_Compress", false), ("obj1x", Obj(pw, "admin", id, kno, h)));
        // The list gives the new attachment's id; the stored name gets .pdf added.
        string ek = Regex.Match(F(l, "returnVariable1"), @"<ekID>(\d+)</ekID>").Groups[1].Value;
        Assert.Contains("sayfa1.pdf", F(l, "returnVariable1"));
        // The file hash puts the attachment id first, then the record id.
        string fh = Obj(ek, id);
        var g = Ex("arsivGelenEvrakDosyaGetir", ("_username", "admin"), ("_userpassword", pw), ("ekID", ek), ("gxEvrakID", id), ("_hash", fh),
            ("obj1x", Obj(pw, "admin", ek, id, fh)));
        // returnVariable2 must carry the very bytes uploaded.
        Assert.Equal(Convert.ToBase64String(pdf), F(g, "returnVariable2"));
        // An attachment id of 0 with correctly built hashes gives -4.
        Assert.Equal(-4, Code(Ex("arsivGelenEvrakDosyaGetir", ("_username", "admin"), ("_userpassword", pw), ("ekID", 0), ("gxEvrakID", id),
            ("_hash", Obj(0, id)), ("obj1x", Obj(pw, "admin", 0, id, Obj(0, id))))));
    }

    // ---------- N3 signing applet ----------



    static XElement Sig(string method, params (string, object)[] args) => Soap("EdysDgtalSgnatures.asmx", Sg, method, args);

    [Fact]
    public void SigningServiceRefusesWhatItCannotVerify()
    {
        // Expectations depend on whether web.config turns the signature module on.
        bool on = Setting("SignatureOn") == "1";
        // A token the program did not make: refused (-3), or the module is off (-2).
        Assert.Equal((on ? -3 : -2).ToString(), F(Sig("getXFls", ("_p1", "00000000000_bm90IGEgdG9rZW4="), ("_p2", "127.0.0.1")), "RETURNID"));
        // A card sign-in whose hash does not match goes back to the sign-in page.
        var x = Sig("getXLs2", ("_sig", new byte[] { 1, 2 }), ("_px2", "x"), ("_px4", "y"));
        // The sign-in hash is wrong here, so RETURNMESSAGE names the sign-in page to return to.
        Assert.Equal(-2, int.Parse(F(x, "RETURNID")));
        Assert.Equal("elogin.aspx", F(x, "RETURNMESSAGE"));
        // The card sign-in page carries the applet and its parameter only while signatures are on; a signature the
        // signature helper cannot confirm is refused.
        var applet = new Site().Get("elogin_applet.aspx");
        Assert.Equal(on, applet.Html.Contains("<param name=\"p1\""));
        string t = "text";
        // px2 is the SHA of the date written as dd.MM,yy, then "#", then the text; with a valid
        // px2 but two junk bytes as signature the answer is -1.
        Assert.Equal("-1", F(Sig("getXLs2", ("_sig", new byte[] { 1, 2 }), ("_px2", Sha(DateTime.Today.ToString("dd.MM,yy") + "#" + t)), ("_px4", t)), "RETURNID"));
        // A user without e-signature cannot open the signing page.
        using var s = Admin();
        // Admin lacks e-signature, so the signing page redirects to timeout.aspx.
        s.Get("signxFiles.aspx?@=1&@@=3&@@@=2&@@@@=x&pop=0");
        Assert.Equal("/timeout.aspx", s.Path);
    }

    // A card holder signs in with his card: the signing client (a software key whose certificate carries the national
    // id as its subject serialNumber) signs the parameter of elogin_applet.aspx, getXLs2 has the signature helper check
    // it and answers the sign-in address, which the browser opens with the PIN and reaches the menu.
    [Fact]
    public void CardHolderSignsInWithTheSigningClient()
    {
        // A random eleven-digit national id; Sql returns the new user's urid as text.
        string tc = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString(), user = Uniq("kart");
        string id = Sql($"INSERT INTO Users (sb_ID, namesurname, username, userpassword, pwdChange, digiOn, tcno) VALUES (1, 'Kart Sahibi', '{user}', " +
            $"'-', false, true, {tc}) RETURNING urid;");
        // The new user joins department 2 and copies every permission row of urid 1.
        Sql($"INSERT INTO Users2Department (u_rid, department_id) VALUES ({id}, 2); INSERT INTO UserPerms " +
            $"SELECT {id}, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog FROM UserPerms WHERE urid = 1;");
        using var key = RSA.Create(2048);
        // A self-signed certificate whose subject SERIALNUMBER carries the national id, valid from
        // yesterday for a year.
        using var cert = new System.Security.Cryptography.X509Certificates.CertificateRequest("CN=Kart Sahibi, SERIALNUMBER=" + tc, key,
            HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        byte[] Cms(string text)
        {
            // Detached CMS (true): the signature holds no content, so the service must supply p1
            // itself to verify it.
            var cms = new System.Security.Cryptography.Pkcs.SignedCms(new System.Security.Cryptography.Pkcs.ContentInfo(Encoding.UTF8.GetBytes(text)), true);
            cms.ComputeSignature(new System.Security.Cryptography.Pkcs.CmsSigner(cert));
            return cms.Encode();
        }
        using var s = new Site();
        s.Get("elogin_applet.aspx");
        string p1 = Site.Attr(Regex.Match(s.Html, @"<param name=""p1""[^>]*>").Value, "value");
        string px2 = Sha(DateTime.Today.ToString("dd.MM,yy") + "#" + p1);
        // A signature over other text is refused.
        Assert.Equal("-1", F(Sig("getXLs2", ("_sig", Cms("other")), ("_px2", px2), ("_px4", p1)), "RETURNID"));
        var r = Sig("getXLs2", ("_sig", Cms(p1)), ("_px2", px2), ("_px4", p1));
        Assert.True(F(r, "RETURNID") == "1", F(r, "RETURNMESSAGE"));
        // RETURNMESSAGE is the sign-in address; the PIN is appended as @@@=1234, and each value is
        // re-escaped after splitting on its first '=' only, so values containing '=' stay whole.
        string[] a = (F(r, "RETURNMESSAGE") + "&@@@=1234").Split('?');
        s.Get(a[0] + "?" + string.Join("&", a[1].Split('&').Select(kv => kv.Split('=', 2)).Select(kv => kv[0] + "=" + Uri.EscapeDataString(kv[1]))));
        Assert.Equal("/emenu.aspx", s.Path);
    }

    // Directory sign-in: with the box ticked the password is checked by the directory (slapd, started by run.sh with
    // uid=admin and password dizin123), not by the database.
    [Fact]
    public void DirectorySignInChecksThePasswordInTheDirectory()
    {
        using var s = new Site();
        Assert.Contains("Dizin şifresiyle giriş", s.Get("elogin.aspx").Html);
        // With the directory box ticked the database password is refused and the page stays on
        // elogin.aspx; the directory password reaches the menu.
        s.Post("btnLogin", ("kullaniciadi", "admin"), ("kullanicisifresi", "admin123"), ("_lgn03", "on"));
        Assert.Equal("/elogin.aspx", s.Path);
        s.Get("elogin.aspx").Post("btnLogin", ("kullaniciadi", "admin"), ("kullanicisifresi", "dizin123"), ("_lgn03", "on"));
        Assert.Equal("/emenu.aspx", s.Path);
    }

    // The signer opens the signing page of his letter; the signing client (here: a software RSA key in place of
    // the card and applet) fetches the files with the page's token, signs them and sends the signatures back. The
    // signature helper checks each one: a card whose certificate names another national id is refused.
    [Fact]
    public void SignerSignsALetterWithTheSigningClient()
    {
        string user = Uniq("imza"), tc = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
        // The stored password is the hex SHA-256 of "imza123" followed by the usrPass setting.
        string id = Sql($"INSERT INTO Users (sb_ID, namesurname, username, userpassword, pwdChange, digiOn, tcno) VALUES (1, 'İmza Sahibi', '{user}', " +
            $"encode(sha256(convert_to('imza123{Setting("usrPass")}', 'UTF8')), 'hex'), false, true, {tc}) RETURNING urid;");
        Sql($"INSERT INTO Users2Department (u_rid, department_id) VALUES ({id}, 2), ({id}, 3); INSERT INTO UserPerms " +
            $"SELECT {id}, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog FROM UserPerms WHERE urid = 1;");
        using var s = new Site();
        string konu = Uniq("İmzalı yazı ");
        var (no, full) = Number(user, "imza123");
        // The approver is the new user, so the letter waits for that user's signature.
        Assert.Equal(0, Code(Word2Edys(AddinToken(s, user, "imza123"), no, full, konu, Pdf(konu), user: user, onayci: id + ";0")));
        string gid = Sql($"SELECT giEvrakID FROM GidenEvrak WHERE gEvrakKonusu = '{konu}';");

        s.SignIn(user, "imza123");
        string sid = s.SessionId;
        // The link hash joins "2", the letter id, "3", the session id and a fixed suffix, matching
        // the @@ and @@@ values in the query.
        s.Get($"signxFiles.aspx?@={gid}&@@=3&@@@=2&@@@@={Sha("2" + gid + "3" + sid + ";G*8;sX@_1")}&pop=0");
        string p1 = Site.Attr(Regex.Match(s.Html, @"<param name=""p1""[^>]*>").Value, "value"), p2 = Site.Attr(Regex.Match(s.Html, @"<param name=""p2""[^>]*>").Value, "value");
        Assert.False(string.IsNullOrEmpty(p1), s.Html);
        var pkg = Sig("getXFls", ("_p1", p1), ("_p2", p2));
        // With the module off the package request gives -2 and nothing more can be checked.
        if (Setting("SignatureOn") != "1") { Assert.Equal("-2", F(pkg, "RETURNID")); return; } // the signature module is off

        // One key serves both certificates, so only the national id differs between the refused
        // and accepted packages.
        using var key = RSA.Create(2048);
        XNamespace n = Sg;
        // The reply is reused as the request: the root takes the parameter name, RETURNID is set
        // to 1, RETURNMESSAGE carries the p1 token, and any signature elements are removed.
        pkg.Name = n + "xEdysPackage1";
        pkg.Element(n + "RETURNID").Value = "1";
        pkg.Element(n + "RETURNMESSAGE").Value = p1;
        foreach (var f in pkg.Descendants(n + "EDYSXFILES")) f.Element(n + "XSIGRANUTES")?.Remove();
        // Each file signed (CMS, detached) with a card whose certificate names the given national id.
        XElement[] Signed(string nationalId)
        {
            using var cert = new System.Security.Cryptography.X509Certificates.CertificateRequest("CN=Imza Sahibi, SERIALNUMBER=" + nationalId, key,
                HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            // Works on a copy so each call signs the original file bytes, not a previous call's
            // signatures.
            var p = new XElement(pkg);
            foreach (var f in p.Descendants(n + "XFILE"))
            {
                // Each XFILE's Base64 content is replaced by a detached CMS signature over the
                // decoded bytes.
                var cms = new System.Security.Cryptography.Pkcs.SignedCms(new System.Security.Cryptography.Pkcs.ContentInfo(Convert.FromBase64String(f.Value)), true);
                cms.ComputeSignature(new System.Security.Cryptography.Pkcs.CmsSigner(cert));
                f.Value = Convert.ToBase64String(cms.Encode());
            }
            // Returns the children so Val nests them inside the xEdysPackage1 element.
            return p.Elements().ToArray();
        }
        // A certificate naming another national id gives -9.
        Assert.Equal("-9", F(Sig("setXFls", ("xEdysPackage1", Signed((long.Parse(tc) - 1).ToString()))), "RETURNID"));   // another person's card
        var r = Sig("setXFls", ("xEdysPackage1", Signed(tc)));
        Assert.True(F(r, "RETURNID") == "1", F(r, "RETURNMESSAGE"));

        // The signature list page uses a hash over the letter id, "3", the session id and a fixed
        // suffix; it must show the signer and the signed file.
        s.Get($"digiList.aspx?@={gid}&@@=3&@@@={Sha(gid + "3" + sid + "+_t*x")}");
        Assert.Contains("İmza Sahibi", Text(s));
        Assert.Contains("anayazi.pdf", Text(s));
        // Sending the same package again after success gives -2.
        Assert.Equal("-2", F(Sig("setXFls", ("xEdysPackage1", Signed(tc))), "RETURNID")); // the token is used up
    }

    // ---------- N4 scanner applet, N5/N6 zoom viewer and video ----------

    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    // The scanner applet stores a page and its original (a gzipped image) into an upload group; the original opens in the zoom viewer.
    [Fact]
    public void ScannedOriginalOpensInTheZoomViewer()
    {
        using var s = Admin();
        // A random six-digit upload group; the original is gzipped into gz, left open so it can be
        // read after the GZip stream is closed and flushed.
        string g = Random.Shared.Next(100000, 999999).ToString(), ip = "127.0.0.1";
        var gz = new MemoryStream();
        using (var z = new System.IO.Compression.GZipStream(gz, System.IO.Compression.CompressionMode.Compress, true)) z.Write(Png);
        // px2 joins group, date as dd.MM,yy, group again, user and address; success answers "0", a
        // forged px2 "-1".
        var r = Soap("ScannerDlls.asmx", "http://tempuri.org/", "ScannerToGxEvrak", ("_flex", Pdf("scan")), ("_fleCopyx", gz.ToArray()), ("gxGroup", g),
            ("_flname", "tarama"), ("_flexp", ""), ("_userName", "admin"), ("_adress", ip), ("px2", Sha(g + DateTime.Today.ToString("dd.MM,yy") + g + "admin" + ip)));
        Assert.Equal("0", r.Value);
        Assert.Equal("-1", Soap("ScannerDlls.asmx", "http://tempuri.org/", "ScannerToGxEvrak", ("_flex", Pdf("scan")), ("_fleCopyx", null), ("gxGroup", g),
            ("_flname", "x"), ("_flexp", ""), ("_userName", "admin"), ("_adress", ip), ("px2", "forged")).Value);
        // The gzipped original is stored in the temporary attachments under a name ending in
        // .tiff.gz.
        string ek = Sql($"SELECT ekID FROM gxDosyaEkleriTmp WHERE gxEvrakID = {g} AND dosyaAdi LIKE '%.tiff.gz';"), sid = s.SessionId;
        // The upload group's list (as its dialog's close fills it) signs each file's link.
        string own = Regex.Match(WebUtility.HtmlDecode(s.Get($"multifileTmp.aspx?@={g}&@@={Sha(g + sid + "1F?x")}&@@@=1").Post("_", ("Hidden1", "1")).Html),
            $@"prepareFile\.ashx\?@=1&@@={g}&@@@={ek}&@@@@=\w+").Value;
        s.Get(own);
        Assert.Equal("/DeepZoomPage.aspx", s.Path);
        Assert.Equal("2", Site.Attr(Regex.Match(s.Html, @"<input[^>]*id=""[^""]*width""[^>]*>").Value, "value"));

        // The viewer script (fetched by run.sh) gets the picture from the handler its script names, for the imageUrl token only.
        Assert.True(s.Http.GetAsync(Site.Attr(Regex.Match(s.Html, @"<script[^>]*openseadragon[^>]*>").Value, "src")).Result.IsSuccessStatusCode);
        // The picture address is the handler named in the page script plus the escaped imageUrl
        // token.
        string token = Site.Attr(Regex.Match(s.Html, @"<input[^>]*id=""[^""]*imageUrl""[^>]*>").Value, "value");
        string image = Regex.Match(s.Html, @"'([\w.]+\.ashx\?@=)' \+ encodeURIComponent").Groups[1].Value;
        var picture = s.Http.GetAsync(image + Uri.EscapeDataString(token)).Result;
        Assert.Equal("image/png", picture.Content.Headers.ContentType?.MediaType);
        byte[] png = picture.Content.ReadAsByteArrayAsync().Result;
        Assert.Equal(Png[..24], png[..24]);  // the signature and the header of a 1 x 1 picture
        // Changing the first character of the token makes the handler answer 404.
        Assert.Equal(HttpStatusCode.NotFound, s.Http.GetAsync(image + Uri.EscapeDataString((token[0] == '0' ? "1" : "0") + token[1..])).Result.StatusCode);
    }

    [Fact]
    public void VideoAttachmentIsStreamed()
    {
        using var s = new Site();
        var (no, full) = Number();
        string konu = Uniq("Videolu yazı ");
        // A fake MP4 made from ASCII text, so each response character maps back to one byte below.
        byte[] video = Encoding.ASCII.GetBytes("....ftypmp42 " + konu);
        Assert.Equal(0, Code(Word2Edys(AddinToken(s, "admin", "admin123"), no, full, konu, Pdf(konu), video: video)));
        string gid = Sql($"SELECT giEvrakID FROM GidenEvrak WHERE gEvrakKonusu = '{konu}';");
        // rc_type 3 selects the outgoing letter's attachment named klip.mp4.
        string ek = Sql($"SELECT ekID FROM gxDosyaEkleri WHERE gxEvrakID = {gid} AND rc_type = 3 AND dosyaAdi = 'klip.mp4';");
        using var a = Admin();
        string sid = a.SessionId;
        // The detail page's hash joins the letter id, session id and a fixed suffix; its
        // prepareFile link for the video is opened.
        a.Get(Regex.Match(WebUtility.HtmlDecode(a.Get($"gidenevrak_detay.aspx?@={gid}&@@={Sha(gid + sid + "Gi_9@0x1")}").Html),
            $@"prepareFile\.ashx\?@=3&@@={gid}&@@@={ek}&@@@@=\w+").Value);
        string link = WebUtility.HtmlDecode(Regex.Match(a.Html, @"videoFile\.ashx\?[^""]*").Value);
        // The streamed video must equal the uploaded bytes.
        Assert.Equal(Convert.ToBase64String(video), Convert.ToBase64String(a.Get(link).Html.Select(c => (byte)c).ToArray()));
        // Changing the extension parameter from .mp4 to .avi fails parameter checking.
        Assert.Equal("Parametreler doğrulanamadı.", a.Get(link.Replace("@@=.mp4", "@@=.avi")).Html);
    }
}
