/*
 * Drives the site's user administration pages over HTTP as the admin account and asserts on the
 * markup that comes back. The helpers build on each other. Uniq makes collision-free names, and
 * TemplateAndGroup saves a permission template and a group bound to it. NewUser puts a fresh user
 * into that group on a branch and reads his temporary password. Select searches the user list and
 * selects his row, so that Link can read the signed links its dialog buttons carry. Click and
 * Raise post form values, while Msg and Part read decoded markup; each test opens its own sessions
 * with using.
 */
using System.Net;
using System.Text.RegularExpressions;

// Administration of users: templates, groups, users, rights, units, branches, password reset,
// user types and titles, through the running site.
public class AdminUsersTests
{
    /// <summary>
    /// Takes the first 8 of the 32 hex digits of a new Guid, so Uniq("u") gives "u" plus 8 hex
    /// digits. Single over list rows, IndexOf and the unescaped names in later patterns rely on
    /// this: the result holds only the prefix's letters and space plus hex digits.
    /// </summary>
    static string Uniq(string p) => p + Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// Each call signs in a new session, which the tests dispose with using.
    /// </summary>
    static Site Admin() => new Site().SignIn("admin", "admin123");

    // Posts the current form with a plain button (name=value) or an autopostback control (__EVENTTARGET).
    static Site Click(Site s, string button, params (string, string)[] values) =>
        s.Post("_", values.Append((button, "x")).ToArray());
    /// <summary>
    /// Fills the standard WebForms postback fields that __doPostBack sets in a browser. The target
    /// is the control's unique name, such as "gw1", and the argument is its command, such as
    /// "Select$0" for the grid's first row.
    /// </summary>
    static Site Raise(Site s, string target, string argument, params (string, string)[] values) =>
        s.Post("_", values.Append(("__EVENTTARGET", target)).Append(("__EVENTARGUMENT", argument)).ToArray());

    /// <summary>
    /// Entities are decoded so that assertions can match Turkish letters and quotes as plain text.
    /// s.Html stays raw, which is why some patterns below look for &amp;#39; instead of a quote.
    /// </summary>
    static string Msg(Site s) => WebUtility.HtmlDecode(s.Html);

