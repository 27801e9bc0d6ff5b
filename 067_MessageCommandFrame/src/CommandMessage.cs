/*
 * Wraps a parsed semantic response. Command reads JSON text from a file or from memory into a
 * JObject and hands it to a CommandMessage. It then answers read-only queries (role, sayings,
 * states, face types, menus, intents and slots) by forwarding them to that message. Every query
 * returns an empty string, an empty list or false until CreateFromFile or CreateFromMemory has
 * run, so a fresh Command can be queried without null checks. CommandAnswer separately reads one
 * text field from a JObject.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace MessageCommandFrame
{
    /// <summary>
    /// 实体类表示语音语义模块的响应信息
    /// </summary>
    public class Command
    {
        /// <summary>
        /// Null until one of the Create methods runs. Each Create call replaces it with a new
        /// message, so earlier parse results are dropped.
        /// </summary>
        private CommandMessage _commandMsg;
        public CommandMessage CommandMsg
        {
            get { return this._commandMsg; }
        }
        public void CreateFromFile(string json)
        {
            JObject jObj;
            // The loader's bool result is not checked. When the file is missing or its JSON cannot
            // be read, jObj stays null and that null is what Parse receives.
            JsonHelper.LoadJsonFromFile<JObject>(json, out jObj);
            this._commandMsg = new CommandMessage();
            this._commandMsg.Parse(jObj);
        }

        public void CreateFromMemory(string json)
        {
            JObject jObj;
            // Works like the file path, but an empty or null string also leaves jObj null before
            // Parse is called.
            JsonHelper.LoadJsonFromString<JObject>(json, out jObj);
            this._commandMsg = new CommandMessage();
            this._commandMsg.Parse(jObj);
        }
        /// <summary>
        /// 从命令对象获取角色名称
        /// </summary>
        /// <returns></returns>
        public string GetRoleName()
        {
            string roleName = string.Empty;

            if (_commandMsg != null)
            {
                roleName = _commandMsg.GetRoleName();
            }
            return roleName;
        }

        public string GetSwitchRole()
        {
            string roleName = string.Empty;

            if (_commandMsg != null)
            {
                roleName = _commandMsg.GetSwitchRole();
            }
            return roleName;
        }

        /// <summary>
        /// 获取回复
        /// </summary>
        /// <returns></returns>
        public List<string> GetSayings()
        {
            List<string> sayingList = new List<string>();
            if (_commandMsg != null)
            {
                sayingList = _commandMsg.GetSaying();
            }
            return sayingList;
        }

        public List<string> GetStates()
        {
            List<string> StateList = new List<string>();
            if (_commandMsg != null)
            {
                StateList = _commandMsg.GetStates();
            }
            return StateList;
        }

        public List<string> GetFaceTypes()
        {
            List<string> faceTypeList = new List<string>();
            if (_commandMsg != null)
            {
                faceTypeList = _commandMsg.GetFaceTypes();
            }
            return faceTypeList;
        }

        public List<string> GetAdditionalMenus()
        {
            List<string> AdditionalMenuList = new List<string>();
            if (_commandMsg != null)
            {
                AdditionalMenuList = _commandMsg.GetAdditionalMenu();
            }
            return AdditionalMenuList;
        }

        /// <summary>
        /// 判断该command中是否包含对应的Intent
        /// </summary>
        /// <param name="intentName"></param>
        /// <returns></returns>
        public bool ContainsIntent(string intentName)
        {
            bool isContain = false;
            if (_commandMsg != null)
            {
                List<CommandSemantic> cmdSemanticList = _commandMsg.GetSemanticsByIntent(intentName);
                // True as soon as at least one semantic entry matches the intent; with no message
                // created yet the answer is false.
                isContain = cmdSemanticList.Count > 0 ? true : false;
            }
            return isContain;
        }

        /// <summary>
        /// Forwards to a different CommandMessage lookup than GetSlotValueByKey; both fall back to
        /// an empty string before any message is created.
        /// </summary>
        public string GetSlotValueFromParamByIntent(string Intent, string valueName)
        {
            string slotValue = string.Empty;
            if (_commandMsg != null)
            {
                slotValue = _commandMsg.GetSlotValueFromParamsByIntent(Intent, valueName);
            }
            return slotValue;
        }

        /// <summary>
        /// 获取对应Intent的Slot的Values
        /// </summary>
        /// <param name="intent"></param>
        /// <returns></returns>
        public List<string> GetSlotValues(string intent)
        {
            // A fresh empty list is made on every call, so a caller that changes the fallback list
            // does not affect later calls.
            List<string> values = new List<string>();
            if (_commandMsg != null)
            {
                values = _commandMsg.GetSlotsValuesFromIntent(intent);
            }
            return values;
        }
        public List<string> GetSlotKeys(string intent)
        {
            List<string> keys = new List<string>();
            if (_commandMsg != null)
            {
                keys = _commandMsg.GetSlotsKeysFromIntent(intent);
            }
            return keys;
        }

        public string GetSlotValueByKey(string intent, string key)
        {
            string value = string.Empty;
            if (_commandMsg != null)
            {
                value = _commandMsg.GetValueByKey(intent, key);
            }
            return value;
        }

    }

    /// <summary>
    /// 响应内容
    /// </summary>
    public class CommandAnswer
    {
        public string Text;

        public void Parse(JObject content)
        {
            // A null object leaves Text unchanged. Text starts out null, so it stays null if Parse
            // is only ever given null.
            if (content == null)
            {
                return;
            }
            // A missing "text" key gives an empty string rather than null. A string token comes
            // back without quotes, and any other token comes back as its JSON text.
            Text = JsonHelper.GetJObjStrValByKey(content, "text");
            Debug.Log("## Uni Rowan ## text val " + Text);
        }
    }
}
