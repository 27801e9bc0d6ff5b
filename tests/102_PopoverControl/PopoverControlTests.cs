using System.Collections.Generic;
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.PopoverControlTests
{
    [Collection("Designer")]
    public class PopoverControlTests
    {
        public PopoverControlTests()
        {
            PlayerLoopRunner.ClearScene();
            // The part and the parts it mounts by key, loaded for the container.
            var parts = new[] { typeof(global::PopoverControl.PopoverControl), typeof(global::UnityButton.UnityButton), typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        private static global::PopoverControl.PopoverControl CreateModal()
        {
            var control = (global::PopoverControl.PopoverControl)Control.Create("PopoverControl");
            control.PopoverStyle = PopoverStyle.Modal;
            return control;
        }

        private static void Run<T>(global::PopoverControl.PopoverControl control) where T : IRuntimeContext
        {
            var context = DependencyInjection.Container.ResolveKeyed<T>("PopoverControl");
            context.Target = control;
            context.gameObject = control.gameObject;
            context.Run();
        }

        [Fact]
        public void PopoverMountsItsPartsAndShowsItsStyleAndText()
        {
            var control = (global::PopoverControl.PopoverControl)Control.Create("PopoverControl");
            var popover = control.Popover;
            Assert.NotNull(popover.OkButton.GetComponent<global::UnityButton.UnityButton>());
            Assert.NotNull(popover.ContextText.GetComponent<global::UnityText.UnityText>());
            Assert.NotNull(popover.BackgroundImage.GetComponent<global::UnityImage.UnityImage>());
            var styles = new List<PopoverStyle>();
            control.OnPopoverStyleChanged.AddListener(styles.Add);
            control.ContextText = "保存成功";
            control.PopoverStyle = PopoverStyle.Modal;

            Assert.Equal(PopoverStyle.Modal, Assert.Single(styles));
            Assert.Equal("保存成功", popover.ContextText.text);
            Assert.True(popover.OkButton.gameObject.activeSelf);
        }

        [Fact]
        public void InRunModeOkHidesAModalTipAndInEditModeItStaysShown()
        {
            var played = CreateModal();
            Run<IPlayRuntimeContext>(played);
            EventSystem.SimulateClick(played.Popover.OkButton.gameObject);
            Assert.False(played.gameObject.activeSelf);

            var edited = CreateModal();
            edited.gameObject.SetActive(false);
            Run<IEditRuntimeContext>(edited);
            EventSystem.SimulateClick(edited.Popover.OkButton.gameObject);
            PlayerLoopRunner.RunFrame();
            Assert.True(edited != null && edited.gameObject.activeSelf);
        }

        [Fact]
        public void SkinDressesBackgroundArrowAndIconFromThePack()
        {
            var control = (global::PopoverControl.PopoverControl)Control.Create("PopoverControl");
            var skin = new global::PopoverControl.PopoverSkinSuite();
            skin.ApplyNewSkin(control.gameObject);
            var popover = control.Popover;
            Assert.Equal(new[] { skin.PopoverSkinDefine.Background, skin.PopoverSkinDefine.Arrow, skin.PopoverSkinDefine.Icon }, new[]
            {
                popover.BackgroundImage.GetComponent<global::UnityImage.UnityImage>().ImageSource.Asset,
                popover.ArrowImage.GetComponent<global::UnityImage.UnityImage>().ImageSource.Asset,
                popover.IconImage.GetComponent<global::UnityImage.UnityImage>().ImageSource.Asset
            });
        }
    }
}
