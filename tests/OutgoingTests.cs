/*
 * Drives outgoing-letter writing and approval through the site over HTTP, checking pages, service
 * answers and downloaded PDFs. Subject walks the file-plan picker service to find a subject id,
 * which Compose posts with a new letter. Approver makes a second user through the admin pages,
 * sets his password and returns his id; Compose then takes that id as the approver "id;0".
 * OpenForApproval and Link find a letter's signed links by where its subject text sits in a list.
 * Tests sign in the admin and, where needed, that approver in a second session, and check each
 * side's lists after an action.
 */
using System.Net;
using System.Text.RegularExpressions;

// Outgoing documents and their approval: compose, continue in preparation, approve one by one and
// in bulk, follow and take back, browse and view the letter PDF, reserve numbers, through the running site.
public class OutgoingTests
{
    /// <summary>
    /// The prefix plus 8 hex digits of a new Guid, so subjects are unique and can be found in lists
    /// by Contains and IndexOf.
    /// </summary>
    static string Uniq(string p) => p + Guid.NewGuid().ToString("N")[..8];

    static Site Admin() => new Site().SignIn("admin", "admin123");

    /// <summary>
    /// Appends the button's name with the value "x" to the posted fields.
    /// </summary>
    static Site Click(Site s, string button, params (string, string)[] values) =>
        s.Post("_", values.Append((button, "x")).ToArray());

    static string Text(Site s) => WebUtility.HtmlDecode(s.Html);

    // A link the page wrote for a target page, e.g. 'gidenevrak_detay.aspx?@=5&@@=...'; with near, the last one before that text.
    static string Link(Site s, string page, string near = null)
    {
        string h = WebUtility.HtmlDecode(s.Html);
        // With near, only the markup before near's first occurrence is searched, and the last link
        // is kept: the nearest one above it. If near is absent, IndexOf gives -1 and Substring
        // throws; without near, First throws when the page writes no link.
        var all = Regex.Matches(near == null ? h : h.Substring(0, h.IndexOf(near)), Regex.Escape(page) + @"\?[^'""]*");
        return near == null ? all.First().Value : all.Last().Value;
    }

    static HttpClient Http(Site s) =>
        s.Http;

