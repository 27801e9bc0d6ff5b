/*
 * Gathers JSON helpers built on two libraries. LitJson's JsonMapper backs the plain conversion and
 * file methods, and these let exceptions reach the caller. Newtonsoft's JsonConvert and JObject
 * back the bool-returning load and write methods, which log exceptions and return false, and the
 * JObject accessors. Those accessors look up one key and return an empty or default value when the
 * key is absent.
 */
using System;
using System.Text;
using UnityEngine;
using System.IO;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace MessageCommandFrame
{
    public class JsonHelper
    {
        //生成Json格式字符串
        public static string ToJson(object obj)
        {
            return JsonMapper.ToJson(obj);
        }

        /// <summary> 
        /// 写入json文件 
        /// </summary> 
        public static void ToJsonFile(object obj, string path)
        {
            // FileMode.Create truncates any existing file, and the text is written as UTF-8
            // without a byte order mark.
            string jsonStr = JsonMapper.ToJson(obj);
            FileStream fs = new FileStream(path, FileMode.Create);
            char[] cs = jsonStr.ToCharArray();
            byte[] bts = new byte[cs.Length];
            System.Text.Encoder en = System.Text.Encoding.UTF8.GetEncoder();
            en.GetBytes(cs, 0, cs.Length, bts, 0, true);
            fs.Write(bts, 0, bts.Length);
            fs.Flush();
            fs.Close();
        }

        //解析Json字符串生成对象实体
        public static T ParseFromJson<T>(string jsonStr)
        {
            return JsonMapper.ToObject<T>(jsonStr);
        }

        //解析Json字符串
        public static JsonData FromJson(string jsonStr)
        {
            return JsonMapper.ToObject(jsonStr);
        }

        //读取Json文件生成对象实体
        public static T ParseFromJsonFile<T>(string filePath)
        {
            // Reads the file explicitly as UTF-8 and parses it with LitJson; a missing file throws
            // instead of returning a default.
            return ParseFromJson<T>(File.ReadAllText(filePath, System.Text.Encoding.UTF8));
        }

        /// <summary>  
        /// 读取json字符串  
        /// </summary>  
        /// <typeparam name="T"></typeparam>  
        /// <param name="jsonValue"></param>  
        /// <param name="jsonObj"></param>  
        /// <returns></returns>  
        public static bool LoadJsonFromString<T>(string jsonValue, out T jsonObj)
        {
            // jsonObj is reset first, so every false return leaves it at default(T), which is null
            // for JObject.
            jsonObj = default(T);
            if (string.IsNullOrEmpty(jsonValue))
            {
                return false;
            }

            try
            {
                // Any exception from Newtonsoft, whether for malformed text or a type mismatch, is
                // logged and reported as false.
                jsonObj = JsonConvert.DeserializeObject<T>(jsonValue);
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return false;
            }
        }

        /// <summary>  
        /// 读取json文件  
        /// </summary>  
        /// <typeparam name="T"></typeparam>  
        /// <param name="jsonPath"></param>  
        /// <param name="jsonObj"></param>  
        /// <returns></returns>  
        public static bool LoadJsonFromFile<T>(string jsonPath, out T jsonObj)
        {
            jsonObj = default(T);
            // A missing path returns false without logging; read and parse errors below are
            // logged.
            if (!File.Exists(jsonPath))
            {
                return false;
            }

            try
            {
                jsonObj = JsonConvert.DeserializeObject<T>(File.ReadAllText(jsonPath));
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return false;
            }
        }

        /// <summary>  
        /// 写入json文件  
        /// </summary>  
        /// <typeparam name="T"></typeparam>  
        /// <param name="jsonPath"></param>  
        /// <param name="jsonObj"></param>  
        /// <returns></returns>  
        public static bool WriteJson<T>(string jsonPath, T jsonObj)
        {
            try
            {
                // The target directory is created first so that writing into a new folder
                // succeeds.
                var path = Path.GetDirectoryName(jsonPath);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                var json = JsonConvert.SerializeObject(jsonObj);
                // File.WriteAllText replaces any existing contents.
                File.WriteAllText(jsonPath, json);
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return false;
            }
        }

        /// <summary>  
        /// 用指定的key取Json对象中的value  
        /// </summary>  
        /// <param name="jObj"></param>  
        /// <param name="key"></param>  
        /// <returns></returns>  
        public static string GetJObjStrValByKey(JObject jObj, string key)
        {
            string jsonVal = string.Empty;
            JToken jtoken;
            // jObj must not be null. This TryGetValue overload is case-sensitive, so "Text" does
            // not match "text".
            if (jObj.TryGetValue(key, out jtoken))
            {
                jsonVal = jObj[key].ToString();
            }
            return jsonVal;
        }

        /// <summary>  
        /// 用指定的key取Json对象中的value  
        /// </summary>  
        /// <param name="jObj"></param>  
        /// <param name="key"></param>  
        /// <returns></returns>  
        public static int GetJObjIntValByKey(JObject jObj, string key)
        {
            int jsonVal = 0;

            JToken jtoken;
            if (jObj.TryGetValue(key, out jtoken))
            {
                // Missing or non-integer values give 0. Both "12" and 12 give 12, while "abc" and
                // 3.5 give 0 because int.TryParse rejects them.
                int.TryParse(jObj[key].ToString(), out jsonVal);
            }
            return jsonVal;
        }

        /// <summary>  
        /// 用指定的key取Json对象中的JObject  
        /// </summary>  
        /// <param name="jObj"></param>  
        /// <param name="key"></param>  
        /// <returns></returns>  
        public static JObject GetJObjByKey(JObject jObj, string key)
        {
            JObject result = null;

            JToken jtoken;
            if (jObj.TryGetValue(key, out jtoken))
            {
                // Re-parsing the token's text returns a new JObject detached from jObj. A value
                // that is not an object, such as a number, makes JObject.Parse throw, and nothing
                // here catches it.
                result = JObject.Parse(jObj[key].ToString());
            }
            return result;
        }

        /// <summary>  
        /// 用指定的key取Json对象中的JArray  
        /// </summary>  
        /// <param name="jObj"></param>  
        /// <param name="key"></param>  
        /// <returns></returns>  
        public static JArray GetJArrayByKey(JObject jObj, string key)
        {
            JArray result = null;

            JToken jtoken;
            if (jObj.TryGetValue(key, out jtoken))
            {
                Debug.Log("## Uni Output ## cls:JsonHelper func:GetObjByKey info: obj json " + jObj[key].ToString());
                // Uses the same copy-by-reparse approach as GetJObjByKey, but for arrays; the full
                // value text is logged before parsing.
                result = JArray.Parse(jObj[key].ToString());
            }
            return result;
        }
    }
}
