using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AssemblyManager
{
    /// <summary>
    /// Keeps a set of assemblies (those added, or the loaded ones while none is added) and of filter
    /// types, and lists the concrete classes in them that derive from or implement a filter type.
    /// </summary>
    public class AssemblyMgr
    {
        private static readonly AssemblyMgr instance = new AssemblyMgr();
        public static AssemblyMgr Instance { get { return instance; } }

        private readonly List<Assembly> assemblies = new List<Assembly>();
        private readonly List<Type> filterTypes = new List<Type>();

        private AssemblyMgr()
        {
        }

        public void AddAssembly(List<Assembly> list)
        {
            foreach (var assembly in list)
            {
                if (assembly != null && !assemblies.Contains(assembly)) assemblies.Add(assembly);
            }
        }

        public void AddFilterType(Type type)
        {
            if (type != null && !filterTypes.Contains(type)) filterTypes.Add(type);
        }

        /// <summary>Adds the assemblies and filter types, and returns the classes in those assemblies that match the filter types.</summary>
        public List<Type> Filter(List<Assembly> list, List<Type> types)
        {
            AddAssembly(list);
            foreach (var type in types) AddFilterType(type);
            return Classes(list, types);
        }

        /// <summary>The classes of the known assemblies matching any filter type.</summary>
        public List<Type> GetClassTypeList()
        {
            return Classes(KnownAssemblies(), filterTypes);
        }

        /// <summary>The classes of the known assemblies that derive from or implement T.</summary>
        public List<Type> GetClassTypeList<T>()
        {
            return Classes(KnownAssemblies(), new List<Type> { typeof(T) });
        }

        /// <summary>Every type in the assemblies, class or interface, assignable to baseType (baseType itself left out).</summary>
        public List<Type> GetTypeFromAssembly(List<Assembly> list, Type baseType)
        {
            return list.SelectMany(Types).Where(t => t != baseType && baseType.IsAssignableFrom(t)).Distinct().ToList();
        }

        private List<Assembly> KnownAssemblies()
        {
            return assemblies.Count > 0 ? assemblies : AppDomain.CurrentDomain.GetAssemblies().ToList();
        }

        private static List<Type> Classes(IEnumerable<Assembly> list, List<Type> types)
        {
            return list.SelectMany(Types)
                .Where(t => t.IsClass && !t.IsAbstract && types.Any(f => f != t && f.IsAssignableFrom(t)))
                .Distinct().ToList();
        }

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
