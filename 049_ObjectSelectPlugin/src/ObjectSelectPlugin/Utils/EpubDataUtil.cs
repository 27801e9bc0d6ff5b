/*
 * Implements IDataUtil for EPUB pages, where each content block is an
 * ElementObjectManager.ElementBase with a Unity UI Text, AudioPlayer or VideoPlayer beneath it.
 * GetObjectType classifies an object by the element type on it, GetGameObject then steps down to
 * the child that holds the content, and the caret, position and text queries act on that Text
 * through RichTextUtils. Selection indices are numbered across elements, so the range methods
 * subtract the element's textBeginIndex and clamp to the Text's length before reading a substring
 * or placing background and underline marks through a TextMarkEffect, which is added to the Text
 * on first use.
 */
using EpubFactory.Scripts.ElementObject;
using ObjectSelectPlugin.Scripts;
using MeldeLor.UI;
using System;
using System.Text.RegularExpressions;
using UICommon;
using UnityEngine;
using UnityEngine.UI;

namespace ObjectSelectPlugin.Utils
{
    /// <summary>
    /// epub格式书籍的数据操作接口实现类
    /// </summary>
    public class EpubDataUtil : IDataUtil
    {
        public ObjType GetObjectType(GameObject go)
        {
            ObjType type = ObjType.none;
            if (go == null) return type;
            //文本或音视频对象本体（无ElementBase根对象）
            var element = go.GetComponent<ElementObjectManager.ElementBase>();
            // An object without ElementBase is treated as bare content: it counts as text if it or
            // a descendant has a Text, and as none otherwise.
            if (element == null)
            {
                if (go.GetComponentInChildren<Text>())
                    type = ObjType.text;
                return type;
            }

            // Exact type matches are used, so an element type not listed here yields none.
            var etype = element.GetType();
            if (etype == typeof(ElementObjectManager.Element_Text))
            {
                var text = go.GetComponentInChildren<Text>();
                // The Text is tagged with the ObjectSelect marker the first time it is classified;
                // later calls find it and add nothing.
                if (text.gameObject.GetComponent<ObjectSelect>() == null)
                    text.gameObject.AddComponent<ObjectSelect>();
                type = ObjType.text;
            }
            else if (etype == typeof(ElementObjectManager.Element_Audio))
                type = ObjType.audio;
            else if (etype == typeof(Element_Video))
                type = ObjType.video;
            else if (etype == typeof(ElementObjectManager.Element_3DModel))
                type = ObjType.model;
            return type;
        }

        public GameObject GetGameObject(GameObject go)
        {
            if (go == null)
                return null;

            // Classification goes through GetObjectType, so resolving a text element also tags its
            // Text; model and unknown types are returned unchanged.
            ObjType type = GetObjectType(go);
            if (type == ObjType.text)
            {
                var text = go.GetComponentInChildren<Text>();
                if (text != null)
                    go = text.gameObject;
            }
            else if (type == ObjType.video)
            {
                var video = go.GetComponentInChildren<VideoPlayer>();
                if (video != null)
                    go = video.gameObject;
            }
            else if (type == ObjType.audio)
            {
                var audio = go.GetComponentInChildren<AudioPlayer>();
                if (audio != null)
                    go = audio.gameObject;
            }
            return go;
        }

        public int GetCaretPosition(GameObject go, UnityEngine.Vector2 pos)
        {
            if (go == null)
                return -1;

            // GetComponent, not GetComponentInChildren, is used, so go must already be the Text
            // object, as GetGameObject returns; an element root gives -1.
            var text = go.GetComponent<Text>();
            if (text == null)
                return -1;
            return RichTextUtils.GetCaretPosition(text, pos);
        }

        public bool IsOverlayText(GameObject go, UnityEngine.Vector2 localPos)
        {
            if (go == null)
                return false;

            // Like GetCaretPosition, this expects the Text object itself rather than its element
            // root.
            var text = go.GetComponent<Text>();
            if (text == null)
                return false;
            return RichTextUtils.IsOverlayText(text, localPos);
        }

