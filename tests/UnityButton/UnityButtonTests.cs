/*
 * Creating or mounting the button wraps a uGUI button, with the image part on the same object and
 * an optional text part from a child named Text. Its skin suites write the normal sprite to the
 * image and the state sprites to the selectable. TwoButtonSkinSuite nests the button's own suite
 * and changes one define between two registrations. Each button must end up with the names set
 * just before its own registration. Each test clears the scene and rebuilds the container first.
 */
using System;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UnityButtonTests
{
    /// <summary>A caller's suite skinning two buttons with one define changed between them, as 092's number input does.</summary>
    public class TwoButtonSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// This prefix goes before every image name, so add becomes pack/add.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "pack";
        public GameObject First, Second;

        protected override void OnApply(GameObject target)
        {
            // Both registrations share this one define, which is changed between them.
            var define = new ButtonSkinDefine { Normal = "add", Highlight = "add_h" };
            // The inner suite takes this suite's identifier, so both buttons' names carry the same
            // prefix.
            var suite = new global::UnityButton.UnityButtonSkinSuite { DefaultIdentifier = DefaultIdentifier, ButtonSkinDefine = define };
            RegisterAsSkin(First, suite);
            define.Normal = "dec";
            define.Highlight = "dec_h";
            RegisterAsSkin(Second, suite);
        }
    }

    [Collection("Designer")]
    public class UnityButtonTests
    {
        public UnityButtonTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::UnityButton.UnityButton);
            DependencyInjection.Build(null);
        }

        [Fact]
        public void ButtonMountsItsImageAndTextPartsAndDrivesItsButton()
        {
            var button = (global::UnityButton.UnityButton)Control.Create("UnityButton");
            Assert.Same(button.gameObject, button.ImageControl.gameObject);
            Assert.Equal("Text", button.TextControl.gameObject.name);
            // Interactable set on the control's selectable is passed through to the uGUI Button on
            // the same object.
            button.ControlSelectable.Interactable = false;
            Assert.False(button.GetComponent<Button>().interactable);

            // A button without a "Text" child (a scroll bar's arrow) has no text part.
            var arrow = new GameObject("up", typeof(RectTransform), typeof(Image), typeof(Button));
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityButton");
            // Mount returns the control wrapping the given object. With no Text child, TextControl
            // is null instead of an error.
            Assert.Null(((global::UnityButton.UnityButton)factory.Mount(arrow)).TextControl);
            // A null object throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => factory.Mount(null));
        }

        [Fact]
        public void SkinPutsNormalOnTheImageAndStatesOnTheSelectableReadingTheDefineAtEachApply()
        {
            var plus = (global::UnityButton.UnityButton)Control.Create("UnityButton");
            var minus = (global::UnityButton.UnityButton)Control.Create("UnityButton");
            // Applying to plus runs OnApply once, and that skins both buttons.
            new TwoButtonSkinSuite { First = plus.gameObject, Second = minus.gameObject }.ApplyNewSkin(plus.gameObject);
            // The normal name goes to the image and the highlight name goes to the selectable's
            // sprite block, each prefixed with pack/.
            Assert.Equal("pack/add", plus.ImageControl.ImageSource.Identifier);
            Assert.Equal("pack/add_h", plus.ControlSelectable.AssetSpriteBlock.AssetHighlightSprite.Identifier);
            Assert.Equal("pack/dec", minus.ImageControl.ImageSource.Identifier);
            Assert.Equal("pack/dec_h", minus.ControlSelectable.AssetSpriteBlock.AssetHighlightSprite.Identifier);

            var button = (global::UnityButton.UnityButton)Control.Create("UnityButton");
            // The default suite is keyed by the button type and holds no define set here. Its
            // identifier is the container's pack identifier, and its normal name is whatever a new
            // ButtonSkinDefine holds.
            DependencyInjection.Container.ResolveKeyed<SkinSuiteBase>(typeof(global::UnityButton.UnityButton)).ApplyNewSkin(button.gameObject);
            Assert.Equal("61e3ea8e-9a22-4e1e-bd18-de6761f6359d/" + new ButtonSkinDefine().Normal, button.ImageControl.ImageSource.Identifier);
        }
    }
}
