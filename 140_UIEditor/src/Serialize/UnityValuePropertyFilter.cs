using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common.Serialize;
using UnityEngine;

namespace UIEditor.Serialize
{
    /// <summary>
    /// The filters NewtonsoftJsonSerializer takes for the engine's value types that controls hold (vectors, rotations,
    /// colours): their data are their fields, and their properties (normalized, magnitude, eulerAngles, linear...) are
    /// computed from them, some endlessly (a normalized rotation has a normalized rotation), so they are not written.
    /// </summary>
    public abstract class UnityValuePropertyFilter<T> : IJsonPropertyFilter where T : struct
    {
        private static readonly HashSet<string> Computed = new HashSet<string>(typeof(T).GetProperties().Select(p => p.Name));

        public bool CanFilter(Type type)
        {
            return type == typeof(T);
        }

        public bool Filter(string propertyName)
        {
            return Computed.Contains(propertyName);
        }
    }

    [Register]
    public class Vector2PropertyFilter : UnityValuePropertyFilter<Vector2> { }

    [Register]
    public class Vector3PropertyFilter : UnityValuePropertyFilter<Vector3> { }

    [Register]
    public class Vector4PropertyFilter : UnityValuePropertyFilter<Vector4> { }

    [Register]
    public class QuaternionPropertyFilter : UnityValuePropertyFilter<Quaternion> { }

    [Register]
    public class ColorPropertyFilter : UnityValuePropertyFilter<Color> { }
}
