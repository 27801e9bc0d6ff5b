using System;
using System.Reflection;

namespace ASETool
{
    /// <summary>
    /// Marks a property as reachable by key through CKVCClass.Get/Set: READ (the default) for Get only,
    /// ALL for Get and Set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class KVCAttribute : Attribute
    {
        [Flags]
        public enum KVCType
        {
            READ = 1,
            ALL = 3,
        }

        public KVCAttribute(string key, KVCType type = KVCType.READ)
        {
            Key = key;
            Type = type;
        }

        public string Key { get; private set; }

        public KVCType Type { get; private set; }
    }

    /// <summary>
    /// Key-value coding: the [KVC] properties of the class read and written by their keys.
    /// </summary>
    public abstract class CKVCClass
    {
        /// <summary>The value of the property marked with key, or null when no readable property has it.</summary>
        public object Get(string key)
        {
            KVCAttribute attribute;
            PropertyInfo property = Find(key, out attribute);
            if (property == null || !property.CanRead)
                return null;
            return property.GetValue(this, null);
        }

        /// <summary>Sets the property marked with key (type ALL), converting the value to its type; other keys are ignored.</summary>
        public void Set(string key, object value)
        {
            KVCAttribute attribute;
            PropertyInfo property = Find(key, out attribute);
            if (property == null || !property.CanWrite || attribute.Type != KVCAttribute.KVCType.ALL)
                return;
            Type type = property.PropertyType;
            if (value != null && !type.IsInstanceOfType(value))
                value = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
            property.SetValue(this, value, null);
        }

        private PropertyInfo Find(string key, out KVCAttribute attribute)
        {
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                attribute = (KVCAttribute)Attribute.GetCustomAttribute(property, typeof(KVCAttribute));
                if (attribute != null && attribute.Key == key)
                    return property;
            }
            attribute = null;
            return null;
        }
    }
}
