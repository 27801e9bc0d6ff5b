/*
 * Populates a number-input control from a SimpleJSON object. The plus and minus buttons, the input
 * field and its colour block go to nested maps that write into the existing children, and the
 * style and value type are parsed from enum names. The interactable flag is read as a bool, and
 * the range, step, current value and button sizes as floats. Assignments follow code order, not
 * JSON key order, so when all three keys are present the minimum and maximum are stored before the
 * current value.
 */
using System;

using UnityEngine;

using Autofac;
using SimpleJSON;
using NumberInputControl;
using MeldeLor.UI;
using ValueType = MeldeLor.UI.NumberInput.ValueType;

namespace JsonMap
{
    /// <summary>
    /// 数字输入框控件json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(NumberInputControl.NumberInputControl))]
    public class NumberInputControlMap : ControlMap
    {
        /// <summary>
        /// 加号按按钮类型
        /// </summary>
        public const string BtnPlus = "BtnPlus";

        /// <summary>
        /// 减号按按钮类型
        /// </summary>
        public const string BtnMinus = "BtnMinus";

        /// <summary>
        /// 输入框类型
        /// </summary>
        public const string Input = "Input";

        /// <summary>
        /// 控件风格
        /// </summary>
        public const string Style = "Style";

        /// <summary>
        /// 输入框数据类型
        /// </summary>
        public const string ValueType = "ValueType";

        /// <summary>
        /// 按钮是否有效
        /// </summary>
        public const string Interactable = "Interactable";

        /// <summary>
        /// 最小值
        /// </summary>
        public const string MinValue = "MinValue";

        /// <summary>
        /// 最大值
        /// </summary>
        public const string MaxValue = "MaxValue";

        /// <summary>
        /// 步进值
        /// </summary>
        public const string StepValue = "StepValue";

        /// <summary>
        /// 当前值
        /// </summary>
        public const string CurrentValue = "CurrentValue";

        /// <summary>
        /// 宽松型风格的加减键尺寸
        /// </summary>
        public const string LooseMinusSize = "LooseMinusSize";

        /// <summary>
        /// 宽松型风格的加减键尺寸
        /// </summary>
        public const string LoosePlusSize = "LoosePlusSize";

        /// <summary>
        /// 紧凑型风格的加减键尺寸
        /// </summary>
        public const string CompactMinusAndPlusSize = "CompactMinusAndPlusSize";

        /// <summary>
        /// 输入框颜色
        /// </summary>
        public const string InputTextColorBlock = "InputTextColorBlock";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            NumberInputControl.NumberInputControl info = obj as NumberInputControl.NumberInputControl;
            var j = jsonNode.AsObject;
            if (j.HasKey(BtnPlus))
                new UnityButtonMap().PopulateObject(info.BtnPlus, j[BtnPlus]);
            if (j.HasKey(BtnMinus))
                new UnityButtonMap().PopulateObject(info.BtnMinus, j[BtnMinus]);
            if (j.HasKey(Input))
                new UnityInputFieldMap().PopulateObject(info.Input, j[Input]);
            if (j.HasKey(Style))
                info.Style = (MeldeLor.UI.NumberInput.Style)System.Enum.Parse(typeof(MeldeLor.UI.NumberInput.Style), j[Style].Value);
            // Inside this class ValueType names the string constant, which hides the ValueType
            // alias from the using directive, so the enum type is spelled out in full. The
            // constant Style is handled the same way just above.
            if (j.HasKey(ValueType))
                info.ValueType = (MeldeLor.UI.NumberInput.ValueType)System.Enum.Parse(typeof(MeldeLor.UI.NumberInput.ValueType), j[ValueType].Value);
            if (j.HasKey(Interactable))
                info.Interactable = j[Interactable].AsBool;
            if (j.HasKey(MinValue))
                info.MinValue = j[MinValue].AsFloat;
            if (j.HasKey(MaxValue))
                info.MaxValue = j[MaxValue].AsFloat;
            if (j.HasKey(StepValue))
                info.StepValue = j[StepValue].AsFloat;
            // This map does no range check of its own between MinValue, MaxValue, StepValue and
            // CurrentValue. Each value is passed to its member exactly as read; for example,
            // MinValue 10 and MaxValue 5 are both assigned as given.
            if (j.HasKey(CurrentValue))
                info.CurrentValue = j[CurrentValue].AsFloat;
            if (j.HasKey(LooseMinusSize))
                info.LooseMinusSize = j[LooseMinusSize].AsFloat;
            if (j.HasKey(LoosePlusSize))
                info.LoosePlusSize = j[LoosePlusSize].AsFloat;
            if (j.HasKey(CompactMinusAndPlusSize))
                info.CompactMinusAndPlusSize = j[CompactMinusAndPlusSize].AsFloat;
            if (j.HasKey(InputTextColorBlock))
                new ColorBlockMap().PopulateObject(info.InputTextColorBlock, j[InputTextColorBlock]);
            // Reached only after all fourteen optional keys have been processed, so OnDeserialized
            // sees every member set above.
            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
