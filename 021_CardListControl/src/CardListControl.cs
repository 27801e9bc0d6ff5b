/*
 * Shows a grid of selectable cards whose number is always kept at Row × Col under the
 * GridLayoutGroup on the same object. When Row, Col or deserialization changes the size, cards are
 * destroyed from the end or new ones are created and appended. Each card's value change rescans
 * the list for the first selected card and raises OnCardSelected if that index moved. A style
 * change resizes the grid cells and then restyles every card. Saved _row/_col values bypass the
 * setters, so OnDeserialized reapplies them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autofac;
using CardControl;
using Common;
using Common._3dpControl;
using Inspector.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MeldeLor.UI;
using MeldeLor.UI.Card;
using MeldeLor.UI.CardList;
using UICommon;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RangeAttribute = Inspector.UI.RangeAttribute;

// 080's map of this control fills the parts saved through its non-public [JsonProperty] members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("080_JsonMap")]

namespace CardListControl
{
	[Register(typeof(IControl), nameof(CardListControl))]
	public class CardListControl : Control, IListNestedControlDeserialize, ICardListControl
	{
		#region Field

		/// <summary>
		/// Shared by all instances; every card that CreateCard makes comes from here.
		/// </summary>
		static readonly CardCreator CardCreator = new CardCreator();

		/// <summary>
		/// A card's position in this list is the index that Get uses and SelectedIndex reports.
		/// </summary>
		public List<CardControl.CardControl> Cards = new List<CardControl.CardControl>();

		Card.Style _cardStyle = default(Card.Style);

		private GridLayoutGroup _gridLayoutGroup;
		private ToggleGroup _toggleGroup;

		/// <summary>
		/// Restored straight from JSON while Row/Col are ignored, so loaded values skip clamping
		/// until OnDeserialized rebuilds; the defaults give 1 × 3 = 3 cards.
		/// </summary>
		[JsonProperty] internal int _row = 1;
		[JsonProperty] internal int _col = 3;

		/// <summary>
		/// -1 means no card is selected.
		/// </summary>
		private int _selectedIndex = -1;

		#endregion

		#region Event

		public class CardSelectedEvent : UnityEvent<int>
		{
		}

		public CardSelectedEvent OnCardSelected { get; set; } = new CardSelectedEvent();

		#endregion

		#region Inspector Property

		[InspectorLabel("卡片样式")]
		public Card.Style CardStyle
		{
			get => _cardStyle;
			set
			{
				// Cell size goes first so the grid matches the new style before the cards take it.
				if (!_cardStyle.SetProperty(value)) return;
				UpdateCellSize();
				UpdateStyle();
			}
		}

		[InspectorLabel("行间距"), Range(1f, 30)]
		public float RowSpacing
		{
			// The y component holds the vertical gap of the grid layout, the gap between rows, so
			// the getter and setter read and write y here.
			get => GridLayoutGroup.spacing.y;
			set
			{
				// Matches the Range attribute: 0 becomes 1, 45 becomes 30.
				value = Mathf.Clamp(value, 1, 30);
				// spacing is a Vector2 copy, so it is changed and assigned back.
				var spacing = GridLayoutGroup.spacing;
				spacing.y = value;
				GridLayoutGroup.spacing = spacing;
			}
		}

		[InspectorLabel("列间距"), Range(1f, 30)]
		public float ColSpacing
		{
			get => GridLayoutGroup.spacing.x;
			set
			{
				value = Mathf.Clamp(value, 1, 30);
				var spacing = GridLayoutGroup.spacing;
				spacing.x = value;
				GridLayoutGroup.spacing = spacing;
			}
		}

		[JsonIgnore]
		[InspectorLabel("行"), Range(1, 50)]
		public int Row
		{
			get => _row;
			set
			{
				value = Mathf.Clamp(value, 1, 50);
				// The card count is rebuilt only when the clamped value differs.
				if (_row.SetProperty(value)) UpdateItems();
			}
		}

		[JsonIgnore]
		[InspectorLabel("列"), Range(1, 50)]
		public int Col
		{
			get => _col;
			set
			{
				value = Mathf.Clamp(value, 1, 50);
				if (!_col.SetProperty(value)) return;
				// constraintCount tracks Col; Row only affects how many cards exist.
				GridLayoutGroup.constraintCount = value;
				UpdateItems();
			}
		}

		[HideIn_Inspector]
		[InspectorLabel("左侧间隙")]
		public int LeftPadding
		{
			get => GridLayoutGroup.padding.left;
			set
			{
				var padding = GridLayoutGroup.padding;
				padding.left = value;
				GridLayoutGroup.padding = padding;
			}
		}

		[HideIn_Inspector]
		[InspectorLabel("右侧间隙")]
		public int RightPadding
		{
			get => GridLayoutGroup.padding.right;
			set
			{
				var padding = GridLayoutGroup.padding;
				padding.right = value;
				GridLayoutGroup.padding = padding;
			}
		}

		[HideIn_Inspector]
		[InspectorLabel("上方间隙")]
		public int TopPadding
		{
			get => GridLayoutGroup.padding.top;
			set
			{
				var padding = GridLayoutGroup.padding;
				padding.top = value;
				GridLayoutGroup.padding = padding;
			}
		}

		[HideIn_Inspector]
		[InspectorLabel("下方间隙")]
		public int BotPadding
		{
			get => GridLayoutGroup.padding.bottom;
			set
			{
				var padding = GridLayoutGroup.padding;
				padding.bottom = value;
				GridLayoutGroup.padding = padding;
			}
		}

		[HideIn_Inspector]
		public int SelectedIndex
		{
			get => _selectedIndex;
			private set
			{
				// Unchanged indices raise no event.
				if (_selectedIndex == value) return;
				_selectedIndex = value;
				OnCardSelected?.Invoke(SelectedIndex);
			}
		}

		#endregion -- Property end --

		#region Interface

		public int Count => Cards.Count;

		#endregion -- Interface --

		#region Private

		/// <summary>
		/// Fetched on first use, so the factory can set spacing and padding straight after
		/// mounting.
		/// </summary>
		private GridLayoutGroup GridLayoutGroup => _gridLayoutGroup ?? (_gridLayoutGroup = GetComponent<GridLayoutGroup>());

		#endregion -- Private --

		#region Public

		public CardControl.CardControl Get(int index)
		{
			// Indices outside 0..Count-1 throw from the list indexer.
			return Cards[index];
		}

		#endregion -- Public --

		#region Life

		protected override void OnAwake()
		{
			base.OnAwake();
			_toggleGroup = transform.GetComponent<ToggleGroup>();
		}

		public override void OnDeserialized()
		{
			base.OnDeserialized();
			// Fields loaded from JSON bypassed the Col and Row setters, so the grid constraint and
			// card count are reapplied here.
			GridLayoutGroup.constraintCount = Col;
			UpdateItems();
		}

		protected override void OnAfterStart()
		{
			base.OnAfterStart();
			Refresh();
		}

		#endregion -- Life --

		#region Update

		private void Refresh()
		{
			UpdateCellSize();
			UpdateItems();
			UpdateStyle();
		}

		private void UpdateCellSize()
		{
			// Cell size is derived from the current style.
			GridLayoutGroup.cellSize = CardUtils.GetCardSize(CardStyle);
		}

		private void UpdateItems()
		{
			var count = Count;
			var max = Col * Row;
			// Shrinking removes from the end, e.g. 6 cards with max 4: i=6 removes index 5, i=5
			// removes index 4, and the loop stops at i=4.
			if (count > max)
				for (var i = count; i > max; i--)
				{
					var index = i - 1;
					var card = Cards[index];
					Cards.RemoveAt(index);
					// Destroyed at once so the layout never sees stale cards.
					DestroyImmediate(card.gameObject);
				}
			else
				for (var i = Cards.Count; i < max; i++)
				{
					var c = CreateCard();
					var skinSuite = new CardSkinSuite();
					skinSuite.UpdateData(c.gameObject, true);
					Cards.Add(c);
				}

			// A removed selected card moves the selection to the next selected card or to -1.
			CardSelectedListener(true);
		}

		/// <summary>
		/// isOn is ignored; selecting and deselecting both rescan all cards.
		/// </summary>
		private void CardSelectedListener(bool isOn)
		{
			SelectedIndex = GetSelectedIndex();
		}

		/// <summary>
		/// Returns the first selected card, e.g. 1 when only card 1 is on, or -1 when none is.
		/// </summary>
		int GetSelectedIndex()
		{
			var selectedIndex = -1;
			for (var i = 0; i < Cards.Count; i++)
			{
				if (!Cards[i].IsSelected) continue;
				selectedIndex = i;
				break;
			}

			return selectedIndex;
		}

		private void UpdateStyle()
		{
			foreach (var card in Cards) card.Style = CardStyle;
		}

		CardControl.CardControl CreateCard()
		{
			var cardGo = CardCreator.Create().GetComponent<Card>();
			// Parenting under the grid object lets the layout place the card.
			cardGo.gameObject.SetParentAndAlign(GridLayoutGroup.gameObject);

			var card = cardGo.gameObject.Mount<CardControl.CardControl>();
			card.Style = CardStyle;
			card.OnValueChanged.AddListener(CardSelectedListener);
			card.IsSelected = false;
			// All cards share the ToggleGroup found in OnAwake.
			card.SetToggleGroup(_toggleGroup);
			return card;
		}

		#endregion -- Update --

		public IList OnListNestedControlDeserialize(Type memberType, string memberName, object existingList, int listCapacity,
			JArray jArray)
		{
			// For a card list, listCapacity new cards are appended after any existing ones;
			// existingList is ignored and Cards is returned for every member type.
			if (memberType == typeof(List<CardControl.CardControl>))
			{
				for (var i = 0; i < listCapacity; i++)
				{
					var card = CreateCard();
					Cards.Add(card);
				}
			}

			return Cards;
		}
	}
}
