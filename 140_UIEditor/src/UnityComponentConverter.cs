/*
 * Json.NET converter for Unity component members. It never creates a component; it only populates
 * the one the member already holds from the JSON object.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Component = UnityEngine.Component;

namespace UIEditor
{

    public class UnityComponentConverter : CustomConverterBase
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType.IsSubclassOf(typeof(Component));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            // A missing instance throws, naming the JSON path of the member.
            if (existingValue == null)
                throw new System.Exception(string.Format("请给 {0} 赋值", reader.Path));

            var root = JObject.Load(reader);
            serializer.Populate(root.CreateReader(), existingValue);

            return existingValue;
        }

    }
    
}