        public UnityEngine.Vector2 GetCharacterPos(GameObject go, int index)
        {
            // The mouse position is the fallback for a null object, a negative index or a missing
            // Text.
            UnityEngine.Vector2 pos = Input.mousePosition;
            if (go == null || index < 0)
                return pos;

            var txt = go.GetComponentInChildren<Text>();
            if (txt == null)
                return pos;
            // An out argument is always assigned by the callee, so once this call runs the
            // mouse-position fallback is replaced.
            RichTextUtils.GetCharacterPos(txt, index, out pos);
            return pos;
        }

        public UnityEngine.Vector2 GetCharacterSize(GameObject go, int index)
        {
            UnityEngine.Vector2 size = Input.mousePosition;
            if (go == null || index < 0)
                return size;

            var txt = go.GetComponentInChildren<Text>();
            if (txt == null)
                return size;

            // As in GetCharacterPos, the out argument overwrites the fallback once RichTextUtils
            // is called.
            RichTextUtils.GetCharacterSize(txt, index, out size);

            return size;
        }

        public string GetTextContent(GameObject go)
        {
            string text = string.Empty;
            if (go == null)
                return null;

            var txt = go.GetComponent<Text>();
            if (txt == null)
                return null;

            // This overload needs go to be the Text object itself, while the range overload also
            // accepts an ancestor because it searches children.
            text = RichTextUtils.PlainText(txt);
            return text;
        }

        public string GetTextContent(GameObject go, int startIndex, int endIndex)
        {
            string text = string.Empty;
            if (startIndex > endIndex)
            {
                Debug.LogError("The startIndex is greater than endIndex");
                return null;
            }
            var txt = go.GetComponentInChildren<Text>();
            if (txt == null)
                return null;
            text = txt.text;

            if (string.IsNullOrEmpty(text))
                return null;
            //需要去除调文本中的tag
            //原始的文本是带有文本类型的tag
            //需要去除不相关的tag隔间的内容
            text = Regex.Replace(text, "<[^>]*>", "", RegexOptions.IgnoreCase);
            // After tag stripping, indices count only the characters outside the <...> spans:
            // "<b>ab</b>c" becomes "abc", with length 3.
            var element = go.GetComponentInParent<ElementObjectManager.ElementBase>();
            if (element == null)
                return null;

            //首先判断当前文本从第几个字符开始计数
            int beginIndex = element.textBeginIndex;
            // A negative textBeginIndex is treated as having no valid offset, so nothing is
            // returned.
            if (beginIndex < 0)
                return null;

            //判断选择范围是否是当前文本范围
            int length = text.Length - 1;
            // length is the last valid local index; the range is rejected only if it lies wholly
            // before or after this element's span. Example: beginIndex 10 with "abcde" (length 4)
            // covers 10..14, so 12..20 passes and 15..20 returns null.
            if (startIndex > length + beginIndex || endIndex < beginIndex)
                return null;

            //确定当前文本的起始位置
            if (beginIndex > 0)
            {
                // Converts shared indices to local ones: with beginIndex 10, the range 12..20
                // becomes 2..10.
                startIndex -= beginIndex;
                endIndex -= beginIndex;
            }

            if (startIndex < 0)
                startIndex = 0;

            // The end is clamped to the last character, so 2..10 on "abcde" becomes 2..4; a start
            // before this element was raised to 0 just above.
            if (length < endIndex)
                endIndex = length;

            // Substring takes a length, hence the +1 for the inclusive end: 2..4 gives length 3
            // and returns "cde".
            text = text.Substring(startIndex, endIndex - startIndex + 1);
            return text;
        }

