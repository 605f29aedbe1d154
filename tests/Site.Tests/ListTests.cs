/*
 * Checks adding, editing, ticking and deleting rows on the youqing, keyz, zhuanti and pinglun
 * admin pages. Rows are created either through the add forms or inserted directly with site.Sql,
 * then ticked with Browser.Check and acted on by a numbered button, with the outcome read from the
 * returned HTML or the table. A button number means a different action on each page, as each test
 * shows. Names are unique per test because the database is shared across the collection.
 */
using Xunit;

// Friend links, keywords, topics and comments.
[Collection("site")]
public class ListTests(SiteFixture site)
{
    [Fact]
    public void FriendLinkIsAddedWithItsChoicesAndBoxesClear()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_tjyouqing.aspx");
        browser.Click("Button1", ("TextBox1", "友链甲"), ("TextBox2", "http://a.example"), ("TextBox3", "a.gif"), ("RadioButtonList1", "是"), ("RadioButtonList2", "否"));
        // SQLite's || joins the columns into one string; with 是 and 否 chosen, tu is stored as 0
        // and ding as 1.
        Assert.Equal("http://a.example a.gif 0 1", site.Sql("SELECT lianjie || ' ' || img || ' ' || tu || ' ' || ding FROM youqing WHERE name = '友链甲'"));
        // Button2 posts typed text, yet the response shows all three boxes empty; Field reads them
        // from that new page.
        browser.Click("Button2", ("TextBox1", "x"), ("TextBox2", "y"), ("TextBox3", "z"));
        Assert.Equal("", browser.Field("TextBox1") + browser.Field("TextBox2") + browser.Field("TextBox3"));
    }

    [Fact]
    public void FriendLinksArePinnedUnpinnedAndDeleted()
    {
        site.Sql("INSERT INTO youqing (name, img, lianjie, tu, ding) VALUES ('友链乙', '', 'http://b.example', 1, 1), ('友链丙', '', 'http://c.example', 1, 1)");
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_glyouqing.aspx");
        // On admin_glyouqing.aspx Button2 sets ding to 0, Button3 sets it back to 1, and Button1
        // deletes the ticked row.
        browser.Click("Button2", browser.Check("友链乙"));
        Assert.Equal(0L, site.Sql("SELECT ding FROM youqing WHERE name = '友链乙'"));
        browser.Click("Button3", browser.Check("友链乙"));
        Assert.Equal(1L, site.Sql("SELECT ding FROM youqing WHERE name = '友链乙'"));
        browser.Click("Button1", browser.Check("友链丙"));
        Assert.DoesNotContain("友链丙", browser.Html);
        Assert.Contains("友链乙", browser.Html);
    }

    [Fact]
    public void FriendLinkEditedFromTheListLoadsAndSaves()
    {
        site.Sql("INSERT INTO youqing (name, img, lianjie, tu, ding) VALUES ('友链丁', 'd.gif', 'http://d.example', 0, 1)");
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_glyouqing.aspx");
        browser.Open(browser.Link("友链丁"));
        Assert.Equal("http://d.example", browser.Field("TextBox2"));
        Assert.Equal("d.gif", browser.Field("TextBox3"));
        // The loaded row shows tu 0 as 是 and ding 1 as 否, the same mapping the add form stores.
        Assert.Equal("是", browser.Field("RadioButtonList1"));
        Assert.Equal("否", browser.Field("RadioButtonList2"));
        // Only the name and the second choice are overridden; every other field goes back as
        // loaded. Choosing 是 saves ding as 0.
        browser.Click("Button1", ("TextBox1", "友链戊"), ("RadioButtonList2", "是"));
        Assert.EndsWith("/admin_glyouqing.aspx", browser.Address.AbsolutePath);
        Assert.Contains("友链戊", browser.Html);
        Assert.Equal(0L, site.Sql("SELECT ding FROM youqing WHERE name = '友链戊'"));
    }

    [Fact]
    public void KeywordsAreAddedPinnedUnpinnedAndDeleted()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_keyz.aspx");
        browser.Click("Button1", ("TextBox1", "关键字甲"), ("RadioButtonList1", "是"));
        browser.Click("Button1", ("TextBox1", "关键字乙"), ("RadioButtonList1", "否"));
        browser.Open("zd_keyz.aspx");
        // zd_keyz.aspx lists only 关键字甲, the keyword added with 是.
        Assert.Contains("关键字甲", browser.Html);
        Assert.DoesNotContain("关键字乙", browser.Html);
        // Check reads the page the previous click returned, so each keyword must still be listed
        // there; Button4 sets ding to 1, Button3 sets it to 0 and Button2 deletes.
        browser.Click("Button4", browser.Check("关键字甲"));
        Assert.Equal(1L, site.Sql("SELECT ding FROM keyz WHERE bt = '关键字甲'"));
        browser.Click("Button3", browser.Check("关键字乙"));
        Assert.Equal(0L, site.Sql("SELECT ding FROM keyz WHERE bt = '关键字乙'"));
        browser.Click("Button2", browser.Check("关键字甲"));
        Assert.Equal(0L, site.Sql("SELECT count(*) FROM keyz WHERE bt = '关键字甲'"));
    }

    [Fact]
    public void KeywordEditedFromTheList()
    {
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_keyz.aspx");
        browser.Click("Button1", ("TextBox1", "关键字丙"), ("RadioButtonList1", "否"));
        browser.Open(browser.Link("关键字丙"));
        Assert.Equal("否", browser.Field("RadioButtonList1"));
        browser.Click("Button1", ("TextBox1", "关键字丁"), ("RadioButtonList1", "是"));
        Assert.Contains("关键字丁", browser.Html);
        Assert.Equal(0L, site.Sql("SELECT ding FROM keyz WHERE bt = '关键字丁'"));
    }

    [Fact]
    public void TopicsArePinnedUnpinnedAndDeleted()
    {
        site.Sql("INSERT INTO zhuanti (name, ding) VALUES ('专题甲', 1), ('专题乙', 1)");
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_glzhuanti.aspx");
        // Button2 on admin_glzhuanti.aspx makes 专题甲 appear on admin_zdzhuanti.aspx, where 专题乙
        // stays absent.
        browser.Click("Button2", browser.Check("专题甲"));
        browser.Open("admin_zdzhuanti.aspx");
        Assert.Contains("专题甲", browser.Html);
        Assert.DoesNotContain("专题乙", browser.Html);
        // Button3 there sets ding back to 1, and Button1 deletes.
        browser.Click("Button3", browser.Check("专题甲"));
        Assert.Equal(1L, site.Sql("SELECT ding FROM zhuanti WHERE name = '专题甲'"));
        browser.Click("Button1", browser.Check("专题乙"));
        Assert.Equal(0L, site.Sql("SELECT count(*) FROM zhuanti WHERE name = '专题乙'"));
    }

    [Fact]
    public void CommentsAreListedAndDeleted()
    {
        // Comments are inserted directly, with an empty time, and are only listed and deleted
        // here.
        site.Sql("INSERT INTO pinglun (name, neirong, time) VALUES ('读者', '评论甲', ''), ('读者', '评论乙', '')");
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_pinglun.aspx");
        Assert.Contains("评论乙", browser.Html);
        browser.Click("Button1", browser.Check("评论甲"));
        Assert.DoesNotContain("评论甲", browser.Html);
        Assert.Contains("评论乙", browser.Html);
    }
}
