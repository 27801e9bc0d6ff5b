/*
 * Holds the Min, Max, Step and Format key names used by the numeric subclasses; its parsing adds
 * nothing to the base.
 */
using LitJson;

namespace RalvoRo.VLabDataManager {
    /// <summary>
    /// 数字数值参数
    /// </summary>
    public class NumValuePara : ValuePara
    {
        public const string Key_MIN = "Min";
        public const string Key_MAX = "Max";
        public const string Key_STEP = "Step";
        public const string Key_FORMAT = "Format";

        public override void SetJsonData(JsonData jsonDatas)
        {
            base.SetJsonData(jsonDatas);
        }
    }
}