    // The decoded markup of one list or grid: <select name="x"> or <table id="x">.
    static string Part(Site s, string name) =>
        Regex.Match(Msg(s), @"<(select|table)\b[^>]*(name|id)=""" + Regex.Escape(name) + @"""[\s\S]*?</\1>").Value;

    // The signed link a page writes into a dialog button, e.g. 'pp2user.aspx?@=5&@@=...'.
    static string Link(Site s, string page) =>
        Regex.Match(WebUtility.HtmlDecode(s.Html), Regex.Escape(page) + @"\?[^'""\s]*").Value;

    // A permission template (no rights yet), and a group on every branch that uses it.
    static (string tid, string group) TemplateAndGroup(Site s)
    {
        // The template is saved from its new-record page and then looked up on the list by its
        // unique name, to learn the id the list writes into its egrup('?@=id...') call.
        string tname = Uniq("Sablon ");
        Click(s.Get("yetki_sablonlari_yeni.aspx"), "btnkaydet", ("TextBox1", tname), ("TextBox2", "test"), ("CheckBox1", "on"));
        s.Get("yetki_sablonlari.aspx");
        Assert.Contains(tname, s.Html);
        // Single fails the test unless exactly one row carries the name.
        string row = Regex.Matches(Msg(s), @"<tr[\s\S]*?</tr>").Select(m => m.Value).Single(r => r.Contains(tname));
        string tid = Regex.Match(row, @"egrup\('\?@=(\d+)").Groups[1].Value;
        string group = Uniq("Grup ");
        // drpPerms binds the new group to the template id just read.
        Click(s.Get("kullanici_gruplariyeni.aspx"), "btnkaydet", ("TextBox1", group), ("TextBox2", "test"), ("CheckBox1", "on"),
            ("CheckBox2", "on"), ("drpPerms", tid));
        s.Get("kullanici_gruplari.aspx");
        Assert.Contains(group, s.Html);
        return (tid, group);
    }

    // A new user made on kullanici_yeni, member of a new group: (user name, temporary password, template id, group).
    static (string user, string pwd, string tid, string group) NewUser(Site s, string type = "5")
    {
        var (tid, group) = TemplateAndGroup(s);
        // the branch is picked in txtSube01 (its signed key "<md5>_1" into idSube01); the pick reloads the branch's groups
        var (h, branch) = PickerTests.Pick(s.Get("kullanici_yeni.aspx"), "txtSube01", "", "Merkez Şube");
        string user = Uniq("u");
        // Posting btnSubeRefresh with the branch key makes the page list that branch's groups as
        // check boxes, which the next match needs.
        s.Post("btnSubeRefresh", ("idSube01", h), ("txtSube01", branch));
        // Finds the check box labelled with the new group and captures its posted name and value.
        // The group name goes into the pattern as it is, which works because Uniq gives it no
        // regex metacharacters.
        var box = Regex.Match(Msg(s), @"name=""(CheckBoxList1\$\d+)""[^>]*value=""(\d+)"" /><label[^>]*>" + group + "<");
        Assert.True(box.Success, s.Html);
        var pick = (box.Groups[1].Value, box.Groups[2].Value);   // a checked box posts its value
        // The box is first raised as its own postback with its checked value. The save then posts
        // the same branch key and box again.
        Raise(s, pick.Item1, "", ("idSube01", h), pick);
        // DropDownList1 carries the type, "5" unless the caller passes another. TextBox6 carries
        // the name later used to sign in.
        Click(s, "btnguncelle", ("idSube01", h), pick, ("permsIds", tid), ("DropDownList1", type),
            ("TextBox1", "Test Kisi " + user), ("TextBox2", "Memur"), ("TextBox6", user), ("CheckBox6", "on"));
        // The temporary password is the digits after this text in the confirmation; if it is
        // absent, the test fails and shows the page.
        var m2 = Regex.Match(Msg(s), @"geçici parolası: (\d+)");
        Assert.True(m2.Success, s.Html);
        return (user, m2.Groups[1].Value, tid, group);
    }

    // The user list searched for one user, with his row selected (the dialog buttons then carry his links).
    static Site Select(Site s, string user)
    {
        // The search narrows the grid to the unique name, so "Select$0", the first row, is that
        // user.
        Click(s.Get("kullanicilar.aspx"), "btFind", ("TextBox1", user));
        Assert.Contains(user, s.Html);
        return Raise(s, "gw1", "Select$0", ("TextBox1", user));
    }

    [Fact]
    public void NewUserGetsTemporaryPasswordAndIsListedAndClosed()
    {
        using var s = Admin();
        var (user, pwd, _, _) = NewUser(s);
        using (var u = new Site().SignIn(user, pwd))
            Assert.Equal("1", Site.Attr(u.Tag("hfx"), "value"));   // signed in, asked to change the temporary password

        Select(s, user);
        // btnonoff on the selected row closes his record; signing in with the same temporary
        // password afterwards leads to timeout2.aspx.
        Click(s, "btnonoff", ("TextBox1", user));
        Assert.Contains("kaydı kapatıldı", Msg(s));
        using (var u = new Site().SignIn(user, pwd))
            Assert.Contains("timeout2.aspx", u.Url.ToString());     // closed account
    }

    [Fact]
    public void NewUserFormChecksRequiredFields()
    {
        using var s = Admin();
        // TextBox1 is empty and no branch or group is posted, so all three messages are expected
        // from a single save.
        Click(s.Get("kullanici_yeni.aspx"), "btnguncelle", ("TextBox1", ""), ("TextBox6", "ab"));
        Assert.Contains("Ad Soyad belirtiniz", Msg(s));
        Assert.Contains("Şube seçiniz", Msg(s));
        Assert.Contains("En az bir kullanıcı grubu seçiniz", Msg(s));
    }

    [Fact]
    public void EditUserSavesAndRejectsUsedUserName()
    {
        using var s = Admin();
        var (user, _, _, _) = NewUser(s);
        // The edit page is reached through the signed link that selecting his row writes into the
        // dialog buttons.
        s.Get(Link(Select(s, user), "kullanici_duzelt.aspx"));
        Click(s, "btnguncelle", ("TextBox1", "Düzeltilmiş " + user), ("TextBox2", "Şef"));
        Assert.Contains("Düzeltilmiş " + user, Msg(s));
        Assert.Contains("Şef", Msg(s));
        // Posting TextBox7 as the name of an existing account must be refused. The third save then
        // leaves TextBox1 empty.
        Click(s, "btnguncelle", ("TextBox1", "Düzeltilmiş " + user), ("TextBox2", "Şef"), ("TextBox7", "admin"));
        Assert.Contains("Kullanıcı adı tanımlı", Msg(s));
        Click(s, "btnguncelle", ("TextBox1", ""), ("TextBox2", "Şef"), ("TextBox7", ""));
        Assert.Contains("Ad Soyad belirtiniz", Msg(s));
    }

    [Fact]
    public void AdministratorResetsPasswordAndUserSignsInWithIt()
    {
        using var s = Admin();
        var (user, old, _, _) = NewUser(s);
        s.Get(Link(Select(s, user), "kullanici_parola_sifirla.aspx"));
        Assert.Contains(user, s.Html);
        // A fresh temporary password replaces the one from NewUser. The new one leads to the
        // change-password state (hfx "1"), and the old one no longer does.
        Click(s, "btnSifirla", ("DropDownList1", "-1"));
        var m = Regex.Match(Msg(s), @"Geçici parola: (\d+)");
        Assert.True(m.Success, s.Html);
        using (var u = new Site().SignIn(user, m.Groups[1].Value))
            Assert.Equal("1", Site.Attr(u.Tag("hfx"), "value"));
        using (var u = new Site().SignIn(user, old))
            Assert.NotEqual("1", Site.Attr(u.Tag("hfx"), "value"));
    }

    [Fact]
    public void ResetLinkWithWrongSignatureIsRefused()
    {
        using var s = Admin();
        // Id 1 comes with a signature that does not match it, so the page sends the session to
        // timeout.aspx instead of showing the form.
        s.Get("kullanici_parola_sifirla.aspx?@=1&@@=abc");
        Assert.Contains("timeout.aspx", s.Url.ToString());
    }

    [Fact]
    public void PagePermissionsListAndBulkRightsForUserType()
    {
        using var s = Admin();
        // Type "4" is the same value later posted as drpGrup, so the bulk save for type 4 has at
        // least this user to change.
        var (user, _, _, _) = NewUser(s, "4");
        s.Get(Link(Select(s, user), "pp2user.aspx"));
        Assert.Contains(user, s.Html);
        Assert.Contains("gelenevrak.aspx", s.Html);

        // The bulk right for gelenevrak.aspx on branch 1 and type 4 succeeds. The same save for a
        // type with no users finds no record, and drpSube "-1" is refused as an incomplete choice.
        s.Get("kullanicilar_topluyetki.aspx");
        Click(s, "btnSave", ("drpSube", "1"), ("drpGrup", "4"), ("drpSayfa", "gelenevrak.aspx"), ("chkEnter", "on"));
        Assert.Contains("İşlem tamamlandı", Msg(s));
        string tname = Uniq("Tip ");   // a new type has no users yet
        Click(s.Get("kullanicitipleri_yeni.aspx"), "btnkaydet", ("TextBox1", tname));
        // The new type's id is read from the table cell just before its name.
        string type = Regex.Match(Msg(s.Get("KullaniciTipleri.aspx")), @"<td>(\d+)</td><td>" + tname + "</td>").Groups[1].Value;
        Click(s.Get("kullanicilar_topluyetki.aspx"), "btnSave", ("drpSube", "1"), ("drpGrup", type), ("drpSayfa", "gelenevrak.aspx"), ("chkEnter", "on"));
        Assert.Contains("Kayıt bulunamadı", Msg(s));
        Click(s, "btnSave", ("drpSube", "-1"), ("drpGrup", "4"), ("drpSayfa", "gelenevrak.aspx"));
        Assert.Contains("Seçimlerinizi kontrol ediniz", Msg(s));
    }

    [Fact]
    public void SubjectPermissionsGiveDocumentType()
    {
        using var s = Admin();
        var (user, _, _, _) = NewUser(s);
        s.Get(Link(Select(s, user), "topicperms.aspx"));
        // Reads the first option of ListBox1 from the raw markup; ImageButton3 then moves that
        // document type into ListBox2.
        string type = Regex.Match(s.Html, @"<select[^>]*name=""ListBox1""[\s\S]*?<option value=""(\d+)"">([^<]*)<").Groups[1].Value;
        Assert.NotEqual("", type);
        Click(s, "ImageButton3", ("ListBox1", type));
        Assert.Contains("<option", Part(s, "ListBox2"));
        // the list of another kind (Gören) is loaded: it has no type yet
        Raise(s, "drpEvrakCesiti", "", ("drpEvrakCesiti", Regex.Match(Part(s, "drpEvrakCesiti"), @"value=""(\d+)"">Gören<").Groups[1].Value));
        Assert.DoesNotContain("<option", Part(s, "ListBox2"));
        // With the Gören list loaded and nothing posted in ListBox1, ImageButton3 must answer with
        // the selection error.
        Click(s, "ImageButton3");
        Assert.Contains("Geçerli bir seçim yapınız", Msg(s));
    }

    [Fact]
    public void UnitMembershipApproverAndBranch()
    {
        using var s = Admin();
        var (user, _, _, _) = NewUser(s);
        Select(s, user);
        Click(s, "btnAta", ("TextBox1", user));
        // btnAta leads from the selected user to the unit page. LinkButton2 is refused when no
        // unit has been picked from the structure.
        Assert.Equal("/kullanici2birim.aspx", s.Path);
        Click(s, "LinkButton2");
        Assert.Contains("Kurum birim yapısı bölümünden birim seçiniz", Msg(s));

        // the list shows 10 users a page and other tests add users before him: search for him as a user would
        Raise(s, "drpUsr", "", ("drpUsr", "-2"), ("txtusrInfo", "admin"));
        // Captures the postback target of the row whose cell reads admin; the tempered (?!</tr>)
        // parts keep the match inside a single row. Quotes appear as &#39; because s.Html is raw.
        string row = Regex.Match(s.Html, @"<tr>(?:(?!</tr>)[\s\S])*?__doPostBack\(&#39;(sDep2Users\$ctl\d+\$ctl\d+)&#39;(?:(?!</tr>)[\s\S])*?>admin<").Groups[1].Value;
        Assert.NotEqual("", row);
        // Raising that row fills sUser2Us, which must then show "Sistem Yöneticisi".
        Raise(s, row, "", ("drpUsr", "-2"));
        Assert.Contains("Sistem Yöneticisi", Part(s, "sUser2Us"));

        // The branch page is reached through a link on the edit page. Button1 with ListBox1 "1"
        // adds branch 1, which then appears in ListBox2 as Merkez Şube.
        s.Get(Link(Select(s, user), "kullanici_duzelt.aspx"));
        s.Get(Link(s, "kullanici2Sube.aspx"));
        Click(s, "Button1", ("ListBox1", "1"));
        Assert.Contains("Merkez Şube", Part(s, "ListBox2"));
    }

    [Fact]
    public void UserPagesRefuseAUserWithoutPermission()
    {
        using var s = Admin();
        var (user, tmp, _, _) = NewUser(s);
        // On first sign-in, hf1 is escaped because it goes into the query string, and hf2 follows
        // it as the @@ signature. The change posts the temporary password and then the new one
        // twice.
        using var u = new Site().SignIn(user, tmp);
        // the new user has no page rights: he changes his temporary password and signs in
        u.Get("elogin_first_login.aspx?@=" + Uri.EscapeDataString(Site.Attr(u.Tag("hf1"), "value")) + "&@@=" + Site.Attr(u.Tag("hf2"), "value"));
        u.Post("Button1", ("oldpassword", tmp), ("newpassword", "yeni" + tmp), ("newpassword2", "yeni" + tmp));
        u.SignIn(user, "yeni" + tmp);
        Assert.Equal("/SelectUserGroups.aspx", u.Path);   // a member of a group with a template chooses how to work
        // Picks the first option of ListBox1 on SelectUserGroups.aspx, whatever its value, and
        // confirms it with btnOk.
        u.Post("btnOk", ("ListBox1", Regex.Match(u.Html, @"name=""ListBox1""[\s\S]*?<option[^>]*value=""([^""]*)""").Groups[1].Value));
        Assert.Equal("/emenu.aspx", u.Path);
        // Each admin list must send this session to timeout.aspx.
        foreach (var page in new[] { "kullanicilar.aspx", "kullanici_gruplari.aspx", "yetki_sablonlari.aspx", "KullaniciTipleri.aspx" })
        {
            u.Get(page);
            Assert.Equal("/timeout.aspx", u.Path);
        }
    }

    [Fact]
    public void GroupsBulkMembershipAndMembersPage()
    {
        using var s = Admin();
        var (user, _, _, _) = NewUser(s);
        var (_, group) = TemplateAndGroup(s);
        s.Get("kullanici_gruplari_toplu.aspx");
        // gi checks that the new group is offered in ListBox2 (its index inside that select is
        // above 0).
        int gi = Regex.Match(s.Html, @"name=""ListBox2""[\s\S]*?</select>").Value.IndexOf(group);
        string gid = Regex.Match(s.Html, @"<option[^>]* value=""(\d+)"">" + Regex.Escape(group)).Groups[1].Value;   // the first group is selected
        Assert.True(gi > 0 && gid != "", s.Html);
        // Raising ListBox2 with "1" in ListBox1 and the group selected loads the users for that
        // choice. The user's option is then found by "(name)".
        Raise(s, "ListBox2", "", ("ListBox1", "1"), ("ListBox2", gid));
        string uid = Regex.Match(s.Html, @"<option[^>]* value=""(\d+)"">[^<]*\(" + user + @"\)").Groups[1].Value;
        // Button1 with ListBox1x set adds him, after which ListBox2x lists him as a member.
        s.Post("Button1", ("ListBox1", "1"), ("ListBox2", gid), ("ListBox1x", uid));
        Assert.Contains("(" + user + ")", Part(s, "ListBox2x"));

        // The members page is opened with the group id alone.
        s.Get("kullanici_gruplari_kullanicilar.aspx?@=" + gid);
        Assert.Contains(group, s.Html);
        Assert.Contains(user, s.Html);

        s.Get("kullanici_gruplari.aspx");
        string row = Regex.Matches(Msg(s), @"<tr>[\s\S]*?</tr>").Select(m => m.Value).Single(r => r.Contains(group));
        // Takes, from the group's row, the postback target of the link whose text is dlt. Raising
        // it must be refused while the group has members.
        string dlt = Regex.Match(row, @"__doPostBack\('([^']+)','[^']*'\)"">dlt<").Groups[1].Value;
        Raise(s, dlt, "");
        Assert.Contains("Bağlı kayıtlar var", Msg(s));
    }

    [Fact]
    public void GroupAndTemplateNamesMustBeNew()
    {
        using var s = Admin();
        var (tid, group) = TemplateAndGroup(s);
        // Reuses the group name from TemplateAndGroup, so the save must be refused as already
        // defined. The next save, with no name and drpPerms "-1", reports both missing fields at
        // once.
        Click(s.Get("kullanici_gruplariyeni.aspx"), "btnkaydet", ("TextBox1", group), ("CheckBox1", "on"), ("CheckBox2", "on"), ("drpPerms", tid));
        Assert.Contains("Grup adı tanımlı", Msg(s));
        Click(s.Get("kullanici_gruplariyeni.aspx"), "btnkaydet", ("TextBox1", ""), ("drpPerms", "-1"));
        Assert.Contains("Grup adı giriniz", Msg(s));
        Assert.Contains("Yetki şablonu seçiniz", Msg(s));
        Click(s.Get("yetki_sablonlari_yeni.aspx"), "btnkaydet", ("TextBox1", ""));
        Assert.Contains("Şablon adı giriniz", Msg(s));
    }

    // "Yeni" on the template list opens the new-template dialog (egrup('') there opens yetki_sablonlari_yeni).
    [Fact]
    public void TemplateListNewButtonOpensTheNewTemplateDialog()
    {
        using var s = Admin();
        Assert.Contains("egrup('')", Site.Attr(s.Get("yetki_sablonlari.aspx").Tag("btnyeni"), "onclick"));
        string tname = Uniq("Sablon ");
        Click(s.Get("yetki_sablonlari_yeni.aspx"), "btnkaydet", ("TextBox1", tname), ("TextBox2", "yeni"));
        Assert.Contains(tname, s.Get("yetki_sablonlari.aspx").Html);
        using (var u = new Site().SignIn(SearchActionsTests.User("yetki_sablonlari.aspx"), "p4ss"))     // no delete right: may open the list, may not delete
        {
            string row = Regex.Matches(Msg(u.Get("yetki_sablonlari.aspx")), @"<tr[\s\S]*?</tr>").Select(m => m.Value).Single(r => r.Contains(tname));
            // The rights-limited user raises the first postback target in the template's row. The
            // refusal keeps the template, which the admin list still shows afterwards.
            Raise(u, Regex.Match(row, @"__doPostBack\('([^']+)'").Groups[1].Value, "");
            Assert.Contains("Yetkiniz yetersiz !", Msg(u));
        }
        Assert.Contains(tname, s.Get("yetki_sablonlari.aspx").Html);
    }

    [Fact]
    public void TemplateDetailAndApplyToGroup()
    {
        using var s = Admin();
        var (_, _, tid, group) = NewUser(s);
        s.Get("yetki_sablonlari.aspx");
        // Finds the row of the template NewUser made by its id inside egrup('?@=id&'. The argument
        // of egrup2 is the query string of the detail page.
        string row = Regex.Matches(Msg(s), @"<tr[\s\S]*?</tr>").Select(m => m.Value).Single(r => r.Contains("egrup('?@=" + tid + "&"));
        s.Get("yetki_sablonlari_detay.aspx" + Regex.Match(row, @"egrup2\('([^']*)'\)").Groups[1].Value);
        Assert.Contains("gelenevrak.aspx", s.Html);
        s.Get(Link(s, "yetki_sablonlari_uygula.aspx"));
        // The apply page lists each group with its user count after " << ", and the option value
        // is two ids joined by ";". NewUser put exactly one user in this group.
        string opt = Regex.Match(Part(s, "ListBox1"), @"<option value=""(\d+;\d+)"">" + group + " << 1 Kullanıcı").Groups[1].Value;
        Assert.NotEqual("", opt);
        Click(s, "btnApply", ("ListBox1", opt));
        Assert.Contains("İşlem tamamlandı", Msg(s));
        // An apply link with a made-up signature ends on timeout.aspx.
        s.Get("yetki_sablonlari_uygula.aspx?@=1&@@=x");
        Assert.Contains("timeout.aspx", s.Url.ToString());
    }

    [Fact]
    public void HandOverFromProfileFindsTargetUser()
    {
        using var s = Admin();
        var (user, _, _, _) = NewUser(s);
        // btnDevir on the profile page leads to the hand-over page. An unknown name, the signed-in
        // admin himself and the new user are tried in turn, and only the last shows the user's
        // full name.
        Click(s.Get("kbilgilerim.aspx"), "btnDevir");
        Assert.Equal("/kullanici_devir.aspx", s.Path);
        Click(s, "btnTamam", ("TextBox1", "yok" + user));
        Assert.Contains("Kullanıcı bilgileri bulunamadı", Msg(s));
        Click(s, "btnTamam", ("TextBox1", "admin"));
        Assert.Contains("Kaynak ve Hedef Kullanıcı aynı olamaz", Msg(s));
        Click(s, "btnTamam", ("TextBox1", user));
        Assert.Contains("Test Kisi " + user, Msg(s));
    }

    [Fact]
    public void UserTypeAndAdditionalTitle()
    {
        using var s = Admin();
        string tname = Uniq("Tip ");
        Click(s.Get("kullanicitipleri_yeni.aspx"), "btnkaydet", ("TextBox1", tname));
        // Saving the same type name a second time must be refused.
        Click(s.Get("kullanicitipleri_yeni.aspx"), "btnkaydet", ("TextBox1", tname));
        Assert.Contains("Kayıt tanımlı", Msg(s));
        s.Get("KullaniciTipleri.aspx");
        Assert.Contains(tname, s.Html);

        var (user, _, _, _) = NewUser(s);
        // The picker is searched for the user name and returns his id and his shown name.
        var (id, name) = PickerTests.Pick(s.Get("ek_unvan_atamalari.aspx"), "txtusers", user, user);
        string title = Uniq("Komisyon ");
        // The picker's fields hold lists: ids end with ";" and names with " ; ".
        s.Post("btnInsert", ("idtxtusers", id + ";"), ("txtusers", name + " ; "), ("txtTitle", title));
        // Expects the user's full name and the new title in one table row. The name's cell ends at
        // </td>, and (?:(?!</tr>).) stops at the row's end.
        Assert.Matches("Test Kisi " + user + "[^<]*</td>(?:(?!</tr>).)*" + title, Msg(s));
    }

    // "Yeni" on the user type list opens the new-type dialog (usrtype('') opens kullanicitipleri_yeni).
    [Fact]
    public void UserTypeListNewButtonOpensTheNewTypeDialog()
    {
        using var s = Admin();
        Assert.Contains("usrtype('')", Site.Attr(s.Get("KullaniciTipleri.aspx").Tag("btnyeni"), "onclick"));
        string tname = Uniq("Tip ");
        Click(s.Get("kullanicitipleri_yeni.aspx"), "btnkaydet", ("TextBox1", tname));
        Assert.Contains(tname, s.Get("KullaniciTipleri.aspx").Html);
    }
}
