/*
 * Saves objects as JSON files and reads them back with Newtonsoft.Json. It also provides TryGet
 * helpers that pull typed values out of an already parsed JObject by key. Every TryGet helper
 * follows one pattern: it first sets the out value to a default, looks the key up with
 * TryGetValue, and returns whether the key was present and, for numbers and bools, parseable. File
 * read and write failures are logged and swallowed rather than thrown. JsonVector3 is a plain
 * three-float struct that serializes by its public fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.IO;
using UnityEngine;
using System;

namespace UIFramework
{
    public class JsonHelper
    {
        #region 对外暴露接口
        /// <summary>
        /// 写入json文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <param name="jsonObj"></param>
        public static void WriteToJsonFile<T>(string path, string name, T jsonObj)
        {
            // The folder must already exist; this method never creates it and silently skips the
            // write otherwise.
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }

            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // Serialization and disk errors are caught and only logged with their stack trace, so
            // the caller cannot tell a failed write from a successful one.
            try
            {
                string jsonContent = JsonConvert.SerializeObject(jsonObj);
                string jsonPath = Path.Combine(path, name);
                File.WriteAllText(jsonPath, jsonContent);
            }
            catch (Exception ex)
            {
                Debug.Log("## Uni Output ## cls:JsonHelper func:WriteToJsonFile info: write json exception !! " + ex.StackTrace);
            }
        }

        /// <summary>
        /// 读取json文件，反序列化成对应的类型vo
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonPath"></param>
        /// <param name="callback"></param>
        public static void TryReadJsonFromFile<T>(string jsonPath, Action<T> callback)
        {
            // Because res starts as default(T), the callback always runs. It receives null, or
            // zero for value types, when the path is empty, the file is absent, the content is
            // empty, or parsing throws.
            T res = default(T);
            if (!string.IsNullOrEmpty(jsonPath) && File.Exists(jsonPath))
            {
                try
                {
                    //启动器已经更新文件的格式统一成www协议可以读取，又因为string类型最大byte是2g，单个文件应该不会有这么大，先直接一次读取
                    string jsonContent = File.ReadAllText(jsonPath);
                    // An empty file gives default(T) without calling the deserializer.
                    if (!string.IsNullOrEmpty(jsonContent))
                    {
                        res = JsonConvert.DeserializeObject<T>(jsonContent);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("## Uni Output ## cls: func: info: read json exception " + e.StackTrace);
                }
            }

            if (callback != null)
            {
                callback(res);
            }
        }
        #endregion
        #region  基础解析代码
        //现在暂时声明下载使用www，本地序列化则直接使用IO读写，以后有了其他需求会重新更改
        private static IEnumerator ReadFileByWWW(string filePath, Action<string> callback)
        {
            // Unlike IOHelper.AsyncReadFileWWW, this always calls back, passing an empty string on
            // error, so a failed read looks the same as an empty file.
            WWW www = new WWW(filePath);
            yield return www;

            string content = string.Empty;
            if (string.IsNullOrEmpty(www.error))
            {
                content = www.text;
            }
            else
            {
                Debug.LogError("read file:" + filePath + ", error:" + www.error);
            }
            if (callback != null)
            {
                callback(content);
            }
        }
        #endregion

        #region 解析成abstract，多类型版本
        /// <summary>
        /// 通过key得到对应的字符串值
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool TryGetJObjStrValByKey(JObject jObj, string key, out string val)
        {
            bool ret = false;
            val = null;
            JToken ckObj;
            // The return value is true whenever the key exists, even when the value is JSON null.
            if (jObj.TryGetValue(key, out ckObj))
            {
                // For a JSON null token, Value<string>() gives null, so val stays null while ret
                // is still true. For a string token, ToString yields the bare text without quotes.
                if (jObj[key] != null && jObj[key].Value<string>() != null)
                {
                    val = jObj[key].ToString();
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的int值
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool TryGetJObjIntValByKey(JObject jObj, string key, out int val)
        {
            bool ret = false;
            val = 0;
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                // The token goes through its string form, so both {"w": 12} and {"w": "12"} give
                // 12 and true. {"w": 1.5} fails TryParse, leaving val at 0 and returning false.
                if (jObj[key] != null && int.TryParse(jObj[key].ToString(), out val))
                {
                    
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的bool值
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool TryGetJObjBoolValByKey(JObject jObj, string key, out bool val)
        {
            bool ret = false;
            val = false;
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                // A JSON true token prints as "True", which bool.TryParse accepts. A string such
                // as "yes" fails, giving false with val false.
                if (jObj[key] != null && bool.TryParse(jObj[key].ToString(), out val))
                {
                    
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的float值
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool TryGetJObjFloatValByKey(JObject jObj, string key, out float val)
        {
            bool ret = false;
            val = 0.0f;
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                // Both 2 and "0.5" parse through the string round trip. A missing or unparseable
                // key leaves val at 0.
                if (jObj[key] != null && float.TryParse(jObj[key].ToString(), out val))
                {
                    
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的jObj
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool TryGetJObjByKey(JObject jObj, string key, out JObject val)
        {
            bool ret = false;
            val = null;
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                // JSON null prints as an empty string, so it returns false. The value is re-parsed
                // from its text, so val is a separate copy rather than the live child. A
                // non-object value such as 5 makes JObject.Parse throw instead of returning false.
                if (jObj[key] != null && !string.IsNullOrEmpty(jObj[key].ToString()))
                {
                    val = JObject.Parse(jObj[key].ToString()); ;
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的jArray
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool TryGetJArrayByKey(JObject jObj, string key, out JArray val)
        {
            bool ret = false;

            val = null;
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                // This follows the same rules as TryGetJObjByKey, with JArray.Parse requiring the
                // value's text to be a JSON array.
                if (jObj[key] != null && !string.IsNullOrEmpty(jObj[key].ToString()))
                {
                    val = JArray.Parse(jObj[key].ToString());
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的vector2 json信息
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="vec2"></param>
        /// <returns></returns>
        public static bool TryGetJsonVec2ByKey(JObject jObj, string key, out JsonVector2 vec2)
        {
            bool ret = false;
            vec2 = JsonVector2.Zero;
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                // ToObject maps the token's properties onto the struct. A token that cannot be
                // converted throws rather than returning false.
                if (jObj[key] != null)
                {
                    vec2 = jObj[key].ToObject<JsonVector2>();
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的vector3 json信息
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="vec3"></param>
        /// <returns></returns>
        public static bool TryGetJsonVec3ByKey(JObject jObj, string key, out JsonVector3 vec3)
        {
            bool ret = false;
            vec3 = JsonVector3.Zero;
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                if (jObj[key] != null)
                {
                    // Missing properties keep the struct's default field values; only the key's
                    // presence decides the return value.
                    vec3 = jObj[key].ToObject<JsonVector3>();
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的vector4 json信息
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="intVec4"></param>
        /// <returns></returns>
        public static bool TryGetJsonIntVec4ByKey(JObject jObj, string key, out JsonIntVector4 intVec4)
        {
            bool ret = false;
            intVec4 = JsonIntVector4.Zero;
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                if (jObj[key] != null)
                {
                    // This uses the same ToObject conversion as the other vector helpers, with
                    // JsonIntVector4.Zero as the fallback when the key is absent.
                    intVec4 = jObj[key].ToObject<JsonIntVector4>();
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的vector4 json信息
        /// </summary>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="floatVec4"></param>
        /// <returns></returns>
        public static bool TryGetJsonFloatVec4ByKey(JObject jObj, string key, out JsonFloatVector4 floatVec4)
        {
            bool ret = false;
            floatVec4 = JsonFloatVector4.Zero;
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                if (jObj[key] != null)
                {
                    // This uses the same pattern for the float variant, falling back to
                    // JsonFloatVector4.Zero.
                    floatVec4 = jObj[key].ToObject<JsonFloatVector4>();
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过key得到对应的class json信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jObj"></param>
        /// <param name="key"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool TryGetJsonClsByKey<T>(JObject jObj, string key, out T t) where T : class
        {
            bool ret = false;
            t = default(T);
            JToken ckObj;
            if (jObj.TryGetValue(key, out ckObj))
            {
                if (jObj[key] != null)
                {
                    // The class constraint lets t start as null. A present key yields true even if
                    // the conversion produces null.
                    t = jObj[key].ToObject<T>();
                    ret = true;
                }
            }
            return ret;
        }
        #endregion
    }


    #region 基础数据结构定义
    /// <summary>
    /// This is a value type, so copies taken from Zero or One are independent of the shared fields.
    /// </summary>
    public struct JsonVector3
    {
        public float x;
        public float y;
        public float z;

        public JsonVector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        /// <summary>
        /// Zero and One are writable static fields shared by every caller, so assigning to them
        /// changes the value every later reader sees.
        /// </summary>
        public static JsonVector3 Zero = new JsonVector3(0, 0, 0);
        public static JsonVector3 One = new JsonVector3(1, 1, 1);
    }

    #endregion
}
