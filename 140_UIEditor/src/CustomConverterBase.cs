using Common.File.Serializer;
using Newtonsoft.Json;

namespace UIEditor
{
    /// <summary>
    /// CanWrite is false, so Json.NET writes these types normally and uses the converters only when
    /// reading.
    /// </summary>
    public abstract class CustomConverterBase : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }
    }
}
