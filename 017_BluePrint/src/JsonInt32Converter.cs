/*
 * Newtonsoft converter that narrows numbers when reading int, long or object-typed members.
 * Integer tokens become Int32 and floating tokens become float, instead of the default long and
 * double. CanWrite is false, so the serializer does its own writing.
 */
using Newtonsoft.Json;
using System;

namespace BluePrint
{
    internal class JsonInt32Converter : JsonConverter
    {
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Integer)
            {
                // Convert.ToInt32 throws OverflowException for integers outside the Int32 range,
                // e.g. 3000000000.
                return Convert.ToInt32(reader.Value);
            }
            else if (reader.TokenType == JsonToken.Float)
            {
                // For example, 1.5 becomes 1.5f; any precision beyond float is lost.
                return Convert.ToSingle(reader.Value);
            }
            else
            {
                // Strings, objects, arrays and other tokens are handed back to the serializer.
                return serializer.Deserialize(reader);
            }
        }
        public override bool CanConvert(Type objectType)
        {
            return ((objectType == typeof(System.Int32))
                || (objectType == typeof(System.Int64))
                || (objectType == typeof(int)) || (objectType == typeof(object)));
        }
    }
}
