/*
 * Reports whether a type is one of a fixed set of Unity types, MonoBehaviour, RectTransform or
 * Transform; matching is exact, so their subclasses are not filtered.
 */
namespace Inspector.UI
{
	using System;
	using Common;
	using System.Collections.Generic;
	using UnityEngine;

	public class TypeFilter : ITypeFilter
	{
		private readonly List<Type> _ignoreTypes;

		public bool Filter(Type type)
		{
			return _ignoreTypes.Contains(type);
		}

		public TypeFilter()
		{
			var ignoreTypes = new List<Type>();
			ignoreTypes.Add(typeof(MonoBehaviour));
			ignoreTypes.Add(typeof(RectTransform));
			ignoreTypes.Add(typeof(Transform));
			_ignoreTypes = ignoreTypes;
		}
	}
}
