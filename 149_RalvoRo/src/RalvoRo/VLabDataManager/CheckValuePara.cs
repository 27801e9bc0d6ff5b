/*
 * Multi-choice value parameter: besides the base TypeValue and TypeName lists, it reads the
 * DisplayValue key as an array of strings.
 */
using LitJson;

namespace RalvoRo.VLabDataManager {
    /// <summary>
    /// 多选数值参数
    /// </summary>
    public class CheckValuePara : ArrayValuePara
    {
        /// <summary>
        /// 参数显示数据
        /// </summary>
        public string[] DisplayValue { get; set; }
        public override void SetJsonData(JsonData jsonDatas)
        {
            base.SetJsonData(jsonDatas);
            if (jsonDatas != null && jsonDatas.ContainsKey(Key_VALUE))
            {
                JsonData jsonTemp = jsonDatas[Key_VALUE];
                // Elements land at their own index, so a DisplayValue of ["a","c"] becomes
                // {"a","c"}; an empty or non-array DisplayValue leaves the property unchanged.
                if (jsonTemp.IsArray && jsonTemp.Count > 0)
                {
                    int dataCount = jsonTemp.Count;
                    string[] datas = new string[dataCount];
                    for (int i = dataCount - 1; i >= 0; i--)
                    {
                        datas.SetValue(jsonTemp[i].ToString(), i);
                    }
                    DisplayValue = datas;
                }
            }
        }
    }
}
