/*
 * Copies tab control settings from a JSON object onto an existing TabControl. After the base
 * ControlMap pass, the two array keys first size the option and container lists through
 * IListNestedControlDeserialize and then fill each entry with UnityToggleMap or
 * ContainerControlMap. Single nested parts go to image and button maps, and scalar or enum keys
 * are assigned directly. A key that is absent leaves the matching property untouched.
 * OnDeserialized runs once at the end, after every nested part has been filled.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Newtonsoft.Json.Linq;
using MeldeLor.UI;
using SimpleJSON;
using TabControl;
using UICommon;
using UnityEngine;

namespace JsonMap
{
    /// <summary>
    /// Links this map to TabControl as an IMap; the string constants below are the JSON key names
    /// that PopulateObject reads.
    /// </summary>
    [Register(typeof (IMap), typeof (TabControl.TabControl))]
    public class TabControlMap : ControlMap
    {
        public const string OptionList = "OptionList";
        public const string ContainerList = "ContainerList";
        public const string OptionBackground = "OptionBackground";
        public const string PreviousIndexBtn = "PreviousIndexBtn";
        public const string NextIndexBtn = "NextIndexBtn";
        public const string Step = "Step";
        public const string Direction = "Direction";
        public const string OptionSizeType = "OptionSizeType";
        public const string OptionSize = "OptionSize";
        public const string HorizontalPosition = "HorizontalPosition";
        public const string VerticalPosition = "VerticalPosition";
        public const string CurrentSelectedIndex = "CurrentSelectedIndex";
        public const string OptionSpacing = "OptionSpacing";
        public const string AutoExpandTabcontrolSize = "AutoExpandTabcontrolSize";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            TabControl.TabControl item = obj as TabControl.TabControl;

            var jsonObj = (JSONObject) jsonNode;
            // The count is passed before the loop indexes OptionList, so after the call the list
            // must hold at least list.Count entries. For example, three JSON entries give a count
            // of 3, and entries 0, 1 and 2 are then filled in order.
            if (jsonObj.HasKey(OptionList))
            {
                var list = (JSONArray) jsonObj[OptionList];
                ((IListNestedControlDeserialize) item).OnListNestedControlDeserialize(typeof (List<UnityToggle.UnityToggle>),
                    string.Empty, null, list.Count, null);
                for (var i = 0; i < list.Count; i++)
                    new UnityToggleMap().PopulateObject(item.OptionList[i], list[i]);
            }
            // Uses the same two steps as OptionList, for the container list, with
            // ContainerControlMap filling each entry.
            if (jsonObj.HasKey(ContainerList))
            {
                var list = (JSONArray) jsonObj[ContainerList];
                ((IListNestedControlDeserialize) item).OnListNestedControlDeserialize(typeof (List<ContainerControl.ContainerControl>),
                    string.Empty, null, list.Count, null);
                for (var i = 0; i < list.Count; i++)
                    new ContainerControlMap().PopulateObject(item.ContainerList[i], list[i]);
            }
            if (jsonObj.HasKey(OptionBackground)) new UnityImageMap().PopulateObject(item.OptionBackground, jsonObj[OptionBackground]);
            if (jsonObj.HasKey(PreviousIndexBtn)) new UnityButtonMap().PopulateObject(item.PreviousIndexBtn, jsonObj[PreviousIndexBtn]);
            if (jsonObj.HasKey(NextIndexBtn)) new UnityButtonMap().PopulateObject(item.NextIndexBtn, jsonObj[NextIndexBtn]);
            if (jsonObj.HasKey(Step)) item.Step = jsonObj[Step].AsFloat;
            // Enum.Parse takes the member name as text and throws ArgumentException on a name the
            // enum does not define; the same holds for the other enum keys below.
            if (jsonObj.HasKey(Direction)) item.Direction = (MeldeLor.UI.Direction) Enum.Parse(typeof (MeldeLor.UI.Direction), jsonObj[Direction].Value);
            if (jsonObj.HasKey(OptionSizeType))
                item.OptionSizeType = (MeldeLor.UI.OptionSizeType) Enum.Parse(typeof (MeldeLor.UI.OptionSizeType), jsonObj[OptionSizeType].Value);
            // Vector2Map gets null as its target, and the object it returns is unboxed into the
            // new size.
            if (jsonObj.HasKey(OptionSize)) item.OptionSize = (Vector2) new Vector2Map().PopulateObject(null, jsonObj[OptionSize]);
            if (jsonObj.HasKey(HorizontalPosition))
                item.HorizontalPosition = (MeldeLor.UI.HorizontalPosition) Enum.Parse(typeof (MeldeLor.UI.HorizontalPosition), jsonObj[HorizontalPosition].Value);
            if (jsonObj.HasKey(VerticalPosition))
                item.VerticalPosition = (MeldeLor.UI.VerticalPosition) Enum.Parse(typeof (MeldeLor.UI.VerticalPosition), jsonObj[VerticalPosition].Value);
            if (jsonObj.HasKey(CurrentSelectedIndex)) item.CurrentSelectedIndex = jsonObj[CurrentSelectedIndex].AsInt;
            if (jsonObj.HasKey(OptionSpacing)) item.OptionSpacing = jsonObj[OptionSpacing].AsFloat;
            if (jsonObj.HasKey(AutoExpandTabcontrolSize)) item.AutoExpandTabcontrolSize = jsonObj[AutoExpandTabcontrolSize].AsBool;


            // Runs after all keys are applied, so the hook sees the finished state; controls
            // flagged Is3dpControl skip it.
            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
