/*
 * Shared JSON entry points for the blueprint. A static constructor builds one settings object that
 * every ToJson and FromJson call uses. The settings skip reference loops, omit nulls, and register
 * the custom converters for Unity vectors, colours, quaternions, numbers and HashList.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
namespace BluePrint
{
    public class BPJsonTool
    {
        private static readonly JsonSerializerSettings settings;

        static BPJsonTool()
        {
            settings = new JsonSerializerSettings();
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            settings.NullValueHandling = NullValueHandling.Ignore;
            // Turns off Vector2/3/4 handling on any VectorConverter already in the list, so the
            // Vector2Converter and Vector3Converter added below handle those types instead.
            foreach (JsonConverter converter in settings.Converters)
            {
                var vectorConverter = converter as VectorConverter;
                if (vectorConverter != null)
                {
                    vectorConverter.EnableVector2 = false;
                    vectorConverter.EnableVector3 = false;
                    vectorConverter.EnableVector4 = false;
                }
            }
            settings.Converters.Add(new Vector2Converter());
            settings.Converters.Add(new Vector3Converter());
            settings.Converters.Add(new ColorConverter());
            settings.Converters.Add(new QuaternionConverter());
            // This converter also claims object-typed members, so untyped JSON numbers come back
            // as int or float.
            settings.Converters.Add(new JsonInt32Converter());

            settings.Converters.Add(new DictionaryConverter());
        }

        public static string ToJson(object value)
        {
            try
            {
                return JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.None, settings);
            }
            catch (Exception e)
            {
                Debug.LogError("GetJson Error:" + e.Message);
                // Serialization failures are logged and reported as an empty string instead of
                // being thrown to the caller.
                return "";
            }
        }


        public static T FromJson<T>(string json)
        {
            // Text not wrapped in {} or [] gives default(T) without parsing, e.g.
            // FromJson<int>("42") returns 0.
            if (JsonValidate.IsJsonStart(json))
            {
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            return default(T);
        }

    }
}
