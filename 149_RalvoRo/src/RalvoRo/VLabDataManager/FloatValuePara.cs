/*
 * Reads a numeric value parameter stored as float: display value, minimum, maximum and step from
 * the DisplayValue, Min, Max and Step keys, plus a format string, each only when its key is
 * present.
 */
using LitJson;

namespace RalvoRo.VLabDataManager {
    /// <summary>
    /// 小数数值参数
    /// </summary>
    public class FloatValuePara : NumValuePara
    {
        /// <summary>
        /// 参数显示数据
        /// </summary>
        public float DisplayValue { get; set; }
        /// <summary>
        /// 参数最小值
        /// </summary>
        public float MinValue { get; set; }
        /// <summary>
        /// 参数最大值
        /// </summary>
        public float MaxValue { get; set; }
        /// <summary>
        /// 参数增量
        /// </summary>
        public float StepValue { get; set; }
        /// <summary>
        /// 参数格式
        /// </summary>
        public string FormatValue { get; set; }
        /// <summary>
        /// Base fields are parsed first; absent keys keep earlier values, so a fresh instance keeps
        /// 0 for missing numbers and null for Format.
        /// </summary>
        public override void SetJsonData(JsonData jsonDatas)
        {
            base.SetJsonData(jsonDatas);
            if (jsonDatas != null)
            {
                if (jsonDatas.ContainsKey(Key_VALUE))
                {
                    // LitJson reads fractional numbers as double, which is narrowed to float, e.g.
                    // 0.1 becomes about 0.1f.
                    DisplayValue = jsonDatas[Key_VALUE].IsDouble ? (float)(double)jsonDatas[Key_VALUE] : (float)jsonDatas[Key_VALUE];
                }
                // Whole numbers such as 5 are not doubles in LitJson and take the direct float
                // cast, giving 5f; fractional ones such as 0.25 go through double first.
                if (jsonDatas.ContainsKey(Key_MIN))
                {
                    MinValue = jsonDatas[Key_MIN].IsDouble ? (float)(double)jsonDatas[Key_MIN] : (float)jsonDatas[Key_MIN];
                }
                if (jsonDatas.ContainsKey(Key_MAX))
                {
                    MaxValue = jsonDatas[Key_MAX].IsDouble ? (float)(double)jsonDatas[Key_MAX] : (float)jsonDatas[Key_MAX];
                }
                if (jsonDatas.ContainsKey(Key_STEP))
                {
                    StepValue = jsonDatas[Key_STEP].IsDouble ? (float)(double)jsonDatas[Key_STEP] : (float)jsonDatas[Key_STEP];
                }
                if (jsonDatas.ContainsKey(Key_FORMAT))
                {
                    // Format must be a JSON string for this cast.
                    FormatValue = (string)jsonDatas[Key_FORMAT];
                }
            }
        }
    }
}
