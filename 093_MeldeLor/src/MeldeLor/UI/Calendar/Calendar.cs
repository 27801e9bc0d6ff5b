/*
 * Drives a month-view date picker: year and month dropdowns, previous/next/today buttons, a
 * weekday header and a grid of day toggles. Awake binds the child controls and makes one
 * CalendarItem per toggle under DateTimePanel. Start fixes the year range, fills both dropdowns,
 * selects the current date and then relabels everything for the language. A date change moves the
 * dropdowns first. Their change handlers rebuild the 42-cell grid from _currentDateTime, and
 * SetDay then ticks the matching day. The year range, the week start and the language each feed
 * back into the same refresh methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI.Calendar
{
    public class Calendar : MonoBehaviour
    {
        /// <summary>
        /// Filled in Awake from fixed child paths. Each is null until Awake has run.
        /// </summary>
        public Image NavigationPanel { get; private set; }
        public Image DateTimePanel { get; private set; }

        public Dropdown YearDropDown { get; private set; }
        public Dropdown MonthDropDown { get; private set; }
        public Button PreMonth { get; private set; }
        public Button NextMonth { get; private set; }
        public Button ReturnToday { get; private set; }

        private WithTextSetting _textSetting;
        private Config.CalendarLocalization _localization;
        private Text[] _weekTexts;
        private CalendarItem[] _calendarItems;

        /// <summary>
        /// One instance is created in Awake and handed to every CalendarItem, so a listener added
        /// here hears a selection from any day cell.
        /// </summary>
        public class SelectedDateTimeEvent : UnityEvent<CalendarDateTime> { }

        public SelectedDateTimeEvent OnSelectedDateTime { get; private set; }
        private int _maxYear;
        private int _minYear;

        public int MaxYear
        {
            get { return _maxYear; }
            set
            {
                // The new maximum must be strictly greater than the current minimum, or it is
                // ignored. A current year above the new maximum is lowered to it and pushed back
                // into the controls.
                if (!(value > _minYear)) return;
                _maxYear = value;
                InitYearDropdown();
                if (_currentDateTime.Year <= _maxYear) return;
                _currentDateTime.Year = _maxYear;
                SetDateTime(_currentDateTime);
            }
        }

        public int MinYear
        {
            get { return _minYear; }
            set
            {
                // Minimum must stay strictly below the maximum once one is set (a maximum of 0 is
                // none yet); other values are ignored. A current year below the new minimum is
                // raised to it.
                if (_maxYear != 0 && !(value < _maxYear)) return;
                _minYear = value;
                InitYearDropdown();
                if (_currentDateTime.Year >= _minYear) return;
                _currentDateTime.Year = _minYear;
                SetDateTime(_currentDateTime);
            }
        }

        private Style _currentStyle;
        private Language _currentLanguage;
        private DateOfShow _currentDateOfShow;
        private CalendarDateTime _currentDateTime;

        private Language CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                if (_currentLanguage == value) return;
                _currentLanguage = value;
                SetLanguage(_currentLanguage);
            }
        }

        public Style CurrentStyle
        {
            get { return _currentStyle; }
            set
            {
                if (_currentStyle == value) return;
                _currentStyle = value;
                SetStyle(_currentStyle);
            }
        }

        public DateOfShow CurrentDateOfShow
        {
            get
            {
                return _currentDateOfShow;
            }
            set
            {
                if (_currentDateOfShow == value) return;
                _currentDateOfShow = value;
                FreshWeek();
                FreshDateTime();
            }
        }

        public CalendarDateTime CurrentDateTime
        {
            get { return _currentDateTime; }
            set
            {
                // Null, an equal date or a year outside MinYear..MaxYear leaves the state
                // unchanged. Otherwise the dropdowns and day cell follow the new value.
                if (value == null) return;
                if (_currentDateTime.Equals(value)) return;
                if (value.Year > MaxYear || value.Year < MinYear) return;
                _currentDateTime = value;
                SetDateTime(_currentDateTime);
            }
        }

        public enum Style { Solar, Lunar, WithFlag }

        public enum DateOfShow { Sunday, Monday }

        public enum Language { Chinese, English }

        private void Awake()
        {
            // Transform.Find uses these exact child paths. If one is absent, the GetComponent call
            // on the null result throws.
            NavigationPanel = transform.Find("NavigationPanel").GetComponent<Image>();
            DateTimePanel = transform.Find("DateTimePanel").GetComponent<Image>();

            YearDropDown = transform.Find("NavigationPanel/YearDropdown").GetComponent<Dropdown>();
            YearDropDown.onValueChanged.AddListener(OnYearValueChanged);

            MonthDropDown = transform.Find("NavigationPanel/MonthDropdown").GetComponent<Dropdown>();
            MonthDropDown.onValueChanged.AddListener(OnMonthValueChanged);

            PreMonth = transform.Find("NavigationPanel/PreMonth").GetComponent<Button>();
            PreMonth.onClick.AddListener(OnPreMonth);

            NextMonth = transform.Find("NavigationPanel/NextMonth").GetComponent<Button>();
            NextMonth.onClick.AddListener(OnNextMonth);

            ReturnToday = transform.Find("NavigationPanel/TodayButton").GetComponent<Button>();
            ReturnToday.onClick.AddListener(OnReturnToday);

            var weeks = transform.Find("NavigationPanel/Week");

            // The true argument includes inactive Text children. FreshWeek writes seven of them in
            // hierarchy order.
            _weekTexts = weeks.GetComponentsInChildren<Text>(true);
            _localization = new Config.CalendarLocalization();
            _textSetting = new WithTextSetting();

            OnSelectedDateTime = new SelectedDateTimeEvent();

            // FreshDateTime and ClearSelectedState index cells 0..41, so the panel needs at least
            // 42 toggles.
            var toggles = DateTimePanel.GetComponentsInChildren<Toggle>();

            _calendarItems = new CalendarItem[toggles.Length];
            for (var i = 0; i < _calendarItems.Length; i++)
            {
                _calendarItems[i] = new CalendarItem(toggles[i]);
                _calendarItems[i].SetTextSetting(_textSetting);
                _calendarItems[i].OnSelectedDateTime = OnSelectedDateTime;
            }
            // Starts on today. A year set before Start is only checked against the range once
            // MaxYear or MinYear are set.
            _currentDateTime = new CalendarDateTime(DateTime.Today);
        }

        private void Start()
        {
            // A maximum of 0 means no range was set before Start (a minimum alone is dropped), so
            // it defaults to five years either side of today, e.g. 2020..2030 around 2025.
            if (_maxYear == 0)
            {
                var d = DateTime.Today;
                _minYear = d.AddYears(-5).Year;
                _maxYear = d.AddYears(5).Year;
            }
            // The options must exist before SetDateTime, because SetYeardown and SetMonthdown
            // search option texts to find an index.
            InitYearDropdown();
            InitMonthDropdown();

            SetDateTime(_currentDateTime);
            // SetLanguage ends in Refresh, which relabels the dropdown options and caption, the
            // today button and the week header, and fills the day grid.
            SetLanguage(_currentLanguage);
            SetStyle(_currentStyle);
        }

        private void OnDestory()
        {
            for (var i = 0; i < _calendarItems.Length; i++)
            {
                _calendarItems[i].Release();
            }

            OnSelectedDateTime.RemoveAllListeners();
        }

        /// <summary>
        /// Builds one plain number option per year, inclusive. For example, 2020..2030 gives 11
        /// options. Index i stands for year _minYear + i, which FreshYearDropDown relies on.
        /// </summary>
        private void InitYearDropdown()
        {
            YearDropDown.options.Clear();
            var years = new List<string>();
            for (var i = _minYear; i <= _maxYear; i++)
            {
                years.Add(i.ToString());
            }

            YearDropDown.AddOptions(years);
        }

        private void InitMonthDropdown()
        {
            MonthDropDown.options.Clear();
            var months = new List<string>();
            // Option index i holds month i + 1. OnPreMonth and OnNextMonth rely on this when they
            // step the index.
            for (var i = 1; i <= 12; i++)
            {
                months.Add(i.ToString());
            }

            MonthDropDown.AddOptions(months);
        }

        /// <summary>
        /// Setting a dropdown value to a different index fires its onValueChanged. That runs the
        /// year or month handler, which rebuilds the grid before SetDay looks for the day cell.
        /// </summary>
        private void SetDateTime(CalendarDateTime currentDateTime)
        {
            SetYeardown(currentDateTime.Year);
            SetMonthdown(currentDateTime.Month);
            SetDay(currentDateTime.Day);
        }

        public void Refresh()
        {
            FreshYearDropDown();
            FreshMonthDropDown();
            FreshToday();
            FreshWeek();
            FreshDateTime();
        }

        public void RefreshDateTime()
        {
            FreshDateTime();
        }

        /// <summary>
        /// Only the year is range-checked. The constructor clamps a day past the month's end, such
        /// as 31 for April becoming 30.
        /// </summary>
        public void SetDateTime(int year, int month, int day)
        {
            if (year > MaxYear || year < MinYear) return;
            _currentDateTime = new CalendarDateTime(year, month, day);
            SetDateTime(_currentDateTime);
        }

        public void AddText(DateInfo info)
        {
            // In Solar style, text entries are dropped. Flags are accepted only in WithFlag style.
            if (_currentStyle == Style.Solar) return;
            _textSetting?.CalendarText?.AddDateInfo(info);
        }

        public void RemoveText(DateInfo info)
        {
            if (_currentStyle == Style.Solar) return;
            _textSetting?.CalendarText?.RemoveDateInfo(info);
        }

        public void AddFlag(DateInfo info)
        {
            if (_currentStyle == Style.WithFlag)
                _textSetting?.CalendarFlag?.AddDateInfo(info);
        }

        public void RemoveFlag(DateInfo info)
        {
            if (_currentStyle == Style.WithFlag)
                _textSetting?.CalendarFlag?.RemoveDateInfo(info);
        }

        private void SetYeardown(int year)
        {
            var value = year.ToString();
            for (var i = 0; i < YearDropDown.options.Count; i++)
            {
                // Compares only the leading digits of each option. The match therefore still works
                // after localisation puts non-digit text after the number. A year with no option
                // leaves the dropdown index unchanged.
                var text = DropdownTextToNumberText(YearDropDown.options[i].text);

                if (text != value) continue;
                YearDropDown.value = i;
                break;
            }
        }

        private void SetMonthdown(int month)
        {
            var value = month.ToString();
            for (var i = 0; i < MonthDropDown.options.Count; i++)
            {
                var text = DropdownTextToNumberText(MonthDropDown.options[i].text);

                if (text != value) continue;
                MonthDropDown.value = i;
                break;
            }
        }

        private void SetDay(int day)
        {
            var value = day.ToString();
            for (var i = 0; i < _calendarItems.Length; i++)
            {
                var calendarItem = _calendarItems[i];
                // Only interactable cells, which are days of the shown month, are matched by
                // label. A spill-over day from a neighbouring month with the same number is never
                // ticked.
                if (calendarItem.DayUi.IsInteractable() && calendarItem.Label.text == value)
                {
                    calendarItem.DayUi.isOn = true;
                    break;
                }
            }
        }

        private void SetStyle(Style currentStyle)
        {
            foreach (var item in _calendarItems)
            {
                item.Style = currentStyle;
            }
        }

        private void SetLanguage(Language currentLanguage)
        {
            // Maps the enum to the key string that CalendarLocalization uses. Any value other than
            // Chinese selects English.
            var language = currentLanguage == Language.Chinese ? "中文" : "English";
            _localization.CurrentLanguage = language;

            Refresh();
        }

        private void FreshYearDropDown()
        {
            // Assumes the options were built by InitYearDropdown for the same range, giving range
            // + 1 entries. The caption is written directly because changing option text does not
            // redraw it.
            var range = _maxYear - _minYear;
            for (var i = 0; i <= range; i++)
            {
                var text = _localization.GetYearString(i + _minYear);
                YearDropDown.options[i].text = text;
                if (YearDropDown.value == i)
                    YearDropDown.captionText.text = text;
            }
        }

        private void FreshMonthDropDown()
        {
            for (var i = 0; i < 12; i++)
            {
                var text = _localization.GetMonthString(i + 1);
                MonthDropDown.options[i].text = text;
                if (MonthDropDown.value == i)
                    MonthDropDown.captionText.text = text;
            }
        }

        private void FreshToday()
        {
            ReturnToday.GetComponentInChildren<Text>().text = _localization.GetTodayString();
        }

        private void FreshWeek()
        {
            for (var i = 0; i < 7; i++)
            {
                // With a Monday start, each label moves one day later. For example, i = 0 shows
                // Monday (1) and i = 6 shows (6 + 1) % 7 = 0, which is Sunday.
                var j = _currentDateOfShow == DateOfShow.Sunday ? i : (i + 1) % 7;
                _weekTexts[i].text = _localization.GetWeekString((DayOfWeek)j);
            }
        }

        private void FreshDateTime()
        {
            var dayOfWeek = _currentDateOfShow == DateOfShow.Sunday ? DayOfWeek.Sunday : DayOfWeek.Monday;
            var days = GetDays(_currentDateTime.ToDateTime(), dayOfWeek);
            // 42 cells make six rows of seven. Cells from the previous or next month are shown but
            // made non-interactable.
            for (var i = 0; i < 42; i++)
            {
                _calendarItems[i].SetDay(days[i]);
                _calendarItems[i].DayUi.interactable = _currentDateTime.Month == days[i].Month;
            }
        }

        private List<DateTime> GetDays(DateTime month, DayOfWeek dayOfWeek = DayOfWeek.Sunday)
        {
            var days = new List<DateTime>();

            var firstDayOfMonth = new DateTime(month.Year, month.Month, 1);
            // This is how many days the 1st falls after the week start. If the 1st is on the week
            // start itself, the result is 0 and is replaced by 7, so a full week of the previous
            // month always leads. For example, a month starting Wednesday (3) with a Monday start
            // (1) gives (3 - 1 + 7) % 7 = 2. That is two leading days, then 40 days from the 1st,
            // making 42.
            var value = ((int)firstDayOfMonth.DayOfWeek - (int)dayOfWeek + 7) % 7;
            var i = value == 0 ? 7 : value;
            for (var index = i; index > 0; index--) days.Add(firstDayOfMonth.AddDays(-index));
            for (var index = 0; index < 42 - i; index++)
            {
                days.Add(firstDayOfMonth.AddDays(index));
            }
            return days;
        }

        private void ClearSelectedState()
        {
            // Called after the grid is rebuilt for a new year or month, so no toggle stays ticked
            // on a day that moved.
            for (var i = 0; i < 42; i++)
            {
                _calendarItems[i].DayUi.isOn = false;
            }
        }

        #region On Value Changed

        private void OnYearValueChanged(int index)
        {
            var year = _currentDateTime.Year;
            // Reads the number from the caption, not the index. A failed TryParse writes 0 into
            // year, discarding the preset value, and the next line then stops the handler. Setting
            // Year re-clamps the day, for example 29 Feb becoming 28 in a non-leap year.
            int.TryParse(DropdownTextToNumberText(YearDropDown.captionText.text), out year);
            if (year == 0) return;
            _currentDateTime.Year = year;
            FreshDateTime();
            ClearSelectedState();
        }

        private void OnMonthValueChanged(int index)
        {
            var month = _currentDateTime.Month;
            int.TryParse(DropdownTextToNumberText(MonthDropDown.captionText.text), out month);
            if (month == 0) return;
            _currentDateTime.Month = month;
            FreshDateTime();
            ClearSelectedState();
        }

        private void OnPreMonth()
        {
            // Stepping the index fires OnMonthValueChanged. The buttons stop at January and
            // December and never change the year.
            if (_currentDateTime.Month > 1) MonthDropDown.value--;
        }

        private void OnNextMonth()
        {
            if (_currentDateTime.Month < 12) MonthDropDown.value++;
        }

        private void OnReturnToday()
        {
            // Today is not checked against MinYear..MaxYear. If today's year has no option, the
            // year dropdown keeps its current index.
            _currentDateTime = new CalendarDateTime(DateTime.Today);
            SetDateTime(_currentDateTime);
        }

        #endregion

        private string DropdownTextToNumberText(string text)
        {
            // Returns the run of leading digits. "2025" is returned whole, text starting with a
            // non-digit gives "", and "12ab" gives "12".
            var i = 0;
            while (i < text.Length)
            {
                if (!Char.IsDigit(text[i]))
                {
                    return text.Substring(0, i);
                }
                i++;
            }
            return text;
        }

        /// <summary>
        /// A mutable date. Every change to Year or Month, and construction, clamps Day to the
        /// month's length. Day itself can be set without a check.
        /// </summary>
        public class CalendarDateTime : IEquatable<CalendarDateTime>
        {
            private int _year;
            private int _month;

            public int Year
            {
                get { return _year; }
                set
                {
                    _year = value;
                    FixedDay();
                }
            }

            public int Month
            {
                get { return _month; }
                set
                {
                    _month = value;
                    FixedDay();
                }
            }

            public int Day { get; set; }


            public CalendarDateTime(int year, int month, int day)
            {
                _year = year;
                _month = month;
                Day = day;
                FixedDay();
            }

            public CalendarDateTime(DateTime dateTime) : this(dateTime.Year, dateTime.Month, dateTime.Day) { }

            public DateTime ToDateTime()
            {
                // DateTime's constructor throws ArgumentOutOfRangeException when the year, month
                // or day is out of range. This includes a Day of 0 left by FixedDay for a month
                // outside 1..12.
                return new DateTime(_year, _month, Day);
            }

            static readonly int[] DayOfMonth = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            /// <summary>
            /// Gregorian lengths: February has 29 days when the year is divisible by 4 but not by
            /// 100, or by 400. So 2024 and 2000 give 29, while 1900 gives 28. Months outside 1..12
            /// give 0.
            /// </summary>
            private static int GetMonthDay(int year, int month) =>
                month <= 0 || month > 12 ? 0 :
                    month == 2 ? year % 4 == 0 && year % 100 != 0 || year % 400 == 0 ? 29 : DayOfMonth[month - 1]
                        : DayOfMonth[month - 1];


            public void FixedDay()
            {
                var max = GetMonthDay(Year, Month);
                // Only lowers Day. For example, 31 with month 4 becomes 30, but a Day of 0 or
                // below is kept.
                if (Day > max) Day = max;
            }

            public bool Equals(CalendarDateTime other)
            {
                if (other == null) return false;
                return Year == other.Year && Month == other.Month && Day == other.Day;
            }
        }
    }
}
