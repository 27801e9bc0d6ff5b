/*
 * Builds card lists: Create makes the object through CardListUtil and passes it to Mount, which
 * adds and initializes a CardListControl, then sets both spacings to 8 and every padding side to
 * 4.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using MeldeLor.UI.CardList;
using UICommon._3dpControl;
using UnityEngine;

namespace CardListControl
{
	/// <summary>
	/// 卡片列表工厂方法
	/// </summary>
	[Register(typeof(IControlFactory), nameof(CardListControl))]
	public class CardListControlFactory : IControlFactory
	{
		#region Public

		public IControl Create()
		{
			var go = CardListUtil.Create();
			return Mount(go);
		}

		public IControl Mount(GameObject controlTemplate)
		{
			var control = controlTemplate.AddComponentAndInitialize<CardListControl>();
			control.ColSpacing = 8;
			control.RowSpacing = 8;
			control.TopPadding = control.BotPadding = control.RightPadding = control.LeftPadding = 4;

			return control;
		}

		#endregion -- Public --
	}
}
