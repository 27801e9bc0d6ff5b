/*
 * Fills a TextEditorToggleItemControl from JSON. After the base ControlMap pass, its button goes
 * to SimpleButtonMap and its frame and image go to UnityImageMap. OnDeserialized runs last for
 * controls not flagged Is3dpControl.
 */
using Autofac;
using SimpleJSON;
using TextEditorControl;

namespace JsonMap
{
    /// <summary>
    /// Used by TextEditorControlMap for each formatting and alignment toggle, such as Bold and
    /// LeftAlign.
    /// </summary>
    [Register(typeof (IMap), typeof (TextEditorControl.TextEditorToggleItemControl))]
    public class TextEditorToggleItemControlMap : ControlMap
    {
        public const string Button = "Button";
        public const string Frame = "Frame";
        public const string Image = "Image";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            TextEditorToggleItemControl item = obj as TextEditorToggleItemControl;

            var jsonObj = (JSONObject) jsonNode;
            if (jsonObj.HasKey(Button)) new SimpleButtonMap().PopulateObject(item.Button, jsonObj[Button]);
            // Frame and Image are separate image parts, each filled only when its key is present.
            if (jsonObj.HasKey(Frame)) new UnityImageMap().PopulateObject(item.Frame, jsonObj[Frame]);
            if (jsonObj.HasKey(Image)) new UnityImageMap().PopulateObject(item.Image, jsonObj[Image]);

            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
