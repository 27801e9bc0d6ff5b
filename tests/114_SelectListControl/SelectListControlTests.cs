/*
 * Tests of the select list control, created by its registered name in the shared "Designer"
 * collection after the scene and container are reset. Items are copies of a template and carry
 * neither the toggle nor the template component. The Radio style keeps one item chosen and the
 * Checkbox style keeps many. Labels survive a serialize round trip and a larger count, and a look
 * set on the template reaches every item. The default skin names its icons from one pack.
 */
using System.Linq;
using Autofac;
using Common._3dpControl;
using Common.Resource;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using SelectListCtrl = SelectListControl.SelectListControl;

namespace Tests.SelectListControlTests
{
    [Collection("Designer")]
    public class SelectListControlTests
    {
        public SelectListControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(SelectListCtrl), typeof(UnityToggle.UnityToggle), typeof(UnityImage.UnityImage), typeof(UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        private static SelectListCtrl Create()
        {
            var control = (SelectListCtrl)Control.Create("SelectListControl");
            PlayerLoopRunner.RunFrame();
            return control;
        }

        /// <summary>
        /// A simulated click on the item's object follows the same event path as a user's click.
        /// </summary>
        private static void Click(SelectListCtrl control, int item)
        {
            EventSystem.SimulateClick(control.SelectItems[item].gameObject);
        }

        [Fact]
        public void MountedListMakesPlainItemsFromItsTemplateAndTheRadioStyleKeepsOneChosen()
        {
            var control = Create();
            Assert.Equal("Background", control.Background.name);
            Assert.NotNull(control.TemplateControl.Toggle);
            Assert.False(control.TemplateControl.Is3dpControl);
            // A fresh list has three items. Only the template holds the UnityToggle and the
            // template control, and the items hold neither.
            Assert.Equal(3, control.SelectItems.Count);
            Assert.All(control.SelectItems, item => Assert.Null(item.GetComponent<UnityToggle.UnityToggle>()));
            Assert.All(control.SelectItems, item => Assert.Null(item.GetComponent<SelectListControl.SelectListItemTemplateControl>()));

            // In the default Radio style, clicking item 2 after item 0 turns item 0 off.
            Click(control, 0);
            Click(control, 2);
            Assert.Equal(new[] { false, false, true }, control.SelectItems.Select(item => item.IsOn));
        }

        [Fact]
        public void TheCheckboxStyleKeepsManyChosenAndTheRadioStyleThenOnlyOne()
        {
            var control = Create();
            // Checkbox style lets items 0 and 2 both stay on. Switching back to Radio then leaves
            // only item 2 on.
            control.CurrentStyle = SelectList.SelectListStyle.Checkbox;
            Click(control, 0);
            Click(control, 2);
            Assert.Equal(new[] { true, false, true }, control.SelectItems.Select(item => item.IsOn));

            control.CurrentStyle = SelectList.SelectListStyle.Radio;
            Assert.Equal(new[] { false, false, true }, control.SelectItems.Select(item => item.IsOn));
        }

        [Fact]
        public void LabelsAreSavedAndRestoredAndSurviveACountChange()
        {
            var control = Create();
            // OnSerialize saves the labels as they are ("Pear"). OnDeserialized then restores that
            // saved state, undoing the later "Plum", while items 0 and 2 keep their default
            // labels.
            control.SetItemLabel(1, "Pear");
            control.OnSerialize();
            control.SetItemLabel(1, "Plum");
            control.OnDeserialized();
            Assert.Equal(new[] { "选项1", "Pear", "选项3" }, control.ItemLabels);

            // Raising the count from 3 to 4 keeps the existing labels and gives the new item a
            // default label in the same numbered pattern.
            control.Count = 4;
            Assert.Equal(new[] { "选项1", "Pear", "选项3", "选项4" }, control.ItemLabels);
        }

        [Fact]
        public void TheTemplatesLookGoesToEveryItem()
        {
            var control = Create();
            var sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            // The highlighted sprite and the font size are set only on the template, and every
            // item must take them up.
            control.TemplateControl.OnSpriteChanged(sprite, TranstionStaus.Highlighted);
            control.TemplateControl.OnFontSizeChanged(20);
            Assert.All(control.SelectItems, item => Assert.Same(sprite, item.Toggle.spriteState.highlightedSprite));
            Assert.All(control.SelectItems, item => Assert.Equal(20, item.FontSize));
        }

        [Fact]
        public void DefaultSkinNamesTheRadioAndCheckboxIconsOfItsPack()
        {
            // As in the other skin test, no frame runs; the suite resolved for this type is
            // applied straight to the object.
            var control = (SelectListCtrl)Control.Create("SelectListControl");
            DependencyInjection.Container.ResolveKeyed<SkinSuiteBase>(typeof(SelectListCtrl)).ApplyNewSkin(control.gameObject);
            var define = new SelectListSkinSuiteDefine();
            // Expected identifiers are this pack prefix joined to the names in the skin define.
            const string pack = "fc3ac5e5-0635-4669-a025-8a31cc8dd94a/";
            Assert.Equal(pack + define.RadioSelect, control.TemplateControl.ItemIconAsset.AssetRadio.Identifier);
            Assert.Equal(pack + define.CheckboxSelect, control.TemplateControl.ItemIconAsset.AssetCheckbox.Identifier);
            Assert.Equal(pack + define.Background, control.Background.ImageSource.Identifier);
        }
    }
}
