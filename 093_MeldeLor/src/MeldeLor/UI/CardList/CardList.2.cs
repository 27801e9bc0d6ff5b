using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace MeldeLor.UI.CardList
{
    /// <summary>
    /// Runs in edit mode too, so OnEnable rebuilds the card grid while the scene is edited, not
    /// only at play time.
    /// </summary>
    [ExecuteInEditMode]
    public class CardList : MonoBehaviour
    {
        private GridLayoutGroup _gridLayoutGroup;
        [SerializeField][Range(0, 50)] private int _row;
        [Range(0, 50)] [SerializeField] private int _col;

        private MultiLineColumnScrollView _scrollGridView;

        [HideInInspector] public List<Card.Card> Cards = new List<Card.Card>();

        [SerializeField] private Card.Card.Style _cardStyle = Card.Card.Style.Resources;

        private static readonly Card.CardCreator CardCreator = new Card.CardCreator();

        #region Property

        public Card.Card.Style CardStyle
        {
            get { return _cardStyle; }
            set
            {
                // Cell size and every card's style change only when the style really differs;
                // setting the same value does nothing.
                if (!SetPropertyUtility.SetStruct(ref _cardStyle, value)) return;
                UpdateCellSize();
                UpdateStyle();
            }
        }

        public RectOffset Padding
        {
            get { return GridLayoutGroup.padding; }
            set
            {
                GridLayoutGroup.padding = value;
            }
        }

        public Vector2 Spacing
        {
            get { return GridLayoutGroup.spacing; }
            set
            {
                GridLayoutGroup.spacing = value;
            }
        }

        public int Row
        {
            get { return _row; }
            set
            {
                // Inspector range allows 0, but assignments through this property are clamped to
                // 1..50, so the grid never drops to zero rows this way.
                value = Mathf.Clamp(value, 1, 50);
                if (SetPropertyUtility.SetStruct(ref _row, value)) UpdateItems();
            }
        }

        public int Col
        {
            get { return _col; }
            set
            {
                value = Mathf.Clamp(value, 1, 50);
                if (!SetPropertyUtility.SetStruct(ref _col, value)) return;
                // The grid's column constraint has to track Col, or the layout keeps wrapping at
                // the old column count.
                GridLayoutGroup.constraintCount = value;
                UpdateItems();
            }
        }

        public int Count => Cards.Count;

        /// <summary>
        /// Looked up lazily and cached, so Padding and Spacing work before OnEnable has run.
        /// </summary>
        private GridLayoutGroup GridLayoutGroup => _gridLayoutGroup ?? (_gridLayoutGroup = GetComponent<GridLayoutGroup>());

        #endregion

        #region API

        public Card.Card Get(int index)
        {
            return Cards[index];
        }

        #endregion

        private void OnEnable()
        {
            // The list is rebuilt from the existing children, so cards saved in the scene are
            // adopted instead of duplicated.
            Cards = GetComponentsInChildren<Card.Card>().ToList();
            Refresh();
        }

        private void UpdateCellSize()
        {
            GridLayoutGroup.cellSize = CardUtils.GetCardSize(CardStyle);
        }

        /// <summary>
        /// Keeps exactly Col * Row cards, trimming from the end or appending. Example: 3 columns by
        /// 2 rows with 8 cards destroys the last 2.
        /// </summary>
        private void UpdateItems()
        {
            var count = Count;
            var limit = Col * Row;
            if (count > limit)
            {
                // Walks backwards so each RemoveAt hits the current last element and earlier
                // indices stay valid.
                for (var i = count; i > limit; i--)
                {
                    var index = i - 1;
                    var item = Cards[index];
                    Cards.RemoveAt(index);
                    DestroyImmediate(item.gameObject);
                }
            }
            else
            {
                for (var i = Cards.Count; i < limit; i++)
                {
                    var card = CreateCard();
                    Cards.Add(card);
                }
            }
        }

        private void UpdateStyle()
        {
            foreach (var card in Cards)
                card.CardStyle = CardStyle;
        }

        private Card.Card CreateCard()
        {
            var card = CardCreator.Create().GetComponent<Card.Card>();
            // Uses the cached field directly, so it relies on GridLayoutGroup having been read
            // earlier, which Refresh and the setters do.
            Utility.SetParentAndAlign(card.gameObject, _gridLayoutGroup.gameObject);
            card.CardStyle = CardStyle;
            return card;
        }

        public void Refresh()
        {
            // Order matters: constraint and cell size are set before cards are added or removed,
            // then every card gets the current style.
            GridLayoutGroup.constraintCount = Col;
            UpdateCellSize();
            UpdateItems();
            UpdateStyle();
        }

        /// <summary>
        /// Adds a card beyond Col * Row; the next Row or Col change or Refresh trims the list back
        /// to that size.
        /// </summary>
        public Card.Card AddCard()
        {
            var card = CreateCard();
            Cards.Add(card);
            return card;
        }

        public Card.Card InsertCard(int index)
        {
            var card = CreateCard();
            Cards.Insert(index, card);
            // Sibling order drives the grid layout, so the transform index is kept in step with
            // the list index.
            card.transform.SetSiblingIndex(index);
            return card;
        }

        public void RemoveCard(Card.Card card)
        {
            Cards.Remove(card);
            DestroyImmediate(card.gameObject);
        }

        #region Property Delegate

        public ScrollGridViewType ScrollGridViewType
        {
            get { return ScrollGridView.ScrollGridViewType; }
            set { ScrollGridView.ScrollGridViewType = value; }
        }

        public GridLayoutGroup.Constraint Constraint
        {
            get { return ScrollGridView.Constraint; }
            set { ScrollGridView.Constraint = value; }
        }

        public int ConstraintCount
        {
            get { return ScrollGridView.ConstraintCount; }
            set { ScrollGridView.ConstraintCount = value; }
        }

        public float HorizontalScrollbarSpacing
        {
            get { return ScrollGridView.HorizontalScrollbarSpacing; }
            set { ScrollGridView.HorizontalScrollbarSpacing = value; }
        }

        public float VerticalScrollbarSpacing
        {
            get { return ScrollGridView.VerticalScrollbarSpacing; }
            set { ScrollGridView.VerticalScrollbarSpacing = value; }
        }

        public MultiLineColumnScrollView ScrollGridView
        {
            get
            {
                // Found once among the children and cached; these delegates fail if there is none.
                if (_scrollGridView == null) _scrollGridView = transform.GetComponentInChildren<MultiLineColumnScrollView>();
                return _scrollGridView;
            }
        }

        #endregion
    }
}