    // The id of the first file-plan subject the subject picker offers (opening the first section until one shows).
    static string Subject(Site s)
    {
        // Walks down the file-plan tree from id "-1", at most four levels deep. Each call lists
        // the children of id. A child written as rcins2(n,this,1,2,0) is returned as the subject;
        // otherwise the first child written as rcins2(n,this,3,2,0) is opened next. For example,
        // root, then section 12, then subject 40 returns "40" after two calls.
        string id = "-1", x = "";
        for (int depth = 0; depth < 4; depth++)
        {
            var r = Http(s).PostAsync("AutoComplete.asmx/sKlasorler", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["jrecid"] = id, ["jprmt"] = "2", ["jprmt2"] = "" })).Result;
            x = WebUtility.HtmlDecode(r.Content.ReadAsStringAsync().Result);
            var leaf = Regex.Match(x, @"rcins2\((\d+),this,1,2,0\);");
            if (leaf.Success) return leaf.Groups[1].Value;
            // If no section matches either, id becomes "" and the next call posts it empty.
            id = Regex.Match(x, @"rcins2\((\d+),this,3,2,0\);").Groups[1].Value;
        }
        // Reached only when four levels give no subject. The last response is shown, and the
        // return keeps every path of the method returning a value.
        Assert.Fail(x);
        return null;
    }

    // Writes a letter from the registry unit (2) to the unit Bilgi İşlem (3); approver "1;0" approves it himself.
    static Site Compose(Site s, string subject, string approver = "1;0", string recipients = "Bilgi İşlem {G} ; ", string button = "btnkaydet", params (string, string)[] more)
    {
        string konu = Subject(s);
        s.Get("gidenevrak_yeni.aspx");
        // idRecipients carries the destination's token "+3;" beside its shown text and is posted
        // empty when recipients is empty. more is appended after these fields, so a key given in
        // both is posted twice, with the defaults first.
        return Click(s, button, new[] { ("txtRecipients", recipients), ("idRecipients", recipients == "" ? "" : "+3;"), ("txtkonusu", "Genel Yazışmalar"),
            ("idkonusu", konu), ("txtkonusu_ex", subject), ("drpBirim", "2;0"), ("drpOnayci", approver), ("FCKeditor1", "<p>Metin " + subject + "</p>") }.Concat(more).ToArray());
    }

    // The approval page of a letter waiting for the signed-in user, from his list.
    static Site OpenForApproval(Site o, string subject)
    {
        string h = Text(o.Get("evrak_onaylayacaklarim.aspx"));
        Assert.Contains(subject, h);
        // The signed approval link is the last one before the subject's first occurrence, which is
        // the link in the subject's own row.
        return o.Get(Regex.Matches(h.Substring(0, h.IndexOf(subject)), @"evrak_onayla_giden_detay\.aspx\?[^']*").Last().Value);
    }

    static Site Raise(Site s, string target, string argument, params (string, string)[] values) =>
        s.Post("_", values.Append(("__EVENTTARGET", target)).Append(("__EVENTARGUMENT", argument)).ToArray());

    // A second person made through the program: a user of branch 1 (with a group and its template), member of the
    // registry unit, who has set his own password; of type 4 with the outgoing-document rights of his type, or of type 5.
    static (string user, string pwd, string id) Approver(Site s, bool rights = true)
    {
        // Fresh template, group and user names make each call create a new person.
        string t = Uniq("Sablon "), g = Uniq("Grup "), user = Uniq("o");
        Click(s.Get("yetki_sablonlari_yeni.aspx"), "btnkaydet", ("TextBox1", t), ("TextBox2", "test"), ("CheckBox1", "on"));
        // The template id is taken as the highest one on the list, which is the template just
        // saved. Quotes appear as &#39; because the raw markup is searched.
        string tid = Regex.Matches(s.Get("yetki_sablonlari.aspx").Html, @"egrup\(&#39;\?@=(\d+)").Select(m => int.Parse(m.Groups[1].Value)).Max().ToString();
        Click(s.Get("kullanici_gruplariyeni.aspx"), "btnkaydet", ("TextBox1", g), ("TextBox2", "test"), ("CheckBox1", "on"), ("CheckBox2", "on"), ("drpPerms", tid));
        // The branch service, asked with an empty search, supplies the signed branch key; the
        // first rcins13 key ending in "_1" is used.
        var r = Http(s).PostAsync("AutoComplete.asmx/getSubeList2", new FormUrlEncodedContent(new Dictionary<string, string> { ["searchText"] = "" })).Result;
        string h = Regex.Match(WebUtility.HtmlDecode(r.Content.ReadAsStringAsync().Result), @"rcins13\(this,""([0-9a-f]+_1)""").Groups[1].Value;
        // Loading the form and posting btnSubeRefresh with that key lists the branch's groups, and
        // the new group's box is then found by its label.
        s.Get("kullanici_yeni.aspx").Post("btnSubeRefresh", ("idSube01", h));
        var box = Regex.Match(s.Html, @"name=""(CheckBoxList1\$\d+)""[^>]*value=""([^""]*)""[^>]*/><label[^>]*>" + Regex.Escape(g) + "<");
        (string, string) pick = (box.Groups[1].Value, box.Groups[2].Value);   // Mono's check box list posts the item's value
        Raise(s, pick.Item1, "", ("idSube01", h), pick);
        // Type "4" when rights are wanted, "5" otherwise.
        Click(s, "btnguncelle", ("idSube01", h), pick, ("permsIds", tid), ("DropDownList1", rights ? "4" : "5"),
            ("TextBox1", "Onaycı " + user), ("TextBox2", "Müdür"), ("TextBox6", user), ("CheckBox6", "on"));
        // The temporary password is read from the confirmation. The password the user will set is
        // "yeni" followed by it.
        string tmp = Regex.Match(Text(s), @"geçici parolası: (\d+)").Groups[1].Value, pwd = "yeni" + tmp;
        Assert.True(tmp != "", s.Html);
        // Gives type 4 on branch 1 the gidenevrak.aspx page with the chkEnter, chkDetail, chkIns
        // and chkEdt boxes, so this user's type gets them.
        if (rights) Click(s.Get("kullanicilar_topluyetki.aspx"), "btnSave", ("drpSube", "1"), ("drpGrup", "4"), ("drpSayfa", "gidenevrak.aspx"),
            ("chkEnter", "on"), ("chkDetail", "on"), ("chkIns", "on"), ("chkEdt", "on"));
        Click(s.Get("kullanicilar.aspx"), "btFind", ("TextBox1", user));
        Raise(s, "gw1", "Select$0", ("TextBox1", user));
        // btnAta opens the unit page for the selected user, and its query carries his id after
        // "@=". Callers post that id as the approver "id;0".
        Click(s, "btnAta", ("TextBox1", user));
        string id = Regex.Match(s.Url.Query, @"@=(\d+)").Groups[1].Value;
        if (rights)
        {
            // Raises the tree node whose link text includes Genel Evrak; LinkButton2 then adds him
            // to that unit, which sUsers2Dep must list.
            Raise(s, "tw1", Regex.Match(s.Html, @"__doPostBack\(&#39;tw1&#39;,&#39;([^&]*)&#39;\)""[^>]*>[^<]*Genel Evrak").Groups[1].Value);
            Click(s, "LinkButton2");
            Assert.Contains("Genel Evrak", Regex.Match(s.Html, @"id=""sUsers2Dep""[\s\S]*?</table>").Value);
        }
        // The first sign-in opens the change page through the signed hf1 and hf2 values. After the
        // change, pwd is what the returned credentials hold.
        using (var u = new Site().SignIn(user, tmp))
        {
            u.Get("elogin_first_login.aspx?@=" + Uri.EscapeDataString(Site.Attr(u.Tag("hf1"), "value")) + "&@@=" + Site.Attr(u.Tag("hf2"), "value"));
            u.Post("Button1", ("oldpassword", tmp), ("newpassword", pwd), ("newpassword2", pwd));
        }
        return (user, pwd, id);
    }

    [Fact]
    public void SelfApprovedLetterIsNumberedAndItsPdfServed()
    {
        using var s = Admin();
        string subject = Uniq("Giden ");
        Compose(s, subject);
        Assert.Equal("/gidenevrak_son.aspx", s.Path);
        Assert.Contains("Onaylandı", Text(s));
        // The first four bytes of the download must be the PDF header "%PDF".
        var pdf = Http(s).GetAsync(Link(s, "gidenevrak_onizle.aspx")).Result.Content.ReadAsByteArrayAsync().Result;
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
        Assert.Contains(subject, Text(s.Get("gidenevrak.aspx")));
    }

    // The letter editor's "Şablonlarım" dialog lists the user's templates; a pick (loadFile) brings a template saved on
    // gie_sablonlar_kisisel_yeni into the letter, whose PDF holds its text; the dialog saves the editor's text as a template.
    [Fact]
    public void PersonalTemplateIsPickedIntoTheLetterAndTheLetterSavedAsOne()
    {
        using var s = Admin();
        string title = Uniq("Şablon "), words = Uniq("Sayin ilgili sablon metni ");
        // The new-template page's address is read from btnyeni's OpenPageX call; drpEStil "-1"
        // saves the template with no page style.
        s.Get(Regex.Match(Site.Attr(s.Get("gie_sablonlar_kisisel.aspx").Tag("btnyeni"), "onclick"), @"OpenPageX\('([^']+)'").Groups[1].Value);
        Click(s, "btnKaydet", ("txtDosyaAdi", title), ("FCKeditor1", "<p>" + words + "</p>"), ("drpEStil", "-1"));   // no page style

        s.Get(Regex.Match(Text(s.Get("emenu.aspx")), @"href=""([^""]+)""[^>]*>Yeni Giden Evrak<").Groups[1].Value);
        // The letter page writes the Şablonlarım dialog's address into a privateDialog call.
        // Opening it must show the search box wired to siteTplList().
        s.Get(Regex.Match(Text(s), @"privateDialog\('Şablonlarım', \d+, \d+, '([^']+)'").Groups[1].Value);
        Assert.Contains("siteTplList();", s.Tag("txtSablonAra"));
        // title[7..] drops the 7 characters of "Şablon ", so the search uses the unique hex
        // suffix. loadFile's two numbers are the template's id and its page style, and the style
        // may be negative.
        var pick = Regex.Match(PickerTests.Call(s.Http, "getUserTemplates", new { _rectitle = title[7..] }), @"loadFile\((\d+),(-?\d+)\);"">" + Regex.Escape(title) + "<");
        // save2usertemplate with p1 "-1" and the template id in p2 answers with the template's
        // text, which becomes the letter body.
        string text = PickerTests.Call(s.Http, "save2usertemplate", new { p1 = "-1", p2 = pick.Groups[1].Value, p3 = "" });
        Assert.Contains(words, text);
        string subject = Uniq("Şablonlu ");
        // FCKeditor1 is thus posted twice, with Compose's own text first.
        Compose(s, subject, more: new[] { ("FCKeditor1", text), ("drpEStil", pick.Groups[2].Value) });
        var pdf = Http(s).GetAsync(Link(s, "gidenevrak_onizle.aspx")).Result.Content.ReadAsByteArrayAsync().Result;
        using (var doc = UglyToad.PdfPig.PdfDocument.Open(pdf))
            Assert.Contains(words, string.Join(" ", doc.GetPages().Select(p => p.Text)));

        Assert.Contains("siteTplSave();", s.Get("kullanici_sablonlari.aspx").Tag("btnSablonKaydet"));
        // The same call with a description under 5 characters answers with a message starting with
        // "#". A fresh description saves the text, which then shows on the personal template list.
        Assert.StartsWith("#Açıklama en az 5 karakter", PickerTests.Call(s.Http, "save2usertemplate", new { p1 = "abc", p2 = text, p3 = "-1" }));
        string second = Uniq("İkinci ");
        Assert.Equal("Kayıt işlemi tamamlandı.", PickerTests.Call(s.Http, "save2usertemplate", new { p1 = second, p2 = text, p3 = "-1" }));
        Assert.Contains(second, Text(s.Get("gie_sablonlar_kisisel.aspx")));
    }

    // The menu opens a new outgoing letter.
    [Fact]
    public void MenuOpensANewOutgoingLetter()
    {
        using var s = Admin();
        s.Get(Regex.Match(Text(s), @"href=""([^""]+)""[^>]*>Yeni Giden Evrak<").Groups[1].Value);
        Assert.Equal("/gidenevrak_yeni.aspx", s.Path);
        Assert.NotEqual("", s.Tag("btnkaydet"));
    }

    [Fact]
    public void LetterBeingWrittenIsPreviewed()
    {
        using var s = Admin();
        string konu = Subject(s), subject = Uniq("Önizleme ");
        s.Get("gidenevrak_yeni.aspx");
        // The style selected by default on the new-letter page is passed on to the preview.
        string stil = Regex.Match(s.Html, @"<select name=""drpEStil""[\s\S]*?<option selected=""selected"" value=""([^""]*)""").Groups[1].Value;
        // "Önizle" (giOnizle) opens the preview page with the letter's fields; its own "Önizle" answers the PDF
        string page = Regex.Match(Site.Attr(s.Tag("btnOnizle"), "onclick") ?? "", @"giOnizle\('([^']+)'\)").Groups[1].Value;
        Assert.Equal("gidenevrak_onizle_tmp.aspx", page);
        // The preview gets the values Compose would post. hf1 holds the body HTML-encoded, hf2 and
        // selectedItemValId the destination's text and token, hf6 the subject text, hf8 the unit
        // "2;0" and hf15 the subject id.
        s.Get(page).Post("btnPreview2", ("previewType", "1"), ("hf0", "Kullanıcı seçiniz"), ("hf1", WebUtility.HtmlEncode("<p>Metin " + subject + "</p>")),
            ("hf2", "Bilgi İşlem"), ("selectedItemValId", "+3"), ("hf3", stil), ("hf6", subject), ("hf7", "0"), ("hf8", "2;0"), ("hf15", konu));
        // The answer is the PDF itself, so its text starts with the header.
        Assert.StartsWith("%PDF", s.Html);
    }

    [Fact]
    public void AttachmentWrittenInTheEditorClosesItsDialog()
    {
        using var s = Admin();
        s.Get("gidenevrak_yeni.aspx");
        // The attachment editor's address comes from the _NewDoc call; its @= number is the
        // attachment group, used later to find the saved row.
        string page = Regex.Match(Text(s), @"_NewDoc\('([^']+)'\)").Groups[1].Value;
        Assert.StartsWith("dosya_eki_olustur.aspx?", page);
        string grp = Regex.Match(page, @"\?@=(\d+)").Groups[1].Value, name = Uniq("Ek ");
        Click(s.Get(page), "btnEkle", ("txtDosyaAdi", name), ("FCKeditor1", "<p>Ek metni</p>"), ("drpEStil", "-1"));
        Assert.Equal("1", Site.Attr(s.Tag("iOkay"), "value"));
        Assert.Contains("siteDoneClose('iOkay')", s.Html);   // the page's script closes the dialog on it
        // The text saved in the editor must give exactly one temporary attachment row in that
        // group, named after the title with ".pdf".
        Assert.Equal("1", Site.Sql($"SELECT count(*) FROM gxDosyaEkleriTmp WHERE grpID = {grp} AND dosyaAdi = '{name}.pdf';"));
    }

    [Fact]
    public void ListedLetterOpensWithItsDestinationCopy()
    {
        using var s = Admin();
        string subject = Uniq("Detay ");
        Compose(s, subject);
        // The detail link is the one nearest above the subject in the list.
        s.Get(Link(s.Get("gidenevrak.aspx"), "gidenevrak_detay.aspx", subject));
        Assert.Equal("/gidenevrak_detay.aspx", s.Path);
        Assert.Contains(subject, Text(s));
        Assert.Contains("Bilgi İşlem", Text(s));
        var links = Regex.Matches(Text(s), @"gidenevrak_onizle\.aspx\?[^'""]*").Select(m => m.Value).ToList();
        Assert.Equal(2, links.Count);   // the letter and the destination's copy
        foreach (string l in links)
        {
            var pdf = Http(s).GetAsync(l).Result.Content.ReadAsByteArrayAsync().Result;
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
        }
    }

    [Fact]
    public void LetterWithoutDestinationIsRefused()
    {
        using var s = Admin();
        // An empty recipients also posts idRecipients empty, and the page stays on the new-letter
        // form with the error.
        Compose(s, Uniq("Yersiz "), recipients: "");
        Assert.Equal("/gidenevrak_yeni.aspx", s.Path);
        Assert.Contains("Evrağın gideceği yer belirtilmemiş", Text(s));
    }

    [Fact]
    public void LinksWithAnotherSignatureAreRefused()
    {
        using var s = Admin();
        // Each signed page is given id 1 with signature "0", and each must end on timeout.aspx.
        foreach (var page in new[] { "gidenevrak_duzelt.aspx?@=1&@@=0", "evrak_onayla_giden_detay.aspx?@=1&@@=0", "evrak_onaybekleyenler_duzelt.aspx?@=1&@@=0" })
        {
            s.Get(page);
            Assert.Equal("/timeout.aspx", s.Path);
        }
    }

    [Fact]
    public void ApproverApprovesAndTheWriterSeesTheHistory()
    {
        using var s = Admin();
        var (user, pwd, id) = Approver(s);
        string subject = Uniq("Onay ");
        // Naming the new approver keeps the letter waiting instead of approving it on save.
        Compose(s, subject, approver: id + ";0");
        Assert.Contains("Onay Bekliyor", Text(s));

        using var o = new Site().SignIn(user, pwd);
        // Approves with onay_tipi "2" and the approver himself in drpOnayci; the letter then
        // leaves his waiting list.
        Click(OpenForApproval(o, subject), "btnTamam", ("onay_tipi", "2"), ("drpOnayci", id + ";0"), ("onay_aciklama", "uygundur"));
        Assert.Contains("NoMessage2", o.Path);
        Assert.DoesNotContain(subject, Text(o.Get("evrak_onaylayacaklarim.aspx")));

        s.Get(Link(s.Get("gidenevrak.aspx"), "gidenevrak_detay.aspx", subject));
        // The approval history page takes the WOnayHareket argument as its query and must name him
        // as approver.
        s.Get("evrak_onayhareket_giden.aspx?@=" + Regex.Match(Text(s), @"WOnayHareket\('([^']*)'").Groups[1].Value);
        Assert.Contains("Onaylayan", Text(s));
        Assert.Contains("Onaycı " + user, Text(s));
    }

    [Fact]
    public void LetterSentBackIsEditedAndSentAgain()
    {
        using var s = Admin();
        var (user, pwd, id) = Approver(s);
        string subject = Uniq("Iade ");
        Compose(s, subject, approver: id + ";0");
        using var o = new Site().SignIn(user, pwd);
        // Raising onay_tipi with "4" first lets the page rebuild for that choice. btnTamam then
        // sends the letter back to drpOnayci "1" with a note.
        Raise(OpenForApproval(o, subject), "onay_tipi", "", ("onay_tipi", "4"));
        Click(o, "btnTamam", ("onay_tipi", "4"), ("drpOnayci", "1"), ("onay_aciklama", "düzeltiniz"));
        Assert.Contains("NoMessage2", o.Path);

        s.Get("evrak_hazirlaniyor.aspx");
        // Opens the first row of the in-preparation list through its postback target; the subject
        // field then confirms it is this letter.
        s.Post("_", ("__EVENTTARGET", Regex.Match(s.Html, @"__doPostBack\(&#39;(grdListe\$ctl\d+\$ctl\d+)&#39;").Groups[1].Value), ("__EVENTARGUMENT", ""));
        Assert.Equal("/gidenevrak_duzelt.aspx", s.Path);
        Assert.Equal(subject, Site.Attr(s.Tag("txtkonusu_ex"), "value"));
        // Saving with a changed subject and the same approver puts the letter back on his waiting
        // list under the new subject.
        Click(s, "btnkaydet", ("txtkonusu_ex", subject + " düz"), ("drpOnayci", id + ";0"));
        Assert.Equal("/gidenevrak_son.aspx", s.Path);
        OpenForApproval(o, subject + " düz");
    }

    [Fact]
    public void LetterInPreparationGetsANewBodyAndIsApprovedWithIt()
    {
        using var s = Admin();
        string subject = Uniq("Hazırlık ");
        // btnkaydetgonder keeps the letter in preparation, and HyperLink3 opens it for editing.
        Compose(s, subject, button: "btnkaydetgonder");
        Assert.Contains("Hazırlık Aşamasında", Text(s));
        Click(s, "HyperLink3");
        Assert.Equal("/gidenevrak_duzelt.aspx", s.Path);
        // The new body is saved with the admin as approver "1;0" and drpKayitTuru "1". After that
        // the letter shows as approved and its PDF is served.
        Click(s, "btnkaydet", ("FCKeditor1", "<p>Yeni metin " + subject + "</p>"), ("drpOnayci", "1;0"), ("drpKayitTuru", "1"));
        Assert.Contains("Onaylandı", Text(s));
        var pdf = Http(s).GetAsync(Link(s, "gidenevrak_onizle.aspx")).Result.Content.ReadAsByteArrayAsync().Result;
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
    }

    // A letter of a unit that is no registry (Bilgi İşlem, 3), approved by its writer from the letter editor, gets the
    // registry's own record; that record's destination copy names the external addressee with his address (the body's
    // @GIDECEGI_YER field), as the unit's own copy does.
    [Fact]
    public void UnitLetterApprovedInTheEditorGivesTheRegistryCopyTheAddress()
    {
        using var s = Admin();
        string g = Uniq("Grup "), kurum = Uniq("Kurum "), adres = Uniq("Adres"), subject = Uniq("Birimden ");
        // Makes an external group under DropDownList1 "1". On the new-unit page, its option value
        // is found in the decoded DropDownList2, and an external institution with a unique address
        // is saved in it.
        Click(s.Get("sistemdisi_gruplar.aspx"), "btnyeni", ("DropDownList1", "1"), ("txt2", g));
        s.Get("sistemdisi_yenibirim.aspx");
        string gid = Regex.Match(WebUtility.HtmlDecode(Regex.Match(s.Html, @"<select\b[^>]*name=""DropDownList2""[\s\S]*?</select>").Value),
            @"<option[^>]*value=""([^""]*)""[^>]*>" + Regex.Escape(g) + "<").Groups[1].Value;
        Click(s, "btnkaydet", ("DropDownList1", "1"), ("DropDownList2", gid), ("drpGruplar", "-1"), ("TextBox1", kurum),
            ("TextBox10", Uniq("kayitno")), ("TextBox7", adres));
        // the destination picker's "Kurum Dışı" tab (pvtSearch 2) offers it; rcins7 puts its token "+-id" and "name {G}" in
        string tok = Regex.Match(PickerTests.Call(s.Http, "pvtSearch", new { searchText = kurum, jprmt = 2, xpr = true, tobjy = "", tobjn = "" }),
            @"rcins7\('([^']+)',this,\d+\);"" title=""[^""]*"">" + Regex.Escape(kurum) + "<").Groups[1].Value;
        // The token of an external destination starts with "+-".
        Assert.StartsWith("+-", tok);

        string konu = Subject(s);
        s.Get("gidenevrak_yeni.aspx");
        // drpBirim is raised before the save so the page reloads for that unit, and it is posted
        // again with the letter.
        Raise(s, "drpBirim", "", ("drpBirim", "3;0"));   // the writer's other unit, Bilgi İşlem: no registry
        Click(s, "btnkaydetgonder", ("txtRecipients", kurum + " {G} ; "), ("idRecipients", tok + ";"), ("txtkonusu", "Genel Yazışmalar"),
            ("idkonusu", konu), ("txtkonusu_ex", subject), ("drpBirim", "3;0"), ("drpOnayci", "1;0"), ("drpEStil", "-1"),
            ("FCKeditor1", "<p>Metin " + subject + "</p>"));
        Assert.Contains("Hazırlık Aşamasında", Text(s));
        Click(s, "HyperLink3");
        Assert.Equal("/gidenevrak_duzelt.aspx", s.Path);
        // The edited body puts @GIDECEGI_YER first, and the copy's PDF fills it with the
        // destination's address.
        Click(s, "btnkaydet", ("FCKeditor1", "<p>@GIDECEGI_YER</p><p>Metin " + subject + "</p>"), ("drpOnayci", "1;0"),
            ("drpKayitTuru", "1"), ("drpEStil", "-1"));
        Assert.Contains("Onaylandı", Text(s));

        // the registry's record is in the registry unit's list (the list's default unit); its one destination copy
        s.Get(Link(s.Get("gidenevrak.aspx"), "gidenevrak_detay.aspx", subject));
        // Only preview links carrying @@@=1 are destination copies. Exactly one must exist, and
        // its PDF text must hold the address.
        var copies = Regex.Matches(Text(s), @"gidenevrak_onizle\.aspx\?[^'""]*&@@@=1&[^'""]*").Select(m => m.Value).ToList();
        Assert.Single(copies);
        var pdf = Http(s).GetAsync(copies[0]).Result.Content.ReadAsByteArrayAsync().Result;
        using (var doc = UglyToad.PdfPig.PdfDocument.Open(pdf))
            Assert.Contains(adres, string.Join(" ", doc.GetPages().Select(p => p.Text)));
    }

    [Fact]
    public void FormLetterIsSavedAndContinuedAsALetter()
    {
        using var s = Admin();
        string f = Uniq("Form "), body = Uniq("Form metni ");
        // The form is saved with subject id "1", the first CheckBoxList1 box ticked and a unique
        // body.
        Click(s.Get("gie_formlar_yeni.aspx"), "btnKaydet", ("txtFormTitle", f), ("idkonusu", "1"), ("txtkonusu", "Genel"), ("CheckBoxList1$0", "1"),
            ("FCKeditor1", "<p>" + body + "</p>"), ("FCKeditor2", ""), ("drp_page_orientation", "0"));
        // the letter page's form button opens the form list; choosing the form opens it
        s.Get(Regex.Match(Site.Attr(s.Get("gidenevrak_yeni.aspx").Tag("btnekle2y"), "onclick"), @"openNewFormDialog\('([^']*)'").Groups[1].Value);
        // The form list's address comes from btnekle2y's openNewFormDialog call. The chooseForm
        // call nearest before the form's title, with no other chooseForm between them, opens the
        // form.
        s.Get(Regex.Match(Text(s), @"chooseForm\('([^']*)'\)(?:(?!chooseForm).)*?" + Regex.Escape(f), RegexOptions.Singleline).Groups[1].Value);
        Assert.Equal("/gidenevrak_yeni_form.aspx", s.Path);
        // Kaydet (frmSave) sends the filled form through the page script's call to the AutoComplete service
        string call = Regex.Match(s.Html, @"(\w+)\('prepareGieForm',").Groups[1].Value;
        // Rather than run the page script, the test finds the helper that calls prepareGieForm and
        // checks that common.js defines it with that signature. It then posts the same call
        // itself.
        Assert.Contains("function " + call + "(method, args, done", Http(s).GetStringAsync("js/common.js").Result);
        // The form's markup is the PrivateForm01 block up to the closing div that is followed by
        // the btnKaydet input.
        string form = Regex.Match(s.Html, @"<div id=""PrivateForm01"">[\s\S]*?</div>(?=\s*<input[^>]*btnKaydet)").Value;
        // The call is JSON, with p1 from hfPrm and p2 the form markup. The JSON reply wraps its
        // result in "d", here the address of a new letter carrying the form's body.
        var r = Http(s).PostAsync("AutoComplete.asmx/prepareGieForm", new StringContent(System.Text.Json.JsonSerializer.Serialize(
            new { p1 = Site.Attr(s.Tag("hfPrm"), "value"), p2 = form }), System.Text.Encoding.UTF8, "application/json")).Result;
        string next = System.Text.Json.JsonDocument.Parse(r.Content.ReadAsStringAsync().Result).RootElement.GetProperty("d").GetString();
        Assert.StartsWith("gidenevrak_yeni.aspx?", next);
        Assert.Contains(body, Text(s.Get(next)));
    }

    [Fact]
    public void BulkApprovalNumbersEveryTickedLetter()
    {
        using var s = Admin();
        var (user, pwd, id) = Approver(s);
        string a = Uniq("Toplu "), b = Uniq("Toplu ");
        Compose(s, a, approver: id + ";0");
        Compose(s, b, approver: id + ";0");

        using var o = new Site().SignIn(user, pwd);
        // Takes each waiting row that holds one of the two subjects and reads its id from
        // rcChk('id,'); both must be found.
        var ids = Regex.Matches(Text(o.Get("evrak_onaylayacaklarim.aspx")), @"<tr>(?:(?!</tr>)[\s\S])*</tr>").Select(m => m.Value)
            .Where(r => r.Contains(a) || r.Contains(b)).Select(r => Regex.Match(r, @"rcChk\('(\d+),'\)").Groups[1].Value).ToList();
        Assert.Equal(2, ids.Count);
        // The bulk page takes the ids joined and ended by commas, the same form the rcChk
        // arguments have, e.g. "41,42,".
        o.Get("evrak_onayla_giden_toplu.aspx?@=" + string.Join(",", ids) + ",");
        // chkOk with the approver himself approves the listed letters, after which both appear on
        // the admin's outgoing list.
        Click(o, "btnTamam", ("chkOk", "on"), ("drpOnayci", id + ";0"));
        Assert.Contains("NoMessage2", o.Path);
        Assert.DoesNotContain(a, Text(o.Get("evrak_onaylayacaklarim.aspx")));
        s.Get("gidenevrak.aspx");
        Assert.Contains(a, Text(s));
        Assert.Contains(b, Text(s));
    }

    [Fact]
    public void BulkApprovalOpensForTheLettersTickedInTheList()
    {
        using var s = Admin();
        var (user, pwd, id) = Approver(s);
        string a = Uniq("Seçili ");
        Compose(s, a, approver: id + ";0");
        using var o = new Site().SignIn(user, pwd);
        o.Get("evrak_onaylayacaklarim.aspx");
        // "Tümünü Seç" ticks every row box through its rcChk; "Toplu Onay" opens the page it names with the ticked ids
        Assert.Contains("siteChkAll()", Site.Attr(o.Tag("btnTumunuSec"), "onclick"));
        // Concatenates every row's rcChk argument, each ending in a comma, giving the list a full
        // tick would build, e.g. "41,57,". The argument of siteTicked is the page address that
        // list is appended to.
        string ticked = string.Concat(Regex.Matches(Text(o), @"rcChk\('([^']*)'\)").Select(m => m.Groups[1].Value));
        string page = Regex.Match(Site.Attr(o.Tag("btnTopluOnay"), "onclick") ?? "", @"siteTicked\('([^']+)'\)").Groups[1].Value;
        o.Get(page + ticked);
        Assert.Equal("/evrak_onayla_giden_toplu.aspx", o.Path);
        Assert.Contains(a, Text(o));
        Click(o, "btnTamam", ("chkOk", "on"), ("drpOnayci", id + ";0"));
        Assert.Contains("NoMessage2", o.Path);
        Assert.DoesNotContain(a, Text(o.Get("evrak_onaylayacaklarim.aspx")));
    }

    [Fact]
    public void BulkApprovalOfLettersNotWaitingForTheUserIsRefused()
    {
        using var s = Admin();
        // An id that is not waiting for this user sends the session to timeout2.aspx.
        s.Get("evrak_onayla_giden_toplu.aspx?@=999999,");
        Assert.Equal("/timeout2.aspx", s.Path);
    }

    [Fact]
    public void WriterCancelsALetterInApproval()
    {
        using var s = Admin();
        var (user, pwd, id) = Approver(s);
        string subject = Uniq("Geri ");
        Compose(s, subject, approver: id + ";0");
        // The writer's waiting list is opened with @=2, and the fxChkx argument nearest above the
        // subject opens that letter's approval edit.
        string h = Text(s.Get("evrak_onaybekleyenler.aspx?@=2"));
        Assert.Contains(subject, h);
        s.Get("evrak_onaybekleyenler_duzelt.aspx?@=" + Regex.Matches(h.Substring(0, h.IndexOf(subject)), @"fxChkx\('([^']*)'\)").Last().Groups[1].Value);
        // onaylayanlar "0" with a note withdraws the letter, which then leaves both the writer's
        // list and the approver's list.
        Click(s, "btntamam", ("onaylayanlar", "0"), ("onay_aciklama", "vazgeçildi"));
        Assert.Contains("İşlem tamamlandı", Text(s));
        Assert.DoesNotContain(subject, Text(s.Get("evrak_onaybekleyenler.aspx?@=2")));
        using var o = new Site().SignIn(user, pwd);
        Assert.DoesNotContain(subject, Text(o.Get("evrak_onaylayacaklarim.aspx")));
    }

    [Fact]
    public void ReservedNumberIsTakenAndGivenBack()
    {
        using var s = Admin();
        // btn3 reserves a number for unit "2;0". The number must read "O", two digits, "2", a
        // space and then digits.
        Click(s.Get("ex_gidenevrak_yenino.aspx?@=1"), "btn3", ("drpBirim", "2;0"));
        var no = Regex.Match(Site.Attr(s.Tag("txtEvrakNo"), "value") ?? "", @"^O\d\d2 (\d+)$");
        Assert.True(no.Success, s.Html);

        Click(s.Get("rezer_numaralari.aspx"), "btnSon");
        // The next outgoing number shown is the reserved one plus one; for example, reserved 41
        // gives 42.
        Assert.Contains("Sıradaki Giden Evrak Numarası : <b>" + (int.Parse(no.Groups[1].Value) + 1), s.Html);
        // Counts the grid's postback targets and then raises the first row's one. The count must
        // fall by one as that reservation is given back.
        int rows = Regex.Matches(s.Html, @"__doPostBack\(&#39;GridView1\$").Count;
        s.Post("_", ("__EVENTTARGET", Regex.Match(s.Html, @"__doPostBack\(&#39;(GridView1\$ctl\d+\$ctl\d+)&#39;").Groups[1].Value), ("__EVENTARGUMENT", ""));
        Assert.Equal(rows - 1, Regex.Matches(s.Html, @"__doPostBack\(&#39;GridView1\$").Count);
    }

    [Fact]
    public void ReservedNumberLabelOpensAsPdf()
    {
        using var s = Admin();
        Click(s.Get("ex_gidenevrak_yenino.aspx?@=1"), "btn3", ("drpBirim", "2;0"));
        // Uses the first drpBars option. btnYazdir then puts the label address in barprnCmd, whose
        // answer must be a PDF.
        string bars = Regex.Match(s.Html, @"<select name=""drpBars""[\s\S]*?<option[^>]*value=""(\d+)""").Groups[1].Value;
        Click(s, "btnYazdir", ("drpBirim", "2;0"), ("drpBars", bars));
        Assert.Contains("siteOpenCmd('barprnCmd')", s.Html);   // the page's script opens the label address
        s.Get(Site.Attr(s.Tag("barprnCmd"), "value"));
        Assert.StartsWith("%PDF", s.Html);
    }

    [Fact]
    public void UserWithoutOutgoingRightCannotWrite()
    {
        using var s = Admin();
        // Without rights the approver is of type 5, with no bulk rights and no unit, so the
        // new-letter page must refuse him.
        var (user, pwd, _) = Approver(s, rights: false);
        using var o = new Site().SignIn(user, pwd);
        o.Get("gidenevrak_yeni.aspx");
        Assert.Equal("/timeout.aspx", o.Path);
    }
}
