/*
 * Drives the running site through Site to check reports, analysis, the public lookup, settings,
 * services and logs. Most tests sign in as the seeded administrator and register an incoming
 * document through the real form, then look for it in the page under test. Click and Raise build
 * form posts on top of Post. Sel and Opt read option values out of the current page. Register and
 * NoRights leave the Site on a new page, so a test loads the page it wants before clicking there.
 * Sql writes rows straight into the database where the form path is not used.
 */
using static Site;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

// Reports, analysis, public document lookup, settings, background services, audit and error logs, system
// record search, through the running site.
public class ReportsSystemTests
{
    /// <summary>
    /// Adds the first eight hex digits of a fresh GUID, so names, numbers and barcodes differ
    /// between runs against the shared database; Uniq("R-") gives R- plus eight characters.
    /// </summary>
    static string Uniq(string p) => p + Guid.NewGuid().ToString("N")[..8];
    /// <summary>
    /// Returns a new client signed in as the seeded administrator; the returned Site holds that
    /// session's cookies.
    /// </summary>
    static Site Admin() => new Site().SignIn("admin", "admin123");
    /// <summary>
    /// Dates are typed as day.month.year, the form every date field in these tests is given.
    /// </summary>
    static string Today => DateTime.Today.ToString("dd.MM.yyyy");
    /// <summary>
    /// Decodes entities so assertions can compare against plain text with letters such as ı or ğ.
    /// </summary>
    static string Text(Site s) => WebUtility.HtmlDecode(s.Html);
    /// <summary>
    /// Post's own button argument gets "_", which only adds _.x/_.y; the real button is sent as a
    /// plain field with value x, the way a submit button reports itself.
    /// </summary>
    static Site Click(Site s, string button, params (string, string)[] values) => s.Post("_", values.Append((button, "x")).ToArray());
    /// <summary>
    /// Posts back for a control the way the page's script would, by setting the event target with
    /// an empty argument, for example a drop-down change or a checkbox tick.
    /// </summary>
    static Site Raise(Site s, string target, params (string, string)[] values) =>
        s.Post("_", values.Append(("__EVENTTARGET", target)).Append(("__EVENTARGUMENT", "")).ToArray());
    static HttpClient Http(Site s) => s.Http;

    // The selected (else the first) value of a drop-down list, and the value of the option with the given text.
    static string Sel(Site s, string id)
    {
        // Cuts out one select by its id, lazily up to its first closing tag, so options of other
        // lists cannot match.
        string select = Regex.Match(s.Html, @"<select[^>]*\bid=""" + id + @"""[^>]*>[\s\S]*?</select>").Value;
        // The pattern expects selected before value, the attribute order the pages render.
        var o = Regex.Match(select, @"<option selected=""selected"" value=""([^""]*)""");
        // With nothing selected the first option is taken; if the select is absent, the result is
        // an empty string.
        if (!o.Success) o = Regex.Match(select, @"<option[^>]*value=""([^""]*)""");
        return WebUtility.HtmlDecode(o.Groups[1].Value);
    }
    /// <summary>
    /// Searches the whole decoded page, so the first option anywhere with exactly that text wins;
    /// the trailing &lt; keeps the text from matching a longer label.
    /// </summary>
    static string Opt(Site s, string text) =>
        WebUtility.HtmlDecode(Regex.Match(Text(s), @"<option[^>]*value=""([^""]*)""[^>]*>" + Regex.Escape(text) + "<").Groups[1].Value);


