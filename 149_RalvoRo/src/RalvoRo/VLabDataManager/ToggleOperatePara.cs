/*
 * Switch-type operate parameter: adds the text for the true and false states and a ParaState flag,
 * read after the shared OperatePara fields.
 */
using LitJson;

namespace RalvoRo.VLabDataManager {
    /// <summary>
    /// 开关型操作参数
    /// </summary>
    public class ToggleOperatePara : OperatePara
    {
        const string Key_TRUENAME = "TrueName";
        const string Key_FALSENAME = "FalseName";
        /// <summary>
        /// ParaState is this class's own key, distinct from the State key that LabObjectParameter
        /// reads for the whole object.
        /// </summary>
        const string Key_STATE = "ParaState";
        /// <summary>
        /// 开关在真时的显示文字
        /// </summary>
        public string TrueName { get; set; }
        /// <summary>
        /// 开关在假时的显示文字
        /// </summary>
        public string FalseName { get; set; }
        /// <summary>
        /// 参数是否可用状态
        /// </summary>
        public bool ParaState { get; set; }
        public override void SetJsonData(JsonData jsonDatas)
        {
            base.SetJsonData(jsonDatas);
            if (jsonDatas != null)
            {
                if (jsonDatas.ContainsKey(Key_TRUENAME))
                {
                    TrueName = (string)jsonDatas[Key_TRUENAME];
                }
                if (jsonDatas.ContainsKey(Key_FALSENAME))
                {
                    FalseName = (string)jsonDatas[Key_FALSENAME];
                }
                if (jsonDatas.ContainsKey(Key_STATE))
                {
                    // ParaState needs a JSON boolean, just as TrueName and FalseName above need
                    // JSON strings.
                    ParaState = (bool)jsonDatas[Key_STATE];
                }
            }
        }
    }
}
