/*
 * Static id allocation and factory code for lab equipment and steps. Two counters hand out object
 * and step ids; the Revert methods move a counter past ids already in use, and ResetID sets both
 * back to zero. The equipment factories give each item a GUID and a type number, then pass its
 * stored JSON text through CreateJsonData, which stamps identity, creation flags and unit-derived
 * naming into it, and store the result back as text.
 */
using LitJson;
using LabModel_2_0_0;

namespace RalvoRo
{
    public class ZalleRa
    {
        private static int _AllocateLabObjectID;
        private static int _AllocateLabStepID;

        /// <summary>
        /// Returns the current value, then increments: after ResetID the first call gives 0 and the
        /// next 1.
        /// </summary>
        public static int NextLabObjID()
        {
            return _AllocateLabObjectID++;
        }

        public static void RevertLabObjectID(int id)
        {
            // Raises the counter only when id is at or above it; with the counter at 3, id 7 sets
            // it to 8, so NextLabObjID next returns 8, while id 2 leaves it at 3.
            if (id >= _AllocateLabObjectID)
            {
                _AllocateLabObjectID = id + 1;
            }
        }

        /// <summary>
        /// Modifies and returns the same jsonData. An existing LuaData object is reused so its
        /// other keys survive, and the unit-derived keys are written only when FindObjUnit knows
        /// the parsed type number.
        /// </summary>
        public static JsonData CreateJsonData(JsonData jsonData, string guid, string type, bool newCreate, DrugData drugData = null)
        {
            int num = global::RalvoRo.LabFramework.LabObjTypeHelper.Parse(type);
            jsonData["GUID"] = guid;
            jsonData["LabObjectType"] = type;
            var luaData = new JsonData();
            if (jsonData.ContainsKey("LuaData"))
            {
                luaData = jsonData["LuaData"];
            }
            luaData["NewCreate"] = newCreate;
            if (drugData != null)
            {
                // DrugData is stored as a JSON string inside LuaData, not as a nested object.
                luaData["DrugData"] = JsonMapper.ToJson(drugData);
            }
            jsonData["LuaData"] = luaData;
            LabObjUnit unit = global::AppData.LabObjUnitManager.FindObjUnit(num);
            if (unit != null)
            {
                jsonData["LuaAgent"] = unit.LuaAgent;
                jsonData["NumberName"] = unit.NumberName;
                jsonData["NumberText"] = string.IsNullOrEmpty(unit.NumberName) ? string.Empty : LabObjectNumberManager.CalcualteNumber(unit.NumberName);
                jsonData["ObjName"] = string.IsNullOrEmpty(unit.Name) ? string.Empty : LabObjectNumberManager.CalcualteObjectNumber(unit.Name, type );
                // Added after LuaData is stored in jsonData; it still appears there because both
                // refer to the same JsonData instance.
                luaData["Classificate"] = unit.Classificate;
            }
            return jsonData;
        }

        private static void initEquipData(string guid, EquipData data, string type, bool newCreate, DrugData drugData = null)
        {
            int num = global::RalvoRo.LabFramework.LabObjTypeHelper.Parse(type);
            data.GUID = guid;
            data.itemData.labObjType = num;
            LabObjUnit unit = global::AppData.LabObjUnitManager.FindObjUnit(num);
            if (unit != null)
            {
                data.itemData.classAndABName = unit.ResourceName;
            }
            JsonData jsonData = new JsonData();
            // Existing JSON text on the item is parsed so CreateJsonData merges into it instead of
            // starting from an empty object.
            if (data.itemData.commonJsonData.jsonData != null)
            {
                jsonData = JsonMapper.ToObject(data.itemData.commonJsonData.jsonData);
            }
            JsonData data2 = CreateJsonData(jsonData, guid, type, newCreate, drugData);
            data.itemData.commonJsonData.jsonData = data2.ToJson();
        }

        public static EquipTemplateData CreateEquipTemplateData(string type)
        {
            EquipTemplateData data = new EquipTemplateData();
            data.numCount = 1;
            initEquipData(System.Guid.NewGuid().ToString(), data.equipData, type, true, null);
            return data;
        }

        public static EquipObjectData CreateEquipObjectData(DrugData drugData)
        {
            EquipObjectData data = new EquipObjectData();
            // The instrument id, turned into text, serves as the type string.
            initEquipData(System.Guid.NewGuid().ToString(), data.equipData, drugData.InstrumnetId.ToString(), true, drugData);
            return data;
        }

        public static EquipObjectData CreateEquipObjectData(string type)
        {
            EquipObjectData data = new EquipObjectData();
            initEquipData(System.Guid.NewGuid().ToString(), data.equipData, type, true, null);
            return data;
        }

        public static EquipObjectData CreateEquipObjectDataByEquipTemplate(EquipTemplateInstance equipTemplateInstance, string type)
        {
            EquipObjectData data = new EquipObjectData();
            // The template's JSON text is copied before initEquipData runs, so the new object
            // keeps the template's keys; NewCreate is false on this path.
            data.equipData.itemData.commonJsonData.jsonData = equipTemplateInstance.equipInstance.commonJsonDataInstance.data.jsonData;
            data.isFixed = equipTemplateInstance.IsFixed;
            initEquipData(System.Guid.NewGuid().ToString(), data.equipData, type, false, null);
            return data;
        }

        public static EquipData CreateEquipData(string guid, string type)
        {
            EquipData data = new EquipData();
            initEquipData(guid, data, type,true); 
            return data;
        }

        public static int NextLabStepID()
        {
            return _AllocateLabStepID++;
        }

        public static void RevertLabStepID(int id)
        {
            if (id >= _AllocateLabStepID)
            {
                _AllocateLabStepID = id + 1;
            }
        }

        public static LabStepData CreateLabStepData(bool bUseNewID = true)
        {
            // Without a new id the step keeps ID -1 and the step counter is not advanced.
            if (!bUseNewID)
            {
                return new LabStepData();
            }
            return new LabStepData(NextLabStepID());
        }

        public static LabStepData CreateLabStepData(int ID)
        {
            return new LabStepData(ID);
        }

        public static void ResetID()
        {
            _AllocateLabObjectID = 0;
            _AllocateLabStepID = 0;
        }
    }
}
