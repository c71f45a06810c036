/*
 * Drives the running site through Site sessions to check the personal workspace pages: each test
 * signs in as the administrator or as a fresh member, posts forms, and asserts on the decoded
 * HTML, the landing path, or the sms and mail logs. Member and FirstSignIn set up a member who has
 * already changed the temporary password he was given. Raise, Click and Call reuse private helpers
 * of other test classes through reflection. Signed links are checked by sending a tampered hash
 * and expecting a timeout page. Names are made unique per run, so reruns against the same database
 * do not collide.
 */
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;

// Workspace and personal tools: first sign-in and password recovery, profile, deputy, preferences and
// shortcuts, pin titles, favourites and document groups, follow-up, tasks, messages, announcements, personal
// templates, editor images, problem reports; through the running site.
// Steps other areas' tests already take (a new user, a registered incoming document, posting a form with its
// selects) are theirs, called by name.
public class WorkspaceTests
{
    /// <summary>
    /// The password every member has after his first sign-in, and the new password that FirstSignIn
    /// sets.
    /// </summary>
    const string Pwd = "Parola2026x";
    /// <summary>
    /// Adds the first 8 hex digits of a new Guid, so Uniq("Grup ") gives something like "Grup
    /// 3f2a9c1d" and repeated runs do not hit the site's duplicate-name checks.
    /// </summary>
    static string Uniq(string p) => p + Guid.NewGuid().ToString("N")[..8];
    static Site Admin() => new Site().SignIn("admin", "admin123");
    /// <summary>
    /// Decodes entities so that Turkish messages and typed text can be matched as plain strings;
    /// checks on markup escaping use the raw Html instead.
    /// </summary>
    static string Msg(Site s) => WebUtility.HtmlDecode(s.Html);
    /// <summary>
    /// Runs a non-public static method of another test class by name, so that step is shared and
    /// not copied here; the name must resolve to a single such method.
    /// </summary>
    static object Call(Type t, string name, params object[] a)
    {
        var m = t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
        // Arguments not given are filled with the parameter's default value, so a three-parameter
        // method called with two arguments gets its declared default as the third.
        return m.Invoke(null, m.GetParameters().Select((p, i) => i < a.Length ? a[i] : p.DefaultValue).ToArray());
    }

    /// <summary>
    /// Forwards to the Click helper of IncomingBrowseTests; the result is cast back to Site.
    /// </summary>
    static Site Click(Site s, string button, params (string, string)[] values) =>
        (Site)Call(typeof(IncomingBrowseTests), "Click", s, button, values);
    /// <summary>
    /// Mimics a __doPostBack: posts the current form with a dummy "_" image button plus
    /// __EVENTTARGET and __EVENTARGUMENT. The current selects come first and the given values last;
    /// Post assigns fields in order, so a later value wins. For example, ("drpUsr1", "0") replaces
    /// whatever option drpUsr1 had selected.
    /// </summary>
    static Site Raise(Site s, string target, string argument = "", params (string, string)[] values) =>
        s.Post("_", ((ValueTuple<string, string>[])Call(typeof(IncomingBrowseTests), "Selects", s))
            .Concat(new[] { ("__EVENTTARGET", target), ("__EVENTARGUMENT", argument) }).Concat(values).ToArray());
    /// <summary>
    /// Returns the first "page?query" found in the decoded HTML, stopping at a quote. It returns ""
    /// when the page is not linked, so callers that then Get it land on the site root.
    /// </summary>
    static string Link(Site s, string page) =>
        Regex.Match(WebUtility.HtmlDecode(s.Html), Regex.Escape(page) + @"\?[^'""]+").Value;
    /// <summary>
    /// Gets the event targets of every __doPostBack whose control name starts with control followed
    /// by "$". control goes into the pattern unescaped, so it must be a plain id such as GridView1
    /// or grd1.
    /// </summary>
    static string[] PostBacks(Site s, string control) =>
        Regex.Matches(WebUtility.HtmlDecode(s.Html), @"__doPostBack\('(" + control + @"\$[^']+)'").Select(m => m.Groups[1].Value).ToArray();
    /// <summary>
    /// Returns null when there is no element with that id or when it has no value attribute,
    /// because Tag then yields "" and Attr finds nothing.
    /// </summary>
    static string Value(Site s, string id) => Site.Attr(s.Tag(id), "value");

    // A new user of type 3 with the profile page allowed (bulk rights of his type), through his first sign-in:
    // the temporary password is changed on elogin_first_login, then he signs in (user name, signed-in site).
    static (string user, Site site) Member()
    {
        // The admin session is disposed before the member signs in, so the two cookie sets never
        // mix.
        string user, tmp;
        using (var a = Admin())
        {
            // NewUser's result is read through ITuple: item 0 is the user name and item 1 is the
            // temporary password.
            var t = (System.Runtime.CompilerServices.ITuple)Call(typeof(AdminUsersTests), "NewUser", a, "3");
            (user, tmp) = ((string)t[0], (string)t[1]);
            // Gives every user of group 3 at branch 1 the enter and edit rights on
            // kbilgilerim.aspx, so the new member can open his profile page.
            Click(a.Get("kullanicilar_topluyetki.aspx"), "btnSave", ("drpSube", "1"), ("drpGrup", "3"), ("drpSayfa", "kbilgilerim.aspx"),
                ("chkEnter", "on"), ("chkEdt", "on"));
            Assert.Contains("İşlem tamamlandı", Msg(a));
        }
        // Must come before SignIn: with the temporary password, SignIn would not reach emenu.aspx.
        FirstSignIn(user, tmp);
        return (user, SignIn(user, Pwd));
    }

