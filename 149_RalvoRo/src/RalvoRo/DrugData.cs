/*
 * Turns a drug description stored as JSON into a flat DrugData object with LitJson. ToObject maps
 * the fields of a JSON object one by one. ParseFromString and ParseFromJson accept a whole lab
 * object's JSON, dig out LuaData.DrugData and hand that part to ToObject. Each entry point reports
 * failure by returning null rather than throwing, so callers must check the result.
 */
using System;
using LitJson;
using UnityEngine;

namespace RalvoRo
{
    public class DrugData
    {
        /// <summary>
        /// JSON key names read by ToObject; the DrugABName, SoleID and two dependence keys have the
        /// same text as the matching keys in CommonJsonDataInstance.
        /// </summary>
        private const string KEY_DRUGNAME = "DrugName";
        private const string KEY_DRUGABNAME = "DrugABName";
        private const string KEY_FORMULA = "Formula";
        private const string KEY_CONCENTRATION = "Concentration";
        private const string KEY_USEDSUBJECT = "UsedSubject";
        private const string KEY_DRUGTYPE = "DrugType";
        private const string KEY_FLOWTYPE = "FlowType";
        private const string KEY_PUTINSTRUMENT = "PutInstrument";
        private const string KEY_INSTRUMENTID = "InstrumnetId";
        private const string KEY_DRUGID = "DrugId";
        private const string KEY_DRUGAMOUNT = "DrugAmount";
        private const string KEY_UNITTYPE = "UnitType";
        private const string KEY_ICONNAME = "IconName";
        private const string KEY_SOLEID = "SoleID";
        private const string KEY_DEPENDENCEID = "DependenceId";
        private const string KEY_DEPENDENCEABNAME = "DependenceABName";
        private const string KEY_INSTRUMENTTYPE = "InstrumnetType";
        private const string KEY_ISCLAMPED = "IsClamped";
        private const string KEY_LABELTYPE = "LabelType";
        private const string KEY_SUBDRUG = "SubDrug";
		private const string KEY_DRUGCREATETYPE = "DrugCreateType";
		private const string KEY_EXINFO = "ExInfo";

        /// <summary>
        /// Fields absent from the JSON keep their defaults, null for strings and 0 for numbers, so
        /// a stored 0 cannot be told apart from a missing value.
        /// </summary>
        public string DrugName;
        public string DrugABName;
        public string Formula;
        public double Concentration;
        public string UsedSubject;
        public int DrugType;
        public int FlowType;
        public string PutInstrument;
        public int InstrumnetId;
        public int DrugId;
        public double DrugAmount;
        public int UnitType;
        public string IconName;
        public int SoleID;
        public string DependenceId;
        public string DependenceABName;
        public int InstrumnetType;
        public int IsClamped;
        public int LabelType;
        public string SubDrug;
		public int DrugCreateType;
		public string ExInfo;

