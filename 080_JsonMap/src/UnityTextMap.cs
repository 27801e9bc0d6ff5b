/*
 * Copies text settings from a JSON object onto an existing UnityText: content, font name, style,
 * sizes, spacing, alignment, colour, overflow modes and best-fit limits. Keys here are lower camel
 * case and matched exactly, so "Text" is ignored where "text" is read. The other control maps use
 * this as their shared text map, passing it their label, title, time and tip parts to fill in
 * place.
 */
using Autofac;
using Common;
using Common._3dpControl;
using System;
using UnityEngine;
using UnityText;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnityText.UnityText))]
    public class UnityTextMap : ControlMap
    {
        #region Define json key

        public const string text = "text"; // 显示的文本

        public const string font = "font"; // 显示的文字字体

        public const string fontStyle = "fontStyle"; // 字体

        public const string fontSize = "fontSize"; // 字体大小

        public const string lineSpacing = "lineSpacing"; // 行距

        public const string alignment = "alignment"; // 对齐

        public const string color = "color"; // 颜色

        public const string horizontalOverflow = "horizontalOverflow"; // 水平溢出

        public const string verticalOverflow = "verticalOverflow"; // 垂直溢出

        public const string resizeTextForBestFit = "resizeTextForBestFit"; // 自动调整字体大小

        public const string resizeTextMaxSize = "resizeTextMaxSize"; // 字体大小最大值

        public const string resizeTextMinSize = "resizeTextMinSize"; // 字体大小最小值

        public const string supportRichText = "supportRichText"; // 支持文本格式

        public const string alignByGeometry = "alignByGeometry"; // 几何图形对齐

        #endregion

        #region Implement interface IMap

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="jsonNode"></param>
        /// <returns></returns>
        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            // Any target other than a UnityText becomes null here, so a caller must match the type
            // whenever one of the keys below is present.
            UnityText.UnityText control = obj as UnityText.UnityText;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(text))
            {
                control.text = jsonObject[text].Value;
            }

            if (jsonObject.HasKey(font))
            {
                // The font is stored as the JSON string it is given.
                control.font = jsonObject[font].Value;
            }

            if (jsonObject.HasKey(fontStyle))
            {
                // FontStyle names are Normal, Bold, Italic and BoldAndItalic. Any other string
                // throws ArgumentException.
                control.fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), jsonObject[fontStyle].Value);
            }

            if (jsonObject.HasKey(fontSize))
            {
                control.fontSize = jsonObject[fontSize].AsInt;
            }

            if (jsonObject.HasKey(lineSpacing))
            {
                // Line spacing is read with AsInt rather than AsFloat, so the JSON value is taken
                // as a whole number.
                control.lineSpacing = jsonObject[lineSpacing].AsInt;
            }

            if (jsonObject.HasKey(alignment))
            {
                // TextAnchor uses names such as "UpperLeft" or "MiddleCenter" for its nine anchor
                // positions.
                control.alignment = (TextAnchor)Enum.Parse(typeof(TextAnchor), jsonObject[alignment].Value);
            }

            if (jsonObject.HasKey(color))
            {
                // ColorMap is given a null target and returns the colour, which is unboxed here.
                control.color = (UnityEngine.Color)new ColorMap().PopulateObject(null, jsonObject[color]);
            }

            if (jsonObject.HasKey(horizontalOverflow))
            {
                // HorizontalWrapMode accepts "Wrap" or "Overflow". VerticalWrapMode below accepts
                // "Truncate" or "Overflow".
                control.horizontalOverflow = (HorizontalWrapMode)Enum.Parse(typeof(HorizontalWrapMode), jsonObject[horizontalOverflow].Value);
            }

            if (jsonObject.HasKey(verticalOverflow))
            {
                control.verticalOverflow = (VerticalWrapMode)Enum.Parse(typeof(VerticalWrapMode), jsonObject[verticalOverflow].Value);
            }

            if (jsonObject.HasKey(resizeTextForBestFit))
            {
                control.resizeTextForBestFit = jsonObject[resizeTextForBestFit].AsBool;
            }

            if (jsonObject.HasKey(resizeTextMaxSize))
            {
                // The best-fit limits are set independently, and this map does not check that the
                // minimum stays below the maximum.
                control.resizeTextMaxSize = jsonObject[resizeTextMaxSize].AsInt;
            }

            if (jsonObject.HasKey(resizeTextMinSize))
            {
                control.resizeTextMinSize = jsonObject[resizeTextMinSize].AsInt;
            }

            if (jsonObject.HasKey(supportRichText))
            {
                control.supportRichText = jsonObject[supportRichText].AsBool;
            }

            if (jsonObject.HasKey(alignByGeometry))
            {
                control.alignByGeometry = jsonObject[alignByGeometry].AsBool;
            }
            // This runs after every text key has been written, so the hook sees the final text and
            // style.
            Control component = obj as Control;
            if(component != null
                && !component.Is3dpControl)
                component.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
