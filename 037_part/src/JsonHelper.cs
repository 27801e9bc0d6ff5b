/*
 * Writes objects to JSON files and reads them back with Newtonsoft.Json, and pulls typed values
 * out of a JObject by key. Failure is reported by a false return or a silent early exit.
 * Serialization, file and parse exceptions are caught and discarded, and out values keep their
 * defaults when a read fails.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.IO;

public class JsonHelper
{
    /// <summary>
    /// Nothing is written, and nothing is signalled, when path is not an existing directory or name
    /// is empty. An existing file at path/name is overwritten.
    /// </summary>
    public static void WriteToJsonFile<T>(string path, string name, T jsonObj)
    {
        if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            return;
        if (string.IsNullOrEmpty(name))
            return;
        try
        {
            string json = JsonConvert.SerializeObject(jsonObj);
            string filePath = Path.Combine(path, name);
            File.WriteAllText(filePath, json);
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Input "null" deserializes to default(T) and still returns true.
    /// </summary>
    public static bool TryReadJsonFromMemory<T>(string jsonData, out T obj)
    {
        bool ret = false;
        obj = default(T);
        if (string.IsNullOrEmpty(jsonData))
            return ret;
        try
        {
            obj = JsonConvert.DeserializeObject<T>(jsonData);
            ret = true;
        }
        catch (Exception ex)
        {
        }
        return ret;
    }
    /// <summary>
    /// Unlike TryReadJsonFromMemory, an existing empty file returns true with obj left at
    /// default(T).
    /// </summary>
    public static bool TryReadJsonFromFile<T>(string jsonPath, out T obj)
    {
        bool ret = false;
        obj = default(T);
        if (string.IsNullOrEmpty(jsonPath) || !File.Exists(jsonPath))
            return ret;
        try
        {
            string strData = File.ReadAllText(jsonPath);
            if(!string.IsNullOrEmpty(strData))
            {
                obj = JsonConvert.DeserializeObject<T>(strData);
            }
            ret = true;
        }
        catch (Exception ex)
        {
        }
        return ret;

    }

    /// <summary>
    /// 尝试将jObj里的key转换为 string类型的val
    /// </summary>
    /// <param name="jObj"></param>
    /// <param name="key"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public static bool TryGetJObjStrValByKey(JObject jObj, string key, out string val)
    {
        bool ret = false;
        val = string.Empty;
        // Returns true for any present key whatever its token type, and an object or array comes
        // back as JSON text.
        if (jObj.TryGetValue(key, out var value))
        {
            val = jObj[key].ToString();
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// 尝试将jObj里的key转换为 int类型的val
    /// </summary>
    /// <param name="jObj"></param>
    /// <param name="key"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public static bool TryGetJObjIntValByKey(JObject jObj, string key, out int val)
    {
        bool ret = false;
        val = 0;
        if (jObj.TryGetValue(key, out var value))
        {
            // Parses the text form, so 42 and "42" both give 42. A value of 4.5 or one outside
            // Int32 range returns false with val at 0.
            if (Int32.TryParse(jObj[key].ToString(), out val))
            {
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// 尝试将jObj里的key作为jObj取出来
    /// </summary>
    /// <param name="jObj"></param>
    /// <param name="key"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public static bool TryGetJObjByKey(JObject jObj, string key, out JObject val)
    {
        bool ret = false;
        val = null;
        if (jObj.TryGetValue(key, out var value))
        {
            JToken jObji = jObj[key];
            // A value whose text is empty returns false without parsing.
            if (string.IsNullOrEmpty(jObji.ToString()))
                return ret;
            // val is a separate copy of the value; a non-object value returns false.
            try
            {
                val = JObject.Parse(jObji.ToString());
                ret = true;
            }
            catch (Exception ex)
            {
            }
        }
        return ret;
    }

    /// <summary>
    /// 尝试将jObj里的key作为jObjArray取出来
    /// </summary>
    /// <param name="jObj"></param>
    /// <param name="key"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public static bool TryGetJArrayByKey(JObject jObj, string key, out JArray val)
    {
        bool ret = false;
        val = null;
        if (jObj.TryGetValue(key, out var value))
        {
            // A non-array value makes JArray.Parse throw; the exception is caught, so the method
            // returns false with val null.
            JToken jObji = jObj[key];
            if (string.IsNullOrEmpty(jObji.ToString()))
                return ret;
            try
            {
                val = JArray.Parse(jObji.ToString());
                ret = true;
            }
            catch (Exception ex)
            {
            }
        }
        return ret;
    }


}
