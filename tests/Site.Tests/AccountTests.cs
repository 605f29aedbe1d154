/*
 * Drives the admin account, ad and site-information pages through a logged-in Browser on the
 * shared SiteFixture, and checks both the rendered HTML and the database. The "site" collection
 * makes xUnit run these tests one after another on one fixture. Because of that, each test works
 * on account names that no other test touches.
 */
using Xunit;

[Collection("site")]
public class AccountTests(SiteFixture site)
{
    [Fact]
    public void AddedAccountLogsInAndIsDeletedFromTheList()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_tjzh.aspx");
        browser.Click("Button1", ("TextBox1", "editor"), ("TextBox2", "secret"));
        Assert.Contains(">editor<", browser.Html);
        // The stored password is a fixed string different from the typed "secret", so the page
        // must save a transformed value, not the text itself.
        Assert.Equal("5e2a4c6b35691a8932ba85f7181b3f", site.Sql("SELECT Password FROM admin WHERE name = 'editor'"));
        Assert.EndsWith("/admin_index.aspx", Browser.LoggedIn(site, "editor", "secret").Address.AbsolutePath);

        // Adding the same name again, even with another password, must answer with the user-exists
        // alert.
        browser.Click("Button1", ("TextBox1", "editor"), ("TextBox2", "other"));
        Assert.Contains("alert('用户名存在!')", browser.Html);

        browser.Open("admin_tjzh.aspx");
        // Ticking only the editor row and pressing Button2 removes that account and leaves admin
        // listed.
        browser.Click("Button2", browser.Check(">editor<"));
        Assert.DoesNotContain(">editor<", browser.Html);
        Assert.Contains(">admin<", browser.Html);
    }

    [Fact]
    public void PasswordChangedFromTheListLogsIn()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_tjzh.aspx");
        browser.Click("Button1", ("TextBox1", "writer"), ("TextBox2", "first"));
        var id = site.Sql("SELECT adminid FROM admin WHERE name = 'writer'");
        browser.Open(browser.Link("修改密码", $"adminid={id}"));
        browser.Click("Button1", ("TextBox1", "second"));
        Assert.EndsWith("/admin_tjzh.aspx", browser.Address.AbsolutePath);
        // The old password now ends on admin_login.aspx, while the new one reaches
        // admin_index.aspx.
        Assert.EndsWith("/admin_login.aspx", Browser.LoggedIn(site, "writer", "first").Address.AbsolutePath);
        Assert.EndsWith("/admin_index.aspx", Browser.LoggedIn(site, "writer", "second").Address.AbsolutePath);
    }

    [Fact]
    public void AdsSavedShowAgain()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_ad.aspx");
        browser.Click("Button1", ("TextBox1", "logo.gif"), ("TextBox2", "b1.gif"), ("TextBox7", "b6.gif"));
        browser.Open("admin_ad.aspx");
        Assert.Equal("logo.gif", browser.Field("TextBox1"));
        Assert.Equal("b1.gif", browser.Field("TextBox2"));
        Assert.Equal("b6.gif", browser.Field("TextBox7"));
    }

    [Fact]
    public void SiteInformationSavedShowsAgainAndClears()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_wzxx.aspx");
        browser.Click("Button1", ("TextBox1", "新闻网"), ("TextBox2", "http://news.example"), ("TextBox5", "简介"));
        browser.Open("admin_wzxx.aspx");
        Assert.Equal("新闻网", browser.Field("TextBox1"));
        Assert.Equal("http://news.example", browser.Field("TextBox2"));
        Assert.Equal("简介", browser.Field("TextBox5"));
        browser.Click("Button2");
        // Button2 blanks the saved fields in the page it returns.
        Assert.Equal("", browser.Field("TextBox1"));
        Assert.Equal("", browser.Field("TextBox5"));
    }
}
