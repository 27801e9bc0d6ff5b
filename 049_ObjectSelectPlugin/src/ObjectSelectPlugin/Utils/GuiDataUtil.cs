/*
 * Implements IDataUtil for GUI-format pages, whose content is built from IControl components and
 * whose text lives in components implementing IRichTextControl and IRichTextMarker. GetObjectType
 * classifies an object by the nearest IControl on it or its parents, and GetGameObject returns its
 * input unchanged, so the other methods expect go to carry the rich-text interfaces directly. Text
 * queries are forwarded to IRichTextControl and marking calls to IRichTextMarker, each returning a
 * fallback when the interface is missing. Indices are used as given, with no per-element offset.
 */
using Common._3dpControl;
using ObjectSelectPlugin.Scripts;
using System;
using RichTextControl;
using UnityEngine;
using UnityEngine.UI;

namespace ObjectSelectPlugin.Utils
{
    /// <summary>
    /// gui格式书籍的数据操作接口实现类
    /// </summary>
    public class GuiDataUtil : IDataUtil
    {
        public ObjType GetObjectType(GameObject go)
        {
            ObjType type = ObjType.none;
            if (go == null)
                return type;

            // GetComponentInParent includes go itself, so a child object of a control is
            // classified by that control.
            var control = go.GetComponentInParent<IControl>();
            if (control == null)
                return type;

            Type t = control.GetType();
            // Exact type matches are used; any other control type yields none.
            if (t == typeof(ImageControl.ImageControl))
                type = ObjType.image;
            else if (t == typeof(RichTextControl.RichTextControl))
            {
                // The rich-text object is tagged with ObjectSelect once, so later classifications
                // add nothing.
                if (go.GetComponent<ObjectSelect>() == null)
                    go.AddComponent<ObjectSelect>();
                type = ObjType.text;
            }
            else if (t == typeof(VideoPlayerControl.VideoPlayerControl))
                type = ObjType.video;
            else if (t == typeof(ButtonControl.ButtonControl))
            {
                type = ObjType.button;
                // With raycastTarget off, UI raycasts no longer hit the button's label and reach
                // the graphics beneath it.
                var text = go.transform.GetComponentInChildren<Text>();
                if (text != null)
                    text.raycastTarget = false;
            }
            else if (t == typeof(AudioPlayerControl.AudioPlayerControl))
                type = ObjType.audio;
            return type;
        }

        public GameObject GetGameObject(GameObject go)
        {
            // GUI content objects are used as they are, with no child lookup.
            return go;
        }

        public int GetCaretPosition(GameObject go, Vector2 localPos)
        {
            if (go == null)
                return -1;

            // GetComponent with a Type argument accepts an interface, so any component
            // implementing IRichTextControl on go is found; the as cast gives null when there is
            // none.
            var richTextControl = go.GetComponent(typeof(RichTextControl.IRichTextControl)) as RichTextControl.IRichTextControl;
            if (richTextControl == null)
                return -1;

            return richTextControl.GetCaretPosition(localPos);
        }

        public bool IsOverlayText(GameObject go, Vector2 localPos)
        {
            if (go == null)
                return false;

            var richTextControl = go.GetComponent(typeof(RichTextControl.IRichTextControl)) as RichTextControl.IRichTextControl;
            if (richTextControl == null)
                return false;

            return richTextControl.IsOverlayText(localPos);
        }

        public Vector2 GetCharacterPos(GameObject go, int index)
        {
            // The mouse position is the fallback for a null object, a negative index or a missing
            // rich-text control.
            Vector2 pos = Input.mousePosition;
            if (go == null || index < 0)
                return pos;

            var richTextControl = go.GetComponent(typeof(RichTextControl.IRichTextControl)) as RichTextControl.IRichTextControl;
            if (richTextControl != null)
                pos = richTextControl.GetCharacterPos(index);
            return pos;
        }

        public Vector2 GetCharacterSize(GameObject go, int index)
        {
            Vector2 size = Input.mousePosition;
            if (go == null || index < 0)
                return size;

            var richTextControl = go.GetComponent(typeof(RichTextControl.IRichTextControl)) as RichTextControl.IRichTextControl;
            if (richTextControl != null)
                size = richTextControl.GetCharacterSize(index);
            return size;
        }

