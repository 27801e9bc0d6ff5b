/*
 * Builds the container with a shell runtime and scene manager, creates the TabControl from the
 * type named by the TabControlInfo registration, and records every index it reports through
 * OnValueChanged in _switched. The tests add, select, hide, remove, load, save and skin tab pages,
 * checking that the OptionList of toggles and the ContainerList of pages stay in step and that one
 * page is shown at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using TabControl;
using Tests.ContainerControlTests;
using UICommon;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Tab = global::TabControl.TabControl;

namespace Tests.TabControlTests
{
    [Collection("Designer")]
    public class TabControlTests
    {
        private readonly Tab _tab;
        private readonly List<int> _switched = new List<int>();

        public TabControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(Tab);
            DependencyInjection.Build(b =>
            {
                b.RegisterInstance(new Tests.ImageControlTests.ShellRuntime()).As<IRuntime>();
                b.RegisterInstance(new ShellSceneManager()).As<ISceneManager>();
            });
            var info = DependencyInjection.Container.ResolveKeyed<IControlInfo>("TabControlInfo");
            _tab = (Tab)Control.Create(info.Type);
            _tab.OnValueChanged.AddListener(_switched.Add);
        }

        [Fact]
        public void TabControlStartsWithOnePageAndItsNavigationMounted()
        {
            var option = _tab.transform.Find("OptionContainer/Viewport/Option");
            Assert.Same(option.Find("Option1").GetComponent<global::UnityToggle.UnityToggle>(), _tab.OptionList.Single());
            Assert.Same(_tab.transform.Find("Containers/Container1").GetComponent<global::ContainerControl.ContainerControl>(), _tab.ContainerList.Single());
            Assert.Same(option.GetComponent<global::UnityImage.UnityImage>(), _tab.OptionBackground);
            Assert.Same(_tab.transform.Find("OptionContainer/Viewport/Navigation/NextBtn").GetComponent<global::UnityButton.UnityButton>(), _tab.NextIndexBtn);
            Assert.True(_tab.ContainerList[0].gameObject.activeSelf);
            // The factory registered under TabControl refuses to mount onto a bare GameObject and
            // throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => DependencyInjection.Container.ResolveKeyed<IControlFactory>("TabControl").Mount(new GameObject()));
        }

        [Fact]
        public void PagesAddedSwitchTakeChildrenAndAreRemovedInStep()
        {
            // Two added pages make three. Clicking the third option selects index 2 and shows only
            // its container, and AddChild then places the new control under that container.
            _tab.AddTabPage();
            _tab.AddTabPage();
            EventSystem.SimulateClick(_tab.OptionList[2].gameObject);
            Assert.Equal(2, _tab.CurrentSelectedIndex);
            Assert.Equal(new[] { false, false, true }, _tab.ContainerList.Select(c => c.gameObject.activeSelf));
            var image = Control.Create("ImageControl");
            _tab.AddChild(image);
            Assert.Same(_tab.ContainerList[2].transform, image.gameObject.transform.parent);

            // Next from the first page; removing the selected page selects the one in its place.
            EventSystem.SimulateClick(_tab.OptionList[0].gameObject);
            EventSystem.SimulateClick(_tab.NextIndexBtn.gameObject);
            var removed = _tab.ContainerList[1];
            _tab.RemoveTabPage();
            Assert.DoesNotContain(removed, _tab.ContainerList);
            Assert.Equal(2, _tab.OptionList.Count);
            // _switched traces the selections: 2 from the third option, 0 from the first, 1 from
            // Next, and 1 again when removing page 1 selects the page that moved into its place.
            Assert.Equal(new[] { 2, 0, 1, 1 }, _switched);
            Assert.True(_tab.ContainerList[1].gameObject.activeSelf);

            // Two more removals are tried on two pages; the last page stays, leaving one.
            _tab.RemoveTabPage();
            _tab.RemoveTabPage();
            Assert.Single(_tab.ContainerList);
        }

        [Fact]
        public void InspectorValuesOutOfRangeAreRejected()
        {
            // With one page, index 1 is out of range and falls back to 0. Spacing -1 becomes 0,
            // spacing 4 reaches the option row's HorizontalLayoutGroup, and Right is refused,
            // leaving Left.
            _tab.CurrentSelectedIndex = 1;
            _tab.OptionSpacing = -1;
            Assert.Equal(0, _tab.CurrentSelectedIndex);
            Assert.Equal(0, _tab.OptionSpacing);
            _tab.OptionSpacing = 4;
            Assert.Equal(4, _tab.transform.Find("OptionContainer/Viewport/Option").GetComponent<HorizontalLayoutGroup>().spacing);
            _tab.VerticalPosition = VerticalPosition.Right;
            Assert.Equal(VerticalPosition.Left, _tab.VerticalPosition);
        }

        [Fact]
        public void HidingTheSelectedPageSelectsOneStillShown()
        {
            _tab.AddTabPage();
            // Hiding the selected page 0 moves the selection to page 1, which is still shown, and
            // hides option 0; ShowTabPage brings the option back.
            _tab.HideTabPage(0);
            Assert.Equal(1, _tab.CurrentSelectedIndex);
            Assert.False(_tab.OptionList[0].gameObject.activeSelf);
            _tab.ShowTabPage(0);
            Assert.True(_tab.OptionList[0].gameObject.activeSelf);
        }

        [Fact]
        public void LoadingMakesTheSavedNumberOfPagesOnceAndSavingGathersThePages()
        {
            var load = (IListNestedControlDeserialize)_tab;
            // Loading returns the control's own lists and makes the saved count of 3 pages once:
            // asking for ContainerList after OptionList still leaves 3 pages, not 6. An unknown
            // list name gives null.
            Assert.Same(_tab.OptionList, load.OnListNestedControlDeserialize(typeof(List<global::UnityToggle.UnityToggle>), "OptionList", null, 3, null));
            Assert.Same(_tab.ContainerList, load.OnListNestedControlDeserialize(typeof(List<global::ContainerControl.ContainerControl>), "ContainerList", null, 3, null));
            Assert.Equal(3, _tab.ContainerList.Count);
            Assert.Null(load.OnListNestedControlDeserialize(typeof(List<int>), "Other", null, 3, null));

            // A container moved out of the hierarchy is put back under Containers when OnSerialize
            // gathers the pages.
            _tab.ContainerList[1].transform.SetParent(null);
            _tab.OnSerialize();
            Assert.Same(_tab.transform.Find("Containers"), _tab.ContainerList[1].transform.parent);
        }

        [Fact]
        public void SkinDressesEveryPageAndPagesAddedLater()
        {
            // The skin is applied before AddTabPage, yet the new page gets the same identifiers as
            // the earlier ones, and so does the previous button.
            new TabControlSkinSuite().ApplyNewSkin(_tab.gameObject);
            _tab.AddTabPage();
            foreach (var option in _tab.OptionList)
                Assert.Equal("551a702d-d671-41c1-bcc8-dc1f42052220/标签页_面板_纯色_normal", option.BackgroundImageControl.ImageSource.Identifier);
            foreach (var container in _tab.ContainerList)
                Assert.Equal("db9ab19e-9419-49e7-87de-eac8473db018/容器_面板_normal", container.UnityImage.ImageSource.Identifier);
            Assert.Equal("61e3ea8e-9a22-4e1e-bd18-de6761f6359d/按钮_面板_纯色_normal", _tab.PreviousIndexBtn.ImageControl.ImageSource.Identifier);
        }
    }
}