    // Sign-in of a group member with his own rights (SelectUserGroups offers "0").
    static Site SignIn(string user, string pwd, params (string, string)[] values)
    {
        var s = new Site().SignIn(user, pwd);
        // A second login post is needed when the first one comes back on elogin asking for extra
        // fields (such as chk1x). User and password are prepended, so the posted order is user,
        // password, then values.
        if (values.Length > 0) s.Post("btnLogin", values.Prepend(("kullanicisifresi", pwd)).Prepend(("kullaniciadi", user)).ToArray());
        // For members who belong to several groups, the site asks which one to use; "0" is picked,
        // and the path must then be emenu.aspx.
        if (s.Path == "/SelectUserGroups.aspx") s.Post("btnOk", ("ListBox1", "0"));
        Assert.Equal("/emenu.aspx", s.Path);
        return s;
    }

    // Sign-in with a password that must be changed: elogin hands the signed link to elogin_first_login.
    static void FirstSignIn(string user, string pwd)
    {
        // using disposes this session when FirstSignIn returns; the caller then signs in afresh
        // with Pwd.
        using var u = new Site().SignIn(user, pwd);
        // hfx at "1" is the page's signal that this password must be changed before entry.
        Assert.Equal("1", Value(u, "hfx"));
        // Builds the first-login link from the escaped user name and the hash that elogin left in
        // hf2.
        u.Get("elogin_first_login.aspx?@=" + Uri.EscapeDataString(user) + "&@@=" + Value(u, "hf2"));
        Assert.Equal("/elogin_first_login.aspx", u.Path);
        // A wrong old password (one extra "x") is tried first, so the test also checks that the
        // page rejects it before the real change.
        u.Post("Button1", ("oldpassword", pwd + "x"), ("newpassword", Pwd), ("newpassword2", Pwd));
        Assert.Contains("İşlem gerçekleştirilemedi!", Msg(u));
        u.Post("Button1", ("oldpassword", pwd), ("newpassword", Pwd), ("newpassword2", Pwd));
        Assert.Contains("İşlem tamamlandı.", Msg(u));
        // hf1 at "1" is what the page shows after a successful change.
        Assert.Equal("1", Value(u, "hf1"));
    }

    static string SmsLog() => RunLog("sms.log");

