/*
 * Tests for the MeldeLor UI kit: creators that build controls and the skin suites that give them
 * sprites, the message box and toast, the calendar and time picker, the lunar-calendar rules
 * behind the calendar, and a skin loader and an image-folder dialog. Each object a test creates
 * goes through Keep into _roots, and Dispose destroys whatever is still alive once the test ends.
 * Many widgets only build or update inside the engine's frame loop. The tests therefore advance
 * frames with PlayerLoopRunner between acting and asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MeldeLor.UI;
using MeldeLor.UI.Calendar;
using MeldeLor.UI.Calendar.Config;
using MeldeLor.UI.Calendar.LunarCalendar;
using MeldeLor.UI.Creator.Creator;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using CalendarWidget = MeldeLor.UI.Calendar.Calendar;

namespace Tests.MeldeLor
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these tests never advance the
    /// shared frame loop at the same time as other tests in this collection.
    /// </summary>
    [Collection("EngineFrames")]
    public class MeldeLorTests : IDisposable
    {
        /// <summary>
        /// Root objects created by the current test; Dispose destroys them so nothing leaks into
        /// the next test's scene.
        /// </summary>
        private readonly List<GameObject> _roots = new List<GameObject>();

        /// <summary>
        /// Returns its argument so that creation and registration fit in one expression.
        /// </summary>
        private GameObject Keep(GameObject go)
        {
            _roots.Add(go);
            return go;
        }

        public void Dispose()
        {
            // Unity's bool conversion is false for destroyed objects, so roots that a test already
            // saw destroyed, such as the closed message box or panel, are skipped.
            foreach (var go in _roots) if (go) UnityEngine.Object.DestroyImmediate(go);
        }

        /// <summary>
        /// The path is relative to root; if no child has that path, Find returns null and the click
        /// throws.
        /// </summary>
        private static void Click(GameObject root, string path)
        {
            EventSystem.SimulateClick(root.transform.Find(path).gameObject);
        }

        private static string SpriteName(GameObject root, string path)
        {
            // An empty path means the root's own Image; a missing sprite yields null rather than
            // throwing.
            var image = (path == "" ? root.transform : root.transform.Find(path)).GetComponent<Image>();
            return image.sprite == null ? null : image.sprite.name;
        }

        // ---- job 1: creators build controls, skin suites dress them ----

        [Fact]
        public void CreatorBuildsAButtonAndItsSuiteSkinsEveryState()
        {
            var button = Keep(new ButtonCreator().CreateWithSkins(new ButtonLocalSkinSuite()));
            var clicks = 0;
            button.GetComponent<Button>().onClick.AddListener(() => clicks++);

            Assert.Equal("Button", button.transform.Find("Text").GetComponent<Text>().text);
            Assert.NotNull(button.GetComponent<ButtonExtension>().Icon);
            // The root Image carries the normal-state sprite; the other states live in the
            // Button's spriteState.
            Assert.Equal("按钮_面板_纯色_normal", SpriteName(button, ""));
            var selectable = button.GetComponent<Button>();
            // SpriteSwap is the transition mode that makes the pressed and disabled sprites below
            // take effect.
            Assert.Equal(Selectable.Transition.SpriteSwap, selectable.transition);
            Assert.Equal("按钮_面板_纯色_pressed", selectable.spriteState.pressedSprite.name);
            Assert.Equal("按钮_面板_纯色_disabled", selectable.spriteState.disabledSprite.name);
            EventSystem.SimulateClick(button);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void CreateWithSkinsRefusesANullSuiteBeforeBuilding()
        {
            // Comparing the scene's object count before and after shows that the null suite was
            // rejected before any GameObject was built.
            var before = PlayerLoopRunner.SceneObjects().Length;
            Assert.Throws<ArgumentNullException>(() => new ImageCreator().CreateWithSkins(null));
            Assert.Equal(before, PlayerLoopRunner.SceneObjects().Length);
        }

        // The volume suite reuses one ImageSkinDefine, changing AssetName between Apply calls: each part must get
        // the name set just before its Apply, and the bar's selectable the disabled sprite.
        [Fact]
        public void SuitesReadTheSharedDefineAtEachApply()
        {
            var volume = Keep(new VolumeCreator().CreateWithSkins(new VolumeLocalSkin()));

            Assert.Equal("音量调节器_面板_底板", SpriteName(volume, "Progressbar/Background"));
            Assert.Equal("音量调节器_面板_当前区域值_normal", SpriteName(volume, "Progressbar/Fill Area/Fill"));
            Assert.Equal("音量调节器_面板_滑块_normal", SpriteName(volume, "Progressbar/Handle Slide Area/Handle"));
            Assert.Equal("图标_静音_纯色_normal", SpriteName(volume, "Icon/Background"));
            Assert.Equal("图标_音量_纯色_normal", SpriteName(volume, "Icon/Background/Checkmark"));
            // The disabled sprite is checked on the Slider's spriteState, not on an Image.
            Assert.Equal("音量调节器_面板_滑块_disabled", volume.transform.Find("Progressbar").GetComponent<Slider>().spriteState.disabledSprite.name);
        }

        [Fact]
        public void SelectableSuiteLeavesUnnamedStatesAndNeedsASelectable()
        {
            var button = Keep(new ButtonCreator().CreateWithSkins(new ButtonLocalSkinSuite()));
            // This suite names only Highlight, so the pressed sprite set earlier by the button
            // suite must survive this Apply.
            new SelectableLocalSkinSuite { DefaultIdentifier = "Button_@1x", Highlight = "按钮_面板_纯色_normal" }.Apply(button);

            var state = button.GetComponent<Button>().spriteState;
            Assert.Equal("按钮_面板_纯色_normal", state.highlightedSprite.name);
            Assert.Equal("按钮_面板_纯色_pressed", state.pressedSprite.name);
            var image = Keep(new ImageCreator().Create());
            // A bare image has no Selectable to skin, and the suite refuses it.
            Assert.Throws<NotSupportedException>(() => new SelectableLocalSkinSuite().Apply(image));
        }

        // ---- job 2: feedback ----

        [Fact]
        public void MessageBoxReportsThePressedButtonsIndexAndCloses()
        {
            // The created box is used as a template: a copy is instantiated and kept, and the
            // template is destroyed so only one box exists.
            var template = new MessageBoxCreator().Create();
            var box = Keep(UnityEngine.Object.Instantiate(template));
            UnityEngine.Object.DestroyImmediate(template);
            var pressed = new List<int>();
            var messageBox = box.GetComponent<MessageBox>();
            messageBox.ClickEvent.AddListener(pressed.Add);
            // Buttons[1] is the cancel button, so a click on it must report index 1.
            var cancel = messageBox.Buttons[1];

            Assert.Equal("取消", cancel.GetComponentInChildren<Text>().text);
            EventSystem.SimulateClick(cancel.gameObject);
            Assert.Equal(new[] { 1 }, pressed);
            // Unity's == reports null for a destroyed object, so this proves the box closed itself
            // after the click.
            Assert.True(box == null);

            // The code-built button's label has a font to draw with.
            var creator = Activator.CreateInstance(typeof(MessageBox).Assembly.GetType("MeldeLor.UI.MessageBoxButtonCreator"));
            // The button creator is found by name in MessageBox's assembly and called through
            // reflection, here with a CancelButton definition.
            var made = Keep((GameObject)creator.GetType().GetMethod("CreateButton").Invoke(creator, new object[] { new CancelButton() }));
            Assert.NotNull(made.GetComponentInChildren<Text>().font);
        }

        [Fact]
        public void ToastShowsItsTextForTheGivenTimeThenHides()
        {
            // The toast prefab starts hidden after its first frame, before any text is shown.
            var toast = Keep(UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MeldeLor/Toast")));
            PlayerLoopRunner.RunFrames(1);
            Assert.False(toast.activeSelf);

            toast.GetComponent<Toast>().ShowText("已保存", 0.5f);
            // The two 20-frame waits bracket the 0.5 s duration: visible after the first, hidden
            // after the second.
            PlayerLoopRunner.RunFrames(20);
            Assert.True(toast.activeSelf);
            Assert.Equal("已保存", toast.transform.Find("Text").GetComponent<Text>().text);
            PlayerLoopRunner.RunFrames(20);
            Assert.False(toast.activeSelf);
        }

        // ---- job 3: dates and times ----

        private GameObject Calendar(DateTime date, CalendarWidget.Style style)
        {
            // Builds a calendar showing date with a year range of one year either side, e.g. 2024
            // gives 2023 to 2025, then lets one frame build its cells.
            var go = Keep(UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MeldeLor/Calendar")));
            var calendar = go.GetComponent<CalendarWidget>();
            calendar.MaxYear = date.Year + 1;
            calendar.MinYear = date.Year - 1;
            calendar.CurrentDateTime = new CalendarWidget.CalendarDateTime(date);
            calendar.CurrentStyle = style;
            PlayerLoopRunner.RunFrames(1);
            return go;
        }

        private static Toggle Day(GameObject calendar, int day, bool inMonth = true)
        {
            // Days of neighbouring months appear as non-interactable cells, so inMonth=false
            // finds, for instance, the trailing 1 March on a February page.
            return calendar.transform.Find("DateTimePanel").GetComponentsInChildren<Toggle>()
                .First(t => t.transform.Find("Label").GetComponent<Text>().text == day.ToString() && t.interactable == inMonth);
        }

        [Fact]
        public void CalendarReportsThePickedDayAndShowsItsLunarText()
        {
            // 10 February 2024 is lunar new year, so that cell's text is 春节 and the day before is
            // 除夕.
            var go = Calendar(new DateTime(2024, 2, 10), CalendarWidget.Style.Lunar);
            var picked = new List<DateTime>();
            go.GetComponent<CalendarWidget>().OnSelectedDateTime.AddListener(d => picked.Add(d.ToDateTime()));

            Assert.Equal("2024年", go.transform.Find("NavigationPanel/YearDropdown/Label").GetComponent<Text>().text);
            Assert.Equal(new[] { "中文", "English" }, new CalendarLocalization().Languages);
            Assert.Equal("春节", Day(go, 10).transform.Find("Text").GetComponent<Text>().text);
            var eve = Day(go, 9);
            Assert.Equal("除夕", eve.transform.Find("Text").GetComponent<Text>().text);
            EventSystem.SimulateClick(eve.gameObject);
            // Only 9 February is reported; the click on the out-of-month day 1 adds nothing to
            // picked.
            EventSystem.SimulateClick(Day(go, 1, false).gameObject);
            Assert.Equal(new[] { new DateTime(2024, 2, 9) }, picked);

            // The year range may also be set minimum first, before Start.
            var other = Keep(UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MeldeLor/Calendar"))).GetComponent<CalendarWidget>();
            // Setting the minimum first must not be rejected; after Start the dropdown holds 2023,
            // 2024 and 2025, i.e. 3 options.
            other.MinYear = 2023;
            other.MaxYear = 2025;
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal(new[] { 2023, 2025, 3 }, new[] { other.MinYear, other.MaxYear, other.YearDropDown.options.Count });
        }

        [Fact]
        public void CalendarStylesDecideTextAndFlags()
        {
            var go = Calendar(new DateTime(2024, 5, 1), CalendarWidget.Style.WithFlag);
            var calendar = go.GetComponent<CalendarWidget>();
            calendar.AddFlag(new DateInfo { Year = 2024, Month = 5, Day = 20, Name = "会议" });
            calendar.AddText(new DateInfo { Year = 2024, Month = 5, Day = 1, Name = "生日" });
            // Flags and texts are only shown after RefreshDateTime redraws the cells.
            calendar.RefreshDateTime();

            Assert.True(Day(go, 20).transform.Find("Flag").gameObject.activeSelf);
            Assert.False(Day(go, 21).transform.Find("Flag").gameObject.activeSelf);
            Assert.Equal("生日", Day(go, 1).transform.Find("Text").GetComponent<Text>().text);
            // Switching to the Solar style hides both the custom text and the flag.
            calendar.CurrentStyle = CalendarWidget.Style.Solar;
            Assert.False(Day(go, 1).transform.Find("Text").gameObject.activeSelf);
            Assert.False(Day(go, 20).transform.Find("Flag").gameObject.activeSelf);
        }

        [Fact]
        public void TimePickerTakesPickedValuesTypedTimesAndCleaning()
        {
            // The picker is created without a skin suite and given one frame to fill its hour,
            // minute and second lists.
            var picker = Keep(new TimePickerCreator().Create());
            PlayerLoopRunner.RunFrames(1);
            var field = picker.transform.Find("InputField").GetComponent<InputField>();

            // List items are named by their two-digit value; the minute left unpicked stays 00,
            // giving 08:00:30.
            Click(picker, "PickerPanel/HourView/Viewport/Content/08");
            Click(picker, "PickerPanel/SecondView/Viewport/Content/30");
            Assert.Equal("08:00:30", field.text);
            // A typed time with one-digit parts is padded to two digits each.
            InputField.SimulateTyping(field, "7:5:3");
            Assert.Equal("07:05:03", field.text);
            // 25:61 is not a valid time, so the field keeps its previous value.
            InputField.SimulateTyping(field, "25:61");
            Assert.Equal("07:05:03", field.text);
            // The clean button empties the field and then hides itself.
            Click(picker, "InputField/CleanButton");
            Assert.Equal("", field.text);
            Assert.False(picker.transform.Find("InputField/CleanButton").gameObject.activeSelf);
        }

        // ---- the lunar calendar rules ----

        [Theory]
        [InlineData(2024, 2, 10, 2024, 1, 1, false)]   // 春节 2024
        [InlineData(2024, 9, 17, 2024, 8, 15, false)]  // 中秋 2024
        [InlineData(2023, 3, 22, 2023, 2, 1, true)]    // first day of 闰二月 2023
        [InlineData(2023, 4, 20, 2023, 3, 1, false)]   // 三月 after the leap month
        [InlineData(2025, 1, 28, 2024, 12, 29, false)] // last day of a 29-day 腊月, in the previous lunar year
        [InlineData(2020, 5, 23, 2020, 4, 1, true)]    // 闰四月 2020
        public void SolarDatesConvertToLunarDates(int y, int m, int d, int ly, int lm, int ld, bool leap)
        {
            // Each row gives the solar date, then the expected lunar year, month, day and leap
            // flag.
            var lunar = LunarSolarConverter.SolarToLunar(new Solar { SolarYear = y, SolarMonth = m, SolarDay = d });
            Assert.Equal(new object[] { ly, lm, ld, leap }, new object[] { lunar.LunarYear, lunar.LunarMonth, lunar.LunarDay, lunar.Isleap });
        }

        [Fact]
        public void EveryDayOfACenturyConvertsBackToItself()
        {
            // A round trip over every day from 1 January 1950 to 31 December 2049, about 36,500
            // days, must return the starting date.
            for (var date = new DateTime(1950, 1, 1); date.Year < 2050; date = date.AddDays(1))
            {
                var lunar = LunarSolarConverter.SolarToLunar(new Solar { SolarYear = date.Year, SolarMonth = date.Month, SolarDay = date.Day });
                var solar = LunarSolarConverter.LunarToSolar(lunar);
                Assert.Equal(date, new DateTime(solar.SolarYear, solar.SolarMonth, solar.SolarDay));
            }
        }

        [Theory]
        [InlineData(2023, 3, 22, "闰二月")]
        [InlineData(2024, 2, 11, "初二")]
        [InlineData(2024, 2, 29, "二十")]
        [InlineData(2024, 3, 1, "廿一")]
        [InlineData(2025, 1, 1, "初二")]
        [InlineData(2024, 12, 1, "冬月")]
        public void LunarDaysAreNamedAsACalendarCellShowsThem(int y, int m, int d, string name)
        {
            // On the first day of a lunar month the cell shows the month's name, such as 闰二月 or
            // 冬月, instead of a day name.
            Assert.Equal(name, new ChineseDateTime(new DateTime(y, m, d)).GetDay());
        }

        [Fact]
        public void FestivalsSolarTermsAndCustomTextsComeInTheirOrder()
        {
            var setting = new WithTextSetting();
            // 除夕 is found both for a 29-day 腊月 (2025-01-28) and for 2024-02-09; 1800 gives an
            // empty text rather than failing.
            Assert.Equal("除夕", new LunarHoliday().GetCalendarText(2025, 1, 28));
            Assert.Equal("除夕", new LunarHoliday().GetCalendarText(2024, 2, 9));
            Assert.Equal("", new LunarHoliday().GetCalendarText(2024, 1, 28));
            Assert.Equal("", new LunarHoliday().GetCalendarText(1800, 1, 1));
            Assert.Equal("立春", new SolarTerm().GetSolarTerm(new DateTime(2024, 2, 4)));
            Assert.Equal("冬至", new SolarTerm().GetSolarTerm(new DateTime(2024, 12, 21)));
            // A day that is neither a solar term's day nor a festival yields an empty string.
            Assert.Equal("", new SolarTerm().GetSolarTerm(new DateTime(2024, 2, 5)));

            // WithTextSetting returns a solar festival, a solar term or a custom holiday when the
            // date has one, and otherwise the lunar day name, as 2024-02-15 gives 初六.
            Assert.Equal("国庆节", setting.GetText(new DateTime(2024, 10, 1)));
            Assert.Equal("清明", setting.GetText(new DateTime(2024, 4, 4)));
            Assert.Equal("情人节", setting.GetText(new DateTime(2024, 2, 14)));
            Assert.Equal("初六", setting.GetText(new DateTime(2024, 2, 15)));
            // A DateInfo without a Year matches that month and day in every year, here 2030, and
            // its text replaces 国庆节.
            setting.CalendarText.AddDateInfo(new DateInfo { Month = 10, Day = 1, Name = "生日" });
            Assert.Equal("生日", setting.GetText(new DateTime(2030, 10, 1)));
        }

        // ---- job 5: skin sprites and image folders ----

        [Fact]
        public void TextEditorLoaderLoadsOneSpriteOrTheWholeSet()
        {
            var loader = new TextEditorLocalSkinAssetLoader();
            Sprite one = null;
            List<Sprite> all = null;
            var missingCalled = false;
            // Loading is callback-based; the single-sprite and whole-set overloads share the same
            // skin identifier.
            loader.Load("TextEditor_@1x", "图标_加粗_normal", s => one = s);
            loader.Load("TextEditor_@1x", s => all = s);
            // A sprite name the set lacks still calls back, with null.
            loader.Load("TextEditor_@1x", "没有", s => missingCalled = s == null);

            Assert.Equal("图标_加粗_normal", one.name);
            Assert.Equal(new[] { "图标_加粗_normal", "图标_斜体_normal" }, all.Select(s => s.name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.True(missingCalled);
        }

        [Fact]
        public void SelectableDialogListsTheImagesOfAFolderAndReportsTheDoubleClickedOne()
        {
            // A fresh temporary folder with two copies of a shipped PNG under upper-case names and
            // one text file that must not be listed.
            var folder = Path.Combine(Path.GetTempPath(), "meldelor-images-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var png = File.ReadAllBytes(Path.Combine(Application.dataPath, "Resources/GUIFactory/Controls/Image_@1x/图片_面板_默认.png"));
            File.WriteAllBytes(Path.Combine(folder, "A.PNG"), png);
            File.WriteAllBytes(Path.Combine(folder, "B.PNG"), png);
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not an image");
            string chosen = null;
            Action<string> onChosen = p => chosen = p;
            // The double-click event is static, so the handler is removed in finally to keep it
            // from reaching other tests.
            SelectablePanel.OnItemDoubleClickEvent += onChosen;
            try
            {
                var dialog = Keep(new ButtonCreator().Create());
                // The dialog is a plain created button given a folder; clicking it opens a panel
                // that GameObject.Find locates by name.
                dialog.AddComponent<SelectableDialog>().FolderPath = folder;
                PlayerLoopRunner.RunFrames(1);
                EventSystem.SimulateClick(dialog);
                var panel = Keep(GameObject.Find("SelectablePanel"));
                // an image held open by a viewer is still listed
                using (File.Open(Path.Combine(folder, "B.PNG"), FileMode.Open, FileAccess.Read, FileShare.Read))
                    PlayerLoopRunner.RunFrames(1);

                // Item names are compared by file name only, so the test holds whether the panel
                // shows full paths or bare names.
                var items = panel.GetComponentsInChildren<FileItem>().Select(i => i.transform.Find("Name").GetComponent<Text>().text).ToList();
                Assert.Equal(new[] { "A.PNG", "B.PNG" }, items.Select(Path.GetFileName).OrderBy(n => n));
                // While the panel is open, the dialog's button stays non-interactable.
                Assert.False(dialog.GetComponent<Button>().interactable);
                var first = panel.GetComponentsInChildren<FileItem>()[0].gameObject;
                // Two clicks on the same item count as a double click; after one frame the panel
                // reports the item, closes and enables the button again.
                EventSystem.SimulateClick(first);
                EventSystem.SimulateClick(first);
                PlayerLoopRunner.RunFrames(1);
                Assert.Equal(items[0], chosen);
                Assert.True(panel == null);
                Assert.True(dialog.GetComponent<Button>().interactable);
            }
            finally
            {
                SelectablePanel.OnItemDoubleClickEvent -= onChosen;
                // Removes the temporary folder even when an assertion failed.
                Directory.Delete(folder, true);
            }
        }
    }
}
