using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Autofac
{
    /// <summary>
    /// The application's container, built from every [Register] class of the loaded assemblies,
    /// by the bootstrapper or by Init.
    /// </summary>
    public static class DependencyInjection
    {
        public static IContainer Container { get; set; }

        /// <summary>Builds the container from the loaded assemblies unless one is already built.</summary>
        public static void Init()
        {
            if (Container == null)
            {
                Build(null);
            }
        }

        /// <summary>
        /// Builds the container from every [Register] class of the loaded assemblies, plus what
        /// extra adds, and makes it the application's container.
        /// </summary>
        public static IContainer Build(Action<ContainerBuilder> extra)
        {
            var builder = new ContainerBuilder();
            RegisterAll(builder, AppDomain.CurrentDomain.GetAssemblies());
            // Parts take the container itself in their constructors (the input layer's key-code parts).
            builder.Register(c => Container).As<IContainer>().ExternallyOwned();
            if (extra != null)
            {
                extra(builder);
            }
            Container = builder.Build();
            return Container;
        }

        public static void RegisterAll(ContainerBuilder builder, IEnumerable<Assembly> assemblies)
        {
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in LoadableTypes(assembly))
                {
                    if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    foreach (RegisterAttribute attribute in type.GetCustomAttributes(typeof(RegisterAttribute), false))
                    {
                        Register(builder, type, attribute);
                    }
                }
            }
        }

        private static void Register(ContainerBuilder builder, Type type, RegisterAttribute attribute)
        {
            var registration = builder.RegisterType(type);
            if (attribute.ServiceType == null)
            {
                registration.AsSelf().AsImplementedInterfaces();
            }
            else if (attribute.Key == null)
            {
                registration.As(attribute.ServiceType);
            }
            else
            {
                registration.Keyed(attribute.Key, attribute.ServiceType);
            }
            if (attribute.Singleton)
            {
                registration.SingleInstance();
            }
        }

        /// <summary>The assembly's types, leaving out those that cannot be loaded.</summary>
        public static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
