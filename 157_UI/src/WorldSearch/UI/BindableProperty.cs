/*
 * Holds one value and notifies handlers with the old and new value whenever that value actually
 * changes.
 */
using System;

namespace WorldSearch.UI
{
    public class BindableProperty<T>
    {
        public delegate void ValueChangedHandler(T oldValue, T newValue);

        protected ValueChangedHandler onValueChanged;
        public event ValueChangedHandler OnValueChanged
        {
            add
            {
                if (value != null)
                {
                    // A new handler is called straight away with default(T) and the current value,
                    // so subscribers start in sync without waiting for a change.
                    value(default(T), m_value);
                    onValueChanged += value;
                }
            }
            remove
            {
                if (value != null)
                {
                    onValueChanged -= value;
                }
            }

        }

        protected T m_value;
        public virtual T Value
        {
            get
            {
                return m_value;
            }
            set{
                // Equal values are ignored: setting 3 when the value is 3 notifies nobody, while
                // setting 4 calls handlers with (3, 4) after m_value has been updated.
                if (!object.Equals(m_value, value))
                {
                    T oldValue = m_value;
                    m_value = value;
                    ValueChanged(oldValue, m_value);
                }
            
            }
        }

        protected void ValueChanged(T oldValue, T newValue)
        {
            if (onValueChanged != null)
            {
                onValueChanged(oldValue, newValue);
            }
        }

        public override string ToString()
        {
            return (Value != null) ? Value.ToString() : string.Empty;
        }
    }
}
