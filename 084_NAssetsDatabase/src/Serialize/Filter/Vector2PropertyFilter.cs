/*
 * Keeps Vector2's computed properties magnitude, normalized and sqrMagnitude out of JSON, so only
 * its components are written. normalized is itself a Vector2, which Json.NET would otherwise walk
 * into again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NAssetsDatabase.Serialize.Filter
{
    public class Vector2PropertyFilter : IJsonPropertyFilter
    {
        private readonly List<string> _excludePropertyNames;

        public Vector2PropertyFilter()
        {
            _excludePropertyNames = new List<string>()
            {
                "magnitude", "normalized", "sqrMagnitude"
            };
        }

        public bool CanFilter(Type type)
        {
            return typeof(Vector2) == type;
        }

        public bool Filter(string propertyName)
        {
            // Uses an ordinal, case-sensitive match against the three names.
            return _excludePropertyNames.Any(t => t.Equals(propertyName));
        }
    }
}
