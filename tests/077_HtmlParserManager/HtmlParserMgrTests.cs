/*
 * Checks the HTML parser singleton. ReadHtml splits a document into Head and Body element trees
 * whose nodes report an upper-case tag name, attribute values, inner HTML, the original markup and
 * the text with its tags removed. ReadHtmlByPath reads a file and gives null when the file is
 * missing, as ReadHtml does for an empty string.
 */
using System.IO;
using HtmlParserManager;
using Xunit;

namespace Tests.HtmlParserManager
{
    public class HtmlParserMgrTests
    {
        private const string Html =
            "<html><head><title>Book</title></head>" +
            "<body><p id=\"a\" class=\"x\">Hello <b>world</b></p><img src=\"c.png\"></body></html>";

        [Fact]
        public void ReadHtmlBuildsBodyAndHeadTrees()
        {
            var html = HtmlParserMgr.GetInstance().ReadHtml(Html);
            var p = html.Body.GetChildElement()[0];
            Assert.Equal("P", p.GetElementType());
            Assert.Equal("x", p.GetAttributeByKey("class"));
            Assert.Equal("Hello <b>world</b>", p.GetHtmlContent());
            Assert.Equal("<p id=\"a\" class=\"x\">Hello <b>world</b></p>", p.GetOiginal());
            Assert.Equal("Hello world", p.GetTextContent());
            Assert.Equal("Book", html.Head.GetChildElement()[0].GetTextContent());
            // Body is the root of its own tree and has no parent element.
            Assert.Null(html.Body.GetParentElement());
        }

        [Fact]
        public void ReadHtmlByPathParsesFileOrGivesNull()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, Html);
            // The img is body's second element child, after the paragraph.
            Assert.Equal("c.png", HtmlParserMgr.GetInstance().ReadHtmlByPath(path).Body.GetChildElement()[1].GetAttributeByKey("src"));
            File.Delete(path);
            // The file was deleted on the line before, so this read finds nothing and returns
            // null.
            Assert.Null(HtmlParserMgr.GetInstance().ReadHtmlByPath(path));
            Assert.Null(HtmlParserMgr.GetInstance().ReadHtml(""));
        }

        [Fact]
        public void OnlyElementChildrenAreKept()
        {
            // The paragraph's text nodes are not counted as children, so its only child is b. b
            // has no children of its own, and an attribute it lacks gives null.
            var b = HtmlParserMgr.GetInstance().ReadHtml(Html).Body.GetChildElement()[0].GetChildElement();
            Assert.Single(b);
            Assert.Empty(b[0].GetChildElement());
            Assert.Null(b[0].GetAttributeByKey("id"));
        }
    }
}
