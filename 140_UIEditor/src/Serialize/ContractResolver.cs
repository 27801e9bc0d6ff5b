/*
 * Json.NET contract resolver that removes properties by name. For each type it collects every
 * IJsonPropertyFilter that applies, then drops each property that any of those filters rejects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Serialize;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

namespace UIEditor.Serialize
{
    public class ContractResolver : DefaultContractResolver
    {
        private readonly IList<IJsonPropertyFilter> _filters;
        /// <summary>
        /// A scratch list that GetFilter clears, refills and returns directly, so its contents are
        /// valid only until the next call.
        /// </summary>
        private readonly IList<IJsonPropertyFilter> _selectedFilters = new List<IJsonPropertyFilter>();

        public ContractResolver(List<IJsonPropertyFilter> filters)
        {
            if (filters == null) throw new ArgumentNullException("filters");
            _filters = filters;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var properties = base.CreateProperties(type, memberSerialization);

            var filters = GetFilter(type);
            // When no filter applies, the default property list is returned unchanged.
            if (filters.Count == 0)
                return properties;

            // Walking from the end means RemoveAt never shifts an element that has not been
            // checked yet.
            for (var i = properties.Count - 1; i >= 0; i--)
            {
                if (filters.Any(filter => filter.Filter(properties[i].PropertyName)))
                    properties.RemoveAt(i);
            }

            return properties;
        }

        private IList<IJsonPropertyFilter> GetFilter(Type type)
        {
            _selectedFilters.Clear();
            foreach (var filter in _filters)
            {
                if (filter.CanFilter(type))
                    _selectedFilters.Add(filter);
            }
            return _selectedFilters;
        }
    }
}
