using System;

namespace Autofac
{
    /// <summary>
    /// Registers the marked class in DependencyInjection.Container: with no service type as itself
    /// and its interfaces; with a service type as that service, under Key when one is given (a
    /// string, an enum value or a Type). Singleton shares one instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute()
        {
        }

        /// <summary>Registered as serviceType, under the Key set by name if one is.</summary>
        public RegisterAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public RegisterAttribute(Type serviceType, object key)
        {
            ServiceType = serviceType;
            Key = key;
        }

        public Type ServiceType { get; set; }

        public object Key { get; set; }

        public bool Singleton { get; set; }
    }
}