    // An incoming document registered on gelenevrak_yeni for the unit chosen there (subject: a file-plan row),
    // with a barcode and an access number for the public lookup.
    static (string konu, string no, string bar, string erisim) Register(Site s)
    {
        string konu = Uniq("Rapor Konu "), no = Uniq("R-"), bar = Uniq("B"), erisim = "E" + Guid.NewGuid().ToString("N")[..11];
        // "Rapor Konu " is 11 characters, so konu[11..] is the eight-character suffix used as the
        // row's code; the returned id goes into idkonusu.
        string kid = Sql($"INSERT INTO Klasorler (itemcode, itemval) VALUES ('{konu[11..]}', '{konu}') RETURNING id;");
        // Loads the form first so Post carries this page's hidden fields and Sel can read its unit
        // list.
        s.Get("gelenevrak_yeni.aspx");
        // Select values are given here because Post sends only input fields; drpBirim takes
        // whatever unit the page preselected.
        Click(s, "btnkaydet", ("txtRecipients", "Deneme Ltd"), ("idRecipients", ""), ("txtkonusu", konu), ("idkonusu", kid), ("txtevrakno", no),
            ("txttarih", Today), ("txtgelissekli", "1"), ("txtturu", "0"), ("drpbilgiEdinme", "0"), ("drparsivFormati", "0"), ("drpLanguages", "0"),
            ("drpBirim", Sel(s, "drpBirim")), ("drpOnayci", "1;0"), ("idtxtusers", "+3;"), ("txtusers", "Bilgi İşlem;"),
            ("txtPiBarx", bar), ("txtKayiterisimno", erisim));
        // A successful save lands on gelenevrak_son.aspx; otherwise the page text becomes the
        // failure message.
        Assert.True(s.Path == "/gelenevrak_son.aspx", Text(s));
        return (konu, no, bar, erisim);
    }

    // A user with no page rights (a group whose template gives none).
    static (Site u, string user) NoRights(Site s)
    {
        string tname = Uniq("Sablon ");
        // Creates a permission template with only its name, description and CheckBox1 posted, so
        // no page right is ticked.
        Click(s.Get("yetki_sablonlari_yeni.aspx"), "btnkaydet", ("TextBox1", tname), ("TextBox2", "test"), ("CheckBox1", "on"));
        // Takes the listing row that holds the unique template name and reads the id from its
        // egrup link.
        string tid = Regex.Match(Regex.Matches(Text(s.Get("yetki_sablonlari.aspx")), @"<tr[\s\S]*?</tr>").Select(m => m.Value).First(r => r.Contains(tname)),
            @"egrup\('\?@=(\d+)").Groups[1].Value;
        string group = Uniq("Grup ");
        // Creates a group tied to that template through drpPerms.
        Click(s.Get("kullanici_gruplariyeni.aspx"), "btnkaydet", ("TextBox1", group), ("TextBox2", "test"), ("CheckBox1", "on"), ("CheckBox2", "on"), ("drpPerms", tid));
        // Asks the unit autocomplete service with an empty search to get the unit list markup.
        string list = WebUtility.HtmlDecode(Http(s).PostAsync("AutoComplete.asmx/getSubeList2",
            new FormUrlEncodedContent(new Dictionary<string, string> { ["searchText"] = "" })).Result.Content.ReadAsStringAsync().Result);
        // The first unit key ending in _1 in that markup is used.
        string h = Regex.Match(list, @"rcins13\(this,""([0-9a-f]+_1)""").Groups[1].Value, user = Uniq("u");
        // Choosing the unit reloads the form so its group checkbox list belongs to that unit.
        s.Get("kullanici_yeni.aspx").Post("btnSubeRefresh", ("idSube01", h));
        // Finds the new group's checkbox by its label, capturing its field name and value.
        var box = Regex.Match(Text(s), @"name=""(CheckBoxList1\$\d+)""[^>]*value=""(\d+)"" /><label[^>]*>" + group + "<");
        var pick = (box.Groups[1].Value, box.Groups[2].Value);
        // The tick posts back first; the save click then repeats the unit and the ticked box.
        Raise(s, pick.Item1, ("idSube01", h), pick);
        Click(s, "btnguncelle", ("idSube01", h), pick, ("permsIds", tid), ("DropDownList1", "5"), ("TextBox1", "Test Kisi " + user),
            ("TextBox2", "Memur"), ("TextBox6", user), ("CheckBox6", "on"));
        // The confirmation text shows a numeric temporary password.
        string tmp = Regex.Match(Text(s), @"geçici parolası: (\d+)").Groups[1].Value;
        var u = new Site().SignIn(user, tmp);   // the temporary password is changed, then he signs in and picks his group
        u.Get("elogin_first_login.aspx?@=" + Uri.EscapeDataString(Site.Attr(u.Tag("hf1"), "value")) + "&@@=" + Site.Attr(u.Tag("hf2"), "value"));
        u.Post("Button1", ("oldpassword", tmp), ("newpassword", "yeni" + tmp), ("newpassword2", "yeni" + tmp));
        u.SignIn(user, "yeni" + tmp);
        // Submits the first option of ListBox1, which must lead to the menu.
        u.Post("btnOk", ("ListBox1", Regex.Match(u.Html, @"name=""ListBox1""[\s\S]*?<option[^>]*value=""([^""]*)""").Groups[1].Value));
        Assert.Equal("/emenu.aspx", u.Path);
        return (u, user);
    }

