/*
 * Checks that a CardControl rebuilds its children and size whenever its Style changes, keeping
 * only the parts the new style uses. It also checks that cards sharing a ToggleGroup act as
 * exclusive toggles and that their borders widen the toggle background. As in the other designer
 * tests, the constructor clears the scene and rebuilds the container before each test.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI.Card;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CardControlTests
{
    [Collection("Designer")]
    public class CardControlTests
    {
        public CardControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(global::CardControl.CardControl), typeof(global::ButtonControl.ButtonControl), typeof(global::ImageControl.ImageControl), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        [Fact]
        public void StyleRebuildsTheLayoutAndMountsOnlyItsParts()
        {
            var card = (global::CardControl.CardControl)Control.Create("CardControl");
            // A new card starts in the Resources style, which has a left button but no download
            // button.
            Assert.Equal(Card.Style.Resources, card.Style);
            Assert.NotNull(card.LeftButton);
            Assert.Null(card.DownloadButton);
            Assert.Equal("标题", card.Title.TextControl.text);

            card.Style = Card.Style.Audio;
            Assert.Equal("DownloadButton", card.DownloadButton.name);
            // In the Audio style, Image and RightImage are the same GameObject, and the card is
            // resized to 260 by 80.
            Assert.Same(card.Image.gameObject, card.RightImage.gameObject);
            Assert.Equal(new Vector2(260, 80), ((RectTransform)card.transform).sizeDelta);

            card.Style = Card.Style.BigImage;
            Assert.Null(card.LeftButton);
            // Changing style removes parts rather than hiding them: the left button is gone from
            // the hierarchy, and exactly one TextBg is left even when inactive children are
            // counted.
            Assert.Null(card.transform.Find("LeftButton"));
            Assert.Single(card.GetComponentsInChildren<Transform>(true), t => t.name == "TextBg");
        }

        [Fact]
        public void CardsOfAGroupSelectOneAtATimeAndBordersExtendTheBackground()
        {
            var group = new GameObject("group").AddComponent<ToggleGroup>();
            var first = (global::CardControl.CardControl)Control.Create("CardControl");
            var second = (global::CardControl.CardControl)Control.Create("CardControl");
            first.SetToggleGroup(group);
            second.SetToggleGroup(group);
            bool? changed = null;
            first.OnValueChanged.AddListener(on => changed = on);

            first.IsSelected = true;
            second.IsSelected = true;
            // Selecting the second card deselects the first, and the first card's listener
            // receives false from that change.
            Assert.False(first.IsSelected);
            Assert.False(changed);

            first.LeftBorder = 4;
            first.TopBorder = 6;
            var background = first.ToggleTarget.GetComponent<RectTransform>();
            // LeftBorder moves offsetMin.x negative and TopBorder moves offsetMax.y positive, so
            // borders of 4 and 6 give offsets of (-4, 0) and (0, 6).
            Assert.Equal(new Vector2(-4, 0), background.offsetMin);
            Assert.Equal(new Vector2(0, 6), background.offsetMax);
        }
    }
}
