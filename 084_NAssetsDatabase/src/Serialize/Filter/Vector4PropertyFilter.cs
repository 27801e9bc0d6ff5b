/*
 * An internal filter that does the same for Vector4: magnitude, normalized and sqrMagnitude are
 * removed, leaving the four components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NAssetsDatabase.Serialize.Filter
{
    internal class Vector4PropertyFilter : IJsonPropertyFilter
    {
        private readonly List<string> _excludePropertyNames;

        public Vector4PropertyFilter()
        {
            _excludePropertyNames = new List<string>()
            {
                "magnitude", "normalized", "sqrMagnitude"
            };
        }

        public bool CanFilter(Type type)
        {
            // Matches Vector4 only; Vector2 and Vector3 have their own filters in the serializer's
            // list.
            return typeof(Vector4) == type;
        }

        public bool Filter(string propertyName)
        {
            return _excludePropertyNames.Any(t => t.Equals(propertyName));
        }
    }
}
