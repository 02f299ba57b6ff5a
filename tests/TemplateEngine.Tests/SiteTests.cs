/*
 * Drives the running example site over HTTP and checks the HTML it sends back: the menu, the
 * single-record Person form, the continuous PeopleList form and the PeopleGrid form. Get fetches a
 * page with a chosen User-Agent. PostBack replays a fetched page's input fields with changes, and
 * it adds the AJAX header when __ASYNCPOST is posted so the server answers with an update-panel
 * delta. Postbacks need the HTML of an earlier response, because that is where their hidden fields
 * come from. Requests share one HttpClient, except in the concurrency test.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace TemplateEngine.Tests
{
    // Runs against the example site that the test command starts (App.config names its URL).
    public class SiteTests
    {
        const string Person = "forms/Person/Person.aspx";
        const string PeopleList = "forms/PeopleList/PeopleList.aspx";
        const string PeopleGrid = "forms/PeopleGrid/PeopleGrid.aspx";
        /// <summary>
        /// Field is the name prefix of controls inside BodyContent. Navigation adds the navigation
        /// panel's prefix, giving names such as ctl00$BodyContent$NavigationPanel_$ButtonNext.
        /// </summary>
        const string Field = "ctl00$BodyContent$";
        const string Navigation = Field + "NavigationPanel_$";
        static readonly string Site = ConfigurationManager.AppSettings["site"];
        static readonly HttpClient Client = new HttpClient();

        static string Get(string path, string userAgent = "Mozilla/5.0")
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, Site + path);
            request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
            // This blocks on Result and reads the body whatever the status code, so error pages
            // come back as text too.
            return Client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        // The file's signature: its bytes 1 to length
        static string Download(string path, int length)
        {
            // Skipping byte 0 turns a PNG signature into PNG and a GIF signature into IF8 for
            // length 3.
            return Encoding.ASCII.GetString(Client.GetByteArrayAsync(Site + path).Result, 1, length);
        }

        static string Attribute(string attributes, string name)
        {
            // This matches only double-quoted values, and \b stops type from matching inside a
            // longer attribute name. It returns null when the attribute is absent and the
            // entity-decoded value otherwise.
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
                // A browser sends checkboxes and radio buttons only when they are checked.
                bool box = type == "checkbox" || type == "radio";
                // Inputs without a name are skipped, and so are submit and image buttons, since a
                // browser sends only the clicked one. A checked box with no value attribute is
                // sent as on.
                if (name != null && type != "submit" && type != "image" && (!box || attributes.Contains("checked=")))
                    form[name] = Attribute(attributes, "value") ?? "on";
            }
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Site + path) { Content = new FormUrlEncodedContent(form) };
            // With this header the server replies with a delta made of |type|id|content| segments
            // instead of a full page, which the updatePanel checks rely on.
            if (form.ContainsKey("__ASYNCPOST")) request.Headers.Add("X-MicrosoftAjax", "Delta=true");
            return Client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        static void AssertBox(string page, string id, bool isChecked)
        {
            // Matches only when checked="checked" comes after the id within the same tag.
            Assert.Equal(isChecked, Regex.IsMatch(page, "id=\"ctl00_BodyContent_" + id + "\"[^>]* checked=\"checked\""));
        }

        [Fact]
        public void MenuListsEachForm()
        {
            // The empty path is the site root, which serves the menu.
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

            // The photo's src is relative to the form's folder, two levels down. The captured part
            // after ../../ is a path from the site root.
            string photo = Regex.Match(page, "id=\"ctl00_BodyContent_Photo\" src=\"../../([^\"]+)\"").Groups[1].Value;
            Assert.Equal("PNG", Download(photo, 3));
            // A from query string leaves the form on the same first record.
            Assert.Contains("value=\"Alice\"", Get(Person + "?from=/"));
        }

        [Fact]
        public void NavigationPanelMovesBetweenRecords()
        {
            string page = Get(Person);
            Assert.Contains("Order Full Version", page);
            // The panel runs first, previous, page-number box, next, last, asterisk, then Of: with
            // the record count 3.
            Assert.Matches("Record:<input[^>]*ButtonFirst.*ButtonPrev.*PageNumber.*ButtonNext.*ButtonLast.*ButtonAster.*Of: <span[^>]*>3</span>", page);
            // The client script is given the page-number box and the maximum 3 so that GoNext can
            // check the typed value against it.
            Assert.Contains("GoNext(ctl00_BodyContent_NavigationPanel__PageNumber,3)", page);
            Assert.Contains("function GoNext(control1,maxvalue) { var tmp = control1.value; tmp = Math.abs(tmp); ++tmp; if (tmp > maxvalue)", page);
            Assert.Equal("PNG", Download("img/next.png", 3));

            // ScriptManager1 carries panel|trigger, naming BodyAjaxForm and ButtonNext. An image
            // button reports its click as .x and .y coordinates. PageNumber 2 is posted alongside,
            // and the delta must show Bob.
            string delta = PostBack(Person, page, "__ASYNCPOST", "true", "ctl00$ScriptManager1", Field + "BodyAjaxForm|" + Navigation + "ButtonNext",
                Navigation + "PageNumber", "2", Navigation + "ButtonNext.x", "3", Navigation + "ButtonNext.y", "4");
            Assert.Matches("\\|updatePanel\\|ctl00_BodyContent_BodyAjaxForm\\|", delta);
            Assert.Contains("value=\"Bob\"", delta);
            Assert.Contains("<option selected=\"selected\" value=\"Rome\">", delta);
            AssertBox(delta, "ShiftEvening", true);
            AssertBox(delta, "Active", false);

            // Posting GoToMainPage as the event target to the site root returns the menu.
            string menu = PostBack("", page, "__EVENTTARGET", Navigation + "GoToMainPage");
            Assert.Contains("./forms/Person/Person.aspx", menu);
        }

        [Fact]
        public void ContinuousFormClonesThePanelForEachRecord()
        {
            string page = Get(PeopleList);
            string[] names = { "Alice", "Bob", "Carol" };
            for (int i = 0; i < 3; i++)
            {
                // Clone i has id suffix i and sits 31pt below the one before it: 0, 31 and 62pt.
                // Only the last clone, index 2, carries margin-bottom:6pt.
                string style = Regex.Match(page, "id=\"ctl00_BodyContent_BodyWebForm" + i + "\" style=\"([^\"]*)\"").Groups[1].Value;
                Assert.Contains("top:" + 31 * i + "pt;", style);
                Assert.Equal(i == 2, style.Contains("margin-bottom:6pt;"));
                Assert.Contains("value=\"" + names[i] + "\" name=\"ctl00$BodyContent$PersonName" + i + "\"", page);
                Assert.Contains("<span id=\"ctl00_BodyContent_PersonID" + i + "\">" + (i + 1) + "</span>", page);
            }
            // One clone per record, so three records give no fourth panel.
            Assert.DoesNotContain("BodyWebForm3", page);
            Assert.Contains("GoNext(ctl00_BodyContent_NavigationPanel__PageNumber,3)", page);
        }

        [Fact]
        public void GridFormListsTheRecords()
        {
            string page = Get(PeopleGrid);
            // The header row has the given colour, with Name, Age and Active in that order.
            Assert.Matches("<tr style=\"background-color:#C0D0E0;\">\\s*<th scope=\"col\">Name</th><th scope=\"col\">Age</th><th scope=\"col\">Active</th>", page);
            Assert.Contains("<td>Alice</td><td>34</td>", page);
            Assert.Contains("<td>Carol</td><td>45</td>", page);
        }

        [Fact]
        public void ContinuousFormPostBackKeepsTheRowsAndWhatWasPosted()
        {
            // Posts row 1's checkbox as the event target together with an edited name for that
            // row. Rows 0 and 2 must stay as loaded, and row 1 must show what was posted.
            string page = PostBack(PeopleList, Get(PeopleList), "__EVENTTARGET", Field + "Active1", Field + "Active1", "on", Field + "PersonName1", "Bobby");
            Assert.Contains("value=\"Alice\" name=\"ctl00$BodyContent$PersonName0\"", page);
            Assert.Contains("value=\"Bobby\" name=\"ctl00$BodyContent$PersonName1\"", page);
            Assert.Contains("value=\"Carol\" name=\"ctl00$BodyContent$PersonName2\"", page);
            AssertBox(page, "Active1", true);
            Assert.Contains("function LoadForm()", page);
        }

        [Fact]
        public void GridFormPostBackGivesBackTheGrid()
        {
            string page = Get(PeopleGrid);
            // A request to another form between the fetch and the postback must not change what
            // the grid sends back.
            Get(Person);
            string delta = PostBack(PeopleGrid, page, "__ASYNCPOST", "true", "ctl00$ScriptManager1", Field + "BodyAjaxForm|" + Navigation + "ButtonNext",
                Navigation + "ButtonNext.x", "3", Navigation + "ButtonNext.y", "4");
            Assert.Matches("\\|updatePanel\\|ctl00_BodyContent_BodyAjaxForm\\|", delta);
            Assert.Contains("<td>Alice</td><td>34</td>", delta);
            Assert.Contains("<td>Carol</td><td>45</td>", delta);
        }

        [Fact]
        public void FormsKeepTheirOwnRecordsUnderConcurrentRequests()
        {
            string[] forms = { Person, PeopleGrid, PeopleList };
            string[] marks = { "<span id=\"ctl00_BodyContent_PersonID\">1</span>", "<td>Alice</td><td>34</td>", "value=\"Carol\" name=\"ctl00$BodyContent$PersonName2\"" };
            // A client for each request: each has a connection of its own, so the requests run at once
            Task<string>[] pages = Enumerable.Range(0, 18).Select(i => new HttpClient().GetStringAsync(Site + forms[i % 3])).ToArray();
            // Eighteen requests, six per form, each checked against its own form's mark by index
            // mod 3.
            for (int i = 0; i < pages.Length; i++)
                Assert.Contains(marks[i % 3], pages[i].Result);
        }

        [Fact]
        public void LoaderShowsDuringAsyncPostBacks()
        {
            string page = Get(Person);
            // The loader starts hidden, with an absolute http URL to loader.gif as its background.
            Assert.Matches("<div id=\"ctl00_BodyContent_LoaderID\" style=\"[^\"]*background-image:url\\(http://[^)]*/img/loader.gif\\);[^\"]*display:none\"", page);
            Assert.Contains("add_beginRequest(BeginRequestHandler)", page);
            Assert.Contains("add_endRequest(EndRequestHandler)", page);
            Assert.Matches("function BeginRequestHandler\\(sender, args\\)\\s*\\{\\s*var loadr = document.getElementById\\('ctl00_BodyContent_LoaderID'\\);\\s*loadr.style.display = \"block\"", page);
            Assert.Equal("IF8", Download("img/loader.gif", 3));
        }

        [Fact]
        public void BackgroundImageFollowsTheWindow()
        {
            string page = Get(Person);
            Assert.Contains("<body id=\"ctl00_body_id\" onload=\"LoadForm()\" onresize=\"ResizeForm()\">", page);
            // The newline between the two calls is matched literally.
            Assert.Contains("initDHTMLAPI('ctl00_DIV_BG_IMAGE','ctl00_IMG_BG_IMAGE','center');\nCenterZoomBG();", page);
            // The script path is taken from the first src that starts with /scripts/.
            string script = Get(Regex.Match(page, "src=\"/(scripts/[^\"]+)\"").Groups[1].Value);
            Assert.Contains("function initDHTMLAPI(divId, imgId, pos)", script);
            Assert.Contains("function CenterZoomBG()", script);
            // A current User-Agent gets no CSS expression(), while the IE 6 request below gets a
            // height expression on the background div.
            Assert.DoesNotContain("expression(", page);

            string ie6 = Get(Person, "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)");
            Assert.Contains("id=\"ctl00_DIV_BG_IMAGE\" style=\"position:absolute; left:0; top:0; width:100%; height: expression(documentElement.clientHeight); overflow:hidden;", ie6);
        }

        [Fact]
        public void PageCanOpenOnTheLastRecord()
        {
            // row=last opens on Carol, the third record.
            Assert.Contains("value=\"Carol\"", Get(Person + "?row=last"));
        }

        [Fact]
        public void ErrorHunterWritesTheErrorMessage()
        {
            string page = Get(Person);
            // Page number 99 asks for row 98, counting from zero, which is past the three rows.
            // The reply holds only the error message.
            Assert.Equal("There is no row at position 98.", PostBack(Person, page, Navigation + "PageNumber", "99").Trim());
            // For a missing page the message is HTML-encoded, with apostrophes written as &#39;.
            Assert.Equal("The file &#39;/forms/Nope/Nope.aspx&#39; does not exist.", Get("forms/Nope/Nope.aspx").Trim());
        }

        [Theory]
        [InlineData("OptionA", "OptionB")]
        [InlineData("OptionC", "OptionD")]
        public void CheckingABoxUnchecksTheRestOfItsGroup(string first, string second)
        {
            // The box is both the event target and a posted field, so it comes back checked.
            string page = PostBack(Person, Get(Person), "__EVENTTARGET", Field + first, Field + first, first);
            AssertBox(page, first, true);
            // Posts from the reply where first is checked. Checking second must clear first, with
            // A and B in one group and C and D in the other.
            page = PostBack(Person, page, "__EVENTTARGET", Field + second, Field + second, second);
            AssertBox(page, first, false);
            AssertBox(page, second, true);
        }

        [Fact]
        public void TabPanelSwitchesViews()
        {
            string page = Get(Person);
            Assert.Contains("The main page", page);
            // Posts the Tabs$ctl01 button with the value Notes as a click, which switches the view
            // to the notes page.
            page = PostBack(Person, page, Field + "Tabs$ctl01", "Notes");
            Assert.Contains("The notes page", page);
            Assert.DoesNotContain("The main page", page);
            // The tab just clicked shows LightGrey and the other shows DarkGray, spelled as the
            // page writes them.
            Assert.Matches("value=\"Main\" style=\"background-color:DarkGray;", page);
            Assert.Matches("value=\"Notes\" style=\"background-color:LightGrey;", page);
        }

        [Fact]
        public void ToggleButtonFlipsItsBorder()
        {
            // Each click flips the border: the first gives Inset, and the second goes back to
            // Outset.
            string page = PostBack(Person, Get(Person), Field + "Toggle", "Toggle");
            Assert.Contains("id=\"ctl00_BodyContent_Toggle\" style=\"border-style:Inset;\"", page);
            page = PostBack(Person, page, Field + "Toggle", "Toggle");
            Assert.Contains("id=\"ctl00_BodyContent_Toggle\" style=\"border-style:Outset;\"", page);
        }
    }
}