        public void SetTextBackgroundColor(GameObject go, Color32 color, int startIndex, int endIndex)
        {
            // Unlike GetTextContent, negative or reversed indices are rejected here before any
            // offset is applied.
            if (go == null || startIndex < 0 || endIndex < 0 || startIndex > endIndex)
                return;

            var txt = go.GetComponentInChildren<Text>();
            if (txt == null || string.IsNullOrEmpty(txt.text))
                return;

            // The effect component is attached to the Text on first use and reused afterwards.
            var textMask = txt.GetComponent<TextMarkEffect>();
            if (textMask == null)
                textMask = txt.gameObject.AddComponent<TextMarkEffect>();

            var element = go.GetComponentInParent<ElementObjectManager.ElementBase>();
            if (element == null)
                return;

            //首先判断当前文本从第几个字符开始计数
            int beginIndex = element.textBeginIndex;
            if (beginIndex < 0)
                return;

            //判断选择范围是否是当前文本范围
            int length = txt.text.Length - 1;
            // Here length comes from txt.text with any tags included, whereas GetTextContent
            // measures the stripped text; the offset and clamp steps that follow are the same.
            if (startIndex > length + beginIndex || endIndex < beginIndex)
                return;

            //确定当前文本的起始位置
            if (beginIndex > 0)
            {
                startIndex -= beginIndex;
                endIndex -= beginIndex;
            }

            if (startIndex < 0)
                startIndex = 0;

            if (length < endIndex)
                endIndex = length;

            // The local inclusive range is handed to the TextMarkEffect for painting.
            textMask.SetBgColor(startIndex, endIndex, color);
        }

        public void CancelTextBackgroundColor(GameObject go)
        {
            if (go == null)
                return;

            var txt = go.GetComponentInChildren<Text>();
            if (txt == null || string.IsNullOrEmpty(txt.text))
                return;

            var textMark = txt.GetComponent<TextMarkEffect>();
            // Cancelling on a Text that never had marks still adds the effect component before
            // clearing it.
            if (textMark == null)
                textMark = txt.gameObject.AddComponent<TextMarkEffect>();
            textMark.UnBgColor();
        }

        public void SetUnderLine(GameObject go, int startIndex, int endIndex, bool isDotted, Color32 lineColor)
        {
            // Uses the same validation, textBeginIndex offset and clamping as
            // SetTextBackgroundColor.
            if (go == null || startIndex < 0 || endIndex < 0 || startIndex > endIndex)
                return;

            var txt = go.GetComponentInChildren<Text>();
            if (txt == null || string.IsNullOrEmpty(txt.text))
                return;

            var textMask = txt.GetComponent<TextMarkEffect>();
            if (textMask == null)
                textMask = txt.gameObject.AddComponent<TextMarkEffect>();

            var element = go.GetComponentInParent<ElementObjectManager.ElementBase>();
            if (element == null)
                return;

            //首先判断当前文本从第几个字符开始计数
            int beginIndex = element.textBeginIndex;
            if (beginIndex < 0)
                return;

            //判断选择范围是否是当前文本范围
            int length = txt.text.Length - 1;
            if (startIndex > length + beginIndex || endIndex < beginIndex)
                return;

            //确定当前文本的起始位置
            if (beginIndex > 0)
            {
                startIndex -= beginIndex;
                endIndex -= beginIndex;
            }

            if (startIndex < 0)
                startIndex = 0;

            if (length < endIndex)
                endIndex = length;

            // Only the range and colour are handed to the effect.
            textMask.SetUnderline(startIndex, endIndex, lineColor);
        }

        public void CancelUnderLine(GameObject go)
        {
            if (go == null)
                return;

            var txt = go.GetComponentInChildren<Text>();
            if (txt == null || string.IsNullOrEmpty(txt.text))
                return;

            var textMask = txt.GetComponent<TextMarkEffect>();
            if (textMask == null)
                textMask = txt.gameObject.AddComponent<TextMarkEffect>();

            // Removes every underline on this Text at once.
            textMask.UnUnderline();
        }
    }
}
