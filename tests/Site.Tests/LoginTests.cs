/*
 * Checks the admin log-in. The captcha read from the image lets admin in and sets the gwd cookie,
 * while a wrong or empty code is refused. Logging out removes the cookie. Any admin page reached
 * without a log-in by the same browser ends on admin_login.aspx. Browser follows redirects, so
 * Address shows the page actually served.
 */
using Xunit;

[Collection("site")]
public class LoginTests(SiteFixture site)
{
    [Fact]
    public void LogInWithTheCaptchaShownOpensTheMenu()
    {
        var browser = Browser.LoggedIn(site);
        Assert.EndsWith("/admin_index.aspx", browser.Address.AbsolutePath);
        // The cookie holds the literal text name=admin.
        Assert.Equal("name=admin", browser.Cookie("gwd"));
        Assert.Contains("admin_tuichu.aspx", browser.Html);
    }

    [Fact]
    public void WrongCaptchaIsRefusedWithoutCookie()
    {
        var browser = new Browser(site);
        // Read always returns four digits, so the one-character code 0 can never equal the shown
        // one.
        browser.LogIn(code: "0");
        Assert.Contains("alert('验证码错误!')", browser.Html);
        Assert.Null(browser.Cookie("gwd"));
        // This browser never fetches yanzhengma.aspx, and an empty code must still be refused.
        var noImage = new Browser(site);
        noImage.Open("admin_login.aspx");
        noImage.Click("Button1", ("TextBox1", "admin"), ("TextBox2", "admin"), ("TextBox3", ""));
        Assert.Contains("alert('验证码错误!')", noImage.Html);
    }

    [Fact]
    public void LogOutExpiresTheCookie()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_tuichu.aspx");
        Assert.Null(browser.Cookie("gwd"));
        browser.Open("admin_index.aspx");
        Assert.EndsWith("/admin_login.aspx", browser.Address.AbsolutePath);
        // The same name=admin text set by hand still fails, so the menu needs more than the
        // cookie's value.
        browser.SetCookie("gwd", "name=admin");
        browser.Open("admin_index.aspx");
        Assert.EndsWith("/admin_login.aspx", browser.Address.AbsolutePath);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("name=nobody")]
    public void MenuSendsUnknownVisitorsToLogIn(string cookie)
    {
        var browser = new Browser(site);
        // The null case sends no gwd cookie at all.
        if (cookie != null) browser.SetCookie("gwd", cookie);
        browser.Open("admin_index.aspx");
        Assert.EndsWith("/admin_login.aspx", browser.Address.AbsolutePath);
    }

    // A gwd cookie holding an admin's name that no log-in of this browser issued.
    [Theory]
    [InlineData("admin_login.aspx")]
    [InlineData("admin_index.aspx")]
    [InlineData("admin_tjzh.aspx")]
    [InlineData("admin_xgzh.aspx?adminid=1")]
    [InlineData("admin_ad.aspx")]
    [InlineData("admin_wzxx.aspx")]
    [InlineData("admin_tjyouqing.aspx")]
    [InlineData("admin_glyouqing.aspx")]
    [InlineData("admin_xgyouqing.aspx?id=1")]
    [InlineData("admin_lanmu1.aspx")]
    [InlineData("admin_xglanmu1.aspx?lanmu1id=1")]
    [InlineData("admin_lanmu2.aspx?lanmu1id=1")]
    [InlineData("admin_xglanmu2.aspx?lanmu1id=1&lanmu2id=1")]
    [InlineData("admin_tjwz.aspx")]
    [InlineData("admin_xgwz.aspx?id=1")]
    [InlineData("admin_glwz.aspx")]
    [InlineData("admin_lmsearch.aspx?lanmu1id=1")]
    [InlineData("admin_wdsearch.aspx?wd=a")]
    [InlineData("admin_tuijian.aspx")]
    [InlineData("admin_zhiding.aspx")]
    [InlineData("admin_keyz.aspx")]
    [InlineData("zd_keyz.aspx")]
    [InlineData("admin_xgkeyz.aspx?id=1")]
    [InlineData("admin_glzhuanti.aspx")]
    [InlineData("admin_zdzhuanti.aspx")]
    [InlineData("admin_pinglun.aspx")]
    public void CookieNotIssuedByLogInOpensNoPage(string page)
    {
        // A fresh browser that never logged in, holding only the hand-set cookie.
        var browser = new Browser(site);
        browser.SetCookie("gwd", "name=admin");
        browser.Open(page);
        Assert.EndsWith("/admin_login.aspx", browser.Address.AbsolutePath);
    }
}
