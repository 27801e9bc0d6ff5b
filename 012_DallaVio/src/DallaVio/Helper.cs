/*
 * Converts between NLua tables and the C# collections and engine data types used by the chemistry
 * bridge. Reading methods build new lists, arrays or dictionaries from a table's keys or values.
 * Writing methods copy data into a table the caller already shaped, filling nested tables at Lua's
 * 1-based indices rather than creating them. A null table is logged and answered with false or one
 * of the shared empty collections, and empty input on the write side also yields false.
 */
using ASETool;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryEngine.Interface;
using NLua;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DallaVio
{
    public static class Helper
    {
        /// <summary>
        /// These are shared zero-capacity collections returned instead of null. Callers must treat
        /// them as read-only, since one change would show up in every later empty result.
        /// </summary>
        public static readonly Dictionary<string, string> NULL_DICTIONARY_STRING = new Dictionary<string, string>(0);
        static private List<int> NULL_LIST_INT = new List<int>(0);
        static private List<string> NULL_LIST_STRING = new List<string>(0);
        static private ParaData[] NULL_ARRAY_PARADATA = new ParaData[0];
        public static readonly Dictionary<string, object> NULL_DICTIONARY_OBJECT = new Dictionary<string, object>(0);
        public static readonly List<Dictionary<string, object>> NULL_LIST_DICTIONARY_OBJECT = new List<Dictionary<string, object>>(0);
        static public Dictionary<string, string> Convert(LuaTable luaTable)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogError(Color.red, "LuaTable is Null");
                return NULL_DICTIONARY_STRING;
            }

            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (var item in luaTable.Keys)
            {
                // Keys and values are both flattened to text, so keys that differ only in type,
                // such as the number 1 and the string "1", collide and make Add throw
                // ArgumentException.
                dictionary.Add(item.ToString(), luaTable[item].ToString());
            }

            return dictionary;
        }

        static public bool DictonaryToLuaTable(LuaTable luaTable, Dictionary<string, object> datas)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogError(Color.red, "LuaTable is Null");
                return false;
            }

            if (datas == null || datas.Count <= 0)
                return false;

            foreach (var item in datas)
            {
                // Values are stored as the C# objects themselves, overwriting matching keys; keys
                // in the table that are not in datas are left as they were.
                luaTable[item.Key] = item.Value;
            }

            return true;
        }

        static public List<int> LuaTableToPhyType(LuaTable luaTable)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogError(Color.red, "LuaTable is Null");
                return NULL_LIST_INT;
            }

            ICollection values = luaTable.Values;
            List<int> phyTypes = new List<int>();
            foreach (var item in values)
            {
                // Each value must print as an integer; a value whose text is "2.5" or a name
                // throws FormatException.
                phyTypes.Add(int.Parse(item.ToString()));
            }

            return phyTypes;
        }

        static public List<string> PhyTypeLuaTableToString(LuaTable luaTable)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogError(Color.red, "LuaTable is Null");
                return NULL_LIST_STRING;
            }

            ICollection values = luaTable.Values;
            List<string> phyTypes = new List<string>();
            foreach (var item in values)
            {
                // Values that are not defined PhysicalType members become null entries, so the
                // list length always matches the table's value count.
                phyTypes.Add(PhyTypeIntToString(int.Parse(item.ToString())));
            }

            return phyTypes;
        }
        static public string PhyTypeIntToString(int PhyType)
        {
            // An undefined value is logged at debug level only and returns null rather than
            // throwing.
            if (!Enum.IsDefined(typeof(PhysicalType), PhyType))
            {
                ColoredLogger.LogDebug(Color.red, "physicalType Error");
                return null;
            }

            return Enum.GetName(typeof(PhysicalType), PhyType);
        }

        static public List<string> LuaTableToString(LuaTable luaTable)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogDebug(Color.red, "LuaTable is Null");
                return NULL_LIST_STRING;
            }

            List<string> strings = new List<string>();
            ICollection values = luaTable.Values;
            foreach (var item in values)
            {
                strings.Add(item.ToString());
            }

            return strings;
        }
        static public ParaData[] LuaTableToParaData(LuaTable luaTable)
        {
            //去掉Lua中utrxManager的times参数导致的报错信息
            if (luaTable == null)
            {
                ColoredLogger.LogDebug(Color.green, "No para Data");
                return NULL_ARRAY_PARADATA;
            }

            List<ParaData> paraDataArray = new List<ParaData>();
            ICollection keys = luaTable.Keys;
            foreach (var key in keys)
            {
                // Nested tables become list-valued ParaData one level deep. Anything inside them
                // is turned into text by LuaTableToString, so deeper tables end up as their
                // ToString output.
                if (luaTable[key] is LuaTable)
                {
                    LuaTable luaValue = luaTable[key] as LuaTable;
                    paraDataArray.Add(new ParaData(key.ToString(), LuaTableToString(luaValue)));
                }
                else
                {
                    paraDataArray.Add(new ParaData(key.ToString(), luaTable[key].ToString()));
                }
            }

            // An empty table also yields the shared empty array, never a new zero-length one.
            if (paraDataArray.Count <= 0)
                return NULL_ARRAY_PARADATA;

            return paraDataArray.ToArray();
        }

        static public Dictionary<string, object> PhenomenonDataToDictionary(PhenomenonNotifyData data)
        {
            if (data == null)
                return NULL_DICTIONARY_OBJECT;

            // The capacity is sized for the four phenomenon keys this method always writes.
            Dictionary<string, object> dictionary = new Dictionary<string, object>(4);
            dictionary[ArtifactProperty.PhenomenonDesc] = data.phDesc;
            dictionary[ArtifactProperty.PhenomenonID] = data.phenID;
            dictionary[ArtifactProperty.PhenomenonState] = data.phenState;
            dictionary[ArtifactProperty.PhenomenonType] = data.phenType;
            return dictionary;
        }

        static public bool ReactionDataToLuaTable(LuaTable luaTable, RalvoRo.ChemistryContainer.DrugReacton data)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogError(Color.red, "LuaTable is Null");
                return false;
            }

            if (data == null)
            {
                return false;
            }

            luaTable[ArtifactProperty.Formula] = data.Formula;
            // The reaction state is stored as its ToString text, not as the value itself.
            luaTable[ArtifactProperty.State] = data.ReacState.ToString();

            return true;
        }

        static public bool MatterInfosToLuaTable(LuaTable luaTable, List<ChemMatterInfo> matters)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogError(Color.red, "LuaTable is Null");
                return false;
            }

            if (matters == null || matters.Count <= 0)
                return false;

            // Writes run from the last matter down, and a missing sub-table stops the method with
            // false after every higher index is already filled. For example, three matters with no
            // table at index 2 leave table 3 filled and tables 1 and 2 untouched.
            for (int i = matters.Count - 1; i >= 0; i--)
            {
                ChemMatterInfo matter = matters[i];

                LuaTable table = luaTable[i + 1] as LuaTable;
                if (table == null)
                {
                    ColoredLogger.LogError(Color.red, "LuaTable is Null");
                    return false;
                }


                table[ArtifactProperty.matName] = matter.matName;
                table[ArtifactProperty.color] = matter.color;
                table[ArtifactProperty.massPercent] = matter.massPercent;
                table[ArtifactProperty.volumePercent] = matter.volumePercent;
            }

            return true;
        }

        static public bool StringsToLuaTable(LuaTable luaTable, List<string> datas)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogError(Color.red, "LuaTable is Null");
                return false;
            }

            if (datas == null || datas.Count <= 0)
                return false;

            for (int i = datas.Count - 1; i >= 0; i--)
            {
                // Item i lands at Lua index i+1; indices beyond the list's length are left as they
                // were.
                luaTable[i + 1] = datas[i];
            }

            return true;
        }

        static public bool ArtPropertysToLuaTable(LuaTable luaTable, Dictionary<string, object> propertys)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogError(Color.red, "LuaTable is Null");
                return false;
            }

            if (propertys == null || propertys.Count <= 0)
                return false;

            foreach (var pair in propertys)
            {
                //先忽略物质操作类型数据
                if (pair.Key.Equals(ArtifactProperty.ArtOperateTypeData))
                {
                    continue;
                }

                // Nested-table keys are copied through the matching helper, and its false result
                // is not checked. This method therefore still returns true when a sub-table is
                // missing or the value is not the expected list type.
                if (ArtifactProperty.MatterInfos.Equals(pair.Key))
                {
                    LuaTable table = luaTable[pair.Key] as LuaTable;
                    List<ChemMatterInfo> matterInfos = pair.Value as List<ChemMatterInfo>;
                    MatterInfosToLuaTable(table, matterInfos);
                }
                else if (ArtifactProperty.OperateTypes.Equals(pair.Key) || ArtifactProperty.MatNames.Equals(pair.Key))
                {
                    LuaTable table = luaTable[pair.Key] as LuaTable;
                    StringsToLuaTable(table, pair.Value as List<string>);
                }
                else
                {
                    // Every other value goes into the table as the raw C# object, with no
                    // conversion.
                    luaTable[pair.Key] = pair.Value;
                }
            }

            return true;
        }

        static public bool ArtsPropertysToLuaTable(LuaTable luaTable, List<Dictionary<string, object>> artsPropertys)
        {
            if (luaTable == null)
            {
                ColoredLogger.LogError(Color.red, "LuaTable is Null");
                return false;
            }


            if (artsPropertys == null || artsPropertys.Count <= 0)
                return false;

            // Each artifact's properties go into the existing sub-table at index i+1. A missing
            // sub-table is logged by ArtPropertysToLuaTable and skipped, and this method still
            // returns true.
            for (int i = artsPropertys.Count - 1; i >= 0; i--)
            {
                //artsPropertys按照lua的数组inx开始
                LuaTable table = luaTable[i + 1] as LuaTable;
                ArtPropertysToLuaTable(table, artsPropertys[i]);
            }

            return true;
        }
    }
}
