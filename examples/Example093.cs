using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using MeldeLor.UI;
using MeldeLor.UI.Creator.Creator;
using MeldeLor.UI.Skin.Core;
using MeldeLor.UI.Spin;
using MeldeLor.UI.TextEditor;
using MeldeLor.UI.TextEditor.Interface;
using RichText.Core;
using RichText.InputField;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example093 WIDGET [args]; WIDGET is one of the keys below.
    // Does the caller's part for 093's widgets: builds one through its creator (skinned with its local skin suite) or,
    // for the toast, the calendar and the formatting toolbar, from the part's prefab, under a "Canvas", and prints what
    // it reports.
    //   RichText "<b>Hi</b> <a href=http://x.org>link</a>": the rich text at Canvas/RichText (sized to fit it); prints its
    //     plain text, lines, the quads drawn and links; `click Canvas/RichText` prints the character and link under the pointer (the middle
    //     of the text). Placeholder tags get the images Canvas/RichText/Emoji0 and Emoji1 (EmojiInRichText), whose rects
    //     are printed.
    //   RichInputField Integer|Decimal|Alphanumeric|Name|EmailAddress|Password|Standard [multiline]: an input field at
    //     Canvas/Input; `type Canvas/Input TEXT` types TEXT into it: every change and the end of the edit are printed with
    //     the validated text. Canvas/Value shows the field's text for `screen`.
    //   RichTextEditor [TEXT]: the formatting toolbar at Canvas/RichTextEditor over the rich input field Canvas/Input
    //     holding TEXT; each toolbar control styles the whole text and the tagged text is printed, e.g.
    //     `click Canvas/RichTextEditor/Top/Group/Bold/Button`, `click Canvas/RichTextEditor/Buttom/Hyperlink/Button` then
    //     `type Canvas/RichTextEditor/HyperlinkPanel/InputField http://x.org`.
    public class Example093 : MonoBehaviour
    {
        private static Transform _canvas;

        private static readonly Dictionary<string, Func<string[], GameObject>> Widgets =
            new Dictionary<string, Func<string[], GameObject>>(StringComparer.OrdinalIgnoreCase)
            {
                { "Image", a => new ImageCreator().CreateWithSkins(new ImageLocalSkinSuite { ImageSkinDefine = new ImageSkinDefine { AssetName = "图片_面板_默认" } }) },
                { "Button", a => Listen(new ButtonCreator().CreateWithSkins(new ButtonLocalSkinSuite())) },
                { "MessageBox", MessageBox },
                { "Toast", Toast },
                { "Calendar", Calendar },
                { "TimePicker", a => new TimePickerCreator().CreateWithSkins(new TimePickerLocalSkinSuite()) },
                { "Slider", Slider },
                { "Volume", a => new VolumeCreator().CreateWithSkins(new VolumeLocalSkin()) },
                { "Spin", a => new SpinCreator().CreateWithSkins(new SpinLocalSkinSuite()) },
                { "RichText", a => BuildRichText(a.Length > 0 ? string.Join(" ", a) : "<b>Rich</b> <color value=FF0000>text</color>") },
                { "RichInputField", BuildInputField },
                { "RichTextEditor", BuildTextEditor },
            };

        private void Start()
        {
            var cmd = Environment.GetCommandLineArgs();
            var args = cmd.SkipWhile(w => !w.EndsWith("Example093")).Skip(1).ToArray();
            Func<string[], GameObject> build;
            if (args.Length == 0 || !Widgets.TryGetValue(args[0], out build))
            {
                Debug.Log("usage: --start Examples.Example093 " + string.Join("|", Widgets.Keys.ToArray()) + " [args]");
                return;
            }
            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            _canvas = canvas.transform;
            var widget = build(args.Skip(1).ToArray());
            widget.transform.SetParent(canvas.transform, false);
            Debug.Log(widget.name + " built");
        }

        private static GameObject Listen(GameObject button)
        {
            button.GetComponent<Button>().onClick.AddListener(() => Debug.Log("onClick"));
            return button;
        }

        // The box wires its buttons in Awake, as a box instantiated from a saved template does; the creator's object is
        // that template. Its buttons are all named "Button": each is named by its caption so that `click` can tell them apart.
        private static GameObject MessageBox(string[] args)
        {
            var template = new MessageBoxCreator().Create();
            foreach (var button in template.GetComponent<MessageBox>().Buttons)
                button.name = button.GetComponentInChildren<Text>().text;
            var box = Instantiate(template);
            box.name = template.name;
            DestroyImmediate(template);
            box.GetComponent<MessageBox>().ClickEvent.AddListener(index => Debug.Log("ClickEvent " + index));
            return box;
        }

        // Toast [text] [seconds]
        private static GameObject Toast(string[] args)
        {
            var toast = Instantiate(Resources.Load<GameObject>("MeldeLor/Toast"));
            toast.name = "Toast";
            new ToastLocalSkin().Apply(toast);
            var seconds = args.Length > 1 ? float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture) : 1.5f;
            toast.GetComponent<Toast>().ShowText(args.Length > 0 ? args[0] : "提示", seconds);
            return toast;
        }

        // Calendar [Solar|Lunar|WithFlag] [yyyy-mm-dd]
        private static GameObject Calendar(string[] args)
        {
            var go = Instantiate(Resources.Load<GameObject>("MeldeLor/Calendar"));
            go.name = "Calendar";
            var calendar = go.GetComponent<MeldeLor.UI.Calendar.Calendar>();
            calendar.OnSelectedDateTime.AddListener(d => Debug.Log("OnSelectedDateTime " + d.ToDateTime().ToString("yyyy-MM-dd")));
            if (args.Length > 0) calendar.CurrentStyle = (MeldeLor.UI.Calendar.Calendar.Style)Enum.Parse(typeof(MeldeLor.UI.Calendar.Calendar.Style), args[0], true);
            if (args.Length > 1)
            {
                // The year range must hold the date; the calendar takes today's range only when none is set.
                var date = DateTime.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);
                calendar.MaxYear = date.Year + 5;
                calendar.MinYear = date.Year - 5;
                calendar.CurrentDateTime = new MeldeLor.UI.Calendar.Calendar.CalendarDateTime(date);
            }
            return go;
        }

        // Slider [Normal|CircleNode|RectangleNode]
        private static GameObject Slider(string[] args)
        {
            var go = new SliderCreator().CreateWithSkins(new SliderLocalSkinSuite());
            var slider = go.GetComponent<SliderExtension>();
            slider.ShowInputField = true;
            if (args.Length > 0) slider.StyleEnum = (SliderStyle)Enum.Parse(typeof(SliderStyle), args[0], true);
            slider.OnValueChanged.AddListener(v => Debug.Log("OnValueChanged " + v));
            return go;
        }

        private static RectTransform Child(Transform parent, string name, Vector2 size)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rt = go.GetComponent<RectTransform>();
            rt.SetParent(parent, false);
            rt.sizeDelta = size;
            return rt;
        }

        private static GameObject BuildRichText(string text)
        {
            var rt = Child(_canvas, "RichText", new Vector2(400, 200));
            var emoji0 = Child(rt, "Emoji0", new Vector2(30, 30));
            var emoji1 = Child(rt, "Emoji1", new Vector2(30, 30));
            emoji0.gameObject.AddComponent<Image>();
            emoji1.gameObject.AddComponent<Image>();
            var richText = rt.gameObject.AddComponent<RichText.Core.RichText>();
            var emoji = rt.gameObject.AddComponent<EmojiInRichText>();
            emoji.Emoji0 = emoji0;
            emoji.Emoji1 = emoji1;
            richText.Text = text;
            rt.gameObject.AddComponent<ClickReporter>();
            // Sized to the text, so a click at its middle lands on a character.
            rt.sizeDelta = new Vector2(Mathf.Ceil(richText.preferredWidth), Mathf.Ceil(richText.preferredHeight));
            Child(_canvas, "PlainText", new Vector2(400, 30)).gameObject.AddComponent<Text>().text = richText.PlainText;
            rt.gameObject.AddComponent<LayoutReporter>();
            return rt.gameObject;
        }

        private static GameObject BuildInputField(string[] words)
        {
            var field = NewInputField();
            var contentType = words.Length > 0 ? words[0] : "Standard";
            if (contentType == "Email") contentType = "EmailAddress";
            if (contentType == "Integer" || contentType == "Decimal") contentType += "Number";
            field.contentType = (RichInputField.ContentType) Enum.Parse(typeof(RichInputField.ContentType), contentType, true);
            if (words.Contains("multiline")) field.lineType = RichInputField.LineType.MultiLineNewline;
            var value = Child(_canvas, "Value", new Vector2(300, 30)).gameObject.AddComponent<Text>();
            field.OnValueChanged.AddListener(v =>
            {
                value.text = v;
                Debug.Log("value changed: \"" + v + "\"");
            });
            field.OnEndEdit.AddListener(v => Debug.Log("end edit: \"" + v + "\" (shown: \"" + field.TextComponent.PlainText + "\")"));
            Debug.Log("input field ready: " + field.contentType + ", validation " + field.characterValidation + ", " + field.lineType);
            return field.gameObject;
        }

        private static RichInputField NewInputField()
        {
            var rt = Child(_canvas, "Input", new Vector2(300, 40));
            rt.gameObject.AddComponent<Image>();
            var text = Child(rt, "Text", new Vector2(280, 30));
            var richText = text.gameObject.AddComponent<RichText.Core.RichText>();
            var field = rt.gameObject.AddComponent<RichInputField>();
            field.TextComponent = richText;
            return field;
        }

        // RichTextEditor [TEXT]
        private static GameObject BuildTextEditor(string[] words)
        {
            var field = NewInputField();
            field.Text = words.Length > 0 ? string.Join(" ", words) : "Hello";
            var toolbar = Instantiate(Resources.Load<GameObject>("MeldeLor/RichTextEditor"));
            toolbar.name = "RichTextEditor";
            var editor = new RichTextEditor(toolbar.transform);
            editor.Initialization();
            IFontMgr fonts = editor;
            fonts.AddFont("Arial");
            fonts.AddFont("SimHei");
            editor.RichText = new WholeText(field);
            return toolbar;
        }

        private static string F(float f) { return f.ToString("0.#", CultureInfo.InvariantCulture); }
        private static string R(Rect r) { return F(r.xMin) + "," + F(r.yMin) + " " + F(r.width) + "x" + F(r.height); }

        /// <summary>The toolbar's edits applied to the whole text of a rich input field, printed with the tagged text.</summary>
        private class WholeText : IRichText
        {
            private readonly RichInputField _field;

            public WholeText(RichInputField field) { _field = field; }

            private int Last => Math.Max(0, _field.TextComponent.PlainText.Length - 1);

            private void Apply(string call, Action<int, int> edit)
            {
                edit(0, Last);
                Debug.Log(call + " -> " + _field.Text);
            }

            public void SetFont(string fontName) { Apply("SetFont " + fontName, (s, e) => _field.SetFont(s, e, fontName)); }
            public void SetFontSize(int fontSize) { Apply("SetFontSize " + fontSize, (s, e) => _field.SetSize(s, e, fontSize)); }
            public void SetBold(bool on) { Apply("SetBold " + on, (s, e) => { if (on) _field.SetBold(s, e); else _field.UnBold(s, e); }); }
            public void SetItalic(bool on) { Apply("SetItalic " + on, (s, e) => { if (on) _field.SetItalic(s, e); else _field.UnItalic(s, e); }); }
            public void SetUnderline(bool on) { Apply("SetUnderline " + on, (s, e) => { if (on) _field.SetUnderline(s, e); else _field.UnUnderline(s, e); }); }
            public void SetStrike(bool on) { Apply("SetStrike " + on, (s, e) => { if (on) _field.SetStrike(s, e); else _field.UnStrike(s, e); }); }
            public void SetFontColor(Color color) { Apply("SetFontColor " + color, (s, e) => _field.SetColor(s, e, color)); }
            public void SetBackgroundColor(Color color) { Apply("SetBackgroundColor " + color, (s, e) => _field.SetBgColor(s, e, color)); }
            public void UnBackgroundColor() { Apply("UnBackgroundColor", _field.UnBgColor); }
            public string GetHyperlink() { return _field.GetHyperlink(0, Last) ?? ""; }
            public void SetHyperlink(string link) { Apply("SetHyperlink " + link, (s, e) => _field.SetHyperlink(s, e, link)); }
            public void UnHyperlink() { Apply("UnHyperlink", _field.UnHyperlink); }
            public void SetCharSpacing(float value) { _field.TextComponent.CharSpacing = value; Debug.Log("SetCharSpacing " + F(value)); }
            public void SetSupMark(bool on) { Apply("SetSupMark " + on, (s, e) => { if (on) _field.SetSup(s, e); else _field.UnSup(s, e); }); }
            public void SetSubMark(bool on) { Apply("SetSubMark " + on, (s, e) => { if (on) _field.SetSub(s, e); else _field.UnSub(s, e); }); }
        }

        /// <summary>Prints the rich text's plain text, lines, links and emoji images once it is laid out.</summary>
        private class LayoutReporter : MonoBehaviour
        {
            private IEnumerator Start()
            {
                // One frame for the canvas to lay the text out, one more for the emoji images to move.
                yield return null;
                yield return null;
                var richText = GetComponent<RichText.Core.RichText>();
                var emoji = GetComponent<EmojiInRichText>();
                var populator = richText.CachedTextPopulator;
                Debug.Log("plain text: \"" + richText.PlainText + "\"");
                var settings = richText.GetGenerationSettings(true);
                populator.Populate(richText.Text, ref settings);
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
                Debug.Log("drawn: " + GetComponentsInChildren<CanvasRenderer>().Where(r => r.GetMesh() != null).Sum(r => r.GetMesh().vertexCount) / 4
                    + " quads (glyphs, lines under or through them, the letters of pinyin over them)");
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
        }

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
