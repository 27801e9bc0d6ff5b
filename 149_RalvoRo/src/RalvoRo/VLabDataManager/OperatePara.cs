/*
 * Abstract base for operate parameters: reads the key, type, operability and save flag that
 * ButtonOperatePara and ToggleOperatePara extend with their own fields.
 */
using LitJson;
using System;

namespace RalvoRo.VLabDataManager {
    /// <summary>
    /// 操作参数
    /// </summary>
    public abstract class OperatePara : IJsonSerializable
    {
        const string Key_KEY = "ParaKey";
        const string Key_TYPE = "ParaType";
        const string Key_CANOPERATE = "CanOperate";
        const string Key_ISTRIGGERSAVE = "IsTriggerSave";
        /// <summary>
        /// 参数的键
        /// </summary>
        public string ParaKey { get; set; }
        /// <summary>
        /// 参数类型
        /// </summary>
        public OperateParaType ParaType { get; set; }
        /// <summary>
        /// 参数能否被操作
        /// </summary>
        public bool CanOperate { get; set; }

        /// <summary>
        /// 触发是否需要保存
        /// </summary>
        public bool IsTriggerSave { get; set; }
        public OperatePara()
        {

        }

        public JsonData GetJsonData(JsonFlag flag = JsonFlag.ALL)
        {
            return null;
        }

        /// <summary>
        /// jsonDatas must be non-null, since ContainsKey is called on it at once; subclasses call
        /// this before their own reads.
        /// </summary>
        public virtual void SetJsonData(JsonData jsonDatas)
        {
            if (jsonDatas.ContainsKey(Key_KEY))
            {
                ParaKey = (string)jsonDatas[Key_KEY];
            }
            if (jsonDatas.ContainsKey(Key_TYPE))
            {
                // Enum.Parse matches the member name case-sensitively, so "Toggle" parses while
                // "toggle" or an unknown name throws ArgumentException.
                ParaType = (OperateParaType)Enum.Parse(typeof(OperateParaType), jsonDatas[Key_TYPE].ToString());
            }
            if (jsonDatas.ContainsKey(Key_CANOPERATE))
            {
                // Both flags need JSON booleans; absent keys leave them false on a new instance.
                CanOperate = (bool)jsonDatas[Key_CANOPERATE];
            }
            if (jsonDatas.ContainsKey(Key_ISTRIGGERSAVE))
            {
                IsTriggerSave = (bool)jsonDatas[Key_ISTRIGGERSAVE];
            }
        }

    }
}
