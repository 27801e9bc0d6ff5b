/*
 * Json.NET converter for generic lists of 3dp controls. The handler on top of the shared stack
 * supplies the list, sized as it chooses from the JSON array. Each element is then populated in
 * place from the array item at the same index.
 */
using System;
using System.Collections;
using Autofac;
using Common._3dpControl;
using Common.Serialize;
using Common.Sketchpads;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UICommon;

namespace UIEditor
{
    public class ListCreationConverter : CustomConverterBase
    {
        private IControlListHandlerManager _handlerManager;

        public ListCreationConverter()
        {
            _handlerManager = DependencyInjection.Container.Resolve<IControlListHandlerManager>();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IList).IsAssignableFrom(objectType) && objectType.IsGenericType && objectType.GetGenericArguments()[0].IsSubclassOf(typeof(Common._3dpControl.Control));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if(reader.TokenType == JsonToken.Null)
                return null;

            var handler = _handlerManager.Peek() as IListNestedControlDeserialize;
            if (handler == null)
                throw new NullReferenceException(string.Format("成员'{0}'对应的类的实例为空, 类是否实现了接口 IListNestedControlDeserialize", reader.Path));

            var jarray = JArray.Load(reader);

            // The handler receives the current list, the item count and the array itself, and must
            // return a non-null IList.
            existingValue = handler.OnListNestedControlDeserialize(objectType, reader.Path, existingValue, jarray.Count,jarray);

            if (existingValue == null)
                throw new NullReferenceException("请在OnNestedControlDeserialize的返回值里返回非null的对象");

            var list = existingValue as IList;

            int index = 0;
            foreach (JToken jToken in jarray)
            {

                // Items beyond the list's length are ignored: an array of 3 items with a 2-element
                // list fills only list[0] and list[1]. Extra list elements keep their values.
                if (index >= list.Count)
                {
                   break;
                }
                serializer.Populate(jToken.CreateReader(), list[index]);
                ++index;
            }

            return existingValue;
        }

        

    }
}
