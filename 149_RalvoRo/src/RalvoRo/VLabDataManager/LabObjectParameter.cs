/*
 * Parses a lab object's description from JSON: its name, type, delete and lock flags, a state
 * flag, and two arrays of parameters. Operate parameters and value parameters are each dispatched
 * on their ParaType string to a concrete class, which then reads its own fields through its
 * SetJsonData override, so adding a new parameter kind needs both a class and a branch here.
 * Values already set stay when their keys are missing, so repeated calls on one instance merge
 * rather than reset.
 */
using LitJson;

namespace RalvoRo.VLabDataManager
{
    /// <summary>
    /// 定义实验室元素的参数类型
    /// </summary>
    public class LabObjectParameter : IJsonSerializable
    {
        /// <summary>
        /// ObjName and LabObjectType are this object's own keys; ParaType inside each array element
        /// is the same key the parameter classes parse into their own ParaType.
        /// </summary>
        const string Key_NAME = "ObjName";
        const string Key_TYPE = "LabObjectType";
        const string Key_CANDELETE = "CanDelete";
        const string Key_OPERATEPARAS = "OperateParas";
        const string Key_VALUEPARAS = "ValueParas";
        const string Key_STATE = "State";
        const string Key_PARATYPE = "ParaType";
        const string Key_LockButton = "LockButton";
        /// <summary>
        /// 实验元素名称
        /// </summary>
        public string LabObjectName { get; set; }

        /// <summary>
        /// 实验元素类型
        /// </summary>
        public string LabObjectType { get; set; }
        /// <summary>
        /// 实验元素是否可以删除
        /// </summary>
        public bool CanDelete { get; set; }
        /// <summary>
        /// 锁定按钮
        /// </summary>
        public bool LockButton { get; set; }
        /// <summary>
        /// 实验元素状态
        /// </summary>
        public bool LabObjectState { get; set; }

        /// <summary>
        /// 操作参数
        /// </summary>
        public OperatePara[] OperateParas { get; set; }
        /// <summary>
        /// 数值参数
        /// </summary>
        public ValuePara[] ValueParas { get; set; }
        public LabObjectParameter()
        {

        }
        public JsonData GetJsonData(JsonFlag flag = JsonFlag.ALL)
        {
            return null;
        }

