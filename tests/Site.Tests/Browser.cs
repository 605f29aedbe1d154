// Loads the site's pages and posts them back as a browser does: the form's fields, a button or
// __EVENTTARGET, uploads and cookies; follows redirects.
using System.Net;
using System.Text.RegularExpressions;

public class Browser
{
    readonly HttpClient http;
    /// <summary>
    /// Shared by the handler and by SetCookie and Cookie, so cookies set by the site or by a test
    /// go out with every later request, including the captcha fetch in LogIn.
    /// </summary>
    readonly CookieContainer cookies = new();
    readonly SiteFixture site;
    /// <summary>
    /// Body of the last page loaded through Send; Form, Check, Link and Field all parse this text,
    /// so they only ever see the latest response.
    /// </summary>
    public string Html { get; private set; }
    /// <summary>
    /// Address of the page now in Html, after any redirects; Post resolves the form's action
    /// against it.
    /// </summary>
    public Uri Address { get; private set; }

    public Browser(SiteFixture site)
    {
        this.site = site;
        http = new HttpClient(new HttpClientHandler { CookieContainer = cookies });
    }

    public static Browser LoggedIn(SiteFixture site, string name = "admin", string password = "admin")
    {
        var browser = new Browser(site);
        browser.LogIn(name, password);
        return browser;
    }

    public string Open(string path) => Send(new HttpRequestMessage(HttpMethod.Get, site.Url + path));

    // Logs in through admin_login.aspx, typing the captcha it shows unless another code is given.
    public string LogIn(string name = "admin", string password = "admin", string code = null)
    {
        // The login page must be in Html before Click posts its form. The image is fetched with
        // the same client, so it carries this browser's cookies, and GetByteArrayAsync bypasses
        // Send, so Html stays the login page.
        Open("admin_login.aspx");
        var shown = Captcha.Read(http.GetByteArrayAsync(site.Url + "yanzhengma.aspx").Result);
        code ??= shown;
        return Click("Button1", ("TextBox1", name), ("TextBox2", password), ("TextBox3", code));
    }

    public string Click(string button, params (string, string)[] fields)
    {
        var form = Form(fields);
        // Form leaves out submit inputs, so only the clicked button's name and value are posted.
        form[button] = Attribute(Regex.Match(Html, $"<input [^>]*name=\"{Regex.Escape(button)}\"[^>]*>").Value, "value");
        return Post(new FormUrlEncodedContent(form));
    }

    public string PostBack(string target, string argument, params (string, string)[] fields)
    {
        var form = Form(fields);
        form["__EVENTTARGET"] = target;
        form["__EVENTARGUMENT"] = argument;
        return Post(new FormUrlEncodedContent(form));
    }

    public string Upload(string button, string file, string contentType, byte[] data, params (string, string)[] fields)
    {
        var content = new MultipartFormDataContent();
        foreach (var (name, value) in Form(fields)) content.Add(new StringContent(value), name);
        content.Add(new StringContent(Attribute(Regex.Match(Html, $"<input [^>]*name=\"{button}\"[^>]*>").Value, "value")), button);
        var part = new ByteArrayContent(data);
        part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
        content.Add(part, "FileUpload1", file);
        return Post(content);
    }

    // The check box of the grid row that shows the text, ticked.
    public (string, string) Check(string text)
    {
        // Takes the first table row whose markup contains the text, so the text should be unique
        // on the page; First throws when no row matches.
        var row = Regex.Matches(Html, "<tr[^>]*>.*?</tr>", RegexOptions.Singleline).First(r => r.Value.Contains(text));
        return (Regex.Match(row.Value, "name=\"([^\"]*CheckBox1)\"").Groups[1].Value, "on");
    }

    // The address of the first link with the text whose address holds the given part.
    public string Link(string text, string part = "") =>
        Regex.Matches(Html, $"<a [^>]*href=\"([^\"]*)\"[^>]*>{Regex.Escape(text)}</a>").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).First(href => href.Contains(part));

    public string Field(string name) => Form()[name];

    Dictionary<string, string> Form(params (string, string)[] fields)
    {
        var form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
        {
            var type = Attribute(input.Value, "type");
            var name = Attribute(input.Value, "name");
            // Nameless, submit and file inputs are never posted, and check boxes and radio buttons
            // only when they carry checked, so a radio list posts just its chosen value.
            if (name == null || type is "submit" or "file" || type is "checkbox" or "radio" && Attribute(input.Value, "checked") == null) continue;
            form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (Match area in Regex.Matches(Html, "<textarea [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            form[WebUtility.HtmlDecode(area.Groups[1].Value)] = WebUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'));
        foreach (Match select in Regex.Matches(Html, "<select [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            // Selected is found only when written as selected="selected" right before value; with
            // none selected the first option is posted, and an empty list posts nothing.
            var options = Regex.Matches(select.Groups[2].Value, "<option (selected=\"selected\" )?value=\"([^\"]*)\"");
            var chosen = options.FirstOrDefault(o => o.Groups[1].Success) ?? options.FirstOrDefault();
            if (chosen != null) form[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode(chosen.Groups[2].Value);
        }
        // The caller's fields come last, so they overwrite anything read from the page.
        foreach (var (name, value) in fields) form[name] = value;
        return form;
    }

    static string Attribute(string tag, string name)
    {
        // The leading space keeps "name" from matching inside another attribute such as data-name;
        // the result is null when the attribute is absent.
        var match = Regex.Match(tag, $" {name}=\"([^\"]*)\"");
        return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
    }

    string Post(HttpContent content)
    {
        // Only the first form on the page is used; a relative action lands beside the current
        // page.
        var action = Attribute(Regex.Match(Html, "<form [^>]*>").Value, "action");
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(Address, action)) { Content = content });
    }

    string Send(HttpRequestMessage request)
    {
        var response = http.Send(request);
        // The handler follows redirects and RequestMessage then holds the last request, so opening
        // admin_index.aspx can leave Address at admin_login.aspx.
        Address = response.RequestMessage.RequestUri;
        return Html = response.Content.ReadAsStringAsync().Result;
    }

    public void SetCookie(string name, string value) => cookies.Add(new Uri(site.Url), new Cookie(name, value));

    public string Cookie(string name) => cookies.GetCookies(new Uri(site.Url))[name]?.Value;
}
