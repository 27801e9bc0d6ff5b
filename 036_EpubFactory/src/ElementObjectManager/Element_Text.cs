/*
 * Displays a text element of a paginated page. RefreshStyle reads the font size and weight from
 * the element's style table. OnReDraw applies the book's colour and the content and lays the Text
 * out at the container width, and the chapter reads the fitted height through GetHeight. Start,
 * stop and clicks go to the text when it is an InteractiveText.
 */
using System.Collections.Generic;
using EpubFactory.Scripts.ElementObject;
using UnityEngine;
using UnityEngine.UI;

namespace ElementObjectManager
{
    /// <summary>
    /// A paragraph, heading or list item: its content on an InteractiveText as wide as the page,
    /// the font size from its style plus the book's font change, the book's font colour; its
    /// height is the text's laid-out height, which the chapter paginates by.
    /// </summary>
    [ElementPrefab("EPubFactory/Element_Text")]
    public class Element_Text : ElementBase
    {
        /// <summary>
        /// The Text child is looked up on first use and cached. It stays null when the element has
        /// none, and every method then does nothing or returns its default.
        /// </summary>
        private Text mText;

        private Text GetText()
        {
            if (mText == null)
            {
                mText = GetComponentInChildren<Text>();
            }
            return mText;
        }

        public override void RefreshStyle()
        {
            Text text = GetText();
            if (text == null)
            {
                return;
            }
            // Without a usable font-size the size is 26. A value such as "18.5px" loses its unit,
            // parses to 18.5, is truncated to 18, and then the book's font change is added.
            int size = 26;
            string value;
            if (mDicStyle != null && mDicStyle.TryGetValue("font-size", out value))
            {
                float parsed;
                if (float.TryParse(value.Replace("px", "").Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsed))
                {
                    size = (int)parsed;
                }
            }
            text.fontSize = size + ElementRegulator.GetInstance().FontDalue;
            // Only exactly "bold" makes the text bold; other weights such as 700 stay normal.
            text.fontStyle = mDicStyle != null && mDicStyle.TryGetValue("font-weight", out value) && value == "bold" ? FontStyle.Bold : FontStyle.Normal;
        }

        public override void OnReDraw()
        {
            Text text = GetText();
            if (text == null)
            {
                return;
            }
            text.color = ElementRegulator.GetInstance().FontColor;
            text.text = GetContent() ?? string.Empty;
            Layout();
        }

        public override void OnBackFlow()
        {
            RefreshStyle();
            OnReDraw();
        }

        public override void Refresh(float width, float height)
        {
            base.Refresh(width, height);
            // The text is set again: pagination cut the earlier text down to its last page.
            OnBackFlow();
        }

        public override float GetHeight()
        {
            Text text = GetText();
            // Returns the Text's height as last laid out, so it is current only after OnReDraw.
            return text == null ? 0 : text.rectTransform.sizeDelta.y;
        }

        public override void OnStart()
        {
            InteractiveText text = GetText() as InteractiveText;
            if (text != null)
            {
                text.OnStart();
            }
        }

        public override void OnStop()
        {
            InteractiveText text = GetText() as InteractiveText;
            if (text != null)
            {
                text.OnStop();
            }
        }

        public override bool OnPointerClick(Vector2 mousePos, out EpubFactory.SelectedRectInfo info)
        {
            // Clicks on a plain Text fall back to the base element's handling.
            InteractiveText text = GetText() as InteractiveText;
            if (text == null)
            {
                return base.OnPointerClick(mousePos, out info);
            }
            return text.OnPointerClick(mousePos, out info);
        }

        private void Layout()
        {
            RectTransform rt = GetComponent<RectTransform>();
            RectTransform textRt = GetText().rectTransform;
            // Top-left anchors and pivot pin the text to the element's top-left corner, so a
            // taller text extends downward.
            textRt.anchorMin = textRt.anchorMax = textRt.pivot = new Vector2(0, 1);
            textRt.anchoredPosition = Vector2.zero;
            textRt.sizeDelta = new Vector2(mContainerWidth, textRt.sizeDelta.y);
            ContentSizeFitter fitter = GetComponentInChildren<ContentSizeFitter>();
            if (fitter != null)
            {
                // The fitter recomputes the text's height at once so the element can copy it
                // below. Without a fitter the earlier height is kept.
                fitter.SetLayoutVertical();
            }
            rt.sizeDelta = new Vector2(mContainerWidth, textRt.sizeDelta.y);
        }
    }
}