        /// <summary>
        /// A null argument leaves every property untouched.
        /// </summary>
        public void SetJsonData(JsonData jsonDatas)
        {
            if (jsonDatas != null)
            {
                if (jsonDatas.ContainsKey(Key_NAME))
                {
                    LabObjectName = (string)jsonDatas[Key_NAME];
                }
                if (jsonDatas.ContainsKey(Key_TYPE))
                {
                    LabObjectType = (string)jsonDatas[Key_TYPE];
                }
                if (jsonDatas.ContainsKey(Key_CANDELETE))
                {
                    // The bool casts require JSON booleans, so CanDelete written as "true" in
                    // quotes is not accepted.
                    CanDelete = (bool)jsonDatas[Key_CANDELETE];
                }
                if (jsonDatas.ContainsKey(Key_LockButton))
                {
                    LockButton = (bool)jsonDatas[Key_LockButton];
                }
                if (jsonDatas.ContainsKey(Key_STATE))
                {
                    // State must be a JSON string; LabObjectState becomes true only for "0", so
                    // "1" or "2" gives false.
                    LabObjectState = ((string)jsonDatas[Key_STATE]).Equals("0");
                }
                if (jsonDatas.ContainsKey(Key_OPERATEPARAS))
                {
                    JsonData jsonTemp = jsonDatas[Key_OPERATEPARAS];
                    // A missing key, a non-array or an empty array keeps the previous
                    // OperateParas, which is null on a new instance.
                    if (jsonTemp.IsArray && jsonTemp.Count > 0)
                    {
                        OperatePara[] operateParas = new OperatePara[jsonTemp.Count];
                        // Slot i is filled from element i, so order matches the JSON; an element
                        // lacking ParaType or naming neither Button nor Toggle leaves a null slot.
                        for (int i = jsonTemp.Count - 1; i >= 0; i--)
                        {
                            JsonData json_Temp = jsonTemp[i];
                            OperatePara operateTemp = null;
                            if (json_Temp.ContainsKey(Key_PARATYPE))
                            {
                                string paraType = json_Temp[Key_PARATYPE].ToString();
                                // Matching is an exact, case-sensitive comparison with the enum
                                // member name, so "button" is not recognized.
                                if (paraType.Equals(OperateParaType.Button.ToString()))
                                {
                                    operateTemp = new ButtonOperatePara();
                                }
                                else if (paraType.Equals(OperateParaType.Toggle.ToString()))
                                {
                                    operateTemp = new ToggleOperatePara();
                                }
                            }
                            if (operateTemp != null)
                            {
                                // The concrete type's override first fills the shared OperatePara
                                // fields, then its own.
                                operateTemp.SetJsonData(json_Temp);
                                operateParas.SetValue(operateTemp, i);
                            }
                        }
                        OperateParas = operateParas;
                    }
                }
                if (jsonDatas.ContainsKey(Key_VALUEPARAS))
                {
                    JsonData jsonTemp = jsonDatas[Key_VALUEPARAS];
                    // Same rules as the operate array: empty or non-array input keeps the old
                    // ValueParas, and unrecognized types leave null slots at their index.
                    if (jsonTemp.IsArray && jsonTemp.Count > 0)
                    {
                        ValuePara[] operateParas = new ValuePara[jsonTemp.Count];
                        for (int i = jsonTemp.Count - 1; i >= 0; i--)
                        {
                            JsonData json_Temp = jsonTemp[i];
                            ValuePara valueTemp = null;
                            if (json_Temp.ContainsKey(Key_PARATYPE))
                            {
                                string paraType = json_Temp[Key_PARATYPE].ToString();
                                // Nine type names map to six classes: LabelBox to LabelValuePara,
                                // IntNumBox to IntValuePara, FloatNumBox, DoubleNumBox and
                                // SliderBox to FloatValuePara, DropDownBox and RadioBox to
                                // RadioValuePara, CheckBox to CheckValuePara, CompositeBox to
                                // CompositeValuePara.
                                if (paraType.Equals(ValueParaType.LabelBox.ToString()))
                                {
                                    valueTemp = new LabelValuePara();
                                }
                                else if (paraType.Equals(ValueParaType.IntNumBox.ToString()))
                                {
                                    valueTemp = new IntValuePara();
                                }
                                else if (paraType.Equals(ValueParaType.FloatNumBox.ToString()))
                                {
                                    valueTemp = new FloatValuePara();
                                }
                                else if (paraType.Equals(ValueParaType.DoubleNumBox.ToString()))
                                {
                                    valueTemp = new FloatValuePara();
                                }
                                else if (paraType.Equals(ValueParaType.DropDownBox.ToString()))
                                {
                                    valueTemp = new RadioValuePara();
                                }
                                else if (paraType.Equals(ValueParaType.CheckBox.ToString()))
                                {
                                    valueTemp = new CheckValuePara();
                                }
                                else if (paraType.Equals(ValueParaType.RadioBox.ToString()))
                                {
                                    valueTemp = new RadioValuePara();
                                }
                                else if (paraType.Equals(ValueParaType.SliderBox.ToString()))
                                {
                                    valueTemp = new FloatValuePara();
                                }
                                else if (paraType.Equals(ValueParaType.CompositeBox.ToString()))
                                {
                                    // A CompositeValuePara parses its own nested DisplayValue
                                    // array with a smaller set of type names.
                                    valueTemp = new CompositeValuePara();
                                }
                            }
                            if (valueTemp != null)
                            {
                                // For example {"ParaType":"IntNumBox","DisplayValue":3} yields an
                                // IntValuePara with ParaType IntNumBox and DisplayValue 3.
                                valueTemp.SetJsonData(json_Temp);
                                operateParas.SetValue(valueTemp, i);
                            }
                        }
                        ValueParas = operateParas;
                    }
                }
            }
        }


    }
}
