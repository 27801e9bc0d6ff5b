/*
 * Copies a list of layout options onto an entry's size fields one after another; a null option
 * list or a null option is ignored, and a null entry throws.
 */
namespace Inspector.Layout
{
	/// <summary>Applies layout options to an entry, in order, so a later option of a kind wins.</summary>
	public static class LayoutUtility
	{
		public static void ApplyOptions(ILayoutEntry entry, LayoutOption[] options)
		{
			if (entry == null) throw new System.ArgumentNullException("entry");
			if (options == null) return;
			foreach (var option in options)
			{
				if (option == null) continue;
				switch (option.type)
				{
					case LayoutOption.Type.FixedWidth:
						entry.FixedWidth = option.value;
						// A fixed width clears stretching, but a StretchWidth given after it sets
						// stretching again: FixedWidth 100 followed by StretchWidth 1 leaves both
						// set.
						entry.StretchWidth = 0;
						break;
					case LayoutOption.Type.FixedHeight:
						entry.FixedHeight = option.value;
						entry.StretchHeight = 0;
						break;
					case LayoutOption.Type.StretchWidth:
						entry.StretchWidth = option.value;
						break;
					case LayoutOption.Type.StretchHeight:
						entry.StretchHeight = option.value;
						break;
				}
			}
		}
	}
}
