/*
 * Builds a value parameter whose DisplayValue is an array of child parameters, each created from
 * an element of the JSON DisplayValue array by its ParaType string and then filled by that child's
 * own SetJsonData. Only four type names are recognized here, a narrower set than
 * LabObjectParameter handles.
 */
using LitJson;
using System;

namespace RalvoRo.VLabDataManager {
    /// <summary>
    /// 复合数值参数
    /// </summary>
    public class CompositeValuePara : ValuePara
    {
        /// <summary>
        /// 参数显示数据
        /// </summary>
        public ValuePara[] DisplayValue { get; set; }
        public override void SetJsonData(JsonData jsonDatas)
        {
            base.SetJsonData(jsonDatas);
            if (jsonDatas != null && jsonDatas.ContainsKey(Key_VALUE))
            {
                JsonData jsonTemp = jsonDatas[Key_VALUE];
                if (jsonTemp.IsArray && jsonTemp.Count > 0)
                {
                    ValuePara[] operateParas = new ValuePara[jsonTemp.Count];
                    // Slot i always corresponds to JSON element i; an element with no ParaType or
                    // an unrecognized one leaves a null entry, so the array length equals the JSON
                    // count.
                    for (int i = jsonTemp.Count - 1; i >= 0; i--)
                    {
                        JsonData json_Temp = jsonTemp[i];
                        ValuePara valueTemp = null;
                        if (json_Temp.ContainsKey(Key_TYPE))
                        {
                            string paraType = json_Temp[Key_TYPE].ToString();
                            if (paraType.Equals(ValueParaType.IntNumBox.ToString()))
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
                        }
                        if (valueTemp != null)
                        {
                            valueTemp.SetJsonData(json_Temp);
                            operateParas.SetValue(valueTemp, i);
                        }
                    }
                    DisplayValue = operateParas;
                }
            }
        }
    }
}
