/*
 * Describes one run of text and turns it into Unity rich-text markup for the normal and hover
 * states, with optional hyperlink behaviour. Size, colour and italics wrap the value. A non-empty
 * hyperlinkUrl overrides the colour in both states with the shared link colours, and the click
 * handler opens http and https links.
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace ViewComponent
{
    public class TextInfo
    {
        /// <summary>
        /// Static, so changing a link colour affects every TextInfo rendered afterwards.
        /// </summary>
        public static string HyperlinkNormalColor = "#579caf";
        public static string HyperlinkHoverColor = "#579cff";
        public string valueText = null;
        public int fontSize = 14;
        public string fontColor = "#49505b";
        public string hoverColor = null;
        public bool isItalic = false;
        public string hyperlinkUrl = null;
        public Action<TextView> onEnter = null;
        public Action<TextView> onExit = null;
        public Action<TextView> onClick = null;

        public TextInfo()
        {
            // Subscribed in the constructor, so onClick always starts with link opening; assigning
            // onClick instead of adding to it drops this handler.
            onClick += OnClick;
        }

        private string GetPrefix(string color)
        {
            string prefix = string.Format("<size={0}><color={1}>", fontSize, color);
            if (isItalic)
            {
                // The italic tag wraps outside size and colour, and GetSuffix closes it last,
                // which keeps the tags properly nested.
                prefix = "<i>" + prefix;
            }
            return prefix;
        }

        private string GetSuffix()
        {
            string suffix = "</color></size>";
            if (isItalic)
            {
                suffix += "</i>";
            }
            return suffix;
        }

        public string ToRenderText()
        {
            string text = "";
            if (!string.IsNullOrEmpty(valueText))
            {

                string color = fontColor;
                if (!string.IsNullOrEmpty(hyperlinkUrl))
                {
                    color = HyperlinkNormalColor;
                }

                string prefix = GetPrefix(color);
                string suffix = GetSuffix();

                // With fontSize 14, fontColor "#49505b", isItalic true and valueText "Hi", this
                // gives "<i><size=14><color=#49505b>Hi</color></size></i>".
                text = string.Format("{0}{1}{2}", prefix, valueText, suffix);
                // Turns the two characters backslash and n into a real newline, so escaped line
                // breaks in the source text render as breaks.
                text = text.Replace(@"\n", "\n");
            }
            return text;
        }

        public int GetRenderTextCount()
        {
            string renderText = ToRenderText();
            // Counts the markup characters too, so "Hi" returns the length of the whole tagged
            // string rather than 2; an empty valueText gives 0.
            return renderText.Length;
        }

        public string ToHoverText()
        {
            string text = "";
            if (!string.IsNullOrEmpty(valueText))
            {
                string color = fontColor;
                if (!string.IsNullOrEmpty(hyperlinkUrl))
                {
                    color = HyperlinkHoverColor;
                }
                else if (!string.IsNullOrEmpty(hoverColor))
                {
                    color = hoverColor;
                }

                string prefix = GetPrefix(color);
                string suffix = GetSuffix();

                text = string.Format("{0}{1}{2}", prefix, valueText, suffix);
                text = text.Replace(@"\n", "\n");
            }
            return text;
        }

        private void OnClick(TextView view)
        {
            Uri uri;
            // Only absolute http or https URLs are opened; relative paths, other schemes and
            // unparsable strings are ignored.
            if (!string.IsNullOrEmpty(hyperlinkUrl)
                && Uri.TryCreate(hyperlinkUrl, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(hyperlinkUrl);
            }
        }

    }
}
