/*
 * Exercises RichText's three views of one tagged string: plain text with tags stripped, a flat
 * list of runs each carrying its enclosing tags outermost first, and a tree with text leaves under
 * tag nodes. Further tests cover how closing tags pair with open ones and how a tag's attributes
 * are read.
 */
using System.Collections.Generic;
using System.Linq;
using RichTextComponent;
using Xunit;

namespace Tests.RichTextComponent
{
    public class RichTextTests
    {
        /// <summary>
        /// Size nests inside color, followed by a link, so one string covers nesting, siblings and
        /// a quoted attribute.
        /// </summary>
        private const string Source = "Hi <color=#ff0000>red <size=20>big</size></color> <a href=\"http://x\">link</a>";

        [Fact]
        public void GetParsedStringStripsTags()
        {
            // Only the tags go; the text between them, spaces included, is kept in order.
            Assert.Equal("Hi red big link", global::RichTextComponent.RichText.GetParsedString(Source));
        }

        [Fact]
        public void ParseRichTextGivesRunsWithOutermostTagFirst()
        {
            var runs = global::RichTextComponent.RichText.ParseRichText(Source);
            // the empty run between </size> and </color> stays, as a tag encloses it
            Assert.Equal(new[] { "Hi ", "red ", "big", "", " ", "link" }, runs.Select(r => r.valueText));
            Assert.Empty(runs[0].tagDatas);
            // The run "big" lists color before size because color encloses size.
            Assert.Equal(new List<TagType> { TagType.color, TagType.size }, runs[2].tagDatas.Select(t => t.type));
            Assert.Equal("#ff0000", ((Tag_color)runs[2].tagDatas[0]).color);
            // The size attribute is read as the number 20.
            Assert.Equal(20, ((Tag_size)runs[2].tagDatas[1]).size);
            Assert.Equal("http://x", ((Tag_a)runs[5].tagDatas[0]).href);
        }

        [Fact]
        public void ParseRichTextToNodeTreeGroupsRunsUnderTheirTags()
        {
            var root = global::RichTextComponent.RichText.ParseRichTextToNodeTree(Source);
            // At the root, text children carry a leaf value and tag nodes (color, then the link)
            // carry null.
            Assert.Equal(new[] { "Hi ", null, " ", null }, root.childNodes.Select(n => n.leafValue));
            var color = root.childNodes[1];
            Assert.Equal(TagType.color, color.tagData.type);
            Assert.Equal("red ", color.childNodes[0].leafValue);
            Assert.Equal(TagType.size, color.childNodes[1].tagData.type);
            Assert.Equal("big", color.childNodes[1].childNodes[0].leafValue);
        }

        [Fact]
        public void ClosingTagsPairWithLastOpenedAndStrayOnesStay()
        {
            // A closing tag with nothing open is kept as text.
            Assert.Equal("a</b>c", global::RichTextComponent.RichText.GetParsedString("a</b>c"));
            // A closing tag pairs with the last opened tag whatever its name, so "</bd>" ends
            // "<i>"; the unknown "<foo>" still makes a tag, of type none.
            var runs = global::RichTextComponent.RichText.ParseRichText("<i>x</bd><foo>y</foo>");
            Assert.Equal(TagType.i, runs[0].tagDatas[0].type);
            Assert.Equal(TagType.none, runs[1].tagDatas[0].type);
        }

        [Fact]
        public void TagDataReadsKeyValuePairsWithOrWithoutSpaces()
        {
            // The first word is the tag name and is skipped; spaces around "=" are allowed, and
            // for the repeated key k the first value, v, is kept, leaving two entries.
            var data = RichUtil.GetTagData("a href = x k=v k=z");
            Assert.Equal("x", data["href"]);
            Assert.Equal("v", data["k"]);
            Assert.Equal(2, data.Count);
            // The quotes are removed, while the "=" and "?" inside the quoted value stay.
            Assert.Equal("http://x/?q=1", ((Tag_a)global::RichTextComponent.RichText.ParseRichText("<a href=\"http://x/?q=1\">l</a>")[0].tagDatas[0]).href);
        }
    }
}
