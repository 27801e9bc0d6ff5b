/*
 * Loads a JSON file whose "Txts" entry is a list of objects and reads properties from them. A
 * lookup first finds the element containing a given key, then reads a sibling property of that
 * element. It is read-only.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;

namespace quadalia.Config
{
    public class TxtConfigMgr
    {
        private static TxtConfigMgr _instance = null ;
        public static TxtConfigMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TxtConfigMgr();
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
                // The path is recorded before reading, so a failed Init still replaces it while
                // the earlier tree stays.
                jonsFilePath = jsonfile;

                string bodyJson = File.ReadAllText(jonsFilePath);
                fileJObject = JObject.Parse(bodyJson);
            }
            catch (Exception e)
            {
                return e.Message;
            }
            return "";
        }

        internal bool GetTxtConfigByKey(string TxtKey,out string jsonValue)
        {
            if (fileJObject == null)
            {
                jsonValue = string.Empty;
                return false;
            }
            // Elements are checked in order and the first one holding TxtKey wins; the whole
            // element is returned as JSON text.
            if (fileJObject.TryGetValue("Txts", out JToken jt))
            {
                JToken[] jTokenValues = jt.ToArray();
                for (int i = 0; i < jTokenValues.Length; i++)
                {
                    JObject assetsJObject = jTokenValues[i].ToObject<JObject>();
                    if (assetsJObject.TryGetValue(TxtKey, out JToken assetJoken))
                    {
                        jsonValue = jTokenValues[i].ToString();
                        return true;
                    }
                }
            }
            jsonValue = string.Empty;
            return false;
        }

        public bool GetValue(string TxtKey, string key, out string value)
        {
            string jasonvalue = string.Empty;
            if (GetTxtConfigByKey(TxtKey,out jasonvalue))
            {
                // For an element {"T":1,"p":"x"}, GetValue("T","p") returns x. If p is absent, the
                // result is false and an empty string.
                JObject assetsJObject = JObject.Parse(jasonvalue);
                if( assetsJObject!=null && assetsJObject.TryGetValue(key, out JToken assetJoken))
                {
                    value = assetJoken.ToString();
                    return true;
                }
            }
            value = string.Empty;
            return false;
        }
    }
}
