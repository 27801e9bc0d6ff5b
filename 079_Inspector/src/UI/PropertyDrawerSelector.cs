/*
 * Chooses a drawer type for a value type, preferring one registered through
 * CustomPropertyDrawerAttribute and falling back to PropertyDrawerFinder only when that lookup
 * returns null.
 */
namespace Inspector.UI
{
	using System;

	class PropertyDrawerSelector : IPropertyDrawerFinder
	{
		private readonly CustomPropertyDrawerFinder _customPropertyDrawerFinder = new CustomPropertyDrawerFinder();
		private readonly PropertyDrawerFinder _propertyDrawerFinder = new PropertyDrawerFinder();

		public Type GetPropertyType(Type type)
		{
			var customPropertyDrawer = _customPropertyDrawerFinder.GetPropertyType(type);
			if (customPropertyDrawer != null) return customPropertyDrawer;

			return _propertyDrawerFinder.GetPropertyType(type);
		}
	}
}
