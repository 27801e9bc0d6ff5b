/*
 * Hashtable that also records its keys in the order they were added and exposes that order through
 * Keys.
 */
using System.Collections;

namespace BluePrint
{
    public class HashList : Hashtable
    {
        private ArrayList keys = new ArrayList();
        public override void Add(object key, object value)
        {
            // base.Add throws on a duplicate key before the key is recorded, so the list and the
            // table stay in step.
            base.Add(key, value);
            keys.Add(key);
        }

        public override ICollection Keys
        {
            get
            {
                return keys;
            }
        }
        public override void Clear()
        {
            base.Clear();
            keys.Clear();
        }
        public override void Remove(object key)
        {
            base.Remove(key);
            keys.Remove(key);
        }
        /// <summary>
        /// Enumerating the table itself still yields Hashtable order; only Keys follows insertion
        /// order.
        /// </summary>
        public override IDictionaryEnumerator GetEnumerator()
        {
            return base.GetEnumerator();
        }
    }
}
