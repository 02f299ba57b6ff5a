using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

// The forms share WebSitePage's static connection and settings: one request at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TemplateEngine.Tests
{
    // Runs against the example site that the test command starts (App.config names its URL).
    public class SiteTests
    {
        const string Person = "forms/Person/Person.aspx";
        const string Field = "ctl00$BodyContent$";
        const string Navigation = Field + "NavigationPanel_$";
        static readonly string Site = ConfigurationManager.AppSettings["site"];
        static readonly HttpClient Client = new HttpClient();

        static string Get(string path, string userAgent = "Mozilla/5.0")
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, Site + path);
            request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
            return Client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        static string Attribute(string attributes, string name)
        {
            Match match = Regex.Match(attributes, "\\b" + name + "=\"([^\"]*)\"");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        // Posts a page back as a browser does: its hidden fields, text boxes and checked boxes, changed by fields (name, value, ...)
        static string PostBack(string path, string page, params string[] fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(page, "<input ([^>]*)>"))
            {
                string attributes = input.Groups[1].Value, type = Attribute(attributes, "type"), name = Attribute(attributes, "name");
                bool box = type == "checkbox" || type == "radio";
                if (name != null && type != "submit" && type != "image" && (!box || attributes.Contains("checked=")))
                    form[name] = Attribute(attributes, "value") ?? "on";
            }
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Site + path) { Content = new FormUrlEncodedContent(form) };
            if (form.ContainsKey("__ASYNCPOST")) request.Headers.Add("X-MicrosoftAjax", "Delta=true");
            return Client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        static void AssertBox(string page, string id, bool isChecked)
        {
            Assert.Equal(isChecked, Regex.IsMatch(page, "id=\"ctl00_BodyContent_" + id + "\"[^>]* checked=\"checked\""));
        }

        [Fact]
        public void MenuListsEachForm()
        {
            string menu = Get("");
            foreach (string form in new[] { "Person", "PeopleList", "PeopleGrid" })
                Assert.Contains("<a href=\"./forms/" + form + "/" + form + ".aspx\">" + form + "</a>", menu);
        }

        [Fact]
        public void SingleRecordFormShowsRecordOne()
        {
            string page = Get(Person);
            Assert.Contains("<span id=\"ctl00_BodyContent_PersonID\">1</span>", page);
            Assert.Contains("value=\"Alice\"", page);
            Assert.Contains("value=\"34\"", page);
            Assert.Contains("value=\"=[Age]*2\"", page);
            AssertBox(page, "Active", true);
            AssertBox(page, "ShiftDay", true);
            AssertBox(page, "ShiftEvening", false);
            Assert.Matches("<option selected=\"selected\" value=\"Oslo\">", page);
            Assert.Matches("CityList\">\\s*<option value=\"Oslo\">Oslo</option>\\s*<option value=\"Paris\">", page);
            Assert.Matches("FieldList\">\\s*<option value=\"ID\">ID</option>\\s*<option value=\"Name\">", page);
            Assert.Matches("ColourList\">\\s*<option value=\"Red\">Red</option>\\s*<option value=\"Green\">", page);

            string photo = Regex.Match(page, "id=\"ctl00_BodyContent_Photo\" src=\"../../([^\"]+)\"").Groups[1].Value;
            byte[] image = Client.GetByteArrayAsync(Site + photo).Result;
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { image[0], image[1], image[2], image[3] });
        }

        [Fact]
        public void NavigationPanelMovesBetweenRecords()
        {
            string page = Get(Person);
            Assert.Contains("Order Full Version", page);
            Assert.Matches("Record:<input[^>]*ButtonFirst.*ButtonPrev.*PageNumber.*ButtonNext.*ButtonLast.*ButtonAster.*Of: <span[^>]*>3</span>", page);
            Assert.Contains("GoNext(ctl00_BodyContent_NavigationPanel__PageNumber,3)", page);
            Assert.Contains("function GoNext(control1,maxvalue) { var tmp = control1.value; tmp = Math.abs(tmp); ++tmp; if (tmp > maxvalue)", page);
            Assert.Equal(new byte[] { 0x89, (byte)'P' }, new ArraySegment<byte>(Client.GetByteArrayAsync(Site + "img/next.png").Result, 0, 2));

            string delta = PostBack(Person, page, "__ASYNCPOST", "true", "ctl00$ScriptManager1", Field + "BodyAjaxForm|" + Navigation + "ButtonNext",
                Navigation + "PageNumber", "2", Navigation + "ButtonNext.x", "3", Navigation + "ButtonNext.y", "4");
            Assert.Matches("\\|updatePanel\\|ctl00_BodyContent_BodyAjaxForm\\|", delta);
            Assert.Contains("value=\"Bob\"", delta);
            Assert.Contains("<option selected=\"selected\" value=\"Rome\">", delta);
            AssertBox(delta, "ShiftEvening", true);
            AssertBox(delta, "Active", false);

            string menu = PostBack("", page, "__EVENTTARGET", Navigation + "GoToMainPage");
            Assert.Contains("./forms/Person/Person.aspx", menu);
        }
    }
}
