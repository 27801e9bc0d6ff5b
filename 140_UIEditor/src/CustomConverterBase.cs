/*
 * Base for the editor's read-only Json.NET converters: subclasses supply CanConvert and ReadJson,
 * and output falls back to Json.NET's normal serialization.
 */
using Common.File.Serializer;
using Newtonsoft.Json;

namespace UIEditor
{
    public abstract class CustomConverterBase : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>Never called, as CanWrite is false.</summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new System.NotSupportedException();
        }
    }
}
