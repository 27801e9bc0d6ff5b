/*
 * Loads a JSON file whose "Assets" entry is a list of objects and keeps the parsed tree in memory.
 * Lookups find the first element that contains the asset key, then read or write another property
 * of that element. Init must succeed first, or every getter and setter returns false. Edits stay
 * in memory until SaveFile writes the whole tree back to the loaded path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;

namespace quadalia.Config
{
    public class AssetConfigMgr
    {
        private static AssetConfigMgr _instance = null ;
        public static AssetConfigMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AssetConfigMgr();
                }
                return _instance;
            }
        }
        public string jonsFilePath;
        public JObject fileJObject;
        /// <summary>
        /// Returns an empty string on success and the exception message on failure. The path is
        /// stored only after parsing succeeds, so a failed call keeps the earlier path and tree.
        /// </summary>
        public string Init(string jsonfile)
        {
            try
            {
                string bodyJson = File.ReadAllText(jsonfile);
                fileJObject = JObject.Parse(bodyJson);

                jonsFilePath = jsonfile;
            }
            catch (Exception e)
            {
                return e.Message;
            }
            return "";
        }

        internal bool GetAssetByKey(string assetsKey,out string jsonValue)
        {
            if (fileJObject == null)
            {
                jsonValue = string.Empty;
                return false;
            }
            // Elements are checked in order and the first match wins, so a later element with the
            // same key is never reached. The result is the whole element as JSON text, not the
            // key's value.
            if (fileJObject.TryGetValue("Assets", out JToken jt))
            {
                JToken[] jTokenValues = jt.ToArray();
                for (int i = 0; i < jTokenValues.Length; i++)
                {
                    JObject assetsJObject = jTokenValues[i].ToObject<JObject>();
                    if (assetsJObject.TryGetValue(assetsKey, out JToken assetJoken))
                    {
                        jsonValue = jTokenValues[i].ToString();
                        return true;
                    }
                }
            }
            jsonValue = string.Empty;
            return false;
        }

        public bool GetValue(string assetsKey, string key, out string value)
        {
            string jasonvalue = string.Empty;
            if (GetAssetByKey(assetsKey,out jasonvalue))
            {
                // Re-parses the matched element and reads a sibling property. For an element
                // {"A":1,"p":"x"}, GetValue("A","p") yields x, and a missing p gives false with an
                // empty value.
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

        internal bool SetValue(string assetsKey,string key, string value)
        {
            if (fileJObject == null)
            {
                value = string.Empty;
                return false;
            }

            if (fileJObject.TryGetValue("Assets", out JToken jt))
            {
                JToken[] jTokenValues = jt.ToArray();
                for (int i = 0; i < jTokenValues.Length; i++)
                {
                    JObject assetsJObject = jTokenValues[i].ToObject<JObject>();
                    if (assetsJObject.TryGetValue(assetsKey, out JToken jvalue1) &&
                         assetsJObject.TryGetValue(assetsKey, out JToken jvalue2))
                    {
                        // Writes through fileJObject at index i, so the change lands in the tree
                        // that SaveFile writes. The indexer replaces key, or adds it if absent.
                        fileJObject["Assets"][i][key] = value;
                        return true;
                    }
                }
            }
            return false;
        }

        internal void SaveFile()
        {
            try
            {
                // Overwrites the file with the indented JSON of the whole tree, and any I/O error
                // is rethrown to the caller.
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
