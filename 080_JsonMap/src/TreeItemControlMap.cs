/*
 * Fills a TreeItemControl from JSON by passing its Item key to ButtonControlMap after the base
 * ControlMap pass. It then runs OnDeserialized unless the control is flagged Is3dpControl.
 */
using Autofac;
using ButtonControl;
using SimpleJSON;
using TreeControl;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(TreeItemControl))]
    public class TreeItemControlMap : ControlMap
    {
        public const string Item = "Item";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            TreeItemControl item = obj as TreeItemControl;

            var jsonObj = (JSONObject)jsonNode;
            // The Item target already exists on the control; the map fills it in place, and its
            // return value is unused.
            if (jsonObj.HasKey(Item)) new ButtonControlMap().PopulateObject(item.Item, jsonObj[Item]);

            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
