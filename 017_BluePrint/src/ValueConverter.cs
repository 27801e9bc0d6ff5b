/*
 * JSON helpers for blueprint values: a quick shape check used before deserializing, plus
 * converters for Unity structs and HashList. Vector2, Vector3, Color and Quaternion are each
 * written as an object carrying their type name and one property per component. They are read back
 * from those components, and the type field is ignored. HashList is written by rebuilding it as a
 * dictionary whose keys and values writeObject reshapes. Numeric keys carry their type, and struct
 * values use the same component layout as the single-value converters.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace BluePrint
{
	public class JsonValidate
	{
		/// <summary>
		/// Only the outer characters are checked, not the content. "  {}\r\n" passes, "[1}" fails,
		/// and a lone "{" fails because at least two characters are required.
		/// </summary>
		public static bool IsJsonStart(string json)
		{
			if (!string.IsNullOrEmpty(json))
			{
				// Only CR, LF and space are trimmed, so text starting with a tab fails the check.
				json = json.Trim(new char[]
				{
					'\r',
					'\n',
					' '
				});
				if (json.Length > 1)
				{
					char c = json[0];
					char c2 = json[json.Length - 1];
					return (c == '{' && c2 == '}') || (c == '[' && c2 == ']');
				}
			}
			return false;
		}
	}
    internal class Vector2Converter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Vector2);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jObject = JObject.Load(reader);
            // Missing components read as 0 and the written "type" property is ignored, e.g.
            // {"x":1} gives (1, 0).
            return new Vector2(((float?)jObject["x"]).GetValueOrDefault(), ((float?)jObject["y"]).GetValueOrDefault());
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Vector2 vector = (Vector2)value;

            // Output looks like {"type":"UnityEngine.Vector2","x":1.0,"y":2.0}.
            serializer.Serialize(writer, new
            {
                type = vector.GetType().ToString(),
                x = vector.x,
                y = vector.y
            });


        }
    }
    internal class Vector3Converter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Vector3);
        }
        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }
        public override bool CanRead
        {
            get
            {
                return true;
            }
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jObject = JObject.Load(reader);
            // Same rules as Vector2, with a missing z also reading as 0.
            return new Vector3(((float?)jObject["x"]).GetValueOrDefault(), ((float?)jObject["y"]).GetValueOrDefault(), ((float?)jObject["z"]).GetValueOrDefault());
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Vector3 vector = (Vector3)value;

            serializer.Serialize(writer, new
            {
                type = vector.GetType().ToString(),
                x = vector.x,
                y = vector.y,
                z = vector.z
            });

        }
    }

    internal class ColorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Color);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jObject = JObject.Load(reader);
            // Keys are upper-case R, G, B and A, and JObject lookup is case-sensitive. A missing A
            // reads as 0, which is fully transparent.
            return new Color(((float?)jObject["R"]).GetValueOrDefault(), ((float?)jObject["G"]).GetValueOrDefault(), ((float?)jObject["B"]).GetValueOrDefault(), ((float?)jObject["A"]).GetValueOrDefault());
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Color color = (Color)value;


            serializer.Serialize(writer,new
            {
                type = color.GetType().ToString(),
                R = color.r,
                G = color.g,
                B = color.b,
                A = color.a,
            });
        }
    }

    internal class QuaternionConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Quaternion);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jObject = JObject.Load(reader);
            // Components use upper-case X, Y, Z and W, unlike the lower-case vector keys. A
            // missing W reads as 0, which is not the identity rotation.
            return new Quaternion(((float?)jObject["X"]).GetValueOrDefault(), ((float?)jObject["Y"]).GetValueOrDefault(), ((float?)jObject["Z"]).GetValueOrDefault(), ((float?)jObject["W"]).GetValueOrDefault());
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Quaternion q = (Quaternion)value;

            serializer.Serialize(writer, new
            {
                type = q.GetType().ToString(),
                X = q.x,
                Y = q.y,
                Z = q.z,
                W = q.w,
            });
        }
    }

    internal class DictionaryConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Matches only the exact HashList type, not subclasses.
            return objectType == typeof(HashList);
        }
        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }
        public override bool CanRead
        {
            get
            {
                return true;
            }
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader;
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            HashList table = (HashList)value;
            // Keys and values are reshaped before serialization, and the serializer then names
            // each property after the key's string form.
            Dictionary<object, object> json = new Dictionary<object, object>();
            foreach (var key in table.Keys)
            {
                // Iterates table.Keys and fetches each value back through the HashList indexer.
                json.Add(writeObject(key, true), writeObject(table[key], false));
            }

            serializer.Serialize(writer, json);
        }

        private object writeObject(object objvalue,bool isKey)
        {
            if (isKey)
            {
                // As keys, integers become an anonymous object holding the type name and the value
                // as text. For example, key 3 becomes { type = "System.Int32", value = "3" }, and
                // that object's string form becomes the property name.
                if (objvalue.GetType() == typeof(int) || objvalue.GetType() == typeof(int))
                {
                    object intValue = new
                    {
                        type = objvalue.GetType().ToString(),
                        value = objvalue.ToString()
                    };

                    return intValue;
                }
                else if (objvalue.GetType() == typeof(float) || objvalue.GetType() == typeof(double))
                {
                    object floatValue = new
                    {
                        type = objvalue.GetType().ToString(),
                        value = objvalue.ToString()
                    };

                    return floatValue;
                }
            }
            
            // Struct keys are returned as they are, while struct values are expanded into the same
            // component objects the single-value converters write.
            if (objvalue.GetType() == typeof(Vector2))
            {
                Vector2 vector = (Vector2)objvalue;
                if (isKey)
                {
                    return vector;
                }
                else
                {
                    return new
                    {
                        type = vector.GetType().ToString(),
                        x = vector.x,
                        y = vector.y
                    };
                }

            }
            else if (objvalue.GetType() == typeof(Vector3))
            {
                Vector3 vector = (Vector3)objvalue;

                if (isKey)
                {
                    return vector;
                }
                else
                {
                    return new
                    {
                        type = vector.GetType().ToString(),
                        x = vector.x,
                        y = vector.y,
                        z =vector.z
                    };
                }

            }
            else if (objvalue.GetType() == typeof(Color))
            {
                Color color = (Color)objvalue;

                if (isKey)
                {
                    return color;
                }
                else
                {
                    object c = new
                    {
                        type = color.GetType().ToString(),
                        R = color.r,
                        G = color.g,
                        B = color.b,
                        A = color.a,
                    };
                    return c;
                }
 
            }
            else if (objvalue.GetType() == typeof(Quaternion))
            {
                Quaternion q = (Quaternion)objvalue;
                if (isKey)
                {
                    return q;
                }
                else
                {
                    object qValue = new
                    {
                        type = q.GetType().ToString(),
                        X = q.x,
                        Y = q.y,
                        Z = q.z,
                        W = q.w,
                    };
                    return qValue;
                }
            }
            // Anything else is passed to the serializer unchanged, including numeric values and
            // non-struct keys other than numbers.
            return objvalue;
        }
    }
}
