using System.Collections.Generic;
using UnityEngine;

namespace RichText.Common
{
    /// <summary>
    /// Assigns a property's backing field and tells whether the value changed, so a setter dirties only on a real change.
    /// </summary>
    public static class SetPropertyUtility
    {
        public static bool SetProperty<T>(ref T currentValue, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
                return false;
            currentValue = newValue;
            return true;
        }

        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
        {
            return SetProperty(ref currentValue, newValue);
        }

        public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
        {
            // Both null, or the same object, is no change.
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
                return false;
            currentValue = newValue;
            return true;
        }

        public static bool SetColor(ref Color currentValue, Color newValue)
        {
            if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
                return false;
            currentValue = newValue;
            return true;
        }
    }
}
