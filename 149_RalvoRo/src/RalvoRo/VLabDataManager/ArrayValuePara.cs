/*
 * Adds two parallel string lists, TypeValue and TypeNames, to a value parameter, read from JSON
 * arrays under TypeValue and TypeName after the base fields. RadioValuePara and CheckValuePara
 * build on it, and RadioValuePara matches a display value against TypeValue to pick the name at
 * the same index.
 */
using LitJson;

namespace RalvoRo.VLabDataManager
{
    /// <summary>
    /// 数组数值参数,这边主要是分为类型值和类型名称
    /// </summary>
    public class ArrayValuePara : ValuePara
    {
        public const string Key_TYPEVALUE = "TypeValue";
        public const string Key_TYPENAME = "TypeName";

        /// <summary>
        /// 类型值列表
        /// </summary>
        public string[] TypeValue { get; set; }
        /// <summary>
        /// 类型名称列表
        /// </summary>
        public string[] TypeNames { get; set; }
        /// <summary>
        /// Each list is replaced only when its key holds a non-empty array; a missing key, a
        /// non-array or [] keeps the previous value.
        /// </summary>
        public override void SetJsonData(JsonData jsonDatas)
        {
            base.SetJsonData(jsonDatas);
            if (jsonDatas == null)
            {
                return;
            }
            if (jsonDatas.ContainsKey(Key_TYPEVALUE))
            {
                JsonData jsonTemp = jsonDatas[Key_TYPEVALUE];
                if (jsonTemp.IsArray && jsonTemp.Count > 0)
                {
                    int dataCount = jsonTemp.Count;
                    string[] datas = new string[dataCount];
                    // Filling from the last index down still stores element i at slot i, so
                    // ["1","2"] stays in that order; each element becomes its ToString text.
                    for (int i = dataCount - 1; i >= 0; i--)
                    {
                        datas.SetValue(jsonTemp[i].ToString(), i);
                    }
                    TypeValue = datas;
                }
            }
            if (jsonDatas.ContainsKey(Key_TYPENAME))
            {
                JsonData jsonTemp = jsonDatas[Key_TYPENAME];
                if (jsonTemp.IsArray && jsonTemp.Count > 0)
                {
                    int dataCount = jsonTemp.Count;
                    string[] datas = new string[dataCount];
                    for (int i = dataCount - 1; i >= 0; i--)
                    {
                        datas.SetValue(jsonTemp[i].ToString(), i);
                    }
                    TypeNames = datas;
                }
            }
        }
    }

}
