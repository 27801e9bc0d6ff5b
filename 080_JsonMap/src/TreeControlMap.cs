/*
 * Fills a TreeControl from JSON. The root, node and leaf templates each go through
 * TreeItemControlMap, the icon goes through TreeIconControlMap, and Indent is set as an int. The
 * nested maps run their own OnDeserialized hooks before this control's hook runs at the end,
 * unless the control is flagged Is3dpControl.
 */
using Autofac;
using SimpleJSON;
using TreeControl;

namespace JsonMap
{
    [Register(typeof (IMap), typeof (TreeControl.TreeControl))]
    public class TreeControlMap : ControlMap
    {
        public const string RootTemplate = "RootTemplate";
        public const string NodeTemplate = "NodeTemplate";
        public const string LeafTemplate = "LeafTemplate";
        public const string TreeIcon = "TreeIcon";
        public const string Indent = "Indent";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            TreeControl.TreeControl item = obj as TreeControl.TreeControl;

            var jsonObj = (JSONObject) jsonNode;
            // Three separate template objects share one map type; a missing key leaves that
            // template as it was.
            if (jsonObj.HasKey(RootTemplate)) new TreeItemControlMap().PopulateObject(item.RootTemplate, jsonObj[RootTemplate]);
            if (jsonObj.HasKey(NodeTemplate)) new TreeItemControlMap().PopulateObject(item.NodeTemplate, jsonObj[NodeTemplate]);
            if (jsonObj.HasKey(LeafTemplate)) new TreeItemControlMap().PopulateObject(item.LeafTemplate, jsonObj[LeafTemplate]);
            if (jsonObj.HasKey(TreeIcon)) new TreeIconControlMap().PopulateObject(item.TreeIcon, jsonObj[TreeIcon]);
            // Indent is read as an int, and no unit or range is applied here.
            if (jsonObj.HasKey(Indent)) item.Indent = jsonObj[Indent].AsInt;
            
            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
