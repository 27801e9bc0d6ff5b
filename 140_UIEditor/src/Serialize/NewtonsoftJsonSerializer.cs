/*
 * ISerializer built on Json.NET. The constructor prepares settings that embed full type names and
 * apply the injected property filters through ContractResolver. Serialize uses the variant that
 * also omits default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common.Serialize;
using Newtonsoft.Json;

namespace UIEditor.Serialize
{
    [Register]
    public class NewtonsoftJsonSerializer : ISerializer
    {
        private readonly JsonSerializerSettings _setting;
        private readonly JsonSerializerSettings _defaultValueSetting;

        public NewtonsoftJsonSerializer(IEnumerable<IJsonPropertyFilter> filters)
        {
			// Each settings object gets its own resolver, built over its own copy of the filter
			// list.
			_setting = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.All,
                ContractResolver = new ContractResolver(filters.ToList())
            };

			_defaultValueSetting = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.All,
                ContractResolver = new ContractResolver(filters.ToList()),
                DefaultValueHandling = DefaultValueHandling.Ignore
            };
        }

        public string Serialize(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException();

			// Values equal to their defaults are left out, so for example Sketchpad.WithBackground
			// at false does not appear in the output.
			return JsonConvert.SerializeObject(obj, _defaultValueSetting);
        }

        public T Deserialize<T>(string text)
        {
            // Deserialize and Populate use Json.NET's default settings, not the settings objects
            // built here, so neither the filters nor the type-name setting apply when reading.
            return JsonConvert.DeserializeObject<T>(text);
        }

        public void Populate(string text, object obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            // Null or empty text leaves obj untouched.
            if (!string.IsNullOrEmpty(text))
                JsonConvert.PopulateObject(text, obj);
        }
    }
}
