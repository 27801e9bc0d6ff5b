using System;

namespace NAssetsDatabase.Serialize.Filter
{
    /// <summary>
    /// Filter filters data has not to show to the end-user.
    /// </summary>
    public interface IJsonPropertyFilter
    {
        /// <summary>
        /// Filter is only asked about types for which CanFilter returns true.
        /// </summary>
        bool CanFilter(Type type);

        bool Filter(string propertyName);
    }
}