        /// <summary>
        /// Returns null for null or empty input without logging; otherwise parses the text and
        /// copies each known key that is present, ignoring unknown keys.
        /// </summary>
        public static DrugData ToObject(string drugInfo)
        {
            if (!string.IsNullOrEmpty(drugInfo))
            {
                try
                {
                    // Parse errors and type mismatches below all land in the catch, so a single
                    // bad field makes the whole result null rather than a partly filled object.
                    JsonData jTData = JsonMapper.ToObject(drugInfo);

                    DrugData objData = new DrugData();
                    if (jTData.ContainsKey(KEY_DRUGNAME))
                    {
                        objData.DrugName = (string)jTData[KEY_DRUGNAME];
                    }
                    if (jTData.ContainsKey(KEY_DRUGABNAME))
                    {
                        objData.DrugABName = (string)jTData[KEY_DRUGABNAME];
                    }
                    if (jTData.ContainsKey(KEY_FORMULA))
                    {
                        objData.Formula = (string)jTData[KEY_FORMULA];
                    }
                    if (jTData.ContainsKey(KEY_CONCENTRATION))
                    {
                        // The value is read with the cast matching its stored number type and
                        // widened to double when the JSON holds it as an integer.
                        objData.Concentration = jTData[KEY_CONCENTRATION].IsDouble ? (double)jTData[KEY_CONCENTRATION] : jTData[KEY_CONCENTRATION].IsLong ? (long)jTData[KEY_CONCENTRATION] : (int)jTData[KEY_CONCENTRATION];
                    }
                    if (jTData.ContainsKey(KEY_USEDSUBJECT))
                    {
                        objData.UsedSubject = (string)jTData[KEY_USEDSUBJECT];
                    }
                    // The (int) casts need the JSON value to be a plain integer; a value such as
                    // 2.0 or a quoted "2" throws and is handled by the catch.
                    if (jTData.ContainsKey(KEY_DRUGTYPE))
                    {
                        objData.DrugType = (int)jTData[KEY_DRUGTYPE];
                    }
                    if (jTData.ContainsKey(KEY_FLOWTYPE))
                    {
                        objData.FlowType = (int)jTData[KEY_FLOWTYPE];
                    }
                    if (jTData.ContainsKey(KEY_PUTINSTRUMENT))
                    {
                        objData.PutInstrument = (string)jTData[KEY_PUTINSTRUMENT];
                    }
                    if (jTData.ContainsKey(KEY_INSTRUMENTID))
                    {
                        objData.InstrumnetId = (int)jTData[KEY_INSTRUMENTID];
                    }
                    if (jTData.ContainsKey(KEY_DRUGID))
                    {
                        objData.DrugId = (int)jTData[KEY_DRUGID];
                    }
                    if (jTData.ContainsKey(KEY_DRUGAMOUNT))
                    {
                        // The value is read with the cast matching its stored number type and
                        // widened to double when the JSON holds it as an integer.
                        objData.DrugAmount = jTData[KEY_DRUGAMOUNT].IsDouble ? (double)jTData[KEY_DRUGAMOUNT] : jTData[KEY_DRUGAMOUNT].IsLong ? (long)jTData[KEY_DRUGAMOUNT] : (int)jTData[KEY_DRUGAMOUNT];
                    }
                    if (jTData.ContainsKey(KEY_UNITTYPE))
                    {
                        objData.UnitType = (int)jTData[KEY_UNITTYPE];
                    }
                    if (jTData.ContainsKey(KEY_ICONNAME))
                    {
                        objData.IconName = (string)jTData[KEY_ICONNAME];
                    }
                    if (jTData.ContainsKey(KEY_SOLEID))
                    {
                        objData.SoleID = (int)jTData[KEY_SOLEID];
                    }
                    if (jTData.ContainsKey(KEY_DEPENDENCEID))
                    {
                        // Read with ToString instead of a cast, so both a string and a number are
                        // accepted: 15 in the JSON becomes "15".
                        objData.DependenceId = jTData[KEY_DEPENDENCEID].ToString();
                    }
                    if (jTData.ContainsKey(KEY_DEPENDENCEABNAME))
                    {
                        objData.DependenceABName = (string)jTData[KEY_DEPENDENCEABNAME];
                    }
                    if (jTData.ContainsKey(KEY_INSTRUMENTTYPE))
                    {
                        objData.InstrumnetType = (int)jTData[KEY_INSTRUMENTTYPE];
                    }
                    if (jTData.ContainsKey(KEY_ISCLAMPED))
                    {
                        objData.IsClamped = (int)jTData[KEY_ISCLAMPED];
                    }
                    if (jTData.ContainsKey(KEY_LABELTYPE))
                    {
                        objData.LabelType = (int)jTData[KEY_LABELTYPE];
                    }
                    if (jTData.ContainsKey(KEY_SUBDRUG))
                    {
                        objData.SubDrug = (string)jTData[KEY_SUBDRUG];
                    }
						if (jTData.ContainsKey(KEY_DRUGCREATETYPE))
						{
							objData.DrugCreateType = (int)jTData[KEY_DRUGCREATETYPE];
						}
						if (jTData.ContainsKey(KEY_EXINFO))
						{
							objData.ExInfo = (string)jTData[KEY_EXINFO];
						}
						return objData;
                }
                catch (Exception ex)
                {
                    // Logged as an error, while the two Parse methods below log their failures as
                    // warnings.
                    Debug.LogErrorFormat("[DrugData] drugInfo[{0}] to object exception:{1}", drugInfo, ex.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Parses the text, returning null with a warning when it is not valid JSON, then hands
        /// over to ParseFromJson.
        /// </summary>
        public static DrugData ParseFromString(string jsonStr)
        {
            JsonData jsonData = null;

            try
            {
                jsonData = JsonMapper.ToObject(jsonStr);
            }
            catch (Exception ex)
            {
                Debug.LogWarningFormat("[DrugData] deserialize exception: {0}", ex.Message);
                return null;
            }

            return ParseFromJson(jsonData);
        }

        /// <summary>
        /// Expects the layout {"LuaData": {"DrugData": ...}} and returns null when jsonData is null
        /// or either level is missing.
        /// </summary>
        public static DrugData ParseFromJson(JsonData jsonData)
        {
            try
            {
                if (jsonData == null)
                {
                    return null;
                }

                if (!jsonData.ContainsKey("LuaData"))
                {
                    return null;
                }

                JsonData luadataJson = jsonData["LuaData"];

                if (!luadataJson.ContainsKey("DrugData"))
                {
                    return null;
                }

                JsonData drugdataJson = luadataJson["DrugData"];

                // With an array, only the first element is used; an empty array throws and the
                // catch returns null.
                if (drugdataJson.IsArray)
                {
                    drugdataJson = drugdataJson[0];
                }

                DrugData drugData = null;

                // DrugData may be a string holding escaped JSON or an inline object; an object is
                // serialized back to text so ToObject handles both the same way. For example
                // ["{\"DrugName\":\"A\"}"] and {"DrugName":"A"} both give DrugName "A".
                if (drugdataJson.IsString)
                {
                    drugData = ToObject(drugdataJson.AsString);
                }
                else
                {
                    drugData = ToObject(drugdataJson.ToJson());
                }

                // A result without a DrugName counts as no drug, so the method falls through to
                // null.
                if (!string.IsNullOrEmpty(drugData.DrugName))
                {
                    return drugData;
                }
            }
            catch (Exception ex)
            {
                Debug.LogWarningFormat("[DrugData] deserialize exception: {0}", ex.Message);
            }

            return null;
        }
    }
}
