/*
 * Base for value parameters: reads the fields every kind shares, namely key, display name, type,
 * editability, save flag, unit and compatible-mode flag, from JSON. Subclasses call this first and
 * then read DisplayValue and their own keys, and dispatchers such as LabObjectParameter choose the
 * subclass from the same ParaType text.
 */
using LitJson;
using System;

namespace RalvoRo.VLabDataManager
{
    public class ValuePara : IJsonSerializable
    {
        /// <summary>
        /// Property and key names differ in places: ParaKey reads from "ParaKey" via Key_NAME, and
        /// ParaUnit reads from "PostName".
        /// </summary>
        const string Key_NAME = "ParaKey";
        const string Key_PARANAME = "ParaName";
        /// <summary>
        /// Public because CompositeValuePara dispatches its children on this key.
        /// </summary>
        public const string Key_TYPE = "ParaType";
        const string Key_EDITABLE = "Editable";
        const string Key_UNIT = "PostName";
        const string Key_ISTRIGGERSAVE = "IsTriggerSave";

        /// <summary>
        /// Shared by every subclass as the key of its display value, whatever its JSON type.
        /// </summary>
        public const string Key_VALUE = "DisplayValue";

        public const string KEY_COMPATIBLE_MODE = "CompatibleMode";
        /// <summary>
        /// 参数的键
        /// </summary>
        public string ParaKey { get; set; }
        /// <summary>
        /// 参数在UI上的名字
        /// </summary>
        public string ParaName { get; set; }
        /// <summary>
        /// 参数类型
        /// </summary>
        public ValueParaType ParaType { get; set; }
        /// <summary>
        /// 参数能否被修改
        /// </summary>
        public bool Editable { get; set; }

        /// <summary>
        /// 触发是否需要保存
        /// </summary>
        public bool IsTriggerSave { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string ParaUnit { get; set; }

        //开启模板配置触发兼容模式
        public bool CompatibleMode { get; set; }
        public ValuePara()
        {

        }
        public JsonData GetJsonData(JsonFlag flag = JsonFlag.ALL)
        {
            return null;
        }

        /// <summary>
        /// jsonDatas must be non-null, as ContainsKey is called on it first; absent keys leave
        /// earlier values in place.
        /// </summary>
        public virtual void SetJsonData(JsonData jsonDatas)
        {
            if (jsonDatas.ContainsKey(Key_NAME))
            {
                ParaKey = (string)jsonDatas[Key_NAME];
            }
            if (jsonDatas.ContainsKey(Key_PARANAME))
            {
                ParaName = (string)jsonDatas[Key_PARANAME];
            }
            if (jsonDatas.ContainsKey(Key_TYPE))
            {
                // Enum.Parse is case-sensitive and throws ArgumentException for a name outside
                // ValueParaType, e.g. "intnumbox".
                ParaType = (ValueParaType)Enum.Parse(typeof(ValueParaType), jsonDatas[Key_TYPE].ToString());
            }
            if (jsonDatas.ContainsKey(Key_EDITABLE))
            {
                Editable = (bool)jsonDatas[Key_EDITABLE];
            }
            if (jsonDatas.ContainsKey(Key_ISTRIGGERSAVE))
            {
                IsTriggerSave = (bool)jsonDatas[Key_ISTRIGGERSAVE];
            }
            if (jsonDatas.ContainsKey(Key_UNIT))
            {
                ParaUnit = (string)jsonDatas[Key_UNIT];
            }
            if (jsonDatas.ContainsKey(KEY_COMPATIBLE_MODE))
            {
                CompatibleMode = (bool)jsonDatas[KEY_COMPATIBLE_MODE];
            }
        }
    }
}
