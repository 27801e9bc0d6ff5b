/*
 * Single-choice value parameter holding the selected value string and mapping it to its display
 * name.
 */
using LitJson;

namespace RalvoRo.VLabDataManager {
    /// <summary>
    /// 单选数值参数
    /// </summary>
    public class RadioValuePara : ArrayValuePara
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

        /// <summary>
        /// Returns the name at the index where DisplayValue matches TypeValue: with TypeValue
        /// ["a","b"], TypeNames ["A","B"] and DisplayValue "b" it returns "B"; with no match the
        /// index equals TypeValue.Length, so empty is returned unless TypeNames is longer.
        /// </summary>
        public string GetTypeName() {
            if (TypeValue != null) {
                int index = 0;
                for (; index < TypeValue.Length; index++) {
                    // A null DisplayValue matches no entry.
                    if (DisplayValue != null && DisplayValue.Equals(TypeValue[index])) {
                        break;
                    }
                }
                if (TypeNames != null && index < TypeNames.Length) {
                    return TypeNames[index];
                }
            }
            return string.Empty;
        }
    }
}
