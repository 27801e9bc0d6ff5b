/*
 * Wraps one child model as a list item and hands it to a bound LiItemView.
 */
using UnityEngine;
namespace ViewComponent
{
	public class LiItemModel : ModelBase 
	{
        public int defaultFontSize = 12;
        public string defaultFontColor = "#9CABBF";
        private ModelBase _model;
		public ModelBase Model
		{
            get
            {
                LiItemView view = GetView<LiItemView>();
                if (view != null)
                {
                    _model = view.Model;
                }
                return _model;
            }
			// Every assignment, including the one SetUp makes, applies the default size 12 and the
			// default colour to the wrapped model when it supports them, before the view receives
			// it.
			set
			{
				_model = value;
				SetDefaultSetting();
				LiItemView view = GetView<LiItemView>();
				if(view!=null)
				{
					view.Model = _model;
				}
			}
		}
				
		public override void SetUp(string viewID)
		{
			base.SetUp(viewID);
			Model = _model;
		}

		public override void UnSetUp()
		{
			_model = Model;
			base.UnSetUp();
		}

		/// <summary>
		/// RichPanelUtil parses the wrapped child before wrapping it, so these defaults are applied
		/// after any styling from tags inside the li.
		/// </summary>
		private void SetDefaultSetting()
		{
			var model = _model as ISizeable;
			if (model != null)
			{
				model.SetSize(defaultFontSize);
			}
			var colorModel = _model as IColorable;
			if (colorModel != null)
			{
				colorModel.SetColor(defaultFontColor);
			}
		}	
	}
}
