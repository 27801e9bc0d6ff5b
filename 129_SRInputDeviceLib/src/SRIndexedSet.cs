using System.Collections;
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    /// <summary>
    /// A list that is also a set: items keep the order they were added in, each item is held once, and Contains,
    /// IndexOf and Remove find an item through a dictionary instead of a scan.
    /// </summary>
    public class SRIndexedSet<T> : ISRIndexedSetReadOnly<T>
    {
        private readonly List<T> m_List = new List<T>();
        private readonly Dictionary<T, int> m_Dictionary = new Dictionary<T, int>();

        public int Count { get { return m_List.Count; } }

        public T this[int index] { get { return m_List[index]; } }

        /// <summary>Adds an item that is not held yet; adding one that is held throws, as a dictionary key does.</summary>
        public void Add(T item)
        {
            m_Dictionary.Add(item, m_List.Count);
            m_List.Add(item);
        }

        /// <summary>Adds the item unless it is held already; true when it was added.</summary>
        public bool AddUnique(T item)
        {
            if (m_Dictionary.ContainsKey(item))
                return false;
            Add(item);
            return true;
        }

        /// <summary>Removes the item; the items after it move up one place. False when it was not held.</summary>
        public bool Remove(T item)
        {
            int index;
            if (!m_Dictionary.TryGetValue(item, out index))
                return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            m_Dictionary.Remove(m_List[index]);
            m_List.RemoveAt(index);
            for (int i = index; i < m_List.Count; i++)
                m_Dictionary[m_List[i]] = i;
        }

        public void Clear()
        {
            m_List.Clear();
            m_Dictionary.Clear();
        }

        public bool Contains(T item)
        {
            return m_Dictionary.ContainsKey(item);
        }

        public int IndexOf(T item)
        {
            int index;
            return m_Dictionary.TryGetValue(item, out index) ? index : -1;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_List.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
