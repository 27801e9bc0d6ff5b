/*
 * Tests of the scroll bar control, which is created through the control factory and shares the
 * "Designer" collection. Each test starts from a cleared scene and a rebuilt container. Clicks on
 * the arrows step the value by the increment. Switching between the Level and Normal styles hides
 * or shows the arrows and resizes the sliding area. The default skin gives the handle, arrow and
 * highlight sprites identifiers from one pack.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using ScrollBar = ScrollBarControl.ScrollBarControl;

namespace Tests.ScrollBarControlTests
{
    [Collection("Designer")]
    public class ScrollBarControlTests
    {
        public ScrollBarControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(ScrollBar), typeof(UnityButton.UnityButton), typeof(UnityImage.UnityImage), typeof(UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        /// <summary>
        /// Tests that look up children such as "up" and "down" use this helper, which runs one
        /// frame after creation.
        /// </summary>
        private static ScrollBar Create()
        {
            var control = (ScrollBar)Control.Create("ScrollBarControl");
            PlayerLoopRunner.RunFrame();
            return control;
        }

        [Fact]
        public void MountedScrollBarsArrowsStepItsValueByTheIncrement()
        {
            var control = Create();
            Assert.NotNull(control.transform.Find("up").GetComponent<UnityButton.UnityButton>());
            Assert.NotNull(control.transform.Find("down/RightImage").GetComponent<UnityImage.UnityImage>());
            var values = new List<float>();
            // The listener records every reported value in order.
            control.OnValueChange.AddListener(values.Add);
            control.SliderIncrement = 0.25f;

            // From a start of 0 with an increment of 0.25, "down", "down", "up" report 0.25, 0.5
            // and back to 0.25. So "down" raises the value.
            EventSystem.SimulateClick(control.transform.Find("down").gameObject);
            EventSystem.SimulateClick(control.transform.Find("down").gameObject);
            EventSystem.SimulateClick(control.transform.Find("up").gameObject);
            Assert.Equal(new[] { 0.25f, 0.5f, 0.25f }, values);
        }

        [Fact]
        public void TheLevelStyleHidesTheArrowsAndGivesTheTrackItsLengthAndNormalBringsThemBack()
        {
            var control = Create();
            var up = control.transform.Find("up");
            var area = (RectTransform)control.transform.Find("Sliding Area");
            // In the Level style the "up" arrow is hidden and the sliding area's left offset is
            // zero, so the track takes the length the arrows gave up. Normal puts the offset back
            // to ArrowSize.
            control.StyleType = ScrollbarStyleType.Level;
            Assert.False(up.gameObject.activeSelf);
            Assert.Equal(Vector2.zero, area.offsetMin);

            control.StyleType = ScrollbarStyleType.Normal;
            Assert.True(up.gameObject.activeSelf);
            Assert.Equal(new Vector2(ScrollbarExtend.ArrowSize, 0f), area.offsetMin);
        }

        [Fact]
        public void DefaultSkinNamesTheTrackHandleAndArrowSpritesOfItsPack()
        {
            // No frame runs here. The skin suite registered under the control's type is resolved
            // and applied directly to the new object.
            var control = (ScrollBar)Control.Create("ScrollBarControl");
            DependencyInjection.Container.ResolveKeyed<SkinSuiteBase>(typeof(ScrollBar)).ApplyNewSkin(control.gameObject);
            var define = new ScrollbarSkinDefine();
            // Each expected identifier is this pack prefix joined to a sprite name taken from the
            // skin define.
            const string pack = "78795480-ca71-431e-9b9e-0296eb0dbb3d/";
            Assert.Equal(pack + define.Handle, control.transform.Find("Sliding Area/Handle").GetComponent<UnityImage.UnityImage>().ImageSource.Identifier);
            Assert.Equal(pack + define.RightLevelArrowNormal, control.transform.Find("down/RightImage").GetComponent<UnityImage.UnityImage>().ImageSource.Identifier);
            Assert.Equal(pack + define.PanelBlockHightLight, control.ControlSelectable.AssetSpriteBlock.AssetHighlightSprite.Identifier);
        }
    }
}
