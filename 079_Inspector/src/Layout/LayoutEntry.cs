namespace Inspector.Layout
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// An element of the inspector's layout. The layout runs in two passes per axis: Calc* works out the minimum sizes
	/// from the leaves up, Set* then hands each entry its position and size from the root down.
	/// </summary>
	public interface ILayoutEntry
	{
		float MinWidth { get; }
		float MinHeight { get; }

		/// <summary>Below 0: not fixed.</summary>
		float FixedWidth { get; set; }
		float FixedHeight { get; set; }

		/// <summary>The share of spare width (height) the entry takes; 0 keeps it at its minimum.</summary>
		float StretchWidth { get; set; }
		float StretchHeight { get; set; }

		/// <summary>Position and size, relative to the layout root, y growing downwards.</summary>
		Rect Rect { get; }

		void AddLayout(ILayoutEntry child);

		/// <summary>Drops the children and the options, back to the entry's defaults.</summary>
		void Reset();

		void CalcWidth();
		void SetHorizontal(float x, float width);
		void CalcHeight();
		void SetVertical(float y, float height);
	}

	/// <summary>A leaf: one control, 20 high by default, taking the width it is given.</summary>
	public class LayoutEntry : ILayoutEntry
	{
		private Rect _rect;

		/// <summary>The sizes Reset goes back to.</summary>
		public float DefaultMinWidth { get; set; }
		public float DefaultMinHeight { get; set; } = 20;
		public float DefaultStretchWidth { get; set; } = 1;

		public float MinWidth { get; protected set; }
		public float MinHeight { get; protected set; }
		public float FixedWidth { get; set; } = -1;
		public float FixedHeight { get; set; } = -1;
		public float StretchWidth { get; set; }
		public float StretchHeight { get; set; }

		public Rect Rect => _rect;

		public LayoutEntry()
		{
			Reset();
		}

		public virtual void AddLayout(ILayoutEntry child)
		{
			throw new System.NotSupportedException("A leaf layout entry holds no children.");
		}

		public virtual void Reset()
		{
			FixedWidth = -1;
			FixedHeight = -1;
			StretchWidth = DefaultStretchWidth;
			StretchHeight = 0;
			MinWidth = DefaultMinWidth;
			MinHeight = DefaultMinHeight;
		}

		public virtual void CalcWidth()
		{
			MinWidth = FixedWidth >= 0 ? FixedWidth : DefaultMinWidth;
		}

		public virtual void CalcHeight()
		{
			MinHeight = FixedHeight >= 0 ? FixedHeight : DefaultMinHeight;
		}

		public virtual void SetHorizontal(float x, float width)
		{
			_rect.x = x;
			_rect.width = FixedWidth >= 0 ? FixedWidth : width;
		}

		public virtual void SetVertical(float y, float height)
		{
			_rect.y = y;
			_rect.height = FixedHeight >= 0 ? FixedHeight : height;
		}
	}

	/// <summary>
	/// Lays its children out in a column (vertical) or a row: each child gets its minimum along the group's axis plus
	/// its share of the spare room by stretch, and the group's inner breadth across it when it stretches that way.
	/// </summary>
	public class LayoutGroup : LayoutEntry
	{
		public bool IsVertical { get; }

		public float Spacing { get; set; }

		public RectOffset Margin { get; set; }

		public List<ILayoutEntry> Children { get; } = new List<ILayoutEntry>();

		public LayoutGroup(bool isVertical)
		{
			IsVertical = isVertical;
			DefaultMinHeight = 0;
			Reset();
		}

		public override void AddLayout(ILayoutEntry child)
		{
			if (child == null) throw new System.ArgumentNullException("child");
			Children.Add(child);
		}

		public override void Reset()
		{
			base.Reset();
			Children.Clear();
			Spacing = 4;
			Margin = new RectOffset();
		}

		public override void CalcWidth()
		{
			float sum = 0, max = 0;
			foreach (var child in Children)
			{
				child.CalcWidth();
				sum += child.MinWidth;
				max = Mathf.Max(max, child.MinWidth);
			}
			float content = IsVertical ? max : sum + Gaps();
			MinWidth = FixedWidth >= 0 ? FixedWidth : content + Margin.Horizontal;
		}

		public override void CalcHeight()
		{
			float sum = 0, max = 0;
			foreach (var child in Children)
			{
				child.CalcHeight();
				sum += child.MinHeight;
				max = Mathf.Max(max, child.MinHeight);
			}
			float content = IsVertical ? sum + Gaps() : max;
			MinHeight = FixedHeight >= 0 ? FixedHeight : content + Margin.Vertical;
		}

		public override void SetHorizontal(float x, float width)
		{
			base.SetHorizontal(x, width);
			float inner = Rect.width - Margin.Horizontal;
			float left = Rect.x + Margin.Left;
			if (IsVertical)
			{
				foreach (var child in Children)
					child.SetHorizontal(left, child.StretchWidth > 0 ? inner : child.MinWidth);
				return;
			}
			Distribute(inner, left, c => c.MinWidth, c => c.StretchWidth, (c, p, s) => c.SetHorizontal(p, s));
		}

		public override void SetVertical(float y, float height)
		{
			base.SetVertical(y, height);
			float inner = Rect.height - Margin.Vertical;
			float top = Rect.y + Margin.Top;
			if (!IsVertical)
			{
				foreach (var child in Children)
					child.SetVertical(top, child.StretchHeight > 0 ? inner : child.MinHeight);
				return;
			}
			Distribute(inner, top, c => c.MinHeight, c => c.StretchHeight, (c, p, s) => c.SetVertical(p, s));
		}

		private float Gaps()
		{
			return Children.Count > 1 ? Spacing * (Children.Count - 1) : 0;
		}

		private void Distribute(float inner, float start, System.Func<ILayoutEntry, float> min,
			System.Func<ILayoutEntry, float> stretch, System.Action<ILayoutEntry, float, float> set)
		{
			float minSum = 0, stretchSum = 0;
			foreach (var child in Children)
			{
				minSum += min(child);
				stretchSum += stretch(child);
			}
			float spare = Mathf.Max(0, inner - Gaps() - minSum);
			float position = start;
			foreach (var child in Children)
			{
				float size = min(child) + (stretchSum > 0 ? spare * stretch(child) / stretchSum : 0);
				set(child, position, size);
				position += size + Spacing;
			}
		}
	}
}
