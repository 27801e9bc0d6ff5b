/*
 * Two-level dictionary mapping a first key, then a second key, to a value. It is stored as an
 * outer Dictionary of inner Dictionaries, and Set creates each inner one on demand. Get returns a
 * fallback instead of throwing, the ContainKey overloads test one or both levels, and the Remove
 * overloads drop either a whole inner map or a single entry.
 */
using System.Collections.Generic;

namespace EBookEntityPlugin.MultiDictionary
{
    public class MultiDictionary<Key1, Key2, Value>
    {

        /// <summary>
        /// An inner dictionary is created on the first Set for its key1 and is only removed by
        /// Remove(key1) or Clear, never because it became empty.
        /// </summary>
        private Dictionary<Key1, Dictionary<Key2, Value>> mDict1 = new Dictionary<Key1, Dictionary<Key2, Value>>();

        /// <summary>
        /// Adds or overwrites the value. An unseen key1 gets a new inner dictionary holding just
        /// this entry.
        /// </summary>
        public void Set(Key1 key1, Key2 key2, Value value)
        {
            Dictionary<Key2, Value> d2;
            if (mDict1.ContainsKey(key1))
            {
                d2 = mDict1[key1];
                if (d2.ContainsKey(key2))
                {
                    d2[key2] = value;
                }
                else
                {
                    d2.Add(key2, value);
                }
            }
            else
            {
                Dictionary<Key2, Value> d3 = new Dictionary<Key2, Value>();
                d3.Add(key2, value);
                mDict1.Add(key1, d3);
            }
        }

        /// <summary>
        /// Returns defaultValue, which is default(Value) when omitted, if either key is missing.
        /// </summary>
        public Value Get(Key1 key1, Key2 key2, Value defaultValue=default(Value))
        {
            if (mDict1.ContainsKey(key1))
            {
                Dictionary<Key2, Value> d2 = mDict1[key1];
                if (d2.ContainsKey(key2))
                {
                    return d2[key2];
                }
            }

            return defaultValue;
        }

        public bool ContainKey(Key1 key1)
        {
            if (mDict1.ContainsKey(key1))
            {
                return true;
            }

            return false;
        }

        public bool ContainKey(Key1 key1, Key2 key2)
        {
            if (mDict1.ContainsKey(key1))
            {
                if (mDict1[key1] != null && mDict1[key1].ContainsKey(key2))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each inner dictionary is emptied before the outer one is cleared, so an inner map
        /// reached earlier through GetTotalDict also ends up empty.
        /// </summary>
        public void Clear()
        {
            foreach (var key1  in mDict1.Keys)  
            {
                if (mDict1[key1] != null)
                {
                    mDict1[key1].Clear();
                }
            } 
            mDict1.Clear();
        }

        public void Remove(Key1 key1)
        {
            if (mDict1.ContainsKey(key1))
            {
                if (mDict1[key1] != null)
                {
                    mDict1[key1].Clear();
                }
                mDict1.Remove(key1);
            }
        }

        /// <summary>
        /// Leaves the inner dictionary in place even when it becomes empty, so ContainKey(key1)
        /// stays true afterwards.
        /// </summary>
        public void Remove(Key1 key1, Key2 key2)
        {
            if (mDict1.ContainsKey(key1))
            {
                if (mDict1[key1] == null)
                {
                    return;
                }
                if (mDict1[key1].ContainsKey(key2))
                {
                    mDict1[key1].Remove(key2);
                }
            }
        }


        /// <summary>
        /// Returns the backing field itself, not a copy, so changes made through it alter this
        /// MultiDictionary.
        /// </summary>
        public Dictionary<Key1, Dictionary<Key2, Value>> GetTotalDict()
        {
            return mDict1;
        }
       
    }
}
