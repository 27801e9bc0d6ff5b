/*
 * Tests a paging control made by name through Control.Create. Arrows and page toggles move the
 * current page, the current page is clamped to the page count, and the row of toggles shown
 * follows it. The paging fields also round-trip through serialization. The constructor clears the
 * scene and builds the dependency container that Control.Create and the skin lookup resolve from.
 * Cur is zero-based while DisplayCur and the page names count from one, so Cur 7 shows "Page 8*".
 */
using System.Linq;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.PaginationControlTests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so the scene clear and container build
    /// of one test never overlap another's.
    /// </summary>
    [Collection("Designer")]
    public class PaginationControlTests
    {
        public PaginationControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(global::PaginationControl.PaginationControl), typeof(global::ButtonControl.ButtonControl), typeof(global::ImageControl.ImageControl), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        private static global::PaginationControl.PaginationControl Create()
        {
            var control = (global::PaginationControl.PaginationControl)Control.Create("PaginationControl");
            PlayerLoopRunner.RunFrame();
            return control;
        }

        /// <summary>
        /// Lists the toggles under Pages in child order, marking the one that is on with "*".
        /// </summary>
        private static string[] Shown(Component control) =>
            control.transform.Find("Pages").Cast<Transform>().Select(t => t.name + (t.GetComponent<Toggle>().isOn ? "*" : "")).ToArray();

        [Fact]
        public void ArrowsAndPagesStepTheCurrentPage()
        {
            var control = Create();
            Assert.Equal("BtnPre", control.BtnPre.name);
            var pages = new System.Collections.Generic.List<int>();
            control.OnCurPageChanged.AddListener(pages.Add);
            Assert.False(control.BtnPre.GetComponent<Button>().interactable);

            // On the default control two next clicks give pages 1 and 2. Clicking Page 5 gives 4
            // and disables next because it is the last page, and previous then gives 3.
            EventSystem.SimulateClick(control.BtnNxt.gameObject);
            EventSystem.SimulateClick(control.BtnNxt.gameObject);
            EventSystem.SimulateClick(control.transform.Find("Pages/Page 5").gameObject);
            Assert.False(control.BtnNxt.GetComponent<Button>().interactable);
            EventSystem.SimulateClick(control.BtnPre.gameObject);
            Assert.Equal(new[] { 1, 2, 4, 3 }, pages);
            Assert.Equal(4, control.DisplayCur);
        }

        [Fact]
        public void CurrentPageStaysInRangeAndThePagesShownFollowIt()
        {
            var control = Create();
            control.Amount = 20;
            control.DisplayAmount = 5;
            // With 20 pages and 5 shown, page 10 sits in the middle of 8–12. Cur 99 is clamped to
            // 19, the last page, and the row then shows 16–20.
            control.DisplayCur = 10;
            Assert.Equal(new[] { "Page 8", "Page 9", "Page 10*", "Page 11", "Page 12" }, Shown(control));
            control.Cur = 99;
            Assert.Equal(19, control.Cur);
            Assert.Equal("Page 16", Shown(control)[0]);
            // Lowering Amount to 3 pulls Cur down to 2, and the row shrinks to three toggles. A
            // negative Cur is clamped to 0.
            control.Amount = 3;
            Assert.Equal(2, control.Cur);
            Assert.Equal(new[] { "Page 1", "Page 2", "Page 3*" }, Shown(control));
            control.Cur = -4;
            Assert.Equal(0, control.Cur);
        }

        [Fact]
        public void SavedPagingComesBackOnLoad()
        {
            var control = Create();
            control.Amount = 12;
            control.DisplayAmount = 4;
            control.Cur = 7;
            // OnSerialize copies the paging into the fields. OnDeserialized applies fields written
            // directly, so Cur 7 shows Page 8 third in a row of four, 6–9.
            control.OnSerialize();
            Assert.Equal(new[] { 12, 4, 7 }, new[] { control._amount, control._displayAmount, control._cur });

            var loaded = Create();
            loaded._amount = 12;
            loaded._displayAmount = 4;
            loaded._cur = 7;
            loaded.OnDeserialized();
            Assert.Equal(7, loaded.Cur);
            Assert.Equal(new[] { "Page 6", "Page 7", "Page 8*", "Page 9" }, Shown(loaded));
        }

        [Fact]
        public void SkinDressesTheArrowsFromThePaginationPack()
        {
            var control = (global::PaginationControl.PaginationControl)Control.Create("PaginationControl");
            object suite;
            // The skin suite is registered under the control's type. Applying it sets each arrow's
            // image identifier to the pack id, a slash and the matching name from the skin define.
            Assert.True(DependencyInjection.Container.TryResolveKeyed(control.GetType(), typeof(SkinSuiteBase), out suite));
            ((SkinSuiteBase)suite).ApplyNewSkin(control.gameObject);
            var define = new PaginationSkinDefine();
            Assert.Equal("62356764-8ac2-4cbe-aa74-a76709c6fc02/" + define.PreBtnNormal, control.BtnPre.ImageControl.ImageSource.Identifier);
            Assert.Equal("62356764-8ac2-4cbe-aa74-a76709c6fc02/" + define.NxtBtnNormal, control.BtnNxt.ImageControl.ImageSource.Identifier);
        }
    }
}
