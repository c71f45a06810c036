/*
 * Drives the running site as the administrator through the settings pages, posting forms and
 * checking the returned HTML for saved values and Turkish validation messages. Each test signs in
 * afresh through Admin and makes record names unique with Uniq, because the pages refuse a name or
 * number that is already defined. Click and Raise build form postbacks, while Link, Row and Option
 * scrape links, rows and option values out of the decoded page. Sha and Md5 rebuild the
 * session-bound signatures and keys that pages check. Permission cases sign in a second,
 * restricted user and expect a denial message or a redirect to /timeout.aspx.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

// Administration of settings: branch settings and relations, external correspondents, destination groups,
// letter templates, forms, e-mail/SMS/fax/barcode settings, file extensions, through the running site.
public class AdminSettingsTests
{
    /// <summary>
    /// Appends the first 8 hex digits of a new GUID, so Uniq("Grup ") gives something like "Grup
    /// 3f2a9c1b", different on every run.
    /// </summary>
    static string Uniq(string p) => p + Guid.NewGuid().ToString("N")[..8];
    /// <summary>
    /// Each call opens a new Site and signs in with the administrator account. Tests hold it with
    /// using, so it is disposed when the test ends.
    /// </summary>
    static Site Admin() => new Site().SignIn("admin", "admin123");

    // Posts the current form with a plain button (name=value) or an autopostback control (__EVENTTARGET).
    static Site Click(Site s, string button, params (string, string)[] values) => s.Post("_", values.Append((button, "x")).ToArray());
    /// <summary>
    /// __EVENTARGUMENT is sent empty next to __EVENTTARGET, as ASP.NET's __doPostBack does for a
    /// control without an argument.
    /// </summary>
    static Site Raise(Site s, string target, params (string, string)[] values) =>
        s.Post("_", values.Append(("__EVENTTARGET", target)).Append(("__EVENTARGUMENT", "")).ToArray());
    /// <summary>
    /// Decoding entities lets the assertions match Turkish messages and quotes however the page
    /// writes them.
    /// </summary>
    static string Msg(Site s) => WebUtility.HtmlDecode(s.Html);

    // The first signed link to a page that the current page writes (into a script, a row or a dialog button).
    static string Link(string html, string page) => Regex.Match(WebUtility.HtmlDecode(html), Regex.Escape(page) + @"\?[^'""\s]*").Value;

    // The value of the option with the given text in a <select name="...">.
    static string Option(Site s, string select, string text)
    {
        // The lazy [\s\S]*? stops at the first </select> after the named list, so options of later
        // lists are never searched.
        string list = Regex.Match(Msg(s), @"<select\b[^>]*name=""" + Regex.Escape(select) + @"""[\s\S]*?</select>").Value;
        // The option text must sit directly between '>' and '<', so "Grup x" does not match "Grup
        // x 2". On failure the select's HTML becomes the assertion message.
        var m = Regex.Match(list, @"<option[^>]*value=""([^""]*)""[^>]*>" + Regex.Escape(text) + "<");
        Assert.True(m.Success, list);
        return m.Groups[1].Value;
    }

    // The table row (or list entry) holding a text.
    static string Row(Site s, string text) => Regex.Matches(Msg(s), @"<(tr|span)\b[\s\S]*?</\1>").Select(m => m.Value).First(r => r.Contains(text));

    /// <summary>
    /// Lower-case hex, so the digests have the same form as those the pages put in their links and
    /// keys.
    /// </summary>
    static string Hex(byte[] b) => Convert.ToHexString(b).ToLowerInvariant();
    static string Sha(string x) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(x)));
    static string Md5(string x) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(x)));


    [Fact]
    public void BranchSettingsAreSavedAndChecked()
    {
        using var s = Admin().Get("sube_ayarlari.aspx");
        Assert.Contains("Merkez Şube", Site.Attr(s.Tag("txtsubeadi"), "value"));
        string footer = Uniq("Alt bilgi ");
        // Saves branch 1 with a new footer and system user. The reload that follows shows both
        // values back.
        Click(s, "btnkaydet", ("DropDownList1", "1"), ("txtsubealtbilgi", footer), ("txtSubeSistemKul", "admin"));
        s.Get("sube_ayarlari.aspx");
        Assert.Equal(footer, Site.Attr(s.Tag("txtsubealtbilgi"), "value"));
        Assert.Equal("admin", Site.Attr(s.Tag("txtSubeSistemKul"), "value"));
        // the administrator, picked in txtusers, receives the branch's documents (document flow); a second time he is listed as already there
        var (id, name) = PickerTests.Pick(s, "txtusers", "Sistem", "Sistem Yöneticisi");
        // The picker's hidden id list and its display text are separated by ';', so a single pick
        // is sent as "id;" and "name ; ".
        s.Post("btnInsert", ("DropDownList1", "1"), ("idtxtusers", id + ";"), ("txtusers", name + " ; "));
        Assert.Contains("Sistem Yöneticisi", Row(s, "admin"));
        s.Post("btnInsert", ("DropDownList1", "1"), ("idtxtusers", id + ";"), ("txtusers", name + " ; "));
        Assert.Contains("Kayıtlı: Sistem Yöneticisi", Msg(s));

        // An account name made by Uniq cannot exist, so the branch refuses it as its system user.
        Click(s, "btnkaydet", ("DropDownList1", "1"), ("txtSubeSistemKul", Uniq("yok")));
        Assert.Contains("Sistem kullanıcısı bulunamadı", Msg(s));
        // A space-only branch name is refused. The reload at the end shows the stored name was
        // left as it was.
        Click(s, "btnkaydet", ("DropDownList1", "1"), ("txtsubeadi", " "), ("txtsubeadi_Short", ""));
        Assert.Contains("Şube adını giriniz.", Msg(s));
        s.Get("sube_ayarlari.aspx");
        Assert.Contains("Merkez Şube", Site.Attr(s.Tag("txtsubeadi"), "value"));
    }

    [Fact]
    public void BranchRelationsAreSavedWithTheirChecksums()
    {
        using var s = Admin();
        // The checkbox key for branch 3 is the MD5 of the session id followed by "3", with "_3"
        // appended. Because the key includes the session id, it must be computed anew for every
        // sign-in.
        string sid = s.SessionId, key = Md5(sid + "3") + "_3";
        // @@ signs @=1 as the SHA-256 of "1", the session id and a fixed suffix. A different
        // suffix, tried at the end of the test, sends the browser to /timeout.aspx.
        s.Get("sube_bagintili_subeler.aspx?@=1&@@=" + Sha("1" + sid + "s;B?sc#24"));
        Assert.Equal("Merkez Şube", Site.Attr(s.Tag("txtsb"), "value"));
        // Matches a checked box whose click handler carries this key. The backslash escapes the
        // regex parenthesis.
        string box = @"type=""checkbox"" checked=""checked"" onclick=""javascript:tree2OnClick_g\(this,'" + key + "'";
        // rcIns_g and rcDel_g carry ';'-terminated keys to add or remove. After each save, the
        // box's checked state shows whether the relation was stored.
        Click(s, "btnSave", ("rcIns_g", key + ";"));
        Assert.Matches(box, s.Html);
        Click(s, "btnSave", ("rcDel_g", key + ";"));
        Assert.DoesNotMatch(box, s.Html);
        // "0123" is not the MD5 of the session id and "3", so the key fails the integrity check.
        Click(s, "btnSave", ("rcIns_h", "0123_3;"));
        Assert.Contains("Veri bütünlüğü sağlanamadı", Msg(s));
        s.Get("sube_bagintili_subeler.aspx?@=1&@@=" + Sha("1" + sid + "x"));
        Assert.Equal("/timeout.aspx", s.Path);
    }

    // The branch settings page opens the branch's relations through its signed link, and they lead back.
    [Fact]
    public void BranchSettingsOpenTheBranchRelations()
    {
        using var s = Admin().Get("sube_ayarlari.aspx");
        // btnsube moves to the relations page of the selected branch, and btnBack returns from it.
        Click(s, "btnsube", ("DropDownList1", "1"));
        Assert.Equal("/sube_bagintili_subeler.aspx", s.Path);
        Assert.Equal("Merkez Şube", Site.Attr(s.Tag("txtsb"), "value"));
        Click(s, "btnBack");
        Assert.Equal("/sube_ayarlari.aspx", s.Path);
    }

    [Fact]
    public void ExternalCorrespondentGroupMemberListAndEdit()
    {
        using var s = Admin();
        string g = Uniq("Grup ");
        // btnyeni is tried three ways: a new group name is added, the same name again gives
        // "already defined", and an empty name is refused.
        Click(s.Get("sistemdisi_gruplar.aspx"), "btnyeni", ("DropDownList1", "1"), ("txt2", g));
        Assert.Contains(g, Msg(s));
        Click(s, "btnyeni", ("DropDownList1", "1"), ("txt2", g));
        Assert.Contains("Kayıt tanımlı!", Msg(s));
        Click(s, "btnyeni", ("DropDownList1", "1"), ("txt2", ""));
        Assert.Contains("Grup adı boş geçilemez!", Msg(s));

        s.Get("sistemdisi_yenibirim.aspx");
        // no is 12 hex characters, above the 10-character minimum that the next post checks by
        // sending "123".
        string gid = Option(s, "DropDownList2", g), title = Uniq("Kurum "), no = Guid.NewGuid().ToString("N")[..12];
        Click(s, "btnkaydet", ("DropDownList1", "1"), ("DropDownList2", gid), ("drpGruplar", "-1"), ("TextBox1", title), ("TextBox10", "123"));
        Assert.Contains("Kayıt Erişim Numarası en az 10 karakter olmalı", Msg(s));
        Click(s, "btnkaydet", ("DropDownList1", "1"), ("DropDownList2", gid), ("drpGruplar", "-1"), ("TextBox1", title), ("TextBox10", no),
            ("TextBox7", "Ankara"));
        Assert.DoesNotContain("Kayıt başarısız!", Msg(s));
        s.Get("sistemdisi_yenibirim.aspx");
        // A second correspondent with the same access number is refused, even under a different
        // title.
        Click(s, "btnkaydet", ("DropDownList1", "1"), ("DropDownList2", gid), ("drpGruplar", "-1"), ("TextBox1", Uniq("Kurum ")), ("TextBox10", no));
        Assert.Contains("Kayıt erişim numarası tanımlı!", Msg(s));

        s.Get("sistemdisi_birimler.aspx");
        // Raising DropDownList2's postback with the group selected lists that group's
        // correspondents.
        Raise(s, "DropDownList2", ("DropDownList1", "1"), ("DropDownList2", gid));
        Assert.Contains(title, Msg(s));
        // The row's signed edit link loads the saved title. Saving with title + " 2" edits the
        // record in place, as the reloaded list shows.
        s.Get(Link(Row(s, title), "sistemdisi_yenibirim.aspx"));
        Assert.Equal(title, Site.Attr(s.Tag("TextBox1"), "value"));
        Click(s, "btnkaydet", ("DropDownList1", "1"), ("DropDownList2", gid), ("TextBox1", title + " 2"), ("TextBox10", no));
        s.Get("sistemdisi_birimler.aspx");
        Raise(s, "DropDownList2", ("DropDownList1", "1"), ("DropDownList2", gid));
        Assert.Contains(title + " 2", Msg(s));

        // Copying to a target branch that already holds the group is refused. Here source and
        // target are both branch 1.
        Click(s.Get("sistemdisi_gruplar_kopyala.aspx"), "btnTransfer", ("DropDownList1", "1"), ("DropDownList1x", "1"), ("DropDownList2", gid));
        Assert.Contains("Hedef şubede grup tanımlı !", Msg(s));
    }

    // "Yeni" on the external correspondent list opens the new-correspondent form.
    [Fact]
    public void ExternalCorrespondentListOffersANewOne()
    {
        using var s = Admin();
        string g = Uniq("Grup "), title = Uniq("Kurum ");
        Click(s.Get("sistemdisi_gruplar.aspx"), "btnyeni", ("DropDownList1", "1"), ("txt2", g));
        // The page name is read from the GoIFrame(null,'…') call in btnyeni's onclick. ?? "" lets
        // the assertion fail cleanly when the attribute is missing.
        string page = Regex.Match(Site.Attr(s.Get("sistemdisi_birimler.aspx").Tag("btnyeni"), "onclick") ?? "", @"GoIFrame\(null,'([^']+)'\)").Groups[1].Value;
        Assert.Equal("sistemdisi_yenibirim.aspx", page);
        string gid = Option(s.Get(page), "DropDownList2", g);
        Click(s, "btnkaydet", ("DropDownList1", "1"), ("DropDownList2", gid), ("drpGruplar", "-1"), ("TextBox1", title), ("TextBox10", Uniq("no")));
        Raise(s.Get("sistemdisi_birimler.aspx"), "DropDownList2", ("DropDownList1", "1"), ("DropDownList2", gid));
        Assert.Contains(title, Msg(s));
    }

    [Fact]
    public void DestinationGroupIsMadeRenamedAndChecked()
    {
        using var s = Admin().Get("grup_tanimlari.aspx");
        string g = Uniq("Yer ");
        Click(s, "btnana", ("DropDownList1", "1"), ("txt2x", g));
        // The group's id is read back from drpGruplar after a reload, and the postback then
        // selects it for editing.
        string gid = Option(s.Get("grup_tanimlari.aspx"), "drpGruplar", g);
        Raise(s, "drpGruplar", ("DropDownList1", "1"), ("drpGruplar", gid));
        // With chkPasif on, the renamed group turns passive. Its option then shows a "* " prefix
        // under the same id.
        Click(s, "btnedit", ("DropDownList1", "1"), ("drpGruplar", gid), ("txtbirimedit", g + " 2"), ("chkPasif", "on"));
        Assert.Contains("Kayıt düzeltme işlemi tamamlandı.", Msg(s));
        Assert.Equal(gid, Option(s, "drpGruplar", "* " + g + " 2"));
        // The new name is now taken, so adding it as another group is refused.
        Click(s, "btnana", ("DropDownList1", "1"), ("txt2x", g + " 2"));
        Assert.Contains("Grup tanımlı!", Msg(s));
        Click(s, "btnana", ("DropDownList1", "1"), ("txt2x", ""));
        Assert.Contains("Grup adı belirtiniz", Msg(s));
    }

    [Fact]
    public void LetterTemplateIsSavedWithItsHeaderFile()
    {
        using var s = Admin().Get("gie_sablonlar_yeni.aspx");
        string t = Uniq("Şablon "), head = Uniq("Üst alan ");
        // FCKeditor1 and FCKeditor2 carry the template's upper and lower areas. The upper text is
        // looked for again on the edit page.
        Click(s, "btnkaydet", ("drpsb_id", "1"), ("txtevraksekli", t), ("FCKeditor1", head), ("FCKeditor2", "Alt alan"));
        Assert.DoesNotContain("başarısız", Msg(s));
        s.Get("gie_sablonlar.aspx");
        Assert.Contains(t, Msg(s));
        s.Get(Link(Row(s, t), "gie_sablonlar_yeni.aspx"));
        Assert.Equal(t, Site.Attr(s.Tag("txtevraksekli"), "value"));
        Assert.Contains(head, Msg(s));
        // A left margin of "x" is refused on an otherwise valid save.
        Click(s, "btnkaydet", ("drpsb_id", "1"), ("txtevraksekli", t), ("FCKeditor1", head), ("FCKeditor2", "Alt alan"), ("txtSolBosluk", "x"));
        Assert.Contains("Sol boşluk geçersiz", Msg(s));
        // A fresh form with an existing template name is refused, even with empty editor areas.
        Click(s.Get("gie_sablonlar_yeni.aspx"), "btnkaydet", ("drpsb_id", "1"), ("txtevraksekli", t), ("FCKeditor1", ""), ("FCKeditor2", ""));
        Assert.Contains("Kayıt tanımlı !", Msg(s));
    }

    // The letter template list offers "Yeni", which opens the new-template page.
    [Fact]
    public void LetterTemplateListOffersANewTemplate()
    {
        using var s = Admin();
        // The page name comes from the "Yeni" button's OpenPageX call.
        string page = Regex.Match(Msg(s.Get("gie_sablonlar.aspx")), @"value=""Yeni"" onclick=""return OpenPageX\('([^']+)'").Groups[1].Value;
        Assert.Equal("gie_sablonlar_yeni.aspx", page);
        string t = Uniq("Şablon ");
        Click(s.Get(page), "btnkaydet", ("drpsb_id", "1"), ("txtevraksekli", t), ("FCKeditor1", "Üst"), ("FCKeditor2", "Alt"));
        Assert.Contains(t, Msg(s.Get("gie_sablonlar.aspx")));
    }

    [Fact]
    public void DocumentFormIsSavedForTheBranch()
    {
        using var s = Admin().Get("gie_formlar_yeni.aspx");
        string f = Uniq("Form "), body = Uniq("Form gövdesi ");
        // An empty post yields both messages at once: no form name, and no branch chosen.
        Click(s, "btnKaydet", ("txtFormTitle", ""), ("idkonusu", ""), ("FCKeditor1", ""), ("FCKeditor2", ""), ("drp_page_orientation", "0"));
        Assert.Contains("Form adı giriniz.", Msg(s));
        Assert.Contains("Bağlantı için enaz bir şube seçiniz.", Msg(s));
        // CheckBoxList1$0 ticks the first branch box. idkonusu and txtkonusu give the subject's id
        // and its text.
        Click(s, "btnKaydet", ("txtFormTitle", f), ("idkonusu", "1"), ("txtkonusu", "Genel"), ("CheckBoxList1$0", "1"), ("FCKeditor1", body),
            ("FCKeditor2", ""), ("drp_page_orientation", "0"));
        Assert.DoesNotContain("başarısız", Msg(s));
        s.Get("gie_formlar.aspx");
        Assert.Contains(f, Msg(s));
        s.Get(Link(Row(s, f), "gie_formlar_yeni.aspx"));
        Assert.Equal(f, Site.Attr(s.Tag("txtFormTitle"), "value"));
        Assert.Contains(body, Msg(s));
    }

    // "Yeni" on the form list opens the new-form page.
    [Fact]
    public void FormListOffersANewForm()
    {
        using var s = Admin();
        // The page name comes from btnyeni's OpenPageX call. ?? "" covers a missing onclick.
        string page = Regex.Match(Site.Attr(s.Get("gie_formlar.aspx").Tag("btnyeni"), "onclick") ?? "", @"OpenPageX\('([^']+)'").Groups[1].Value;
        Assert.Equal("gie_formlar_yeni.aspx", page);
        string f = Uniq("Form ");
        Click(s.Get(page), "btnKaydet", ("txtFormTitle", f), ("idkonusu", "1"), ("txtkonusu", "Genel"), ("CheckBoxList1$0", "1"), ("FCKeditor1", "gövde"),
            ("FCKeditor2", ""), ("drp_page_orientation", "0"));
        Assert.Contains(f, Msg(s.Get("gie_formlar.aspx")));
    }

    [Fact]
    public void MailSettingsAndFilterWords()
    {
        using var s = Admin().Get("SmsEmailCnf.aspx");
        // Opens the signed edit link in the row of the first branch.
        s.Get(Link(Row(s, "Merkez Şube"), "Eml_Cnf_edit.aspx"));
        string mail = Site.Attr(s.Tag("txtEmladress"), "value");
        Assert.Contains("@", mail);
        string to = Uniq("deneme") + "@localhost";
        Click(s, "btnEmlTest", ("drpSubeId", "1"), ("txtTest", to));
        Assert.Contains("E-Posta gönderildi.", Msg(s));
        // The mail sent by the test is looked for in the run's mail.log, by its recipient and the
        // subject "EDYS Test".
        Assert.Contains("to <" + to + ">  subject: EDYS Test", WorkspaceTests.RunLog("mail.log"));
        Click(s, "btnEmlTest", ("drpSubeId", "1"), ("txtTest", ""));
        Assert.Contains("Test gönderisi yapılacak E-Posta Adresi giriniz", Msg(s));
        (string, string)[] f = { ("drpSubeId", "1"), ("txtEmlusername", mail), ("txtEmlHostname", "127.0.0.1"), ("txtEmlHostname0", "127.0.0.1"),
            ("txtEmluserpwd", "**********"), ("txtEmlserverport", "2525"), ("txtEmlserverport2", "110"), ("txtEmltemplate", ""), ("txtMaxRetry", "4") };
        // f is a valid set of mail settings. Later posts reuse it, appending one more field each
        // time.
        Click(s, "btnKaydet", f);
        Assert.DoesNotContain("geçersiz", Msg(s));
        s.Get(Link(Row(s.Get("SmsEmailCnf.aspx"), "Merkez Şube"), "Eml_Cnf_edit.aspx"));
        Assert.Equal("4", Site.Attr(s.Tag("txtMaxRetry"), "value"));
        // A value without an e-mail form is refused as an invalid address.
        Click(s, "btnKaydet", f.Append(("txtEmladress", "yanlış adres")).ToArray());
        Assert.Contains("E-Posta adresi geçersiz", Msg(s));
        Click(s, "btnKaydet", f.Append(("txtMaxRetry", "3")).ToArray());
        using (var u = new Site().SignIn(SearchActionsTests.User("SmsEmailCnf.aspx"), "p4ss"))     // no edit right: may look, may not save
        {
            // The restricted user opens the edit page directly, with @@ computed from his own
            // session id and the page's fixed suffix.
            u.Get("Eml_Cnf_edit.aspx?@=1&@@=" + Sha("1" + u.SessionId + ";i?1@0x"));
            Click(u, "btnKaydet", f.Append(("txtMaxRetry", "5")).ToArray());
            Assert.Contains("Yetkiniz yetersiz !", Msg(u));
        }
        s.Get(Link(Row(s.Get("SmsEmailCnf.aspx"), "Merkez Şube"), "Eml_Cnf_edit.aspx"));
        Assert.Equal("4", Site.Attr(s.Tag("txtMaxRetry"), "value"));   // as admin last saved it

        s.Get(Link(Row(s.Get("SmsEmailCnf.aspx"), "Merkez Şube"), "Eml_Filter_edit.aspx"));
        string word = Uniq("kampanya ");
        // Saves a filter word, which then appears on the page. The short word "kisa" on the next
        // post is refused as missing required fields.
        Click(s, "btnKaydet", ("txtRuleWord", word), ("drpRuleType", "2"), ("drpRuleProcess", "1"));
        Assert.Contains(word, Msg(s));
        Click(s, "btnKaydet", ("txtRuleWord", "kisa"), ("drpRuleType", "2"), ("drpRuleProcess", "1"));
        Assert.Contains("Gerekli alanları doldurunuz!", Msg(s));
    }

    [Fact]
    public void SmsSettingsSendATestMessageToTheGateway()
    {
        using var s = Admin().Get("Sms_Cnf.aspx");
        s.Get(Link(Row(s, "Merkez Şube"), "Sms_Cnf_edit.aspx"));
        // The branch's SMS gateway address is the local one on port 8091.
        Assert.Equal("http://127.0.0.1:8091/", Site.Attr(s.Tag("txtSmspostadress"), "value"));
        // The random 7-digit tail after "0555" gives an 11-digit GSM number, such as 05551234567.
        string gsm = "0555" + Random.Shared.Next(1000000, 9999999);
        Click(s, "btnSmsTest", ("drpSubeId", "1"), ("txtTest", gsm));
        Assert.Matches(@"OK \d+", Msg(s));                                  // the gateway stand-in took it
        Click(s, "btnSmsTest", ("drpSubeId", "1"), ("txtTest", ""));
        Assert.Contains("Test gönderisi yapılacak GSM Numarası giriniz", Msg(s));

        // Follows the page's link to Sms_Cnf2Sube.aspx. The same page with a bad @@ signature then
        // goes to /timeout.aspx.
        s.Get(Link(s.Html, "Sms_Cnf2Sube.aspx"));
        Assert.Contains("ListBox1", s.Html);
        s.Get("Sms_Cnf2Sube.aspx?@=1&@@=x");
        Assert.Equal("/timeout.aspx", s.Path);
    }

    [Fact]
    public void FaxUsersAreAddedAndRemoved()
    {
        using var s = Admin().Get("FaxAyarlari.aspx");
        // Inserting with an empty id list is refused. The message is read from lblerr's value.
        s.Post("btnInsert", ("idtxtusers", ""));
        Assert.Equal("Geçerli bir kullanıcı seçiniz.", Site.Attr(s.Tag("lblerr"), "value"));
        var (id, name) = PickerTests.Pick(s, "txtusers", "Sistem", "Sistem Yöneticisi");
        s.Post("btnInsert", ("idtxtusers", id + ";"), ("txtusers", name + " ; "));
        Assert.Contains("Sistem Yöneticisi", Row(s, "Sistem Yöneticisi"));
        using (var u = new Site().SignIn(SearchActionsTests.User("FaxAyarlari.aspx"), "p4ss"))     // no delete right: may open the page, may not delete
        {
            u.Get("FaxAyarlari.aspx");
            // The row's delete control is found by its __doPostBack target and raised as an event.
            Raise(u, Regex.Match(Row(u, "Sistem Yöneticisi"), @"__doPostBack\('([^']+)'").Groups[1].Value);
            Assert.Equal("Yetkiniz yok ", Site.Attr(u.Tag("lblerr"), "value"));
        }
        // The row survives the restricted user's attempt. The same postback from the admin then
        // removes it.
        Assert.Contains("Sistem Yöneticisi", Row(s.Get("FaxAyarlari.aspx"), "Sistem Yöneticisi"));
        Raise(s, Regex.Match(Row(s, "Sistem Yöneticisi"), @"__doPostBack\('([^']+)'").Groups[1].Value);
        Assert.Equal("Kayıt listeden silindi.", Site.Attr(s.Tag("lblerr"), "value"));
        Assert.DoesNotContain("Sistem Yöneticisi", s.Html);
    }

    [Fact]
    public void BarcodeLayoutIsSavedAndListed()
    {
        using var s = Admin().Get("BarkodAyarlari.aspx");
        s.Get(Link(s.Html, "BarkodAyarlari_edit.aspx"));
        string t = Uniq("Etiket ");
        (string, string)[] f = { ("drpSubeId", "1"), ("txtrecordTitle", t), ("txtpageSizeX", "210"), ("txtpageSizeY", "297"), ("txtpageSatir", "8"),
            ("txtpageSutun", "3"), ("txtpageLeftMargin", "5"), ("txtpageRightMargin", "5"), ("txtpageTopMargin", "5"), ("txtpageBottomMargin", "5"),
            ("txtetiketSizeX", "70"), ("txtetiketSizeY", "37"), ("txtetiketlerArasiBoslukX", "0"), ("txtetiketlerArasiBoslukY", "0"),
            ("txtbarcodePositionX", "5"), ("txtbarcodePositionY", "5"), ("txtbarcodeSizeX", "50"), ("txtbarcodeSizeY", "15") };
        // f describes a 210 by 297 page with 8 rows and 3 columns of 70 by 37 labels.
        Click(s, "btnKaydet", f);
        Assert.DoesNotContain("Kayıt başarısız", Msg(s));
        s.Get("BarkodAyarlari.aspx");
        Assert.Contains(t, Msg(s));
        s.Get(Link(Row(s, t), "BarkodAyarlari_edit.aspx"));
        Assert.Equal(t, Site.Attr(s.Tag("txtrecordTitle"), "value"));
        Assert.Equal("297", Site.Attr(s.Tag("txtpageSizeY"), "value"));
        // Saving the same title again through the list's first edit link is refused as already
        // defined.
        Click(s.Get(Link(s.Get("BarkodAyarlari.aspx").Html, "BarkodAyarlari_edit.aspx")), "btnKaydet", f);
        Assert.Contains("Kayıt tanımlı !", Msg(s));
    }

    [Fact]
    public void FileExtensionIsDefinedEditedAndProtected()
    {
        using var s = Admin();
        // "x" plus 6 hex digits, such as "x1a2b3c", gives an extension no run has used.
        string ext = "x" + Guid.NewGuid().ToString("N")[..6];
        Click(s.Get("DosyaUzantilariYeni.aspx"), "btnkaydet", ("TextBox1", ext), ("TextBox2", "Belge"));
        // A second record with the same extension is refused.
        Click(s.Get("DosyaUzantilariYeni.aspx"), "btnkaydet", ("TextBox1", ext));
        Assert.Contains("Uzantı adı tanımlı!", Msg(s));
        Click(s, "btnkaydet", ("TextBox1", "z" + ext));   // a later save on the same page is no longer marked failed
        // An empty formstatus shows the page dropped its failed state. On failure, the tag's HTML
        // is the message.
        Assert.True(string.IsNullOrEmpty(Site.Attr(s.Tag("formstatus"), "value")), s.Tag("formstatus"));
        s.Get("DosyaUzantilari.aspx");
        Assert.Contains(ext, Msg(s));
        // The list's fileEx('?@=ext…') call carries the signed query string for that extension's
        // edit dialog.
        string qs = Regex.Match(Msg(s), @"fileEx\('(\?@=" + ext + "[^']*)'").Groups[1].Value;
        s.Get("DosyaUzantilariYeni.aspx" + qs);
        Assert.Equal("Belge", Site.Attr(s.Tag("TextBox2"), "value"));
        s.Get("DosyaUzantilari.aspx");
        // The pdf row's image button may write name before or after type. Only one group matches,
        // so joining both gives the name.
        var del = Regex.Match(Row(s, ">pdf<"), @"name=""([^""]+)""[^>]*type=""image""|type=""image""[^>]*name=""([^""]+)""");
        s.Post(del.Groups[1].Value + del.Groups[2].Value);
        // pdf is a system record, and deleting it is refused.
        Assert.Contains("Sistem kaydı silinemez !", Msg(s));
    }

    // "Yeni" on the file extension list opens the new-extension dialog (fileEx('') opens DosyaUzantilariYeni).
    [Fact]
    public void FileExtensionListNewButtonOpensTheNewExtensionDialog()
    {
        using var s = Admin();
        Assert.Contains("fileEx('')", Site.Attr(s.Get("DosyaUzantilari.aspx").Tag("btnyeni"), "onclick"));
        string ext = "y" + Guid.NewGuid().ToString("N")[..6];
        Click(s.Get("DosyaUzantilariYeni.aspx"), "btnkaydet", ("TextBox1", ext), ("TextBox2", "Yeni belge"));
        Assert.Contains(ext, Msg(s.Get("DosyaUzantilari.aspx")));
    }

    // A user whose group template gives no rights is sent away from the settings pages.
    [Fact]
    public void UserWithoutPermissionIsTurnedAway()
    {
        using var s = Admin();
        string tname = Uniq("Sablon ");
        // Creates a permission template with no rights ticked. Its id is then taken from the row's
        // egrup('?@=id') link.
        Click(s.Get("yetki_sablonlari_yeni.aspx"), "btnkaydet", ("TextBox1", tname), ("TextBox2", "test"), ("CheckBox1", "on"));
        string tid = Regex.Match(Row(s.Get("yetki_sablonlari.aspx"), tname), @"egrup\('\?@=(\d+)").Groups[1].Value;
        string group = Uniq("Grup ");
        // Creates a user group on that template through drpPerms.
        Click(s.Get("kullanici_gruplariyeni.aspx"), "btnkaydet", ("TextBox1", group), ("TextBox2", "test"), ("CheckBox1", "on"),
            ("CheckBox2", "on"), ("drpPerms", tid));
        var http = s.Http;
        // The branch-list web service returns rcins13 calls whose second argument is a branch key
        // ending in "_1". That key picks branch 1 on the new-user page.
        string list = WebUtility.HtmlDecode(http.PostAsync("AutoComplete.asmx/getSubeList2",
            new FormUrlEncodedContent(new Dictionary<string, string> { ["searchText"] = "" })).Result.Content.ReadAsStringAsync().Result);
        string h = Regex.Match(list, @"rcins13\(this,""([0-9a-f]+_1)""").Groups[1].Value, user = Uniq("u");
        s.Get("kullanici_yeni.aspx").Post("btnSubeRefresh", ("idSube01", h));
        // The new group's checkbox is found by its label text. Its name and value are then sent as
        // one form pair.
        var box = Regex.Match(Msg(s), @"name=""(CheckBoxList1\$\d+)""[^>]*value=""(\d+)"" /><label[^>]*>" + group + "<");
        var pick = (box.Groups[1].Value, box.Groups[2].Value);
        // The checkbox is raised as its own postback first, then posted again together with the
        // save.
        Raise(s, pick.Item1, ("idSube01", h), pick);
        Click(s, "btnguncelle", ("idSube01", h), pick, ("permsIds", tid), ("DropDownList1", "5"), ("TextBox1", "Test Kisi " + user),
            ("TextBox2", "Memur"), ("TextBox6", user), ("CheckBox6", "on"));
        // The save shows the new user's numeric temporary password, which his first sign-in uses.
        string pwd = Regex.Match(Msg(s), @"geçici parolası: (\d+)").Groups[1].Value;
        using var u = new Site().SignIn(user, pwd);
        // he changes his temporary password, signs in and chooses his group
        u.Get("elogin_first_login.aspx?@=" + Uri.EscapeDataString(Site.Attr(u.Tag("hf1"), "value")) + "&@@=" + Site.Attr(u.Tag("hf2"), "value"));
        u.Post("Button1", ("oldpassword", pwd), ("newpassword", "yeni" + pwd), ("newpassword2", "yeni" + pwd));
        u.SignIn(user, "yeni" + pwd);
        // If sign-in stops at group selection, the first listed group is posted.
        if (u.Path == "/SelectUserGroups.aspx")
            u.Post("btnOk", ("ListBox1", Regex.Match(u.Html, @"name=""ListBox1""[\s\S]*?<option[^>]*value=""([^""]*)""").Groups[1].Value));
        Assert.Equal("/emenu.aspx", u.Path);
        // Each settings page sends the user without rights to /timeout.aspx.
        foreach (var page in new[] { "sube_ayarlari.aspx", "sistemdisi_gruplar.aspx", "grup_tanimlari.aspx", "SmsEmailCnf.aspx", "BarkodAyarlari.aspx", "DosyaUzantilariYeni.aspx" })
            Assert.Equal("/timeout.aspx", u.Get(page).Path);
    }
}
