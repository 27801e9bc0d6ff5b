/*
 * Fills a ThumbviewControl from JSON. After the base ControlMap pass, the Lbtn and Rbtn buttons
 * are filled through UnityButtonMap and Step and ItemSize are assigned. OnDeserialized runs last
 * unless the control is flagged Is3dpControl.
 */
using Autofac;
using BannerControl;
using MeldeLor.UI;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof (IMap), typeof (ThumbviewControl))]
    public class ThumbviewControlMap : ControlMap
    {
        public const string Lbtn = "Lbtn";
        public const string Rbtn = "Rbtn";
        public const string Step = "Step";
        public const string ItemSize = "ItemSize";


        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            ThumbviewControl item = obj as ThumbviewControl;

            var jsonObj = (JSONObject) jsonNode;
            if (jsonObj.HasKey(Lbtn)) new UnityButtonMap().PopulateObject(item.Lbtn, jsonObj[Lbtn]);
            if (jsonObj.HasKey(Rbtn)) new UnityButtonMap().PopulateObject(item.Rbtn, jsonObj[Rbtn]);
            // Step is read as an int here, while TabControlMap reads its own Step key as a float.
            if (jsonObj.HasKey(Step)) item.Step = jsonObj[Step].AsInt;
            // Vector2Map builds the size with no target, and the result is unboxed.
            if (jsonObj.HasKey(ItemSize)) item.ItemSize = (UnityEngine.Vector2) new Vector2Map().PopulateObject(null, jsonObj[ItemSize]);
            
            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
