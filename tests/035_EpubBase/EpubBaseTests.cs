/*
 * Checks the shared parser contracts through the parsers and the helper that implement them. A
 * parsed style sheet's style and font lists must enumerate exactly what their index accessors
 * return. Parsed elements must point back to their parent and carry distinct ids, and CreateGUID
 * must give a fresh parseable id on each call.
 */
using System;
using System.Linq;
using CSSParserManager;
using EpubBase;
using EpubBase.Scripts;
using HtmlParserManager;
using Xunit;

namespace Tests.EpubBase
{
    // The interfaces are exercised through their implementers in the tree (027, 077), as callers use them.
    public class EpubBaseTests
    {
        [Fact]
        public void CssContractEnumeratesWhatIndexReaches()
        {
            ICSSParser css = CSSParserMgr.GetInstance().ReadCSS(
                "@font-face { font-family: A; src: url(a.ttf) } @font-face { font-family: B; src: url(b.ttf) } p { color: red } i { color: blue }");
            // Building the expected list from GetAmount and GetDataByIndex catches an enumerator
            // that skips, repeats or reorders entries; two rules and two font faces give each list
            // more than one item.
            Assert.Equal(Enumerable.Range(0, css.Style.GetAmount()).Select(css.Style.GetDataByIndex), css.Style);
            Assert.Equal(Enumerable.Range(0, css.Font.GetAmount()).Select(css.Font.GetDataByIndex), css.Font);
        }

        [Fact]
        public void HtmlContractWalksChildrenAndParents()
        {
            IHtmlParser html = HtmlParserMgr.GetInstance().ReadHtml("<body><div><p>x</p><p>x</p></div></body>");
            IElementData div = html.Body.GetChildElement()[0];
            Assert.Same(html.Body, div.GetParentElement());
            Assert.All(div.GetChildElement(), p => Assert.Same(div, p.GetParentElement()));
            Assert.NotEqual(div.GetChildElement()[0].GetGuid(), div.GetChildElement()[1].GetGuid());
        }

        [Fact]
        public void CreateGUIDGivesNewHyphenatedIds()
        {
            string a = BaseFunction.CreateGUID();
            // 36 characters is the hyphenated 8-4-4-4-12 form.
            Assert.Equal(36, a.Length);
            Assert.True(Guid.TryParse(a, out _));
            Assert.NotEqual(a, BaseFunction.CreateGUID());
        }
    }
}