    // ---------- registers and daily summary ----------
    [Fact]
    public void IncomingRegisterReportAndDailySummaryShowTheNewDocument()
    {
        using var s = Admin();
        // Keeps the part of the preselected unit's value before the first semicolon.
        string unit = Sel(s.Get("gelenevrak_yeni.aspx"), "drpBirim").Split(';')[0];
        var d = Register(s);
        s.Get("gelenevrak_rapor.aspx");
        // Both dates are today and the subject filter is the new subject, so the report must show
        // its subject and number.
        Click(s, "btnReport1", ("drpBirim", unit), ("drpTarihx", "0"), ("TextBox2", Today), ("TextBox3", Today), ("DropDownList1", "-1"),
            ("txtkonusu", d.konu), ("DropDownList3", "0"), ("DropDownList4", "-1"));
        Assert.Contains("Gelen Evrak Rapor", Text(s));
        Assert.Contains(d.konu, Text(s));
        Assert.Contains(d.no, Text(s));

        // More than a year is refused.
        s.Get("gelenevrak_rapor.aspx");
        // A start date in 2020 makes the range longer than a year and trips the range check.
        Click(s, "btnReport1", ("drpBirim", unit), ("drpTarihx", "0"), ("TextBox2", "01.01.2020"), ("TextBox3", Today), ("DropDownList1", "-1"),
            ("DropDownList3", "0"), ("DropDownList4", "-1"));
        Assert.Contains("Tarihsel aralığınız bir yılı geçemez !", Text(s));

        s.Get("Evrak_Kayit_Ozet.aspx");
        // The daily summary counts today's registrations per user for the unit.
        Click(s, "btnRefresh", ("drpBirim", unit), ("txtEvrakKayitTrhBsl", Today), ("txtEvrakKayitTrhBts", Today));
        // The administrator's count cell must start with a nonzero digit, that is, one or more.
        Assert.Matches(@"Sistem Yöneticisi, Yönetici</td><td>[1-9]", Text(s));
        Assert.Contains(">Toplam<", Text(s));
    }

    [Fact]
    public void OutgoingRegisterShowsTodaysLetterAndWantsAUnit()
    {
        string konu = Uniq("Giden rapor ");
        // Inserts an outgoing letter for unit 2 and, through the CTE, one destination row carrying
        // the new letter's id.
        Sql($@"WITH g AS (INSERT INTO GidenEvrak (sube_ID, usr_id, ekleyenKullaniciID, gEvrakNo, gEvrakKonusu, ebitti) VALUES (2, 1, 1, 5, '{konu}', 1)
            RETURNING giEvrakID) INSERT INTO Giden2Sube (giEvrakID, gYer) SELECT giEvrakID, 'Bakanlık' FROM g;");
        using var s = Admin();
        s.Get("gidenevrak_rapor.aspx");
        // The letter belongs to unit 2, so the report is run for that unit.
        Click(s, "btnReport1", ("drpBirim", "2"), ("TextBox2", Today), ("TextBox3", Today), ("DropDownList1", "-1"), ("DropDownList3", "0"), ("DropDownList4", "-1"));
        Assert.Contains(konu, Text(s));   // registered today: a range that ends today holds it
        s.Get("gidenevrak_rapor.aspx");
        // Unit -1 means none chosen, which the page refuses.
        Click(s, "btnReport1", ("drpBirim", "-1"), ("TextBox2", Today), ("TextBox3", Today), ("DropDownList1", "-1"), ("DropDownList3", "0"), ("DropDownList4", "-1"));
        Assert.Contains("Birim seçiniz!", Text(s));
    }

