/*
 * Serializes objects to JSON through Json.NET with settings built once in the constructor. Their
 * contract resolver carries the three vector filters, so Unity vectors are written as components
 * only.
 */
using Autofac;
using Newtonsoft.Json;
using NAssetsDatabase.Serialize.Filter;
using System.Collections.Generic;

namespace NAssetsDatabase.Serialize
{
    [Register(Singleton = true)]
    public class NewtonsoftJsonSerializer : ISerializer
    {
        private readonly JsonSerializerSettings _setting;

        public NewtonsoftJsonSerializer()
        {
            _setting = new JsonSerializerSettings()
            {
                ContractResolver = new ContractResolver(new List<IJsonPropertyFilter>
                {
                    new Vector2PropertyFilter(),
                    new Vector3PropertyFilter(),
                    new Vector4PropertyFilter()
                })
            };
        }

        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, _setting);
        }

        public T Deserialize<T>(string text)
        {
            // Reading uses JsonConvert's default settings, so changes to _setting affect only
            // Serialize.
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
