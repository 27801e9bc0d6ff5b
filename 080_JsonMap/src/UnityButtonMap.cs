/*
 * Fills a UnityButton from JSON. After the base ControlMap pass, the text, image and selectable
 * parts go to UnityTextMap, UnityImageMap and ControlSelectableMap. OnDeserialized then runs
 * unless the control is flagged Is3dpControl.
 */
using Autofac;
using SimpleJSON;
using UnityButton;

namespace JsonMap
{
    /// <summary>
    /// Used by several maps in this module, among them the tab, thumbview, time picker and tree
    /// icon maps.
    /// </summary>
    [Register(typeof (IMap), typeof (UnityButton.UnityButton))]
    public class UnityButtonMap : ControlMap
    {
        public const string TextControl = "TextControl";
        public const string ImageControl = "ImageControl";
        public const string ControlSelectable = "ControlSelectable";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            UnityButton.UnityButton item = obj as UnityButton.UnityButton;

            var jsonObj = (JSONObject) jsonNode;
            if (jsonObj.HasKey(TextControl)) new UnityTextMap().PopulateObject(item.TextControl, jsonObj[TextControl]);
            if (jsonObj.HasKey(ImageControl)) new UnityImageMap().PopulateObject(item.ImageControl, jsonObj[ImageControl]);
            if (jsonObj.HasKey(ControlSelectable)) new ControlSelectableMap().PopulateObject(item.ControlSelectable, jsonObj[ControlSelectable]);


            // The hook fires once the three parts are filled, before the calling map's own hook.
            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
