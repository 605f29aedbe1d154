/*
 * Drives the category pages through Browser: admin_lanmu1.aspx for top-level categories,
 * admin_lanmu2.aspx for the subcategories of one parent, and the edit pages their links open. Each
 * test logs in afresh, changes rows by clicking the page's buttons, and checks both the returned
 * HTML and the lanmu table through site.Sql. The database is shared by the whole collection, so
 * every test uses category names of its own.
 */
using Xunit;

[Collection("site")]
public class CategoryTests(SiteFixture site)
{
    [Fact]
    public void TopLevelCategoryIsAddedRefusedTwiceAndDeleted()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_lanmu1.aspx");
        browser.Click("Button1", ("TextBox1", "体育"));
        Assert.Contains(">体育<", browser.Html);
        browser.Click("Button1", ("TextBox1", "体育"));
        Assert.Contains("alert('栏目名存在!')", browser.Html);
        // Reloads the list, so Check and the posted form read the grid rather than the refused
        // post's response.
        browser.Open("admin_lanmu1.aspx");
        // Check ticks the row showing the name, and Button2 deletes ticked rows.
        browser.Click("Button2", browser.Check(">体育<"));
        Assert.DoesNotContain(">体育<", browser.Html);
        Assert.Equal(0L, site.Sql("SELECT count(*) FROM lanmu WHERE name = '体育'"));
    }

    [Fact]
    public void TopLevelCategoryIsRenamedAndOrdered()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_lanmu1.aspx");
        browser.Click("Button1", ("TextBox1", "财经"));
        browser.Open(browser.Link("财经"));
        Assert.Equal("财经", browser.Field("TextBox1"));
        Assert.Equal("0", browser.Field("TextBox2"));
        // Kept without its leading slash, since Open prefixes site.Url.
        var edit = browser.Address.PathAndQuery.TrimStart('/');
        browser.Click("Button1", ("TextBox1", "经济"));
        Assert.Contains(">经济<", browser.Html);
        browser.Open(edit);
        // A non-digit order is refused; the same page is then posted again with 7, which saves and
        // redirects to the list.
        browser.Click("Button2", ("TextBox2", "七"));
        Assert.Contains("alert('修改失败!')", browser.Html);
        browser.Click("Button2", ("TextBox2", "7"));
        Assert.EndsWith("/admin_lanmu1.aspx", browser.Address.AbsolutePath);
        Assert.Equal(7L, site.Sql("SELECT paixu FROM lanmu WHERE name = '经济'"));
    }

    [Fact]
    public void SubcategoriesAreAddedListedByOrderAndDeleted()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_lanmu1.aspx");
        browser.Click("Button1", ("TextBox1", "国际"));
        // Several rows show a 子栏目 link; the part argument picks the one whose address holds this
        // category's lanmu1id.
        browser.Open(browser.Link("子栏目", "lanmu1id=" + site.Sql("SELECT lanmu1id FROM lanmu WHERE name = '国际'")));
        Assert.Contains("<h3>国际</h3>", browser.Html);
        browser.Click("Button1", ("TextBox1", "亚洲"));
        browser.Click("Button1", ("TextBox1", "欧洲"));
        browser.Click("Button1", ("TextBox1", "欧洲"));
        Assert.Contains("alert('栏目名存在!')", browser.Html);
        Assert.Equal(1L, site.Sql("SELECT count(*) FROM lanmu WHERE name = '欧洲'"));
        // Set straight in the database; after the reload 欧洲 with paixu 3 must come before 亚洲, so
        // the list puts higher paixu first.
        site.Sql("UPDATE lanmu SET paixu = 3 WHERE name = '欧洲'");
        browser.Open(browser.Address.PathAndQuery.TrimStart('/'));
        Assert.True(browser.Html.IndexOf(">欧洲<") < browser.Html.IndexOf(">亚洲<"));
        browser.Click("Button2", browser.Check(">亚洲<"));
        Assert.DoesNotContain(">亚洲<", browser.Html);
        Assert.Contains(">欧洲<", browser.Html);
    }

    [Fact]
    public void SubcategoryIsRenamedAndOrderedBackToItsList()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_lanmu1.aspx");
        browser.Click("Button1", ("TextBox1", "科技"));
        var parent = site.Sql("SELECT lanmu1id FROM lanmu WHERE name = '科技'");
        browser.Open($"admin_lanmu2.aspx?lanmu1id={parent}");
        browser.Click("Button1", ("TextBox1", "手机"));
        browser.Click("Button1", ("TextBox1", "平板"));
        browser.Open(browser.Link("手机"));
        Assert.Contains("<h3>科技</h3>", browser.Html);
        Assert.Equal("手机", browser.Field("TextBox1"));
        var edit = browser.Address.PathAndQuery.TrimStart('/');
        // Renaming to a sibling's name is refused just like adding a duplicate.
        browser.Click("Button1", ("TextBox1", "平板"));
        Assert.Contains("alert('栏目名存在!')", browser.Html);
        browser.Click("Button1", ("TextBox1", "电脑"));
        // A saved edit returns to the parent's subcategory list.
        Assert.Equal($"/admin_lanmu2.aspx?lanmu1id={parent}", browser.Address.PathAndQuery);
        Assert.Contains(">电脑<", browser.Html);
        browser.Open(edit);
        browser.Click("Button2", ("TextBox2", "4"));
        Assert.Equal($"/admin_lanmu2.aspx?lanmu1id={parent}", browser.Address.PathAndQuery);
        Assert.Equal(4L, site.Sql("SELECT paixu FROM lanmu WHERE name = '电脑'"));
    }
}
