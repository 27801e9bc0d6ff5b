/*
 * A Json.NET contract resolver that removes properties by name. For each type it collects the
 * filters whose CanFilter accepts that type, then drops every property that any of them rejects.
 * The filter list passed to the constructor stays fixed, while the per-type selection lives in one
 * reused buffer.
 */
using System;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Linq;
using NAssetsDatabase.Serialize.Filter;

namespace NAssetsDatabase.Serialize
{
    public class ContractResolver : DefaultContractResolver
    {
        private readonly IList<IJsonPropertyFilter> _filters;
        private readonly IList<IJsonPropertyFilter> _selectedFilters = new List<IJsonPropertyFilter>();
        
        public ContractResolver(List<IJsonPropertyFilter> filters)
        {
            if(filters == null)
                throw new ArgumentNullException("filters");
            
            _filters = filters;
        }
        
        protected override IList<Newtonsoft.Json.Serialization.JsonProperty> CreateProperties(Type type, Newtonsoft.Json.MemberSerialization memberSerialization) 
        {
            var properties = base.CreateProperties(type, memberSerialization);
            var filters = GetFilter(type);
            if (filters.Count == 0)
                return properties;
            // Walks backward so that RemoveAt does not shift properties still to be checked.
            for (int i = properties.Count - 1; i >= 0; i--)
            {
                if(filters.Any(filter => filter.Filter(properties[i].PropertyName)))
                    properties.RemoveAt(i);
            }

            return properties;
        }

        private IList<IJsonPropertyFilter> GetFilter(Type type)
        {
            // The buffer is cleared and refilled on each call, so a returned list is valid only
            // until the next call.
            _selectedFilters.Clear();
            foreach (var filter in _filters)
                if (filter.CanFilter(type))
                    _selectedFilters.Add(filter);
            return _selectedFilters;
        }
    }
}
