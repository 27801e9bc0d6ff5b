// Stand-in for Json.NET for Unity's VectorConverter (Newtonsoft.Json.Converters): writes and reads Vector2, Vector3
// and Vector4 as objects of their x, y(, z(, w)) fields; each vector kind can be switched off (EnableVector2/3/4).
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Newtonsoft.Json.Converters
{
    public class VectorConverter : JsonConverter
    {
        public bool EnableVector2 { get; set; } = true;
        public bool EnableVector3 { get; set; } = true;
        public bool EnableVector4 { get; set; } = true;

        public override bool CanConvert(Type objectType)
        {
            return (EnableVector2 && objectType == typeof(Vector2))
                || (EnableVector3 && objectType == typeof(Vector3))
                || (EnableVector4 && objectType == typeof(Vector4));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var o = new JObject();
            if (value is Vector2) { var v = (Vector2)value; o["x"] = v.x; o["y"] = v.y; }
            else if (value is Vector3) { var v = (Vector3)value; o["x"] = v.x; o["y"] = v.y; o["z"] = v.z; }
            else if (value is Vector4) { var v = (Vector4)value; o["x"] = v.x; o["y"] = v.y; o["z"] = v.z; o["w"] = v.w; }
            o.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var o = JObject.Load(reader);
            float x = (float?)o["x"] ?? 0f, y = (float?)o["y"] ?? 0f, z = (float?)o["z"] ?? 0f, w = (float?)o["w"] ?? 0f;
            if (objectType == typeof(Vector2)) return new Vector2(x, y);
            if (objectType == typeof(Vector3)) return new Vector3(x, y, z);
            return new Vector4(x, y, z, w);
        }
    }
}
