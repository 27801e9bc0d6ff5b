using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AgentAttributeInCSharp
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Delegate,
      AllowMultiple = true, Inherited = true)]
    public class AgentAttriInFunction : AgentAttribute
    {
        public static FUNCNETPRO? GetAttributeValue(string name)
        {
            FUNCNETPRO? mymethodAttribute = null;

            // Only the first two dot-separated parts are used, as type name and method name, so
            // "Player.Jump" looks up Jump on Player and any further segments are ignored.
            string[] st = name.Split('.');
            if (st.Length > 1)
            {
                Type tp = Type.GetType(st[0]);
                if (tp == null)
                    return mymethodAttribute;
                // GetMethod by name alone throws if the type has several overloads with this name.
                MethodInfo minfo = tp.GetMethod(st[1]);
                if (minfo == null)
                    return mymethodAttribute;
                // Mono lists the attribute of a method inherited from a base class twice when inherit is true, so
                // Attribute.GetCustomAttribute throws there; the first (the most derived) is the method's own.
                AgentAttriInFunction mam = minfo.GetCustomAttributes(typeof(AgentAttriInFunction), true).FirstOrDefault() as AgentAttriInFunction;
                if (mam == null)
                    return mymethodAttribute;
                return mam.FuncNetPro;
            }

            // A name with no dot yields null, as does an unknown type, method or missing
            // attribute.
            return mymethodAttribute;
        }
        private static Dictionary<MethodBase, AgentAttriInFunction>
          method2Attri = new Dictionary<MethodBase, AgentAttriInFunction>();

        public static AgentAttriInFunction GetCustom(System.Reflection.MethodBase method)
        {
            AgentAttriInFunction attr;
            // A null result is cached too, so methods without the attribute are reflected on only
            // once.
            if (method2Attri.TryGetValue(method, out attr))
                return attr;

            // As in GetAttributeValue: the first of the (on Mono, repeated) attributes.
            var CustomAttributes = method.GetCustomAttributes(
            typeof(AgentAttriInFunction), true).FirstOrDefault() as AgentAttriInFunction;
            method2Attri.Add(method, CustomAttributes);
            return CustomAttributes;
        }
        public FUNCNETPRO FuncNetPro = FUNCNETPRO.Normal;
    }


}
