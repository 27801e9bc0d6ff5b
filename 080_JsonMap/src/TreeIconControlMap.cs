/*
 * Fills a TreeIconControl from JSON. After the base ControlMap pass, the Expanded and Collapsed
 * buttons are each filled through UnityButtonMap. OnDeserialized then runs unless the control is
 * flagged Is3dpControl.
 */
using Autofac;
using SimpleJSON;
using TreeControl;

namespace JsonMap
{
    [Register(typeof (IMap), typeof (TreeIconControl))]
    public class TreeIconControlMap : ControlMap
    {
        public const string Expanded = "Expanded";
        public const string Collapsed = "Collapsed";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            TreeIconControl item = obj as TreeIconControl;

            var jsonObj = (JSONObject) jsonNode;
            // Each button's UnityButtonMap fills its text, image and selectable parts and may run
            // the button's own hook first.
            if (jsonObj.HasKey(Expanded)) new UnityButtonMap().PopulateObject(item.Expanded, jsonObj[Expanded]);
            if (jsonObj.HasKey(Collapsed)) new UnityButtonMap().PopulateObject(item.Collapsed, jsonObj[Collapsed]);
            
            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
