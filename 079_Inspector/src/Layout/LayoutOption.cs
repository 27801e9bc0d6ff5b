namespace Inspector.Layout
{
	/// <summary>
	/// One sizing rule for a layout entry: a fixed width or height, or how strongly it takes spare width or height.
	/// </summary>
	public class LayoutOption
	{
		public enum Type
		{
			FixedWidth,
			FixedHeight,
			StretchWidth,
			StretchHeight,
		}

		public Type type { get; }

		public float value { get; }

		public LayoutOption(Type type, float value)
		{
			this.type = type;
			this.value = value;
		}
	}
}
