/*
 * Holds an animation item's text, progress and sprite name and mirrors each one into the bound
 * AnimationItemView when there is one. Each getter reads the value back from that view, so changes
 * made in the view are kept. SetUp pushes the cached values into a newly bound view, UnSetUp
 * copies the view's current values back, and a click is forwarded with the item's id.
 */
using UnityEngine;

namespace ViewComponent
{
	public class AnimationItemModel : ModelBase
	{
		private string _text;
		private string _id;
		public event System.Action<string,AnimationItemModel> onBtnclick;
		private float _progress = 0;
		private string _spriteName;

		/// <summary>
		/// The sprite name starts equal to the id, so an item shows the sprite named after it until
		/// SpriteName is set.
		/// </summary>
		public AnimationItemModel(string id)
		{
			_id = id;
			_spriteName = id;
		}

        public string ItemText
		{
			set
			{
				_text = value;
				AnimationItemView view = GetView<AnimationItemView>();
				if(view!=null)
				{
					view.ItemText = _text;
				}
			}
			get
			{
				AnimationItemView view = GetView<AnimationItemView>();
				if (view != null)
				{
					_text = view.ItemText;
				}
				return _text;
			}
		}

		public float Progress
		{
			set
			{
				_progress = value;
				AnimationItemView view = GetView<AnimationItemView>();
				if (view != null)
				{
					view.ProgressValue = _progress;
				}
			}
			get
			{
				AnimationItemView view = GetView<AnimationItemView>();
				if (view != null)
				{
					_progress = view.ProgressValue;
				}
				return _progress;
			}
		}

		public string SpriteName
		{
			set
			{
				_spriteName = value;
				AnimationItemView view = GetView<AnimationItemView>();
				if (view != null)
				{
					view.SpriteName = _spriteName;
				}
			}
			get
			{
				AnimationItemView view = GetView<AnimationItemView>();
				if (view != null)
				{
					_spriteName = view.SpriteName;
				}
				return _spriteName;
			}
		}


		public override void SetUp(string viewID)
		{
			base.SetUp(viewID);
			ItemText = _text;
			Progress = _progress;
			SpriteName = _spriteName;
		}

		/// <summary>
		/// The values are read before base.UnSetUp clears the view id, while GetView can still
		/// reach the view.
		/// </summary>
		public override void UnSetUp()
		{
			_text = ItemText;
			_progress = Progress;
			_spriteName = SpriteName;
			base.UnSetUp();
		}

		public void OnBtnClick()
		{
			if (onBtnclick != null) 
			{
				onBtnclick (_id,this);
			}
		}
	}
}
