using Xunit;

[Collection("site")]
public class LoginTests(SiteFixture site)
{
    [Fact]
    public void LogInWithTheCaptchaShownOpensTheMenu()
    {
        var browser = Browser.LoggedIn(site);
        Assert.EndsWith("/admin_index.aspx", browser.Address.AbsolutePath);
        Assert.Equal("name=admin", browser.Cookie("gwd"));
        Assert.Contains("admin_tuichu.aspx", browser.Html);
    }

    [Fact]
    public void WrongCaptchaIsRefusedWithoutCookie()
    {
        var browser = new Browser(site);
        browser.LogIn(code: "0");
        Assert.Contains("alert('验证码错误!')", browser.Html);
        Assert.Null(browser.Cookie("gwd"));
    }

    [Fact]
    public void LogOutExpiresTheCookie()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_tuichu.aspx");
        Assert.Null(browser.Cookie("gwd"));
        browser.Open("admin_index.aspx");
        Assert.EndsWith("/admin_login.aspx", browser.Address.AbsolutePath);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("name=nobody")]
    public void MenuSendsUnknownVisitorsToLogIn(string cookie)
    {
        var browser = new Browser(site);
        if (cookie != null) browser.SetCookie("gwd", cookie);
        browser.Open("admin_index.aspx");
        Assert.EndsWith("/admin_login.aspx", browser.Address.AbsolutePath);
    }
}