    /// <summary>
    /// Reads a log the running site writes under .run/logs, beside the run.sh found by walking up
    /// from the test binaries; some parent folder must hold run.sh. Gives "" when the log does not
    /// exist yet.
    /// </summary>
    internal static string RunLog(string name)
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (d != null && !File.Exists(Path.Combine(d.FullName, "run.sh"))) d = d.Parent;
        string f = Path.Combine(d.FullName, ".run", "logs", name);
        return File.Exists(f) ? File.ReadAllText(f) : "";
    }

    [Fact]
    public void ProfileSavesAndPasswordChangeChecksOldPassword()
    {
        var (user, s) = Member();
        using (s)
        {
            s.Get("kbilgilerim.aspx");
            // The profile page's Label2 shows the signed-in user name.
            Assert.Equal(user, Regex.Match(Msg(s), @"id=""Label2""[^>]*>([^<]*)<").Groups[1].Value);
            // An empty name with a title filled in must be refused before anything is saved.
            Click(s, "btnguncelle", ("TextBox1", ""), ("TextBox2", "Memur"));
            Assert.Contains("Ad Soyad giriniz", Msg(s));
            Click(s, "btnguncelle", ("TextBox1", "Profil " + user), ("TextBox2", "Şef"), ("TextBox3", "0312 444 55 66"), ("TextBox4", "05321234567"));
            Assert.Equal("Profil " + user, Value(s, "TextBox1"));
            Assert.Equal("0312 444 55 66", Value(s, "TextBox3"));
            // A name holding markup is saved here so the last step can check that the start panel
            // shows it escaped.
            Click(s, "btnguncelle", ("TextBox1", "Profil <b>" + user + "</b>"), ("TextBox2", "Şef"));

            // The three password checks run in order: all empty, then a wrong old password, then
            // the right one. Only the last changes the password, so the sign-in below must use
            // Yeni12345.
            Click(s, "btnparola", ("txt1", ""), ("txt2", ""), ("txt3", ""));
            Assert.Contains("Parola bölümleri boş geçilemez!", Msg(s));
            Click(s, "btnparola", ("txt1", "yanlis1"), ("txt2", "Yeni12345"), ("txt3", "Yeni12345"));
            Assert.Contains("Eski parola hatalı!", Msg(s));
            Click(s, "btnparola", ("txt1", Pwd), ("txt2", "Yeni12345"), ("txt3", "Yeni12345"));
            Assert.Contains("Parolanız değiştirildi!", Msg(s));
        }
        // Compared against raw Html, not Msg, so the &lt;/&gt; entities prove the name was
        // escaped.
        using (var m = SignIn(user, "Yeni12345"))   // the start panel greets him by his name as typed
            Assert.Contains("Sn. Profil &lt;b&gt;" + user + "&lt;/b&gt; ( " + user + " )", m.Get("mmenu.aspx").Html);
    }

    [Fact]
    public void PasswordRecoverySendsSmsAndNewPasswordMustBeChanged()
    {
        var (user, s) = Member();
        // Random.Next excludes its upper bound, so this gives "0532" plus 1000000 to 9999998, an
        // 11-character number unlikely to clash with other members.
        string gsm = "0532" + Random.Shared.Next(1000000, 9999999);
        using (s) Click(s.Get("kbilgilerim.aspx"), "btnguncelle", ("TextBox1", "Sms " + user), ("TextBox2", "Memur"), ("TextBox4", gsm));

        using var r = new Site().Get("Elogin_reset.aspx");
        // A number that does not match the profile must fail the check and send nothing.
        r.Post("Button3", ("TextBox1", user), ("kullanicigsm", "0532 000 00 00"));
        Assert.Contains("Kontrol başarısız!", Msg(r));
        r.Post("Button3", ("TextBox1", user), ("kullanicigsm", gsm));
        Assert.Contains("SMS Gönerildi.", Msg(r));
        // Finds the line for this number in sms.log and captures the digits that end it. The lazy
        // prefix lets (\d+) take the whole trailing run, so "05321234567\tkod 482913" yields
        // "482913".
        var m = Regex.Match(SmsLog(), Regex.Escape(gsm) + @"\t[^\n]*?(\d+)\s*$", RegexOptions.Multiline);
        Assert.True(m.Success, "no SMS to " + gsm);

        // The sent code works as a temporary password: it has to be changed through the
        // first-login page, like a new user's.
        FirstSignIn(user, m.Groups[1].Value);
        using var u = SignIn(user, Pwd);
        // An already signed-in user who opens the first-login page with a hash of 64 zeros is sent
        // to timeout2.aspx.
        u.Get("elogin_first_login.aspx?@=" + user + "&@@=" + new string('0', 64));
        Assert.Contains("timeout2.aspx", u.Url.ToString());
    }

    [Fact]
    public void DeputyIsAssignedFromProfileAndSignInOffersToEndLeave()
    {
        var (user, s) = Member();
        using (s)
        {
            // The lnkizinli postback leads to the deputy page.
            Raise(s.Get("kbilgilerim.aspx"), "lnkizinli");
            Assert.Equal("/kbilgilerim_vekilata.aspx", s.Path);
            Assert.Contains(@"<option value=""1"">", s.Html);
            string link = s.Url.PathAndQuery;
            // -1 is the placeholder choice, so saving must be refused.
            Click(s, "btnguncelle", ("drpUsr1", "-1"));
            Assert.Contains("Geçerli bir kullanıcı seçiniz !", Msg(s));
            // "list all users": the deputy is picked in txtusers
            Raise(s, "drpUsr1", "", ("drpUsr1", "0"));
            var (id, name) = PickerTests.Pick(s, "txtusers", "Sistem", "Sistem Yöneticisi");
            // The picker fields take the id and the name each followed by ";" separators, as
            // PickerTests.Pick returns them.
            Click(s, "btnguncelle", ("drpUsr1", "0"), ("idtxtusers", id + ";"), ("txtusers", name + " ; "), ("pxusr_yge_evr", "on"));
            Assert.Equal("/elogin.aspx", s.Path);
            // Reopening the deputy page with its old signed link must fail, because saving the
            // leave ended the session.
            s.Get(link);
            Assert.Equal("/ivldusr.aspx", s.Path);     // the session ended
        }
        // A plain sign-in stops on elogin while the leave is open, showing the chk1x checkbox.
        using (var l = new Site().SignIn(user, Pwd))
        {
            Assert.Equal("/elogin.aspx", l.Path);     // on leave: asked to end it first
            Assert.NotEqual("", l.Tag("chk1x"));
        }
        // Checking chk1x on the second login post ends the leave and lets him in.
        using var u = SignIn(user, Pwd, ("chk1x", "on"));
        // A forged hash on the deputy page must lead to timeout.aspx even for a signed-in user.
        u.Get("kbilgilerim_vekilata.aspx?@=1&@@=" + new string('0', 64));
        Assert.Contains("timeout.aspx", u.Url.ToString());
    }

    [Fact]
    public void PreferencesAndMenuShortcuts()
    {
        var (_, s) = Member();
        using (s)
        {
            s.Get("kullanici_ayarlari.aspx");
            // Post sends only checkboxes that are already checked, so "on" is set here explicitly
            // to turn the preview on.
            Click(s, "btnSave", ("autoPreviewOn", "on"));
            s.Get("kullanici_ayarlari.aspx");
            Assert.Contains("checked", s.Tag("autoPreviewOn"));

            // Adding a shortcut removes its page from DropDownList1 and puts it into the menu as
            // usrdynmn1.
            Click(s.Get("kullanici_kisayollari.aspx"), "btnInsert", ("DropDownList1", "kbilgilerim.aspx"));
            Assert.DoesNotContain(@"<option value=""kbilgilerim.aspx""", s.Html);   // now a shortcut
            Assert.Matches(@"id=""usrdynmn1""[^\n]*href=""kbilgilerim\.aspx""", s.Get("emenu.aspx").Html);
            // The member has exactly one shortcut, so GridView1 has a single postback, and raising
            // it deletes that shortcut.
            Raise(s.Get("kullanici_kisayollari.aspx"), PostBacks(s, "GridView1").Single());
            Assert.Contains(@"<option value=""kbilgilerim.aspx""", s.Html);
            Assert.DoesNotContain("usrdynmn1", s.Get("emenu.aspx").Html);
        }
    }

    [Fact]
    public void PinTitlesAreNamed()
    {
        var (_, s) = Member();
        using (s)
        {
            s.Get("evrakBelirteclerim.aspx");
            // Collects the names of the pin title inputs in the grid's order; at least 7 are
            // expected.
            var pins = Regex.Matches(s.Html, @"name=""(GridView1\$ctl\d+\$txtPin)""").Select(m => m.Groups[1].Value).ToArray();
            Assert.True(pins.Length >= 7, s.Html);
            // Only the first pin is renamed; the reload then shows whether the new title was
            // stored.
            Click(s, "btnSave", (pins[0], "Bekleyenler"));
            s.Get("evrakBelirteclerim.aspx");
            Assert.Equal("Bekleyenler", Site.Attr(Regex.Match(s.Html, @"<input[^>]*name=""" + Regex.Escape(pins[0]) + @"""[^>]*>").Value, "value"));
        }
    }

    [Fact]
    public void FavouriteDocumentInMyGroupAndFollowUp()
    {
        using var s = Admin();
        string subject = Uniq("Favori ");
        // Register leaves the session on the new document's detail page, which links to the
        // favourite and follow-up pages; the document id is taken from @= in that page's query.
        Call(typeof(IncomingBrowseTests), "Register", s, subject);
        string detail = s.Url.PathAndQuery, fav = Link(s, "skullandigim_evraklar_kayit.aspx"), takip = Link(s, "evrak_takip_yapilan.aspx");
        string id = Regex.Match(detail, @"@=(\d+)").Groups[1].Value;

        string group = Uniq("Grup ");
        Click(s.Get("evrakGruplarimYeni.aspx"), "btnkaydet", ("TextBox1", ""));
        Assert.Contains("Grup adı giriniz", Msg(s));
        Click(s.Get("evrakGruplarimYeni.aspx"), "btnkaydet", ("TextBox1", group));
        // The same name in lower case must be refused, so the page's duplicate check ignores
        // letter case.
        Click(s.Get("evrakGruplarimYeni.aspx"), "btnkaydet", ("TextBox1", group.ToLowerInvariant()));
        Assert.Contains("Grup adı tanımlı!", Msg(s));
        // The new group's id is read from its option in drpEvrakGruplari on the favourite page.
        string gid = Regex.Match(s.Get(fav).Html, @"<option value=""(\d+)"">" + Regex.Escape(group) + "<").Groups[1].Value;
        Assert.NotEqual("", gid);

        Click(s, "btnEkle", ("drpEvrakGruplari", "-1"));
        Assert.Contains("Grup seçiniz !", Msg(s));
        Click(s, "btnEkle", ("drpEvrakGruplari", gid), ("txtaciklama", "sık bakılan"));
        Assert.Contains("EKLENDİ", Msg(s));
        Assert.Contains("sık bakılan", Msg(s.Get(fav)));

        s.Get("skullandigim_evraklar.aspx");
        // Filtering the favourites by the group must list this document as a GoIFrame row whose
        // signed detail link opens.
        Raise(s, "drpGroup", "", ("drpEvrakTuru", "0"), ("drpGroup", gid));
        var row = Regex.Match(Msg(s), @"GoIFrame\(this,'(gelenevrak_detay\.aspx\?@=" + id + @"&[^']+)'");
        Assert.True(row.Success, s.Html);
        Assert.Equal("/gelenevrak_detay.aspx", s.Get(row.Groups[1].Value).Path);

        s.Get("evrakGruplarim.aspx");
        // The group list's egrup call carries the group's signed edit query, appended to
        // evrakGruplarimYeni.aspx.
        string edit = Regex.Match(Msg(s), @"egrup\('(\?@=" + gid + @"&[^']+)'\)").Groups[1].Value;
        Assert.Equal(group, Value(s.Get("evrakGruplarimYeni.aspx" + edit), "TextBox1"));
        s.Get("evrakGruplarim.aspx");
        // Delete postbacks and egrup ids appear in the same row order, so the group's index among
        // the ids picks its delete button. The delete is refused while a favourite uses the group.
        Raise(s, PostBacks(s, "GridView1")[Regex.Matches(Msg(s), @"egrup\('\?@=(\d+)").Select(m => m.Groups[1].Value).ToList().IndexOf(gid)]);
        Assert.Contains("Bağlı kayıtlar var!", Msg(s));

        // follow-up from the same detail page: a group is required, the share list opens, finishing closes it
        s.Get(takip);
        Click(s, "btnkaydet", ("drpEvrakGruplari", "-1"), ("txtTakipAciklama", "cevap bekleniyor"));
        Assert.Contains("Grup belirtilmemiş !", Msg(s));
        // The reminder date is three days from today in the dd.MM.yyyy form the page reads.
        Click(s, "btnkaydet", ("drpEvrakGruplari", gid), ("txtTakipAciklama", "cevap bekleniyor"), ("txtUyariTarihi", DateTime.Today.AddDays(3).ToString("dd.MM.yyyy")));
        Assert.Contains("İşlem kayıt edildi.", Msg(s));
        string share = Link(s, "evrak_takip_paylasim_detay.aspx");
        Assert.Equal("/evrak_takip_paylasim_detay.aspx", s.Get(share).Path);
        Assert.Contains("cevap bekleniyor", Msg(s.Get(takip)));
        Assert.Matches(@"Kayıt sayısı: <strong>[1-9]", Msg(s.Get("evrak_takip_ettiklerim.aspx")));
        // the start panel lists the followed document under its group's name, as typed
        Click(s.Get("evrakGruplarimYeni.aspx" + edit), "btnkaydet", ("TextBox1", group + " <b>a</b>"));
        // Renaming the group with markup checks that the start panel shows the group name escaped,
        // with the count of followed documents.
        Assert.Contains(group + " &lt;b&gt;a&lt;/b&gt; ( 1 Evrak )", s.Get("mmenu.aspx").Html);
        s.Get(takip);
        Click(s, "btnbitti");
        // After btnbitti the follow-up is finished, and the button is no longer on the page.
        Assert.Equal("", s.Tag("btnbitti"));
    }

    // With the favourite (or follow-up) dialog open, its group button opens the group list in a dialog, whose
    // "Yeni" makes a group; closing it posts the button, which lists the new group for the favourite.
    [Fact]
    public void GroupButtonOfTheFavouriteDialogMakesAGroup()
    {
        using var s = Admin();
        Call(typeof(IncomingBrowseTests), "Register", s, Uniq("Grupsuz "));
        string fav = Link(s, "skullandigim_evraklar_kayit.aspx"), takip = Link(s, "evrak_takip_yapilan.aspx"), group = Uniq("Grup ");
        // Takes the fifth argument of the siteDlgThen call in btngrpedt's onclick, which is the
        // page the dialog opens; gives "" when the button is missing.
        string ListOf(Site p) => Regex.Match(Site.Attr(p.Tag("btngrpedt"), "onclick") ?? "", @"siteDlgThen\(this,'[^']*',\d+,\d+,'([^']+)'\)").Groups[1].Value;
        Assert.Equal("evrakGruplarim.aspx", ListOf(s.Get(takip)));
        Assert.Equal("evrakGruplarim.aspx", ListOf(s.Get(fav)));
        // A second admin session stands in for the dialog window, so the first page keeps its own
        // form state.
        using (var d = Admin())     // the dialog
        {
            Assert.Contains("egrup('')", Msg(d.Get("evrakGruplarim.aspx")));
            Click(d.Get("evrakGruplarimYeni.aspx"), "btnkaydet", ("TextBox1", group));
        }
        // Posting btngrpedt reloads the favourite page, and the group made in the dialog now
        // appears in drpEvrakGruplari.
        s.Post("btngrpedt");
        string gid = Regex.Match(s.Html, @"<option value=""(\d+)"">" + Regex.Escape(group) + "<").Groups[1].Value;
        Click(s, "btnEkle", ("drpEvrakGruplari", gid), ("txtaciklama", "yeni grupta"));
        Assert.Contains("EKLENDİ", Msg(s));
    }

    [Fact]
    public void TaskIsCreatedListedEditedAndDeleted()
    {
        using var s = Admin();
        string title = Uniq("Görev ");
        // Empty title and body are refused with a message naming the task title.
        Click(s.Get("gorevyeni.aspx"), "btnkaydet", ("TextBox1", ""), ("TextBox2", ""));
        Assert.Contains("Görev başlığı", Msg(s));
        Click(s, "btnkaydet", ("TextBox1", title), ("TextBox2", "Aylık rapor"), ("TextBox3", DateTime.Today.ToString("dd.MM.yyyy")),
            ("drpOncelik", "3"), ("drpIslemDrm", "1"));
        Assert.DoesNotContain("Kayıt başarısız!", Msg(s));

        // List 1 filtered by title through btnOzel must show only this task, so GridView1 has one
        // postback, which opens its detail.
        Click(s.Get("gorevler.aspx?@=1"), "btnOzel", ("TextBox1", title));
        Raise(s, PostBacks(s, "GridView1").Single());
        Assert.Equal("/gorevdetay.aspx", s.Path);
        Assert.Equal(title, Value(s, "TextBox1"));
        // The signed detail link is kept to reopen it after editing and after deleting.
        string link = s.Url.PathAndQuery;
        Click(s, "btnAciklama", ("TextBox7", "ilk adım tamam"));
        Assert.Contains("ilk adım tamam", Msg(s));
        // Status 6 is posted together with the new title; the reload through the kept link
        // confirms the title was changed.
        Click(s, "btnduzelt", ("TextBox1", title + " 2"), ("drpIslemDrm", "6"));
        Assert.Contains("Kayıt değiştirildi!", Msg(s));
        Assert.Equal(title + " 2", Value(s.Get(link), "TextBox1"));
        Click(s, "btnsil");
        Assert.Equal("/gorevler.aspx", s.Path);
        s.Get(link);
        // Once the task is deleted, its own signed link leads to timeout.aspx.
        Assert.Contains("timeout.aspx", s.Url.ToString());
        // Swapping the @@ hash for 64 ones must also be refused.
        s.Get(Regex.Replace(link, "@@=[0-9a-f]+", "@@=" + new string('1', 64)));
        Assert.Contains("timeout.aspx", s.Url.ToString());
    }

    // The menu offers every task list (1-7); today's list holds a task due today, tomorrow's does not.
    [Fact]
    public void EveryTaskListIsInTheMenu()
    {
        using var s = Admin();
        // Maps each list number to its menu link. ToDictionary throws on a repeated key, so a list
        // linked twice fails the test too.
        var lists = Regex.Matches(s.Html, @"href=""(gorevler\.aspx\?@=(\d))""").ToDictionary(m => m.Groups[2].Value, m => m.Groups[1].Value);
        Assert.Equal("1234567", string.Concat(lists.Keys.Order()));
        string title = Uniq("Bugün ");
        Click(s.Get("gorevyeni.aspx"), "btnkaydet", ("TextBox1", title), ("TextBox2", "iş"), ("TextBox3", DateTime.Today.ToString("dd.MM.yyyy")),
            ("drpOncelik", "3"), ("drpIslemDrm", "1"));
        Assert.Single(PostBacks(Click(s.Get(lists["2"]), "btnOzel", ("TextBox1", title)), "GridView1"));
        Assert.Empty(PostBacks(Click(s.Get(lists["3"]), "btnOzel", ("TextBox1", title)), "GridView1"));
    }

    [Fact]
    public void MessageIsSentFoundReadAndReplied()
    {
        using var s = Admin();
        string subject = Uniq("Mesaj ");
        var (id, name) = PickerTests.Pick(s.Get("msg_yeni.aspx"), "txtusers", "Sistem", "Sistem Yöneticisi");   // he writes to himself
        // With subject and body empty, the message is refused whatever the recipient.
        Click(s, "btnkaydet", ("idtxtusers", id + ";"), ("txtusers", name + " ; "), ("TextBox2", ""), ("TextBox3", ""));
        Assert.Contains("Tüm alanlara gerekli bilgi girişini yapınız!", Msg(s));
        Click(s.Get("msg_yeni.aspx"), "btnkaydet", ("idtxtusers", ""), ("txtusers", ""), ("TextBox2", subject), ("TextBox3", "Gövde"));
        // Every field but the recipient is filled, so the message is checked to be refused.
        Assert.Contains("Mesaj'ı göndereceğiniz kullanıcı belirtilniz", Msg(s));   // no recipient, nothing sent
        Click(s.Get("msg_yeni.aspx"), "btnkaydet", ("idtxtusers", id + ";"), ("txtusers", name + " ; "), ("TextBox2", subject), ("TextBox3", "Gövde " + subject));
        Assert.Contains("Mesaj gönderildi.", Msg(s));

        // The outgoing list is cut into <tr> blocks; Select$ takes the matching block's index less
        // one, so a subject in the third block (index 2) posts Select$1.
        var rows = Regex.Matches(s.Get("msg_giden.aspx").Html, @"<tr[\s\S]*?</tr>").Select(m => m.Value).ToList();
        Raise(s, "gw1", "Select$" + (rows.FindIndex(r => r.Contains(subject)) - 1));
        Assert.Contains("Gövde " + subject, Msg(s));

        Click(s.Get("msg_bul.aspx"), "btnBul", ("drpAramaKonumu", "0"), ("drpSart", "0"), ("txtAranan", subject));
        // The search result's ppForm call carries the signed query of the message detail page.
        string open = Regex.Match(Msg(s), @"ppForm\('([^']+)'\)").Groups[1].Value;
        Assert.NotEqual("", open);
        s.Get("msg_detay.aspx?" + open);
        Assert.Contains("Gövde " + subject, Msg(s));
        Assert.Contains("Sistem Yöneticisi", Msg(s));
        // Label1's postback starts a reply, which opens msg_yeni with "re: " before the subject.
        Raise(s, "Label1");
        Assert.Equal("/msg_yeni.aspx", s.Path);
        Assert.Equal("re: " + subject, Value(s, "TextBox2"));
        // The third hash, @@@, is the one tampered with here; a bad value leads to timeout.aspx.
        s.Get("msg_detay.aspx?" + Regex.Replace(open, "@@@=[0-9a-f]+", "@@@=" + new string('2', 64)));
        Assert.Contains("timeout.aspx", s.Url.ToString());
    }

    [Fact]
    public void AnnouncementIsPublishedAndReadByOthers()
    {
        using var s = Admin();
        string title = Uniq("Duyuru ");
        // An empty title is refused even when the editor has content.
        Click(s.Get("duyuru_yeni.aspx"), "btnkaydet", ("TextBox1", ""), ("htmlEditor1", "<p>x</p>"));
        Assert.Contains("Duyuru başlığı", Msg(s));
        Click(s.Get("duyuru_yeni.aspx"), "btnkaydet", ("TextBox1", title), ("htmlEditor1", "<p>Bakım " + title + "</p>"));
        Assert.Contains("Duyuru yayınlandı.", Msg(s));
        // The administrator's list opens it for editing.
        var edit = Regex.Match(Msg(s.Get("duyurular.aspx")), @"__doPostBack\('([^']+)',''\)"">Düzelt</a>(?:(?!</tr>).)*" + Regex.Escape(title));
        Assert.True(edit.Success, s.Html);
        // Posting only __EVENTTARGET is enough here; the dummy "_" image button comes from Post.
        s.Post("_", ("__EVENTTARGET", edit.Groups[1].Value));
        Assert.Contains("duyuru_duzelt.aspx", s.Url.ToString());
        Assert.Contains(title, Msg(s));

        var (_, u) = Member();
        using (u)
        {
            // The member's start panel links the announcement through OpenPageX with a signed
            // duyurudetaygoster query.
            var a = Regex.Match(Msg(u.Get("mmenu.aspx")), @"OpenPageX\('(duyurudetaygoster\.aspx\?[^']+)'[^>]*>[^<]*" + Regex.Escape(title));
            Assert.True(a.Success, u.Html);
            u.Get(a.Groups[1].Value);
            Assert.Contains("Duyuru Konusu: " + title, Msg(u));
            // Msg decodes entities, so the stored paragraph is found as markup in the decoded
            // text.
            Assert.Contains("<p>Bakım " + title + "</p>", Msg(u));
            Assert.Contains(title, Msg(u.Get("duyurular_tum.aspx")));
            u.Get("duyuru_yeni.aspx");
            Assert.Contains("timeout.aspx", u.Url.ToString());     // no right on duyurular.aspx
        }
    }

    [Fact]
    public void PersonalTemplateIsSavedAndOpened()
    {
        using var s = Admin();
        string name = Uniq("Şablon ");
        Click(s.Get("gie_sablonlar_kisisel_yeni.aspx"), "btnKaydet", ("txtDosyaAdi", ""));
        Assert.Contains("Şablon adı giriniz!", Msg(s));
        // The first save with this name stores the text; the second with the same name must be
        // refused.
        Click(s.Get("gie_sablonlar_kisisel_yeni.aspx"), "btnKaydet", ("txtDosyaAdi", name), ("FCKeditor1", "<p>Saygılarımla " + name + "</p>"));
        Click(s.Get("gie_sablonlar_kisisel_yeni.aspx"), "btnKaydet", ("txtDosyaAdi", name), ("FCKeditor1", "x"));
        Assert.Contains("Şablon adı tanımlı.", Msg(s));

        // Searching by name lists the template with a link to its edit page, which must show both
        // the name and the saved text.
        Click(s.Get("gie_sablonlar_kisisel.aspx"), "btnBul", ("txtSablon", name));
        s.Get(Link(s, "gie_sablonlar_kisisel_yeni.aspx"));
        Assert.Equal(name, Value(s, "txtDosyaAdi"));
        Assert.Contains("Saygılarımla " + name, Msg(s));
    }

    // "Yeni" on the personal template list opens the new-template page.
    [Fact]
    public void PersonalTemplateListOffersANewTemplate()
    {
        using var s = Admin();
        // btnyeni's onclick opens a page through OpenPageX; its first argument must be the
        // new-template page.
        string page = Regex.Match(Site.Attr(s.Get("gie_sablonlar_kisisel.aspx").Tag("btnyeni"), "onclick") ?? "", @"OpenPageX\('([^']+)'").Groups[1].Value;
        Assert.Equal("gie_sablonlar_kisisel_yeni.aspx", page);
        string name = Uniq("Şablon ");
        Click(s.Get(page), "btnKaydet", ("txtDosyaAdi", name), ("FCKeditor1", "<p>Yeni " + name + "</p>"));
        Click(s.Get("gie_sablonlar_kisisel.aspx"), "btnBul", ("txtSablon", name));
        Assert.Contains("Yeni " + name, Msg(s.Get(Link(s, "gie_sablonlar_kisisel_yeni.aspx"))));
    }

    [Fact]
    public void EditorImageIsUploadedListedAndDeleted()
    {
        var (_, s) = Member();
        using (s)
        {
            var http = s.Http;
            // Builds the multipart post by hand, because Site.Post sends only url-encoded fields.
            // It copies whichever ASP.NET state fields the page has, and adds a file part only
            // when file is not null. It posts through s.Http so the session cookie goes along.
            string Upload(string file, byte[] body)
            {
                s.Get("ImgUpload.aspx");
                var form = new MultipartFormDataContent();
                foreach (var n in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
                    if (Value(s, n) != null) form.Add(new StringContent(Value(s, n)), n);
                form.Add(new StringContent("logo"), "txtAciklama");
                form.Add(new StringContent("x"), "btnUpload");
                if (file != null) form.Add(new ByteArrayContent(body), "fup1", file);
                return WebUtility.HtmlDecode(http.PostAsync("ImgUpload.aspx", form).Result.Content.ReadAsStringAsync().Result);
            }
            var png = Convert.FromHexString("89504E470D0A1A0A0000000D4948445200000001000000010806000000" +
                "1F15C4890000000D4944415478DA63F8CFC0F01F0005000201A5D6A0250000000049454E44AE426082");
            Assert.Contains("Dosya seçimi yapınız!", Upload(null, null));
            // The same bytes with a .txt name are refused, so the file type is judged by the name.
            Assert.Contains("Dosya türü geçersiz!", Upload("not.txt", png));
            Assert.Contains("Tamam!", Upload("logo.png", png));

            s.Get("ImgList.aspx");
            // A new member's image list holds only this upload, so grd1 has one postback; the last
            // step raises it to delete the image.
            Assert.Single(PostBacks(s, "grd1"));
            Assert.Contains("logo.png", Msg(s));
            // The editor's image picker also lists the image after ImageButton1 is posted.
            s.Get("fck_images.aspx").Post("ImageButton1");
            Assert.Contains("logo.png", Msg(s));
            Raise(s.Get("ImgList.aspx"), PostBacks(s, "grd1").Single());
            Assert.Empty(PostBacks(s, "grd1"));
        }
    }

    // "Yeni" on the image list opens the upload page in a dialog; closing it presses the list's refresh button.
    [Fact]
    public void ImageListNewButtonUploadsAndRefreshes()
    {
        using var s = Admin();
        // Captures privateDialog's page argument and the name of the button pressed when the
        // dialog closes.
        var m = Regex.Match(Site.Attr(s.Get("ImgList.aspx").Tag("btnyeni"), "onclick") ?? "", @"privateDialog\('[^']*',\d+,\d+,'([^']+)','([^']+)'\)");
        Assert.Equal("ImgUpload.aspx", m.Groups[1].Value);
        string file = Uniq("resim") + ".png";
        using (var d = Admin())     // the dialog
        {
            d.Get(m.Groups[1].Value);
            var form = new MultipartFormDataContent();
            foreach (var n in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
                if (Value(d, n) != null) form.Add(new StringContent(Value(d, n)), n);
            form.Add(new StringContent("x"), "btnUpload");
            form.Add(new ByteArrayContent(Convert.FromHexString("89504E470D0A1A0A0000000D4948445200000001000000010806000000" +
                "1F15C4890000000D4944415478DA63F8CFC0F01F0005000201A5D6A0250000000049454E44AE426082")), "fup1", file);
            Assert.Contains("Tamam!", WebUtility.HtmlDecode(d.Http.PostAsync(m.Groups[1].Value, form).Result.Content.ReadAsStringAsync().Result));
        }
        // Pressing that button on the list page, which is still open, must list the file uploaded
        // in the dialog.
        Assert.Contains(file, Msg(Click(s, m.Groups[2].Value)));
    }

    [Fact]
    public void EditorImageIsPickedIntoTheEditor()
    {
        using var s = Admin();
        s.Get("ImgUpload.aspx");
        var form = new MultipartFormDataContent();
        foreach (var n in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
            if (Value(s, n) != null) form.Add(new StringContent(Value(s, n)), n);
        var png = Convert.FromHexString("89504E470D0A1A0A0000000D4948445200000001000000010806000000" +
            "1F15C4890000000D4944415478DA63F8CFC0F01F0005000201A5D6A0250000000049454E44AE426082");
        form.Add(new StringContent("imza"), "txtAciklama");
        form.Add(new StringContent("x"), "btnUpload");
        form.Add(new ByteArrayContent(png), "fup1", "imza.png");
        Assert.Contains("Tamam!", WebUtility.HtmlDecode(s.Http.PostAsync("ImgUpload.aspx", form).Result.Content.ReadAsStringAsync().Result));

        // the editor's "Resim" opens the page its call names; a picked image goes into the editor as its ImgViewer link
        s.Get("gie_sablonlar_kisisel_yeni.aspx");
        // Reads the picker page from the fckImages call tied to FCKeditor1.
        string page = Regex.Match(Msg(s), @"fckImages\('([^']+)', 'FCKeditor1'\)").Groups[1].Value;
        s.Get(page).Post("ImageButton1");
        // fckPick carries the value that ImgViewer.aspx takes as @=; fetching it must return
        // exactly the uploaded bytes.
        string pick = Regex.Match(Msg(s), @"fckPick\('([^']+)'\)").Groups[1].Value;
        Assert.True(pick != "", s.Html);
        Assert.Equal(png, s.Http.GetByteArrayAsync("ImgViewer.aspx?@=" + pick).Result);
    }

    [Fact]
    public void ProblemReportIsStored()
    {
        using var s = Admin();
        // Both fields empty must be refused.
        Click(s.Get("hata_raporla.aspx"), "btnkaydet", ("TextBox1", ""), ("TextBox2", ""));
        Assert.Contains("Alanlar boş bırakılamaz", Msg(s));
        Click(s.Get("hata_raporla.aspx"), "btnkaydet", ("TextBox1", Uniq("Liste açılmıyor ")), ("TextBox2", "Gelen evrak listesi boş"));
        Assert.Contains("Kayıt yapıldı!", Msg(s));
    }

    [Fact]
    public void IdeaIsMailed()
    {
        using var s = Admin();
        string idea = Uniq("Fikir ");
        Click(s.Get("yenifikir.aspx"), "btnkaydet", ("TextBox1", idea), ("TextBox2", "Liste sıralaması"));
        Assert.Contains("Mesaj iletildi...", Msg(s));
        // mail.log must hold a subject line built from "EDYS: " and the idea title, followed by "(
        // ".
        Assert.Contains("subject: EDYS: " + idea + "( ", RunLog("mail.log"));
    }
}
