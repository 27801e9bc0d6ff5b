/*
 * Reflection helpers that load an assembly by path and instantiate a type by name, read a public
 * static property, invoke a public method by name and pick a type from a list by simple name. Most
 * failures log a warning and return null rather than throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GUISceneManager
{
	public class ReflectionCaller
	{
		public const string CharactorFactoryType	  = "HDAvatarPlugin";
		public const string PPTFactoryType			  = "ND3DPPTFactory";

		public static object GetStaticProperty(Type type, string propertyName)
		{
			// Passes null as the target, so only a static property yields a value; a missing
			// public property returns null.
			var propertyInfo = type.GetProperty(propertyName);
			if (propertyInfo != null)
				return propertyInfo.GetValue(null, null);
			return null;
		}

		public static object CreateInstance(string assemblyPath, string typeName)
		{
			var assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
			if (assembly == null)
			{
				Debug.LogWarning(string.Format("Can't Find {0}", assemblyPath));
				return null;
			}
			Type type = assembly.GetType(typeName);
			if (type == null)
			{
				Debug.LogWarning(string.Format("Can't Find {0} From {1}", typeName, assemblyPath));
				return null;
			}
			// The type needs a public parameterless constructor, and typeName must be the
			// namespace-qualified name that Assembly.GetType expects.
			return Activator.CreateInstance(type);
		}
		public static object CreateInstance(Type type)
		{
			if (type == null)
			{
				return null;
			}
			return Activator.CreateInstance(type);
		}
		public static object InvokeMethod(Type type, object obj, string methodName, object[] parameters)
		{
			// A method with no parameters still needs an empty array, because null parameters
			// return null without calling anything.
			if (obj == null || parameters == null)
			{
				return null;
			}

			System.Reflection.MethodInfo methodInfo = type.GetMethod(methodName);
			if (methodInfo != null)
			{
				return methodInfo.Invoke(obj, parameters);
			}
			else
			{
				Debug.LogWarning(string.Format("-- GetMethod {0} Failed ! --", methodName));
				return null;
			}
		}
		public static Type FindType(List<Type> types, string typeName)
		{
			foreach (var type in types)
			{
				// Compares the simple Name, so the first type with that name wins whatever its
				// namespace.
				if (type.Name == typeName)
				{
					return type;
				}
			}
			Debug.LogWarning(string.Format("Can't Find {0}", typeName));
			return null;
		}
	}
}
