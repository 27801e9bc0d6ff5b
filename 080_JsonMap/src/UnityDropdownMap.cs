/*
 * Fills an existing UnityDropdown from a JSON object. Four child parts are handed to their own
 * maps, the option strings are copied into a new list, and the selected index is set. Every key is
 * optional, so a partial JSON changes only the fields it names. Child maps finish their own
 * post-load step before the dropdown's OnDeserialized call, which always comes last.
 */
using Autofac;
using Common;
using Common._3dpControl;
using System.Collections.Generic;
using UnityDropdown;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnityDropdown.UnityDropdown))]
    public class UnityDropdownMap : ControlMap
    {
        #region Define json key

        public const string ControlSelectable = "ControlSelectable"; // 可选择
        public const string ArrowImageControl = "ArrowImageControl"; // 箭头图像
        public const string TempScrollviewControl = "TempScrollviewControl"; // 选项区域
        public const string LabelTextControl = "LabelTextControl"; // 当前选中项文本
        public const string DropDownStringList = "DropDownStringList"; // 选项列表
        public const string OptionValueIndex = "OptionValueIndex"; // 选中选项

        #endregion

        #region Implement  IMap

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="jsonNode"></param>
        /// <returns></returns>
        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            // This check comes after the base pass, so a non-object node or a null target still
            // goes through the base call and then returns obj unchanged.
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            // A target of any other type becomes null here, so a caller must pass a UnityDropdown
            // whenever the JSON has any of the keys below.
            UnityDropdown.UnityDropdown control = obj as UnityDropdown.UnityDropdown;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(ControlSelectable))
            {
                // The child map's return value is dropped, so the change has to land in the
                // instance the property already holds.
                new ControlSelectableMap().PopulateObject(control.ControlSelectable, jsonObject[ControlSelectable]);
            }

            if (jsonObject.HasKey(ArrowImageControl))
            {
                new UnityImageMap().PopulateObject(control.ArrowImageControl, jsonObject[ArrowImageControl]);
            }

            if (jsonObject.HasKey(TempScrollviewControl))
            {
                new UnityImageMap().PopulateObject(control.TempScrollviewControl, jsonObject[TempScrollviewControl]);
            }

            if (jsonObject.HasKey(LabelTextControl))
            {
                new UnityTextMap().PopulateObject(control.LabelTextControl, jsonObject[LabelTextControl]);
            }

            if (jsonObject.HasKey(DropDownStringList))
            {
                // The cast throws InvalidCastException if the value is not a JSON array. An empty
                // array gives an empty option list.
                JSONArray jsonArray = (JSONArray)jsonObject[DropDownStringList];
                string[] strs = new string[jsonArray.Count];
                for (int i = 0; i < jsonArray.Count; i++)
                {
                    strs[i] = jsonArray[i].Value;
                }
                // Replaces the whole list. For example, ["A","B"] leaves exactly two options,
                // however many there were before.
                control.DropDownStringList = new List<string>(strs);
            }

            if (jsonObject.HasKey(OptionValueIndex))
            {
                // This is written after the list, so when both keys are present the index is set
                // once the new options are in place.
                control.OptionValueIndex = jsonObject[OptionValueIndex].AsInt;
            }
            Control component = obj as Control;
            // The hook is skipped for 3dp controls and runs only after every present key above has
            // been applied.
            if(component != null
                && !component.Is3dpControl)
                component.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