    // ---------- analysis ----------
    // The criteria form of an analysis; the page's script posts its fields to evrak_analiz_sonuc.aspx.
    static Dictionary<string, string> Analysis(Site s, string name)
    {
        s.Get("evrak_analiz.aspx");
        // Choosing the analysis posts back, and the page then renders its criteria and the six
        // hidden fields.
        Raise(s, "drpAnalizler", ("drpAnalizler", Opt(s, name)));
        var f = new Dictionary<string, string>();
        // Copies the hidden definition fields; the result page checks them, as the last step of
        // the analysis test shows.
        foreach (var h in new[] { "_hdn1_", "_hdn2_", "_hdn3_", "_hdn4_", "_hdn5_", "_hdn6_" }) f[h] = Site.Attr(s.Tag(h), "value");
        return f;
    }
    /// <summary>
    /// Posts straight to the result page with the client's cookies, bypassing the page's script.
    /// </summary>
    static string Run(Site s, Dictionary<string, string> f) =>
        WebUtility.HtmlDecode(Http(s).PostAsync("evrak_analiz_sonuc.aspx", new FormUrlEncodedContent(f)).Result.Content.ReadAsStringAsync().Result);

    [Fact]
    public void IncomingAnalysisListsTheDocumentsOfTheRange()
    {
        using var s = Admin();
        var d = Register(s);
        var f = Analysis(s, "Gelen evrak analizi");
        Assert.Contains("Analiz Hazırla", Text(s));
        // Choices and operators are read from the page by their visible text, so option values are
        // not hard-coded.
        f["birim"] = Opt(s, "Tüm birimlerim");
        f["kytrh1"] = Today; f["kytrh2"] = Today; f["drpopr_kytrh"] = Opt(s, "Arasında");
        // The contains operator is read from drpopr_konu's own list, by its label İçerir.
        f["konu"] = d.konu; f["drpopr_konu"] = Regex.Match(Text(s), @"name=""drpopr_konu""[\s\S]*?value=""([^""]*)"">İçerir<").Groups[1].Value;
        // Unused criteria go empty, reusing the same operator value.
        f["etur"] = ""; f["drpopr_etur"] = f["drpopr_konu"]; f["gyer"] = ""; f["drpopr_gyer"] = f["drpopr_konu"];
        string r = Run(s, f);
        Assert.Contains("Kayıt Tarihi", r);
        Assert.Contains(d.konu, r);

        f["kytrh1"] = "";   // the date range is required
        Assert.Contains("Geçersiz değer veya değer içermiyor!", Run(s, f));
        f["kytrh1"] = Today; f["_hdn3_"] = "anlzGidenEvrak;1;1";   // a definition changed in the browser
        Assert.Contains("Doğrulama hatalı", Run(s, f));
    }

    // ---------- public document lookup ----------
    [Fact]
    public void VisitorFindsAnIncomingDocumentByBarcodeAndAccessNumber()
    {
        using var s = Admin();
        var d = Register(s);
        // A second client with no session plays the visitor.
        using var v = new Site();
        // Button5 on the sign-in page leads to the lookup without signing in.
        v.Get("elogin.aspx").Post("Button5");
        Assert.Equal("/ebul.aspx", v.Path);
        Click(v, "btnBul2", ("txtbarnum2", d.bar), ("txtkrksnum2", d.erisim));
        Assert.Contains(d.no, Text(v));
        // The download link runs from the page name to the closing quote.
        string zip = Regex.Match(Text(v), @"sdisi_evrak_indir\.aspx\?@=[^']+").Value;
        var r = Http(v).GetAsync(zip).Result;
        Assert.Equal("application/zip", r.Content.Headers.ContentType?.MediaType);
        // A zip archive starts with the bytes PK, so the first byte must be P.
        Assert.Equal((byte)'P', r.Content.ReadAsByteArrayAsync().Result[0]);

        v.Get("ebul.aspx");
        // The right barcode with a wrong access number must not show the document.
        Click(v, "btnBul2", ("txtbarnum2", d.bar), ("txtkrksnum2", "yanlis-erisim"));
        Assert.DoesNotContain(d.no, Text(v));
        Click(v, "btnBul2", ("txtbarnum2", ""), ("txtkrksnum2", ""));
        Assert.Contains("Arama kriterleri veri içermeli!", Text(v));

        // The lookups are in the search log (arama_hareketleri), as visitor searches.
        s.Get("arama_hareketleri.aspx");
        // Filters the search log by today across all units and form types.
        Click(s, "LinkButton1", ("drpSube", "-1"), ("drpFormTuru", "-1"), ("TextBox3", Today), ("TextBox4", Today), ("TextBox2", "Kullanıcı Adı"));
        Assert.Contains("Dış Evrak Sorgulama", Text(s));
    }

