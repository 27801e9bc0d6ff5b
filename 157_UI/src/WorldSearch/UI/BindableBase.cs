/*
 * Keeps named bindable properties of different types in one dictionary and lets callers subscribe
 * or unsubscribe by name. Subclasses create properties with New. Outside code then passes the same
 * name and type to Register or Revoke, which look up the entry and cast it back to
 * BindableProperty<T>.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WorldSearch.UI{
    public class BindableBase
    {
        private Dictionary<string, object> m_bindablePropertyDic = new Dictionary<string, object>();
        protected BindableProperty<T> New<T>(string name, T defaultValue)
        {
            var property = new BindableProperty<T>();
            property.Value = defaultValue;
            // A repeated name overwrites the stored entry, so later Register calls reach only the
            // newest property.
            m_bindablePropertyDic[name] = property;

            return property;
        }

        public bool Register<T>(string name, BindableProperty<T>.ValueChangedHandler callback)
        {
            if (!string.IsNullOrEmpty(name) && callback != null
                && m_bindablePropertyDic.ContainsKey(name))
            {
                // The as cast gives null when T differs from the type used in New; for example, a
                // property made with New<int> and registered with Register<long> logs the mismatch
                // and returns false.
                BindableProperty<T> property = m_bindablePropertyDic[name] as BindableProperty <T>;
                if (property != null)
                {
                    property.OnValueChanged += callback;
                    return true;
                }
                else
                {
                    Debug.LogError("Register type mismatch!");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public bool Revoke<T>(string name, BindableProperty<T>.ValueChangedHandler callback)
        {
            if (!string.IsNullOrEmpty(name) && callback != null
                && m_bindablePropertyDic.ContainsKey(name))
            {
                BindableProperty<T> property = m_bindablePropertyDic[name] as BindableProperty<T>;
                if (property != null)
                {
                    property.OnValueChanged -= callback;
                    return true;
                }
                else
                {
                    Debug.LogError("Revoke type mismatch!");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
