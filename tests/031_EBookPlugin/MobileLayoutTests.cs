using System.IO;
using EBookEntityPlugin;
using EBookPlugin.Scripts.BookController;
using EBookPlugin.Scripts.EBookUI;
using EBookViewPlugin;
using EBookWindow;
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.View;
using PublicResourcesPlugin.Scripts.View;
using Tests.EBookOpenTests;
using UnityEngine;
using UnityEngine.EventSystems;
using utils;
using Xunit;
using Mobile = PublicResourcesPlugin.Scripts.View.Mobile;

namespace Tests.EBookMobileTests
{
    /// <summary>031's mobile layout: the menu's layout switch, the layout kept in EBook/Config/Config.json, the mobile
    /// store and book bag, and a book read in the mobile view.</summary>
    public class MobileLayoutTests : System.IDisposable
    {
        private readonly Reader mReader = new Reader();

        public void Dispose()
        {
            // The PC layout written back, as shipped.
            EBookUtils.isMobile = false;
            FrameworkUIManager.GetInstance().SetUIFolder("");
            mReader.Dispose();
        }

        private static void Menu(string entry)
        {
            if (GameObject.Find("FrameworkMenu/电子课本/" + entry) == null) FrameworkMenu.Build();
            EventSystem.SimulateClick(GameObject.Find("FrameworkMenu/电子课本/" + entry));
            PlayerLoopRunner.RunFrames(2);
        }

        private static string SavedLayout()
        {
            return File.ReadAllText(Application.streamingAssetsPath + "/EBook/Config/Config.json");
        }

        // Job 1 (mobile): the switch reopens the open dialogs and saves the layout; the next start reads it and opens
        // the mobile store, whose book-bag button opens the mobile book bag; the switch back saves the PC layout.
        [Fact]
        public void TheSavedMobileLayoutOpensTheMobileStoreAndBookBag()
        {
            var manager = FrameworkUIManager.GetInstance();
            var store = manager.GetPDType<DlgPublicResourcesPanel>();
            Assert.NotNull(store);
            Menu("切换为手机版");
            Assert.True(EBookUtils.isMobile);
            Assert.Contains("\"isMobile\":true", SavedLayout());
            Assert.NotNull(manager.GetPDType<DlgPublicResourcesPanel>());
            Assert.NotSame(store, manager.GetPDType<DlgPublicResourcesPanel>());

            // The next start, with the layout folder as a new run has it.
            manager.CloseAllWnd();
            manager.SetUIFolder("");
            new EBookWindowModule().Initialize(null);
            PlayerLoopRunner.RunFrames(2);
            Assert.Null(manager.GetPDType<DlgPublicResourcesPanel>());
            var mobileStore = manager.GetPDType<Mobile.DlgBookStorePanel>();
            Assert.NotNull(mobileStore);
            EventSystem.SimulateClick(mobileStore.transform.Find("MyBookBtn").gameObject);
            PlayerLoopRunner.RunFrames(2);
            var bag = manager.GetPDType<DlgMyBookBag>();
            Assert.NotNull(bag.transform.Find("MobileTopGroup/ChangeBookBtn"));
            Assert.Null(manager.GetPDType<Mobile.DlgBookStorePanel>());

            Menu("切换为PC版");
            Assert.False(EBookUtils.isMobile);
            Assert.Contains("\"isMobile\":false", SavedLayout());
        }

        private static void Tap(float x)
        {
            Input.SimulateMousePosition(new Vector3(x, Screen.height / 2f));
            Input.SimulateKey(KeyCode.Mouse0, true);
            PlayerLoopRunner.RunFrames(1);
            Input.SimulateKey(KeyCode.Mouse0, false);
            PlayerLoopRunner.RunFrames(30);
        }

        // Job 3 (mobile): a book opens in the mobile layout's view (HorizontalScroll: one page at a time), without the drawers; a tap on the right
        // third of the screen turns to the next page, on the left third back, in the middle shows or hides the menu.
        [Fact]
        public void MobileTapsTurnPagesAtTheSidesAndToggleTheMenuInTheMiddle()
        {
            Menu("切换为手机版");
            Book book = mReader.Open(mReader.Pictures(3));
            Assert.IsType<BookView_1Page>(book.GetBookView());
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgLeftDrawerPanel>());
            Assert.Equal(new[] { 0 }, mReader.Shown());
            // The login closed, as a sign-in closes it: a tap on the window in front of the page is no tap on the page.
            FrameworkUIManager.GetInstance().CloseWnd<LoginModulePlugin.DlgLoginContainer>();

            Tap(Screen.width * 5 / 6f);
            Assert.Equal(new[] { 1 }, mReader.Shown());
            Tap(Screen.width / 6f);
            Assert.Equal(new[] { 0 }, mReader.Shown());

            GameObject menu = mReader.Find("DlgEBookWindow/BottomMenu");
            bool shown = menu.activeSelf;
            Tap(Screen.width / 2f);
            Assert.Equal(!shown, menu.activeSelf);
            Assert.Equal(new[] { 0 }, mReader.Shown());
        }

        // Job 2 (mobile): a click on the reader's buttons (the UI root, tagged MainCanvas) is the button's, no tap on the
        // page: the settings toggle leaves the page, a page-turn button turns one page; a tap on the page still turns.
        [Fact]
        public void MobileButtonClicksAreNoPageTaps()
        {
            Menu("切换为手机版");
            mReader.Open(mReader.Pictures(4));
            mReader.Click("DlgEBookWindow/TopMenuRightPart/Set");
            Assert.True(mReader.Find("DlgEBookWindow/SettingGroup").activeInHierarchy);
            Assert.Equal(new[] { 0 }, mReader.Shown());
            mReader.Click("DlgEBookWindow/TopMenuRightPart/Set");

            mReader.Click("DlgEBookWindow/RightPageTurnGroup/RightNextPageBtn");
            Assert.Equal(new[] { 1 }, mReader.Shown());
            Tap(Screen.width * 5 / 6f);
            Assert.Equal(new[] { 2 }, mReader.Shown());
        }

        // Job 3 (mobile, EPUB): a chapter of one page is padded to two (029's EPUB format, for two-page spreads); the
        // taps read on over its blank padding page into the next chapter, and back.
        [Fact]
        public void MobileTapsReadOnPastAChaptersBlankPaddingPage()
        {
            Menu("切换为手机版");
            Book book = mReader.Open(mReader.Epub());
            Assert.Equal(1, book.GetBookFormat().GetChapterByIndex(0).GetPageAmount());
            Assert.Equal(2, book.GetBookFormat().GetPageAmount(0));

            Tap(Screen.width * 5 / 6f);
            Assert.Equal(1, EBookController.GetInstance().CurPageIndex);
            Tap(Screen.width * 5 / 6f);
            Assert.Equal(1, EBookController.GetInstance().ChapterIndex);
            Assert.Equal(0, EBookController.GetInstance().CurPageIndex);

            Tap(Screen.width / 6f);
            Tap(Screen.width / 6f);
            Assert.Equal(0, EBookController.GetInstance().ChapterIndex);
            Assert.Equal(0, EBookController.GetInstance().CurPageIndex);
        }
    }
}