    // ---------- settings, system record search ----------
    [Fact]
    public void SettingsShowTheDatabaseAndLeadToTheSystemSearch()
    {
        using var s = Admin();
        // The settings button on the menu page opens WebAppSettings.aspx.
        s.Get("mmenu.aspx").Post("btn_settings");
        Assert.Equal("/WebAppSettings.aspx", s.Path);
        Assert.Contains("Veri Tabanı Bilgisi", Text(s));
        Assert.Contains("edys - PostgreSQL", Text(s));
        Assert.Contains("Yerel Kurum", s.Get("lisans_bilgileri.aspx").Html);

        var d = Register(s);
        Click(s.Get("WebAppSettings.aspx"), "btnPrivateSearch");
        Assert.Equal("/gxEvrakAraSys.aspx", s.Path);
        // Searches incoming documents, type 0, by the new number and today's registration date.
        Click(s, "Button3", ("drpGxType", "0"), ("txtEvrakNo0", d.no), ("txtEvrakKayitTarba0", Today));
        Assert.Contains(d.konu, Text(s));
        // A fresh unique number matches nothing, so the subject must be gone.
        Click(s, "Button3", ("drpGxType", "0"), ("txtEvrakNo0", Uniq("yok-")), ("txtEvrakKayitTarba0", Today));
        Assert.DoesNotContain(d.konu, Text(s));
    }

    // ---------- background services ----------
    [Fact]
    public void ServicesAreStartedAndStoppedWithTheServiceCredentials()
    {
        using var s = Admin();
        s.Get("servisler.aspx");
        Assert.DoesNotContain("Bağlantı Hatası", Text(s));
        // After option 3 with the service account, service 7's label must read Çalışıyor.
        Click(s, "btn3", ("drpServices", "7"), ("RadioButtonList1", "3"), ("txtUsername", "srvadmin"), ("txtPwd", "srvadmin"));
        Assert.Matches(@"id=""lbl7"">Çalışıyor<", Text(s));
        Click(s, "btn3", ("drpServices", "7"), ("RadioButtonList1", "2"), ("txtUsername", "srvadmin"), ("txtPwd", "yanlis"));
        Assert.Matches(@"id=""lbl7"">Çalışıyor<", Text(s));   // wrong credentials: nothing is sent
        // Option 2 with the right password must leave the label at Çalışmıyor.
        Click(s, "btn3", ("drpServices", "7"), ("RadioButtonList1", "2"), ("txtUsername", "srvadmin"), ("txtPwd", "srvadmin"));
        Assert.Matches(@"id=""lbl7"">Çalışmıyor<", Text(s));

        // Each service log page must render its status label.
        foreach (var page in new[] { "servis_hareketleri_sms.aspx", "servis_hareketleri_email.aspx", "servis_hareketleri_email2.aspx", "servis_hareketleri_backup.aspx" })
            Assert.Contains("lblStatus", s.Get(page).Html);
    }

