/*
 * Extends an operate parameter with the label text shown on its button, read from DisplayName
 * after the base fields.
 */
using LitJson;

namespace RalvoRo.VLabDataManager {
    /// <summary>
    /// 触发型操作参数
    /// </summary>
    public class ButtonOperatePara : OperatePara
    {
        const string Key_DISPLAYNAME = "DisplayName";
        /// <summary>
        /// 在按钮上的显示按钮
        /// </summary>
        public string DisplayName { get; set; }
        public override void SetJsonData(JsonData jsonDatas)
        {
            base.SetJsonData(jsonDatas);
            if (jsonDatas != null && jsonDatas.ContainsKey(Key_DISPLAYNAME))
            {
                // The string cast expects DisplayName to be a JSON string.
                DisplayName = (string)jsonDatas[Key_DISPLAYNAME];
            }
        }
    }
}
