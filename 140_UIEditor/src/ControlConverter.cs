/*
 * Json.NET converter that fills nested 3dp controls in place. An existing member value is
 * populated directly, and a missing one is created by the handler on top of the shared
 * IControlListHandlerManager stack. Either way the control then gets OnDeserialized.
 */
using System;
using Autofac;
using Common._3dpControl;
using Common.Serialize;
using Common.Sketchpads;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UICommon;
using UICommon._3dpControl;

namespace UIEditor
{
    public class ControlConverter : CustomConverterBase
    {
        private readonly IControlListHandlerManager _handlerManager;

        public ControlConverter()
        {
            _handlerManager = DependencyInjection.Container.Resolve<IControlListHandlerManager>();
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType.IsSubclassOf(typeof(Common._3dpControl.Control));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            // With no existing object and no handler on the stack, nothing can create the control,
            // so its JSON is skipped and the member stays null.
            if (existingValue == null && _handlerManager.Count == 0)
            {
                reader.Skip();
                return null;
            }

            var root = JObject.Load(reader);

            if (existingValue == null)
            {
                var handler = _handlerManager.Peek() as INestedContrtolDeserialize;

                if (handler == null)
                    throw new NullReferenceException(string.Format("控件'{0}'没有实现 INestedContrtolDeserialize 接口", reader.Path));

                existingValue = handler.OnNestedControlDeserialize(objectType, reader.Path, root);

                if (existingValue == null)
                    throw new NullReferenceException("请在OnChildControlDeserialize的返回值里返回非Null的对象");
            }

            // Populates from a fresh reader over the loaded object, since the original reader has
            // already moved past it.
            serializer.Populate(root.CreateReader(), existingValue);

            var control = (Common._3dpControl.Control)existingValue;
            control.OnDeserialized();

            return existingValue;
        }
    }

}
