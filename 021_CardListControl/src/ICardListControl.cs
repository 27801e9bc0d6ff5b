/*
 * Contract for a card grid: style, spacing, rows and columns can be read and written, while the
 * card count, lookup by index and selected index are read-only.
 */
using Common._3dpControl;
using MeldeLor.UI.Card;

namespace CardListControl
{
	public interface ICardListControl
	{
		Card.Style CardStyle { get; set; }

		float RowSpacing { get; set; }

		float ColSpacing { get; set; }

		int Row { get; set; }

		int Col { get; set; }

		int Count { get; }

		/// <summary>
		/// 通过index索引获取card
		/// </summary>
		CardControl.CardControl Get(int index);

		/// <summary>
		/// 当前选中卡片的索引
		/// </summary>
		int SelectedIndex { get; }
	}
}