        public string GetTextContent(GameObject go)
        {
            string text = string.Empty;
            if (go == null)
                return null;

            var txt = go.GetComponent(typeof(RichTextControl.IRichTextControl)) as RichTextControl.IRichTextControl;
            if (txt == null)
                return null;

            // The text comes from the control's PlainText property rather than from a Unity Text.
            text = txt.PlainText;
            return text;
        }

        public string GetTextContent(GameObject go, int startIndex, int endIndex)
        {
            if(startIndex > endIndex)
            {
                Debug.LogError("The startIndex is greater than endIndex");
                return null;
            }

            string text = string.Empty;
            if (go == null)
                return null;

            var txt = go.GetComponent(typeof(RichTextControl.IRichTextControl)) as RichTextControl.IRichTextControl;
            if (txt == null)
                return null;

            text = txt.PlainText;
            if (string.IsNullOrEmpty(text))
                return null;

            // Indices are applied directly to the plain text, inclusive at both ends: startIndex 2
            // and endIndex 4 on "abcdef" give "cde".
            text = text.Substring(startIndex, endIndex - startIndex + 1);
            return text;
        }

        public void SetTextBackgroundColor(GameObject go, Color32 color, int startIndex, int endIndex)
        {
            if (go == null || startIndex < 0 || endIndex < 0 || startIndex > endIndex)
                return ;

            var texMark = go.GetComponent(typeof(RichTextControl.IRichTextMarker)) as RichTextControl.IRichTextMarker;
            if (texMark == null)
                return;

            // The inclusive range is passed to the marker without offset or clamping.
            texMark.SetBgColor(startIndex, endIndex, color);
        }

        /// <summary>
        /// Clears the background only within the inclusive range, after the same validation as
        /// SetTextBackgroundColor.
        /// </summary>
        public void CancelTextBackgroundColor(GameObject go, int startIndex, int endIndex)
        {
            if (go == null || startIndex < 0 || endIndex < 0 || startIndex > endIndex)
                return;

            var textMark = go.GetComponent(typeof(RichTextControl.IRichTextMarker)) as RichTextControl.IRichTextMarker;
            if (textMark == null)
                return;

            textMark.UnBgColor(startIndex, endIndex);
        }

        public void CancelTextBackgroundColor(GameObject go)
        {
            if (go == null)
                return;

            var textMark = go.GetComponent(typeof(RichTextControl.IRichTextMarker)) as RichTextControl.IRichTextMarker;
            if (textMark == null)
                return;

            // This overload clears the background of the whole control.
            textMark.UnBgColor();
        }

        public void SetUnderLine(GameObject go, int startIndex, int endIndex, bool isDotted, Color32 lineColor)
        {
            if (go == null || startIndex < 0 || endIndex < 0 || startIndex > endIndex)
                return;

            var textMark = go.GetComponent(typeof(RichTextControl.IRichTextMarker)) as RichTextControl.IRichTextMarker;
            if (textMark == null)
                return;

            // Underlines the inclusive range through the control's IRichTextMarker.
            textMark.SetUnderline(startIndex, endIndex);
        }

        /// <summary>
        /// Removes underlining only within the given range; the overload below clears all of it.
        /// </summary>
        public void CancelUnderLine(GameObject go, int startIndex, int endIndex)
        {
            if (go == null || startIndex < 0 || endIndex < 0 || startIndex > endIndex)
                return;

            var textMark = go.GetComponent(typeof(RichTextControl.IRichTextMarker)) as RichTextControl.IRichTextMarker;
            if (textMark == null)
                return;

            textMark.UnUnderline(startIndex, endIndex);
        }

        public void CancelUnderLine(GameObject go)
        {
            if (go == null)
                return;

            var textMark = go.GetComponent(typeof(RichTextControl.IRichTextMarker)) as RichTextControl.IRichTextMarker;
            if (textMark == null)
                return;

            // Clears every underline on the control.
            textMark.UnUnderline();
        }
    }
}
