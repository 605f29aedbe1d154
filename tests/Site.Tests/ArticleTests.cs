/*
 * Checks the article pages end to end. Helpers write categories (lanmu) and articles (wenzhang)
 * straight into the database, a logged-in Browser works the admin pages, and assertions read back
 * the HTML and the stored rows. In tui and ding, 0 marks an article as set and 1 as unset, and
 * Flags reads the pair as text such as "11". Each test names its own categories and titles because
 * all tests in the collection share one fixture.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class ArticleTests(SiteFixture site)
{
    // A top-level category with one subcategory; returns their ids.
    (long, long) Categories(string name, string child)
    {
        // Names are spliced straight into the SQL, so they must not contain a single quote.
        site.Sql($"INSERT INTO lanmu (prid, name) VALUES (0, '{name}')");
        var parent = (long)site.Sql($"SELECT lanmu1id FROM lanmu WHERE name = '{name}'");
        site.Sql($"INSERT INTO lanmu (prid, name) VALUES ({parent}, '{child}')");
        return (parent, (long)site.Sql($"SELECT lanmu1id FROM lanmu WHERE name = '{child}'"));
    }

    /// <summary>
    /// tui and ding default to 1, the unset state, so a new article is neither recommended nor
    /// pinned unless asked.
    /// </summary>
    void Article(string title, object lanmu, int tui = 1, int ding = 1) =>
        site.Sql($"INSERT INTO wenzhang (bt, name, time, num, neirong, tui, ding, tu, img, lanmu, lanmums, prlanmu) VALUES ('{title}', '作者', '', '0', '正文', {tui}, {ding}, 1, '', '{lanmu}', '', '')");

    /// <summary>
    /// Yields null once the row is deleted; || joins the two numbers as text, so tui 0 and ding 1
    /// read "01".
    /// </summary>
    string Flags(string title) => (string)site.Sql($"SELECT tui || ding FROM wenzhang WHERE bt = '{title}'");

    [Fact]
    public void ArticleIsAddedWithItsCategoryImageAndContent()
    {
        var (news, headlines) = Categories("新闻", "要闻");
        site.Sql("INSERT INTO lanmu (prid, name) VALUES (0, '图片')");
        var pictures = site.Sql("SELECT lanmu1id FROM lanmu WHERE name = '图片'").ToString();
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_tjwz.aspx");
        // Choosing a top-level category with no children must drop DropDownList2 from the page;
        // choosing 新闻 then lists its one child, 要闻.
        browser.PostBack("DropDownList1", "", ("DropDownList1", pictures));
        Assert.DoesNotContain("name=\"DropDownList2\"", browser.Html);
        browser.PostBack("DropDownList1", "", ("DropDownList1", news.ToString()));
        Assert.Matches($"<select name=\"DropDownList2\"[^>]*>\\s*<option [^>]*value=\"{headlines}\">要闻</option>", browser.Html);

        // A PNG is refused with the bad-format message; Uploads then shows that a JPEG label alone
        // is not enough.
        browser.Upload("Button2", "photo.png", "image/png", new byte[] { 1, 2, 3 });
        Assert.Contains("图片格式不正确", browser.Html);
        Uploads(browser);
        browser.Upload("Button2", "photo.jpg", "image/pjpeg", new byte[] { 1, 2, 3 });
        var image = browser.Field("Tbimg");
        Assert.Matches(@"^\d+\.jpg$", image);
        // An accepted upload is saved under pic_up with an all-digit name and its bytes unchanged,
        // and Tbimg carries that name.
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(site.Site, "pic_up", image)));

        // The radio lists map 是 to 0 and 否 to 1, so 是, 否, 是 for tui, ding and tu store 0, 1, 0, as
        // the expected row shows; lanmums and prlanmu get the child and parent names.
        browser.Click("Button1", ("TextBox1", "标题甲"), ("TextBox2", "记者"), ("TextBox3", "5"), ("RadioButtonList1", "是"),
            ("RadioButtonList2", "否"), ("RadioButtonList3", "是"), ("FreeTextBox1", "<p>正文甲</p>"), ("DropDownList2", headlines.ToString()));
        Assert.EndsWith("/admin_glwz.aspx", browser.Address.AbsolutePath);
        Assert.Contains(">标题甲<", browser.Html);
        Assert.Equal($"记者 5 <p>正文甲</p> 0 1 0 {image} {headlines} 要闻 新闻",
            site.Sql("SELECT name || ' ' || num || ' ' || neirong || ' ' || tui || ' ' || ding || ' ' || tu || ' ' || img || ' ' || lanmu || ' ' || lanmums || ' ' || prlanmu FROM wenzhang WHERE bt = '标题甲'"));
        Assert.Equal(1L, site.Sql("SELECT count(*) FROM pingjia WHERE bt = '标题甲'"));
    }

    // A JPEG as today's browsers label it is taken; a file of another kind labelled as one is not.
    void Uploads(Browser browser)
    {
        browser.Upload("Button2", "notes.txt", "image/pjpeg", new byte[] { 4 });
        Assert.Contains("图片格式不正确", browser.Html);
        Assert.Empty(Directory.GetFiles(Path.Combine(site.Site, "pic_up"), "*.txt"));
        browser.Upload("Button2", "photo.jpeg", "image/jpeg", new byte[] { 5 });
        Assert.Matches(@"^\d+\.jpeg$", browser.Field("Tbimg"));
    }

    [Fact]
    public void ArticleEditedFromTheListLoadsAndSaves()
    {
        var (sport, football) = Categories("运动", "足球");
        Article("标题乙", football, tui: 0);
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_glwz.aspx");
        browser.Open(browser.Link("标题乙"));
        Assert.Equal("标题乙", browser.Field("TextBox1"));
        Assert.Equal("正文", browser.Field("FreeTextBox1"));
        Assert.Equal(sport.ToString(), browser.Field("DropDownList1"));
        Assert.Equal(football.ToString(), browser.Field("DropDownList2"));
        Assert.Equal("是", browser.Field("RadioButtonList1"));
        Assert.Equal("否", browser.Field("RadioButtonList2"));
        Uploads(browser);
        // Setting RadioButtonList2 to 是 turns ding from 1 to 0; tui stays 0 and the category names
        // stay as loaded.
        browser.Click("Button1", ("TextBox1", "标题丙"), ("FreeTextBox1", "<b>新正文</b>"), ("RadioButtonList2", "是"));
        Assert.Contains(">标题丙<", browser.Html);
        Assert.Equal($"<b>新正文</b> 0 0 {football} 足球 运动",
            site.Sql("SELECT neirong || ' ' || tui || ' ' || ding || ' ' || lanmu || ' ' || lanmums || ' ' || prlanmu FROM wenzhang WHERE bt = '标题丙'"));
    }

    [Fact]
    public void ManagedArticlesAreRecommendedPinnedAndDeletedAndSearchesOpen()
    {
        var (_, basketball) = Categories("球类", "篮球");
        Article("标题丁", basketball);
        var browser = Browser.LoggedIn(site);
        browser.Open("admin_glwz.aspx");
        FiveActions(browser, "标题丁");

        browser.Open("admin_glwz.aspx");
        // With a subcategory picked, Button6 searches that child; with a top-level category that
        // has none, it searches the parent itself.
        browser.PostBack("DropDownList1", "", ("DropDownList1", site.Sql("SELECT lanmu1id FROM lanmu WHERE name = '球类'").ToString()));
        browser.Click("Button6", ("DropDownList2", basketball.ToString()));
        Assert.Equal($"/admin_lmsearch.aspx?lanmu1id={basketball}", browser.Address.PathAndQuery);
        site.Sql("INSERT INTO lanmu (prid, name) VALUES (0, '棋类')");
        var chess = site.Sql("SELECT lanmu1id FROM lanmu WHERE name = '棋类'").ToString();
        browser.Open("admin_glwz.aspx");
        browser.PostBack("DropDownList1", "", ("DropDownList1", chess));
        browser.Click("Button6");
        Assert.Equal($"/admin_lmsearch.aspx?lanmu1id={chess}", browser.Address.PathAndQuery);
        browser.Open("admin_glwz.aspx");
        browser.Click("Button7", ("TextBox1", "标题"));
        Assert.Equal("/admin_wdsearch.aspx?wd=标题", Uri.UnescapeDataString(browser.Address.PathAndQuery));
        // The search word must come back HTML-encoded in the no-results message.
        browser.Open("admin_wdsearch.aspx?wd=" + Uri.EscapeDataString("1<2"));
        Assert.Contains("<b>没有“1&lt;2”的相关搜索</b>", browser.Html);
    }

    // Recommend, pin, unrecommend, unpin and delete the article, each returning to the page.
    void FiveActions(Browser browser, string title)
    {
        // The article must start at "11". Button2 then gives "01", Button3 "00", Button4 "10",
        // Button5 "11" again, and Button1 deletes it. The last check needs each action to redirect
        // back to the same path and query.
        var page = browser.Address.PathAndQuery;
        browser.Click("Button2", browser.Check(title));
        Assert.Equal("01", Flags(title));
        browser.Click("Button3", browser.Check(title));
        Assert.Equal("00", Flags(title));
        browser.Click("Button4", browser.Check(title));
        Assert.Equal("10", Flags(title));
        browser.Click("Button5", browser.Check(title));
        Assert.Equal("11", Flags(title));
        browser.Click("Button1", browser.Check(title));
        Assert.Null(Flags(title));
        Assert.Equal(page, browser.Address.PathAndQuery);
    }

    [Theory]
    [InlineData("admin_lmsearch.aspx?lanmu1id={0}")]
    [InlineData("admin_wdsearch.aspx?wd={1}")]
    public void SearchPagesPageTheirArticlesAndActOnThem(string page)
    {
        // page[6] is the letter after "admin_", l or w, so the two cases get their own categories
        // and titles, such as pagel01 to pagel12.
        var (_, tennis) = Categories("网球" + page[6], "单打" + page[6]);
        var prefix = "page" + page[6];
        for (int i = 1; i <= 12; i++) Article($"{prefix}{i:00}", tennis);
        site.Sql("INSERT INTO wenzhang (bt, lanmu) VALUES ('other', '0')");
        var browser = Browser.LoggedIn(site);
        browser.Open(string.Format(page, tennis, prefix));
        // Twelve matches at ten per page: the first page holds 12 down to 03, and page 2 holds the
        // last two, 02 and 01.
        Assert.Contains($">{prefix}12<", browser.Html);
        Assert.Contains($">{prefix}03<", browser.Html);
        Assert.DoesNotContain($">{prefix}02<", browser.Html);
        // The extra article sits in category 0 and lacks the prefix, so neither search may list
        // it.
        Assert.DoesNotContain(">other<", browser.Html);
        browser.PostBack("AspNetPager1", "2");
        Assert.Contains($">{prefix}02<", browser.Html);
        Assert.Contains($">{prefix}01<", browser.Html);
        Assert.DoesNotContain($">{prefix}03<", browser.Html);
        browser.Open(string.Format(page, tennis, prefix));
        FiveActions(browser, $"{prefix}12");
    }

    [Theory]
    [InlineData("admin_tuijian.aspx", 0, 1)]
    [InlineData("admin_zhiding.aspx", 1, 0)]
    public void RecommendedAndPinnedPagesListJustThoseAndActOnThem(string page, int tui, int ding)
    {
        // The listed article has the page's own flag at 0 (tui for admin_tuijian, ding for
        // admin_zhiding); the unlisted one has both flags at 1 and must not appear.
        Article("listed" + page, 0, tui, ding);
        Article("unlisted" + page, 0, 1, 1);
        var browser = Browser.LoggedIn(site);
        browser.Open(page);
        Assert.Contains(">listed" + page + "<", browser.Html);
        Assert.DoesNotContain(">unlisted" + page + "<", browser.Html);
        var title = "listed" + page;
        // For admin_tuijian (tui 0, ding 1): Button3 gives "00", Button5 "01", then Button4 "11".
        // For admin_zhiding (tui 1, ding 0): Button2 gives "00", Button4 "10", then Button5 "11".
        // Clearing the listed flag takes the title off the page.
        var other = tui == 0 ? ("Button3", "Button5", "00", "01") : ("Button2", "Button4", "00", "10");
        browser.Click(other.Item1, browser.Check(title));
        Assert.Equal(other.Item3, Flags(title));
        browser.Click(other.Item2, browser.Check(title));
        Assert.Equal(other.Item4, Flags(title));
        browser.Click(tui == 0 ? "Button4" : "Button5", browser.Check(title));
        Assert.Equal("11", Flags(title));
        Assert.DoesNotContain(">" + title + "<", browser.Html);
        site.Sql($"UPDATE wenzhang SET tui = {tui}, ding = {ding} WHERE bt = '{title}'");
        browser.Open(page);
        browser.Click("Button1", browser.Check(title));
        Assert.Null(Flags(title));
        Assert.EndsWith(page, browser.Address.AbsolutePath);
    }
}
