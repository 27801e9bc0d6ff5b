/*
 * Turns HTML, given as a string or a file path, into an HtmlParser result. It parses with
 * AngleSharp, then recursively copies the body and head elements into HtmlElement trees. One
 * shared instance is created on the first GetInstance call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using EpubBase.Scripts;

namespace HtmlParserManager
{
    class HtmlParserFactory
    {
        private static HtmlParserFactory mInstance;

        public static HtmlParserFactory GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new HtmlParserFactory();
            }
            return mInstance;
        }

        private HtmlParserFactory()
        {

        }

        public HtmlParser GetEntity(string src)
        {
            // Null or empty source returns null without running the parser.
            if (string.IsNullOrEmpty(src))
            {
                return null;
            }

            AngleSharp.Html.Parser.HtmlParser _htmlParser = new AngleSharp.Html.Parser.HtmlParser();

            IHtmlDocument doc = _htmlParser.ParseDocument(src);

            return GetEntity(doc);
        }

        public HtmlParser GetEntityByPath(string filePath)
        {
            FileStream html = null;
            try
            {
                html = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
            }
            if(html == null)
            {
                return null;
            }

            AngleSharp.Html.Parser.HtmlParser _htmlParser = new AngleSharp.Html.Parser.HtmlParser();

            IHtmlDocument doc;
            // The stream is disposed once parsing ends, since the DOM is fully built by then.
            using (html)
            {
                doc = _htmlParser.ParseDocument(html);
            }

            return GetEntity(doc);
        }

        private HtmlParser GetEntity(IHtmlDocument dom)
        {
            if(dom == null)
            {
                return null;
            }

            HtmlParser parser = new HtmlParser();

            // Only the body and head subtrees are copied; Convert returns null for a missing
            // element, so either property can be null.
            HtmlElement body = Convert(dom.Body);
            HtmlElement head = Convert(dom.Head);
            parser.Body = body;
            parser.Head = head;
            return parser;
        }

        private Dictionary<string, string> GetAttribute(INamedNodeMap map)
        {
            Dictionary<string, string> dicAttribute = new Dictionary<string, string>();
            if(map == null)
            {
                return dicAttribute;
            }

            foreach(IAttr attribute in map)
            {
                // Uses the indexer rather than Add, so a repeated attribute name overwrites the
                // earlier value instead of throwing.
                dicAttribute[attribute.Name] = attribute.Value;
            }

            return dicAttribute;
        }

        private HtmlElement Convert(IElement srcElement)
        {
            if(srcElement == null)
            {
                return null;
            }
            // Recursive depth-first copy: each child is converted before being linked to this
            // element, so the tree mirrors the source order.
            HtmlElement htmlParser = new HtmlElement();

            htmlParser.SetHtmlContent(srcElement.InnerHtml);
            htmlParser.SetOiginal(srcElement.OuterHtml);
            htmlParser.SetTextContent(srcElement.TextContent);
            htmlParser.SetElementType(srcElement.TagName);
            htmlParser.SetAttribute(GetAttribute(srcElement.Attributes));

            List<IElementData> lstElement = new List<IElementData>();
            // Children lists only element nodes, so text sits only in the text and markup strings,
            // never as child entries.
            foreach (IElement child in srcElement.Children)
            {
                HtmlElement element = Convert(child);
                element.SetParentElement(htmlParser);

                lstElement.Add(element);
            }

            htmlParser.SetChildElement(lstElement);

            return htmlParser;
        }
    }
}
