/*
 * Looks up the IEditor type linked through CustomEditorAttribute to a target type.
 */
namespace Inspector.UI
{
	using System;
	using Common;

	class CustomEditorFinder : AssociationTypeLookup<IEditor, CustomEditorAttribute>
	{
		public Type GetEditor(Type target)
		{
			return Get(target);
		}
	}
}
