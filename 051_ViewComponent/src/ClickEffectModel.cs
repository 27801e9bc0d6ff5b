/*
 * Caches a screen position for a click effect and syncs it with a bound ClickEffectView.
 */
using UnityEngine;

namespace ViewComponent
{
	public class ClickEffectModel : ModelBase
	{
		private Vector2 position;
		public Vector2 Position
		{
			get
			{
				var view = GetView<ClickEffectView>();
				if (view != null)
				{
					position = view.Position;
				}
				return position;
			}
			set
			{
				position = value;
				var view = GetView<ClickEffectView>();
				if (view != null)
				{
					view.Position = position;
				}
			}
		}
		
		public override void SetUp (string viewID)
		{
			base.SetUp(viewID);
			Position = position;	
		}

		public override void UnSetUp ()
		{
			position = Position;
			base.UnSetUp();
		}

		/// <summary>
		/// The position is set first so the fade starts at the new point; when no view is bound,
		/// only the position is cached and nothing is shown.
		/// </summary>
		public void ShowEffect(Vector2 ScreenPos)
		{
			Position = ScreenPos;
			var view = GetView<ClickEffectView>();
			if (view != null)
			{
				view.ShowInFade();
			}
		}
	}
}
