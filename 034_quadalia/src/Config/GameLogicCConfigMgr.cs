/*
 * Loads a UTF-8 JSON file and reads values by key from its "GameLogicC" object; it only looks
 * values up and never saves.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text;

namespace quadalia.Config
{
    public class GameLogicCConfigMgr
    {
        private static GameLogicCConfigMgr _instance = null ;
        public static GameLogicCConfigMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameLogicCConfigMgr();
                }
                return _instance;
            }
        }
        public string jonsFilePath;
        public JObject fileJObject;
        public string Init(string jsonfile)
        {
            try
            {
                // The path is recorded before reading, so it changes even when the read or parse
                // fails and the message is returned.
                jonsFilePath = jsonfile;

                string bodyJson = File.ReadAllText(jonsFilePath, Encoding.UTF8);
                fileJObject = JObject.Parse(bodyJson);
            }
            catch (Exception e)
            {
                return e.Message;
            }
            return "";
        }


        public bool GetValue(string key, out string value)
        {
            if (fileJObject == null)
            {
                value = string.Empty;
                return false;
            }
            // Returns false with an empty value when Init has not succeeded, the "GameLogicC"
            // section is absent, or the key is missing.
            if (fileJObject.TryGetValue("GameLogicC", out JToken jt) &&
                jt.ToObject<JObject>().TryGetValue(key, out JToken jvalue))
            {
                value = jvalue.ToString();
                return true;
            }
            value = string.Empty;
            return false;
        }

    }
}
