using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using CtrlCollection;
using Xunit;

namespace TemplateEngine.Tests
{
    public class ControlsTests
    {
        [Theory]
        [InlineData("Line", "Short Dashes", "<hr", "dashed")]
        [InlineData("Rectangle", "Dash Dot Dot", "<div", "dotted")]
        [InlineData("Rectangle", "Double Solid", "<div", "solid")]
        public void DrawLineRectangleRendersItsTypeAndBorder(string type, string borderStyle, string tag, string border)
        {
            Page page = new Page();
            DrawLineRectangle figure = new DrawLineRectangle { Type = type, BorderStyle = borderStyle, Width = Unit.Point(90), Height = Unit.Point(30) };
            figure.BorderWidth = Unit.Point(2);
            page.Controls.Add(figure);
            Assert.Empty(figure.Controls);
            StringWriter html = new StringWriter();
            figure.RenderControl(new HtmlTextWriter(html));

            Assert.StartsWith(tag, html.ToString());
            Assert.Contains("border-left:Transparent 2pt " + border + ";", html.ToString());
            Assert.Equal(type != "Line", html.ToString().Contains("height:30pt;"));
        }

        [Fact]
        public void FindStartEndFindsAStyleEntry()
        {
            int start, end;
            Assert.True(Internal.FindStartEnd("left:0; TOP:5pt; width:1pt;", "top:", out start, out end));
            Assert.Equal(8, start);
            Assert.Equal(15, end);
            Assert.False(Internal.FindStartEnd("top:5pt", "top:", out start, out end));
            Assert.False(Internal.FindStartEnd("left:0;", "top:", out start, out end));
        }

        [Fact]
        public void GetValueListSplitsOnSemicolons()
        {
            Assert.Equal(new[] { "Red", "Green", "" }, Internal.GetValueList("Red;Green;").Select(item => item.Text));
        }
    }
}
