using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common.Serialize;
using UnityEngine;

namespace UIEditor.Serialize
{
    /// <summary>
    /// The filter NewtonsoftJsonSerializer takes for controls and the Unity components they hold: the engine's own
    /// members of a component (gameObject, transform, name, tag, enabled...) are not written, as they lead back into
    /// the scene graph; the control's own members are.
    /// </summary>
    [Register]
    public class UnityComponentPropertyFilter : IJsonPropertyFilter
    {
        private static readonly HashSet<string> EngineMembers = new HashSet<string>(
            typeof(MonoBehaviour).GetProperties().Select(p => p.Name)
                .Concat(typeof(MonoBehaviour).GetFields().Select(f => f.Name)));

        public bool CanFilter(Type type)
        {
            return typeof(Component).IsAssignableFrom(type);
        }

        public bool Filter(string propertyName)
        {
            return EngineMembers.Contains(propertyName);
        }
    }
}
