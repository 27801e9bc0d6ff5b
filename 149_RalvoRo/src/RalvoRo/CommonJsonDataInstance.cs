/*
 * Wraps a CommonJsonData whose jsonData string holds an object's settings, and edits that JSON
 * through LitJson. Each read of JsonData parses the string anew, so every change is a read, modify
 * and write cycle: fetch JsonData, alter it with the static helpers, then assign it back, which
 * serializes the string again. SetData is the entry point: it adopts the given record and writes
 * the LuaAgent of the matching lab object unit into it. GroupID writes the group number under
 * LuaData.CompositeId.
 */
using LitJson;
using LabModel_2_0_0;

namespace RalvoRo
{
    public class CommonJsonDataInstance
    {
        /// <summary>
        /// Key names used in the stored JSON; of them, this class itself reads or writes only GUID,
        /// LuaAgent, LuaData and CompositeId.
        /// </summary>
        public const string CKeyGUID = "GUID";
        public const string CKeyLabObjectType = "LabObjectType";
        public const string CKeyClassAndABName = "ClassAndABName";
        public const string CKeyNewCreate = "NewCreate";
        public const string CKeyLuaAgent = "LuaAgent";
        public const string CKeyNumberName = "NumberName";
        public const string CKeyNumberText = "NumberText";
        public const string CKeyObjName = "ObjName";
        public const string CKeyClassificate = "Classificate";
        public const string CKeyLuaData = "LuaData";
        public const string CKeyCompositeId = "CompositeId";
        public const string CKeyObjectParam = "objectData";
        public const string CKeyTransformInfo = "TransformInfo";
        public const string CKeyPositionX = "PositionX";
        public const string CKeyPositionY = "PositionY";
        public const string CKeyPositionZ = "PositionZ";
        public const string CKeyScaleX = "ScaleX";
        public const string CKeyScaleY = "ScaleY";
        public const string CKeyScaleZ = "ScaleZ";
        public const string CKeyRotateX = "RotateX";
        public const string CKeyRotateY = "RotateY";
        public const string CKeyRotateZ = "RotateZ";
        public const string CKeyRotateW = "RotateW";
        public const string CKeyDragCreate = "DragCreate";
        public const string CKeyIsSlave = "IsSlave";
        public const string CKeySlaves = "Slaves";
        public const string CKeyDrugData = "DrugData";
        public const string CKeyDrugDependenceId = "DependenceId";
        public const string CKeyDrugDependenceABName = "DependenceABName";
        public const string CKeyDrugSoleID = "SoleID";
        public const string CKeyDrugABName = "DrugABName";

        public CommonJsonData data = new CommonJsonData();

        /// <summary>
        /// Edits to the returned object are lost unless it is assigned back, since the getter
        /// always returns a freshly parsed copy of data.jsonData.
        /// </summary>
        public JsonData JsonData
        {
            get
            {
                return JsonMapper.ToObject(data.jsonData);
            }
            set
            {
                data.jsonData = value.ToJson();
            }
        }

        public string GUID
        {
            get
            {
                JsonData jsonData = JsonData;
                // An object without a GUID key yields an empty string rather than null.
                if (jsonData.ContainsKey(CKeyGUID))
                {
                    return (string)jsonData[CKeyGUID];
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Write-only: the number is stored as text, so 7 becomes LuaData.CompositeId = "7", and
        /// LuaData is created if it is missing.
        /// </summary>
        public int GroupID
        {
            set
            {
                JsonData jsonData = JsonData;
                SetGroupID(jsonData, value.ToString());
                JsonData = jsonData;
            }
        }

        public void SetData(CommonJsonData data, int labObjType)
        {
            this.data = data;
            LabObjUnit unit = AppData.LabObjUnitManager.FindObjUnit(labObjType);

            // When the type has no registered unit, the JSON stays as it was.
            if (unit != null)
            {
                JsonData jsonData = JsonData;

                SetLuaAgent(jsonData, unit.LuaAgent);

                JsonData = jsonData;
            }
        }
		   
        /// <summary>
        /// Overwrites the key when present, adds it otherwise, and leaves a null target untouched;
        /// the same object is returned for chaining.
        /// </summary>
        private static JsonData setValue(JsonData jsonData, string key, string value)
        {
            if (jsonData != null)
            {
                if (jsonData.ContainsKey(key))
                {
                    jsonData[key] = value;
                }
                else
                {
                    jsonData.Add(key, value);
                }
            }

            return jsonData;
        }

        /// <summary>
        /// 设置分组ID
        /// </summary>
        /// <param name="jsonData"></param>
        /// <param name="groupID"></param>
        public static void SetGroupID(JsonData jsonData, string groupID)
        {
            if (jsonData != null)
            {
                JsonData luaData = null;
                if (jsonData.ContainsKey(CKeyLuaData))
                {
                    luaData = jsonData[CKeyLuaData];
                }
                else
                {
                    // The fresh object is attached to jsonData before it is filled, so the
                    // CompositeId written below ends up inside the parent.
                    luaData = new JsonData();
                    jsonData.Add(CKeyLuaData, luaData);
                }
				
                setValue(luaData, CKeyCompositeId, groupID);
            }
        }

        /// <summary>
        /// Writes at the top level, not under LuaData; a null jsonData is ignored by setValue.
        /// </summary>
        public static void SetLuaAgent(JsonData jsonData, string luaAgentName)
        {
            setValue(jsonData, CKeyLuaAgent, luaAgentName);
        }
    }
}
