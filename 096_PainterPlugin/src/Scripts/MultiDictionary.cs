/*
 * Implements a two-level map from a pair of keys to a value, using an outer dictionary of inner
 * dictionaries. An inner dictionary is created the first time its first key is set.
 */
using System.Collections.Generic;

namespace PainterPlugin.Scripts
{
    public class MultiDictionary<Key1, Key2, Value>
    {
        private Dictionary<Key1, Dictionary<Key2, Value>> mDict1 = new Dictionary<Key1, Dictionary<Key2, Value>>();

        // 新增
        public void Set(Key1 key1, Key2 key2, Value value)

        {
            // Set overwrites the value for an existing pair and adds a pair that does not exist
            // yet. For example, Set(red, 2, a) followed by Set(red, 2, b) leaves b stored.
            Dictionary<Key2, Value> dic2;
            if (mDict1.ContainsKey(key1))
            {
           
                dic2 = mDict1[key1];
                if (dic2.ContainsKey(key2))
                {
                   
                    dic2[key2] = value;
                }
                else
                {
                
                    dic2.Add(key2, value);
                }
            }
            else
            {
             
                Dictionary<Key2, Value> innerDict = new Dictionary<Key2, Value>();
                innerDict.Add(key2, value);
                mDict1.Add(key1, innerDict);
            }

        }

    
        /// <summary>
        /// Returns defaultValue when either key is missing, so a stored value equal to defaultValue
        /// cannot be told apart from a missing pair.
        /// </summary>
        public Value Get(Key1 key1, Key2 key2, Value defaultValue = default(Value))
        {
            if (mDict1.ContainsKey(key1))
            {
   
                Dictionary<Key2, Value> innerDict = mDict1[key1];
                if (innerDict.ContainsKey(key2))
                {
                    return innerDict[key2];
                }
            }

            return defaultValue;
        }
    }
}
