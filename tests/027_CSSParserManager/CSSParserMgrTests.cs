/*
 * Checks that the parser reads CSS text, or a file, into named style rules and font faces. Lookups
 * ignore case and give null on a miss. The shared sample holds a font face, a body rule, a grouped
 * selector, a media block and an upper-case BODY rule, and each one probes a single parsing rule.
 */
using System.IO;
using System.Linq;
using CSSParserManager;
using Xunit;

namespace Tests.CSSParserManager
{
    public class CSSParserMgrTests
    {
        private const string Css =
            "@font-face { font-family: Papyrus; src: url(p.ttf); font-weight: bold }\n" +
            "body { color: red; font-size: 12px }\n" +
            "h1, h2 { text-align: center }\n" +
            "@media print { p { color: blue } }\n" +
            "BODY { margin-left: 1px }\n";

        [Fact]
        public void ReadCSSParsesTopLevelStylesAndFonts()
        {
            var css = CSSParserMgr.GetInstance().ReadCSS(Css);
            // the later "BODY" rule replaced "body" wholesale; the rule inside @media is not read
            Assert.Equal(new[] { "BODY", "h1, h2" }, css.Style.Select(d => d.Name));
            // The font source is written back as a quoted url.
            Assert.Equal("url(\"p.ttf\")", css.Font.GetDataByKey("Papyrus").Src);
        }

        [Fact]
        public void ReadCSSByPathParsesFileOrGivesNull()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "p { text-indent: 2em }");
            // The file's rule is read by its selector, and its property by name.
            Assert.Equal("2em", CSSParserMgr.GetInstance().ReadCSSByPath(path).Style.GetDataByKey("p").GetItemByKey("text-indent").Value);
            File.WriteAllText(path, "p { text-indent: 3em }");   // the read file is free to be written again
            File.Delete(path);
            // A missing file gives null rather than throwing.
            Assert.Null(CSSParserMgr.GetInstance().ReadCSSByPath(path));
            // Empty text gives null as well.
            Assert.Null(CSSParserMgr.GetInstance().ReadCSS(""));
        }

        [Fact]
        public void LookupsIgnoreCaseAndGiveNullWhenMissing()
        {
            var css = CSSParserMgr.GetInstance().ReadCSS(Css);
            var body = css.Style.GetDataByKey("Body");
            Assert.Equal("1px", body.GetItemByKey("MARGIN-LEFT").Value);
            // The replaced rule's color is gone, so only margin-left remains under BODY.
            Assert.Null(body.GetItemByKey("color"));
            // A grouped selector is stored under its full text, not under each name in it.
            Assert.Null(css.Style.GetDataByKey("h1"));
            // With only two rules kept, index 2 is past the end and gives null.
            Assert.Null(css.Style.GetDataByIndex(2));
            Assert.Equal("bold", css.Font.GetDataByKey("PAPYRUS").Weight);
        }
    }
}
