namespace Inspector.Common
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;

	/// <summary>
	/// Finds the class (a TBase with a TAttribute) associated with a type: the type's own association, else the nearest
	/// base type's. The classes are gathered from the given assemblies, or the loaded ones, on first use.
	/// </summary>
	public class AssociationTypeLookup<TBase, TAttribute> where TAttribute : AssociatedAttribute
	{
		private readonly Assembly[] _assemblies;
		private Dictionary<Type, Type> _associations;

		public AssociationTypeLookup()
		{
		}

		public AssociationTypeLookup(Assembly[] assemblies)
		{
			_assemblies = assemblies;
		}

		public Type Get(Type target)
		{
			if (target == null) throw new ArgumentNullException(nameof(target));
			if (_associations == null) _associations = Collect(_assemblies ?? AppDomain.CurrentDomain.GetAssemblies());
			for (Type t = target; t != null; t = t.BaseType)
			{
				if (_associations.TryGetValue(t, out var found)) return found;
			}
			return null;
		}

		private static Dictionary<Type, Type> Collect(Assembly[] assemblies)
		{
			var result = new Dictionary<Type, Type>();
			foreach (var assembly in assemblies)
			{
				foreach (var type in LoadableTypes(assembly))
				{
					if (type.IsAbstract || !typeof(TBase).IsAssignableFrom(type)) continue;
					foreach (TAttribute attribute in type.GetCustomAttributes(typeof(TAttribute), false))
						result[attribute.ConnectType] = type;
				}
			}
			return result;
		}

		private static IEnumerable<Type> LoadableTypes(Assembly assembly)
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
