/*
 * Applies a JSON object to an existing ButtonControl after the shared ControlMap pass. Its image,
 * selectable state, text colors, text and icon parts are filled in place through their maps, and
 * the style enum is set directly. When the target is a Control not marked as 3dp, OnDeserialized
 * runs once all keys are applied.
 */
using Common._3dpControl;
using SimpleJSON;
using System;
using Autofac;
using ButtonControl;
using MeldeLor.UI;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(ButtonControl.ButtonControl))]
    public class ButtonControlMap : ControlMap
    {
        #region IMap

        public const string ImageControl = "ImageControl";
        public const string ButtonStyle = "ButtonStyle";
        public const string ControlSelectable = "ControlSelectable";
        public const string TextSelectableColor = "TextSelectableColor";
        public const string TextControl = "TextControl";
        public const string Icon = "Icon";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null) return obj;
            ButtonControl.ButtonControl buttonControl = obj as ButtonControl.ButtonControl;
            JSONObject jO = (JSONObject)jsonNode;
            // Child maps update the existing parts and their return values are dropped, so
            // ImageControl, Icon and the other parts must be non-null when their keys appear.
            if (jO.HasKey(ImageControl)) new ImageControlMap().PopulateObject(buttonControl.ImageControl, jO[ImageControl]);
            // The style name must match an MeldeLor.UI.ButtonStyle member exactly, or
            // ArgumentException is thrown.
            if (jO.HasKey(ButtonStyle)) buttonControl.ButtonStyle = (MeldeLor.UI.ButtonStyle)Enum.Parse(typeof(MeldeLor.UI.ButtonStyle), jO[ButtonStyle].Value);
            if (jO.HasKey(ControlSelectable)) new ControlSelectableMap().PopulateObject(buttonControl.ControlSelectable, jO[ControlSelectable]);
            if (jO.HasKey(TextSelectableColor)) new ColorBlockMap().PopulateObject(buttonControl.TextSelectableColor, jO[TextSelectableColor]);
            if (jO.HasKey(TextControl)) new UnityTextMap().PopulateObject(buttonControl.TextControl, jO[TextControl]);
            // Icon uses ImageControlMap just as ImageControl does, so both accept the same JSON
            // shape.
            if (jO.HasKey(Icon)) new ImageControlMap().PopulateObject(buttonControl.Icon, jO[Icon]);

            Common._3dpControl.Control control =  obj as Common._3dpControl.Control;
            if (control != null && !control.Is3dpControl) control.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
