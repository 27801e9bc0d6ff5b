/*
 * Positions two emoji RectTransforms over placeholder characters laid out by the RichText on the
 * same object. OnEnable registers this component as the text's VirtualCharsNotify, which RichText
 * copies into its generation settings. GetCharSize returns the fixed Size for every placeholder.
 * Each CharRectChanged moves the matching emoji one frame later. Start hides both emojis after one
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RichText.Core
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RichText))]
    public class EmojiInRichText : MonoBehaviour, IVirtualCharsNotify
    {
        public RectTransform Emoji0;
        public RectTransform Emoji1;
        public Vector2 Size = Vector2.one * 30;
        private RichText _richText;
        private readonly List<RectTransform> _emojis = new List<RectTransform>();


        private void OnEnable()
        {
            _richText = GetComponent<RichText>();
            _richText.VirtualCharsNotify = this;
        }

        public void Start()
        {
            StartCoroutine(DeActiveEmojis());
        }

        private IEnumerator DeActiveEmojis()
        {
            yield return null;
            
            Emoji0.gameObject.SetActive(false);
            Emoji1.gameObject.SetActive(false);
        }

        public Vector2 GetCharSize(string charData)
        {
            return Size;
        }

        public void CharRectChanged(string charData, Rect rect)
        {
            StartCoroutine(SetRect(charData, rect));
        }

        private IEnumerator SetRect(string charData, Rect rect)
        {
            yield return null;
            
            // Only the data "0" selects Emoji0; any other value, including null, moves Emoji1.
            var rt = charData == "0" ? Emoji0 : Emoji1;
            rt.gameObject.SetActive(true);
            // The rect's min corner becomes the anchored position and its size the sizeDelta.
            rt.anchoredPosition = rect.min;
            rt.sizeDelta = rect.size;
        }

        public void End()
        {
            
        }
    }
}
