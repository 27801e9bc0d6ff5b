/*
 * Holds one JSON file in memory and reads or updates properties of its "AppliactionInfo" object by
 * key. SaveFile writes the whole tree back to disk. Init must succeed first, or both lookups
 * report false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text;

namespace quadalia.Config
{
    public class GameBaseConfigMgr
    {
        private static GameBaseConfigMgr _instance = null ;
        public static GameBaseConfigMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameBaseConfigMgr();
                }
                return _instance;
            }
        }
        public string jonsFilePath;
        public JObject fileJObject;
        /// <summary>
        /// Reads as UTF-8 and returns an empty string on success or the exception message on
        /// failure. A failed read or parse keeps the earlier path and tree.
        /// </summary>
        public string Init(string jsonfile)
        {
            try
            {
                string bodyJson = File.ReadAllText(jsonfile, Encoding.UTF8);
                fileJObject = JObject.Parse(bodyJson);
                jonsFilePath = jsonfile;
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
            // Both the section and the key must exist. A string value comes back as its raw text,
            // and an object or array comes back as JSON text.
            if (fileJObject.TryGetValue("AppliactionInfo", out JToken jt) &&
                jt.ToObject<JObject>().TryGetValue(key, out JToken jvalue))
            {
                value = jvalue.ToString();
                return true;
            }
            value = string.Empty;
            return false;
        }
        internal bool SetValue(string key, string value)
        {
            if (fileJObject == null)
            {
                value = string.Empty;
                return false;
            }
            // Only keys already present are updated; an unknown key returns false and nothing is
            // added.
            if (fileJObject.TryGetValue("AppliactionInfo", out JToken jt) &&
                jt.ToObject<JObject>().TryGetValue(key, out JToken jvalue))
            {
                fileJObject["AppliactionInfo"][key] = value;
                return true;
            }
            return false;
        }
        internal void SaveFile()
        {
            try
            {
                // Overwrites the loaded file with the indented JSON of the whole tree, and errors
                // are rethrown to the caller.
                using (StreamWriter sw = new StreamWriter(jonsFilePath))
                {
                    string saveStr = fileJObject.ToString();
                    sw.Write(saveStr);
                    sw.Close();
                }
            }
            catch (Exception e)
            {

                throw e;
            }
        }
    }
}
