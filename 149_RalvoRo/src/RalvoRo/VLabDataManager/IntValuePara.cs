/*
 * Reads an integer value parameter: display value, minimum, maximum and step from the
 * DisplayValue, Min, Max and Step keys, after the base fields.
 */
using LitJson;

namespace RalvoRo.VLabDataManager
{
    /// <summary>
    /// 整数数值参数
    /// </summary>
    public class IntValuePara : NumValuePara
    {
        /// <summary>
        /// 参数显示数据
        /// </summary>
        public int DisplayValue { get; set; }
        /// <summary>
        /// 参数最小值
        /// </summary>
        public int MinValue { get; set; }
        /// <summary>
        /// 参数最大值
        /// </summary>
        public int MaxValue { get; set; }
        /// <summary>
        /// 参数增量
        /// </summary>
        public int StepValue { get; set; }

        /// <summary>
        /// Each field changes only when its key is present, so a fresh instance keeps 0 for missing
        /// ones.
        /// </summary>
        public override void SetJsonData(JsonData jsonDatas)
        {
            base.SetJsonData(jsonDatas);
            if (jsonDatas != null)
            {
                if (jsonDatas.ContainsKey(Key_VALUE))
                {
                    // LitJson's int conversion expects an integer node, so 3 reads as 3 while a
                    // fractional value such as 2.5 is not rounded here.
                    DisplayValue = (int)(jsonDatas[Key_VALUE]);
                }
                if (jsonDatas.ContainsKey(Key_MIN))
                {
                    MinValue = (int)(jsonDatas[Key_MIN]);
                }
                if (jsonDatas.ContainsKey(Key_MAX))
                {
                    MaxValue = (int)(jsonDatas[Key_MAX]);
                }
                if (jsonDatas.ContainsKey(Key_STEP))
                {
                    StepValue = (int)(jsonDatas[Key_STEP]);
                }
            }
        }
    }
}
