/*
 * Read-only indexed collection: enumeration, count, index access, membership test, index lookup
 * and copy into an array.
 */
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    /// <summary>
    /// 只读索引集合
    /// </summary>
    public interface ISRIndexedSetReadOnly<T> : IEnumerable<T>
    {
        int Count { get; }

        T this[int index] { get; }

        bool Contains(T item);

        void CopyTo(T[] array, int arrayIndex);

        int IndexOf(T item);
    }
}
