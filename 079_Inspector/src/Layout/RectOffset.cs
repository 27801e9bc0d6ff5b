namespace Inspector.Layout
{
	using UnityEngine;

	/// <summary>Space kept around a layout group's children, in units per side.</summary>
	public class RectOffset
	{
		public int Left { get; set; }
		public int Right { get; set; }
		public int Top { get; set; }
		public int Bottom { get; set; }

		public int Horizontal => Left + Right;
		public int Vertical => Top + Bottom;

		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			Left = left;
			Right = right;
			Top = top;
			Bottom = bottom;
		}

		/// <summary>The rect grown by the offsets on each side.</summary>
		public Rect Add(Rect rect)
		{
			return Rect.MinMaxRect(rect.xMin - Left, rect.yMin - Top, rect.xMax + Right, rect.yMax + Bottom);
		}

		/// <summary>The rect shrunk by the offsets on each side.</summary>
		public Rect Remove(Rect rect)
		{
			return Rect.MinMaxRect(rect.xMin + Left, rect.yMin + Top, rect.xMax - Right, rect.yMax - Bottom);
		}

		public override string ToString()
		{
			return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", Left, Right, Top, Bottom);
		}
	}
}
