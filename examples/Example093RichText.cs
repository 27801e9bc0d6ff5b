using System;
using System.Globalization;
using System.Linq;
using System.Text;
using RichText.Core;
using RichText.InputField;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example093RichText RichText "<b>Hi</b> <a href=http://x.org>link</a>"
    //   shows the rich text at Canvas/RichText (sized to fit it) and prints its plain text, lines and links; `click
    //   Canvas/RichText` prints the character and link under the pointer (the middle of the text). Placeholder tags get the
    //   images Canvas/RichText/Emoji0 and Emoji1 (EmojiInRichText), whose rects are printed.
    // mono out/UnityPlayer.exe --start Examples.Example093RichText RichInputField Integer|Decimal|Alphanumeric|Name|EmailAddress|Password|Standard [multiline]
    //   an input field at Canvas/Input; `type Canvas/Input TEXT` types TEXT into it: every change and the end of the edit
    //   are printed with the validated text. Canvas/Value shows the field's text for `screen`.
    // Does the caller's part: builds the canvas and the widget and reports what it shows or holds.
    public class Example093RichText : MonoBehaviour
    {
        private RichText.Core.RichText _richText;
        private Text _value;

        private void Start()
        {
            var args = Environment.GetCommandLineArgs();
            var at = Array.FindIndex(args, a => a == "Examples.Example093RichText" || a == "Example093RichText");
            var words = args.Skip(at + 1).ToArray();
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            if (words.Length > 0 && words[0] == "RichInputField")
                BuildInputField(canvas.transform, words.Skip(1).ToArray());
            else
                BuildRichText(canvas.transform, words.Length > 1 ? string.Join(" ", words.Skip(1)) : "<b>Rich</b> <color value=FF0000>text</color>");
        }

        private static RectTransform Child(Transform parent, string name, Vector2 size)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rt = go.GetComponent<RectTransform>();
            rt.SetParent(parent, false);
            rt.sizeDelta = size;
            return rt;
        }

        private void BuildRichText(Transform canvas, string text)
        {
            var rt = Child(canvas, "RichText", new Vector2(400, 200));
            var emoji0 = Child(rt, "Emoji0", new Vector2(30, 30));
            var emoji1 = Child(rt, "Emoji1", new Vector2(30, 30));
            emoji0.gameObject.AddComponent<Image>();
            emoji1.gameObject.AddComponent<Image>();
            _richText = rt.gameObject.AddComponent<RichText.Core.RichText>();
            var emoji = rt.gameObject.AddComponent<EmojiInRichText>();
            emoji.Emoji0 = emoji0;
            emoji.Emoji1 = emoji1;
            _richText.Text = text;
            rt.gameObject.AddComponent<ClickReporter>();
            // Sized to the text, so a click at its middle lands on a character.
            rt.sizeDelta = new Vector2(Mathf.Ceil(_richText.preferredWidth), Mathf.Ceil(_richText.preferredHeight));
            _value = Child(canvas, "PlainText", new Vector2(400, 30)).gameObject.AddComponent<Text>();
            _value.text = _richText.PlainText;
            StartCoroutine(ReportLayout(emoji));
        }

        private System.Collections.IEnumerator ReportLayout(EmojiInRichText emoji)
        {
            // One frame for the canvas to lay the text out, one more for the emoji images to move.
            yield return null;
            yield return null;
            var populator = _richText.CachedTextPopulator;
            Debug.Log("plain text: \"" + _richText.PlainText + "\"");
            var settings = _richText.GetGenerationSettings(true);
            populator.Populate(_richText.Text, ref settings);
            for (var l = 0; l < populator.LineCount; l++)
            {
                var start = populator.Lines[l].startCharIdx;
                var end = l + 1 < populator.LineCount ? populator.Lines[l + 1].startCharIdx : populator.CharacterCount;
                var sb = new StringBuilder();
                for (var i = start; i < end; i++)
                {
                    var c = populator.GetCharacter(i);
                    sb.Append(c.Placeholder.Valid ? "[" + c.Placeholder.Data + "]" : c.Ch == '\n' ? "\\n" : c.Ch.ToString());
                }
                Debug.Log("line " + l + " (top " + F(populator.Lines[l].topY) + ", height " + F(populator.Lines[l].height) + "): \"" + sb + "\"");
            }
            for (var i = 0; i < populator.CharacterCount; i++)
            {
                var c = populator.GetCharacter(i);
                if (string.IsNullOrEmpty(c.Hyperlink) || (i > 0 && populator.GetCharacter(i - 1).Hyperlink == c.Hyperlink)) continue;
                var j = i;
                while (j + 1 < populator.CharacterCount && populator.GetCharacter(j + 1).Hyperlink == c.Hyperlink) j++;
                var box = Rect.MinMaxRect(c.RectExtents.xMin, c.RectExtents.yMin, populator.GetCharacter(j).RectExtents.xMax, c.RectExtents.yMax);
                Debug.Log("link " + c.Hyperlink + " on characters " + i + ".." + j + " at " + R(box));
            }
            foreach (var e in new[] {emoji.Emoji0, emoji.Emoji1})
                if (e.gameObject.activeSelf)
                    Debug.Log(e.name + " at " + F(e.anchoredPosition.x) + "," + F(e.anchoredPosition.y) + " size " + F(e.sizeDelta.x) + "x" + F(e.sizeDelta.y));
        }

        private void BuildInputField(Transform canvas, string[] words)
        {
            var rt = Child(canvas, "Input", new Vector2(300, 40));
            rt.gameObject.AddComponent<Image>();
            var text = Child(rt, "Text", new Vector2(280, 30));
            _richText = text.gameObject.AddComponent<RichText.Core.RichText>();
            var field = rt.gameObject.AddComponent<RichInputField>();
            var contentType = words.Length > 0 ? words[0] : "Standard";
            if (contentType == "Email") contentType = "EmailAddress";
            if (contentType == "Integer" || contentType == "Decimal") contentType += "Number";
            field.contentType = (RichInputField.ContentType) Enum.Parse(typeof(RichInputField.ContentType), contentType, true);
            if (words.Contains("multiline")) field.lineType = RichInputField.LineType.MultiLineNewline;
            field.TextComponent = _richText;
            _value = Child(canvas, "Value", new Vector2(300, 30)).gameObject.AddComponent<Text>();
            field.OnValueChanged.AddListener(v =>
            {
                _value.text = v;
                Debug.Log("value changed: \"" + v + "\"");
            });
            field.OnEndEdit.AddListener(v => Debug.Log("end edit: \"" + v + "\" (shown: \"" + _richText.PlainText + "\")"));
            Debug.Log("input field ready: " + field.contentType + ", validation " + field.characterValidation + ", " + field.lineType);
        }

        private static string F(float f) { return f.ToString("0.#", CultureInfo.InvariantCulture); }
        private static string R(Rect r) { return F(r.xMin) + "," + F(r.yMin) + " " + F(r.width) + "x" + F(r.height); }

        /// <summary>Prints the character and link under a click on the rich text.</summary>
        private class ClickReporter : MonoBehaviour, IPointerClickHandler
        {
            public void OnPointerClick(PointerEventData eventData)
            {
                var richText = GetComponent<RichText.Core.RichText>();
                Vector2 local;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(richText.rectTransform, eventData.position, eventData.pressEventCamera, out local);
                var index = richText.CachedTextPopulator.GetCaretPosition(local);
                if (index < 0)
                {
                    Debug.Log("click at " + F(local.x) + "," + F(local.y) + ": no character");
                    return;
                }
                var c = richText.CachedTextPopulator.GetCharacter(index);
                Debug.Log("click at " + F(local.x) + "," + F(local.y) + ": character " + index + " '" + c.Ch + "'" +
                          (string.IsNullOrEmpty(c.Hyperlink) ? "" : ", link " + c.Hyperlink));
            }
        }
    }
}
