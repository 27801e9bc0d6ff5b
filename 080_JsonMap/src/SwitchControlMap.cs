/*
 * Fills a SwitchControl from a JSON object. The base ControlMap handles the shared control keys,
 * and then the nested UnityToggle object is handed to UnityToggleMap. The control's OnDeserialized
 * hook runs last unless the control is flagged Is3dpControl.
 */
using Autofac;
using MeldeLor.UI;
using SimpleJSON;
using SwitchControl;
using UnityEngine;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(global::SwitchControl.SwitchControl))]
    public class SwitchControlMap : ControlMap
    {
        public const string UnityToggle = "UnityToggle";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            // Runs before the type check, so the base map sees every node, including non-object
            // ones.
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            SwitchControl.SwitchControl control = obj as SwitchControl.SwitchControl;

            var jsonObj = (JSONObject) jsonNode;
            if (jsonObj.HasKey(UnityToggle)) new UnityToggleMap().PopulateObject(control.UnityToggle, jsonObj[UnityToggle]);

            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