    // ---------- audit and error logs ----------
    [Fact]
    public void MovementsAreFoundInTheLog()
    {
        using var s = Admin();
        s.Get("x_hareketler.aspx");   // opening the page is itself a movement
        // Filters the movement log by admin, today and this page's name.
        Click(s, "LinkButton1", ("drpSube", "-1"), ("drpFormTuru", "-1"), ("drpHarTur", "-1"), ("TextBox2", "admin"), ("TextBox3", Today),
            ("TextBox4", Today), ("TextBox5", "x_hareketler.aspx"), ("txtRefID", "RefID"));
        Assert.Contains("Tablo Hareketleri", Text(s));
        Assert.Contains("x_hareketler.aspx", Text(s));
        // An unknown user name yields a not-found message.
        Click(s, "LinkButton1", ("drpSube", "-1"), ("drpFormTuru", "-1"), ("drpHarTur", "-1"), ("TextBox2", Uniq("yok")), ("TextBox3", Today),
            ("TextBox4", Today), ("TextBox5", "Açıklama"), ("txtRefID", "RefID"));
        Assert.Contains("Kullanıcı bulunamadı!", Text(s));
    }

    [Fact]
    public void AFailedQueryIsKeptInTheErrorLogWithItsDetail()
    {
        using var s = Admin();
        string id = Uniq("x");   // a record id that is not a number: the system search fails in the database
        // Posts the non-numeric id as an incoming record id.
        Click(s.Get("gxEvrakAraSys.aspx"), "Button3", ("drpGxType", "0"), ("txtGelenEvrakId0", id));
        s.Get("Tblerr.aspx");
        // Filters the error log by admin and today, narrowed by FillObj.
        Click(s, "LinkButton1", ("drpSube", "-1"), ("TextBox2", "admin"), ("TextBox3", Today), ("TextBox4", Today), ("TextBox1", "FillObj"));
        // Only the detail grid is kept, so its first postback link opens a row of it.
        string grid = Regex.Match(Text(s), @"<table[^>]*id=""grdDetay""[\s\S]*?</table>").Value;
        Assert.Contains("Sistem Yöneticisi", grid);
        // Opening the row shows the error detail, which must name sGelenEvrakSys.
        Raise(s, Regex.Match(grid, @"__doPostBack\('([^']+)'").Groups[1].Value);
        Assert.Contains("Hata :", Text(s));
        Assert.Contains("sGelenEvrakSys", Text(s));
        Click(s, "LinkButton1", ("drpSube", "-1"), ("TextBox2", Uniq("yok")), ("TextBox3", Today), ("TextBox4", Today), ("TextBox1", ""));
        Assert.Contains("Kullanıcı bulunamadı !", Text(s));
        // The second error log page must contain eFileList.
        Assert.Contains("eFileList", s.Get("Tblerr2.aspx").Html);
    }

    // A new user without rights is turned away; his sign-ins, the failed one too, are in the sign-in log.
    [Fact]
    public void AUserWithoutRightsIsTurnedAwayAndHisSignInsAreLogged()
    {
        using var s = Admin();
        // NoRights returns the new user's own signed-in Site.
        var (u, user) = NoRights(s);
        using (u)
            foreach (var page in new[] { "gelenevrak_rapor.aspx", "Evrak_Kayit_Ozet.aspx", "evrak_analiz.aspx", "WebAppSettings.aspx", "servisler.aspx",
                "LoginLog.aspx", "x_hareketler.aspx", "Tblerr.aspx", "arama_hareketleri.aspx", "servis_hareketleri_sms.aspx" })
                Assert.Equal("/timeout.aspx", u.Get(page).Path);
        // A fresh client's failed sign-in adds a failure entry for the same user.
        using (var bad = new Site()) bad.SignIn(user, "yanlis-parola");
        s.Get("LoginLog.aspx");
        // That user's log for today must hold both the successful and the failed sign-in.
        Click(s, "LinkButton1", ("drpSube", "-1"), ("TextBox2", user), ("TextBox3", Today), ("TextBox4", Today));
        Assert.Contains("Başarılı", Text(s));
        Assert.Contains("Kullanıcı adı veya parola hatalı", Text(s));
        Click(s, "LinkButton1", ("drpSube", "-1"), ("TextBox2", Uniq("yok")), ("TextBox3", Today), ("TextBox4", Today));
        Assert.Contains("Kullanıcı bulunamadı!", Text(s));
    }
}
