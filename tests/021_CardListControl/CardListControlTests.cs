/*
 * Checks the card list control's defaults and its property rules. Each test clears the scene and
 * builds the dependency container, then Create makes the control by name and runs one frame before
 * the test reads it. Belonging to the Designer collection keeps these tests from running at the
 * same time as other members of that collection.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI.Card;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CardListControlTests
{
    [Collection("Designer")]
    public class CardListControlTests
    {
        public CardListControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(global::CardListControl.CardListControl), typeof(global::CardControl.CardControl), typeof(global::ButtonControl.ButtonControl), typeof(global::ImageControl.ImageControl), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        private static global::CardListControl.CardListControl Create()
        {
            var list = (global::CardListControl.CardListControl)Control.Create("CardListControl");
            // One frame lets the new control finish setting up before a test reads Count or the
            // grid.
            PlayerLoopRunner.RunFrame();
            return list;
        }

        [Fact]
        public void NewListHasOneRowOfThreeCardsSpacedAndPadded()
        {
            var list = Create();
            var grid = list.GetComponent<GridLayoutGroup>();
            // Default size is one row of three cards, so Count is 3. A SelectedIndex of -1 means
            // no card is selected.
            Assert.Equal(3, list.Count);
            Assert.Equal(new Vector2(8, 8), grid.spacing);
            Assert.Equal(4, grid.padding.left);
            Assert.Equal(4, grid.padding.bottom);
            Assert.Equal(-1, list.SelectedIndex);
        }

        [Fact]
        public void RowsAndColumnsClampAndSetTheCardCount()
        {
            var list = Create();
            // Count is Row × Col: 2 rows of 3 give 6.
            list.Row = 2;
            Assert.Equal(6, list.Count);
            // Col clamps to at least 1, which leaves Count at 2 × 1 = 2, and the grid's
            // constraintCount follows Col.
            list.Col = 0;
            Assert.Equal(1, list.Col);
            Assert.Equal(2, list.Count);
            Assert.Equal(1, list.GetComponent<GridLayoutGroup>().constraintCount);
            // Row clamps to 50 and RowSpacing to 30.
            list.Row = 99;
            Assert.Equal(50, list.Row);
            list.RowSpacing = 100;
            Assert.Equal(30, list.RowSpacing);
            list.ColSpacing = 12;
            // Rows lie one above the other: their gap is the grid's vertical spacing, the columns' the horizontal.
            Assert.Equal(new Vector2(12, 30), list.GetComponent<GridLayoutGroup>().spacing);
        }

        [Fact]
        public void SelectionIsOneCardAtATimeAndFollowsRemoval()
        {
            var list = Create();
            list.Col = 4;
            int? selected = null;
            list.OnCardSelected.AddListener(i => selected = i);
            // Selecting one card clears the others, and OnCardSelected receives the new index.
            list.Get(3).IsSelected = true;
            Assert.Equal(3, list.SelectedIndex);
            list.Get(1).IsSelected = true;
            Assert.False(list.Get(3).IsSelected);
            Assert.Equal(1, selected);

            list.Get(3).IsSelected = true;
            // Cutting Col to 3 removes the selected card at index 3, so the selection falls to -1
            // and the listener is told so.
            list.Col = 3;
            Assert.Equal(-1, list.SelectedIndex);
            Assert.Equal(-1, selected);
        }

        [Fact]
        public void CardStyleStylesEveryCardAndTheCells()
        {
            var list = Create();
            // BigImage sets the grid's cells to 240×180 and gives each card that style, which has
            // no left button.
            list.CardStyle = Card.Style.BigImage;
            Assert.Equal(new Vector2(240, 180), list.GetComponent<GridLayoutGroup>().cellSize);
            for (var i = 0; i < list.Count; i++)
            {
                Assert.Equal(Card.Style.BigImage, list.Get(i).Style);
                Assert.Null(list.Get(i).LeftButton);
            }
        }
    }
}
