/*
 * Checks controls from CtrlCollection without a web server. It checks the HTML that
 * DrawLineRectangle renders, the child controls NavigationPanel builds on a postback, and two
 * Internal helpers for style strings and semicolon lists. The two control tests build their Page
 * inside Isolated.Run with no config file. Each one therefore runs in a new application domain and
 * hands back only a string across that boundary.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using CtrlCollection;
using Xunit;

namespace TemplateEngine.Tests
{
    public class ControlsTests
    {
        static string Render(string[] figureAndBorder)
        {
            Page page = new Page();
            // Sizes are in points, so the style can be matched as plain text, as in height:30pt.
            DrawLineRectangle figure = new DrawLineRectangle { Type = figureAndBorder[0], BorderStyle = figureAndBorder[1], Width = Unit.Point(90), Height = Unit.Point(30) };
            figure.BorderWidth = Unit.Point(2);
            page.Controls.Add(figure);
            StringWriter html = new StringWriter();
            if (figure.Controls.Count == 0) figure.RenderControl(new HtmlTextWriter(html));
            return html.ToString();
        }

        [Theory]
        [InlineData("Line", "Short Dashes", "<hr", "dashed")]
        [InlineData("Rectangle", "Dash Dot Dot", "<div", "dotted")]
        [InlineData("Rectangle", "Double Solid", "<div", "solid")]
        public void DrawLineRectangleRendersItsTypeAndBorder(string type, string borderStyle, string tag, string border)
        {
            // type and borderStyle arrive in Render as figureAndBorder[0] and [1]. Null gives the
            // new domain no configuration file.
            string html = Isolated.Run(Render, null, type, borderStyle);
            Assert.StartsWith(tag, html);
            // The colour is Transparent in every case, and 2pt comes from the BorderWidth set in
            // Render.
            Assert.Contains("border-left:Transparent 2pt " + border + ";", html);
            // A line renders no height rule, while a rectangle keeps height:30pt.
            Assert.Equal(type != "Line", html.Contains("height:30pt;"));
        }

        static string BuildNavigationPanel(string[] arguments)
        {
            Page page = new Page();
            // Mono's Page keeps IsPostBack in this field: a postback writes no images, so no host is needed
            typeof(Page).GetField("isPostBack", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, true);
            NavigationPanel panel = new NavigationPanel();
            page.Controls.Add(panel);
            return panel.Controls.Count.ToString();
        }

        [Fact]
        public void NavigationPanelWithoutScriptManagerIDBuildsNoButtons()
        {
            Assert.Equal("0", Isolated.Run(BuildNavigationPanel, null));
        }

        [Fact]
        public void FindStartEndFindsAStyleEntry()
        {
            int start, end;
            // The key is matched regardless of case. Start 8 is the index of T in TOP, and end 15
            // is the index of the semicolon after 5pt. The next two checks show false when the
            // entry has no closing semicolon or is absent.
            Assert.True(Internal.FindStartEnd("left:0; TOP:5pt; width:1pt;", "top:", out start, out end));
            Assert.Equal(8, start);
            Assert.Equal(15, end);
            Assert.False(Internal.FindStartEnd("top:5pt", "top:", out start, out end));
            Assert.False(Internal.FindStartEnd("left:0;", "top:", out start, out end));
        }

        [Fact]
        public void GetValueListSplitsOnSemicolons()
        {
            // A trailing semicolon yields a last empty item, so two values give three items.
            Assert.Equal(new[] { "Red", "Green", "" }, Internal.GetValueList("Red;Green;").Select(item => item.Text));
        }
    }
}
