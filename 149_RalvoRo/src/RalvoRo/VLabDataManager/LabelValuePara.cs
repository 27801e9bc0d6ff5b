/*
 * Value parameter whose display value is a plain string, read from DisplayValue after the base
 * fields; the cast expects a JSON string.
 */
using LitJson;

namespace RalvoRo.VLabDataManager {
    /// <summary>
    /// 文本框数值参数
    /// </summary>
    public class LabelValuePara:ValuePara
    {
        /// <summary>
        /// 参数显示数据
        /// </summary>
        public string DisplayValue { get; set; }
        public override void SetJsonData(JsonData jsonDatas)
        {
            base.SetJsonData(jsonDatas);
            if (jsonDatas != null && jsonDatas.ContainsKey(Key_VALUE))
            {
                DisplayValue = (string)jsonDatas[Key_VALUE];
            }
        }
    }
}
