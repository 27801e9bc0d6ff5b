using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EpubFactory.Scripts.Widget
{
    /// <summary>
    /// The links of an InteractiveText, written <c>&lt;material=URL&gt;label&lt;/material&gt;</c> in its
    /// text. The engine stand-in lays out no glyphs, so a click anywhere on the text hits its first
    /// link; the click reports ClickUrl with the URL and raises onHyperlinkClick.
    /// </summary>
    public class InteractiveHyperlink
    {
        private static readonly Regex sLink = new Regex(@"<material=([^>]+)>(.*?)</material>", RegexOptions.Singleline);
        private readonly GameObject mOwner;
        private readonly List<string> mUrls = new List<string>();

        public Action<string> onHyperlinkClick;

        public InteractiveHyperlink(GameObject owner)
        {
            mOwner = owner;
        }

        public void UpdateHyperlink(string text)
        {
            mUrls.Clear();
            foreach (Match m in sLink.Matches(text))
            {
                mUrls.Add(m.Groups[1].Value.Trim('"', '\''));
            }
        }

        public void OnPopulateMesh(VertexHelper v)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            SelectedRectInfo info;
            if (OnPointerClick(eventData.position, eventData.pressEventCamera, out info) && onHyperlinkClick != null)
            {
                onHyperlinkClick(info.Param as string);
            }
        }

        public bool OnPointerClick(Vector2 pos, Camera camera, out SelectedRectInfo info)
        {
            info = new SelectedRectInfo();
            RectTransform rt = mOwner.GetComponent<RectTransform>();
            if (mUrls.Count == 0 || rt == null || !RectTransformUtility.RectangleContainsScreenPoint(rt, pos, camera))
            {
                return false;
            }
            info.Type = SelectedRectInfo.SelectedRectType.ClickUrl;
            info.Param = mUrls[0];
            return true;
        }
    }
}
