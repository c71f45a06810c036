// Sign in, menu, home panel and sign out through the running site.
public class StartTests
{
    [Fact]
    public void SeededAdministratorSignsInToMenuWithHomePanel()
    {
        using var site = new Site();
        site.SignIn("admin", "admin123");
        Assert.Equal("/emenu.aspx", site.Path);
        // hObj's value is a semicolon-separated list that must include gelenevrak.aspx, which the
        // menu also links into frame frm1.
        Assert.Contains("gelenevrak.aspx;", Site.Attr(site.Tag("hObj"), "value"));
        Assert.Contains("href=\"gelenevrak.aspx\" target=\"frm1\"", site.Html);
        // The sign-out link's title names the signed-in user in brackets.
        Assert.Contains("[ admin ]", Site.Attr(site.Tag("usrLogOut"), "title"));
        Assert.Equal("mmenu.aspx", Site.Attr(site.Tag("frm1"), "src"));

        site.Get("mmenu.aspx");
        Assert.Equal("/mmenu.aspx", site.Path);
        Assert.Contains("( admin )", site.Html);
    }

    [Fact]
    public void WrongPasswordStaysOnLoginWithFieldsEnabled()
    {
        using var site = new Site();
        site.SignIn("admin", "wrong-password");
        Assert.Equal("/elogin.aspx", site.Path);
        // After a failed sign-in the name, password and button must carry no disabled attribute.
        Assert.DoesNotContain("disabled", site.Tag("kullaniciadi"));
        Assert.DoesNotContain("disabled", site.Tag("kullanicisifresi"));
        Assert.DoesNotContain("disabled", site.Tag("btnLogin"));

        // No session was made, so a protected page goes to ivldusr.aspx.
        site.Get("mmenu.aspx");
        Assert.Equal("/ivldusr.aspx", site.Path);
    }

    [Fact]
    public void EmptyUserNameStaysOnLogin()
    {
        using var site = new Site();
        site.SignIn("", "admin123");
        Assert.Equal("/elogin.aspx", site.Path);

        site.Get("mmenu.aspx");
        Assert.Equal("/ivldusr.aspx", site.Path);
    }

    [Fact]
    public void PageOpenedWithoutSessionGoesToInvalidUserPage()
    {
        using var site = new Site();
        site.Get("mmenu.aspx");
        Assert.Equal("/ivldusr.aspx", site.Path);
    }

    [Fact]
    public void SignOutEndsSession()
    {
        using var site = new Site();
        site.SignIn("admin", "admin123");
        Assert.Equal("/emenu.aspx", site.Path);

        // Follows the sign-out link found on the menu page.
        site.Get(Site.Attr(site.Tag("usrLogOut"), "href"));
        Assert.Equal("/elogin.aspx", site.Path);

        // After sign-out the same cookies no longer open protected pages.
        site.Get("mmenu.aspx");
        Assert.Equal("/ivldusr.aspx", site.Path);
    }
}
