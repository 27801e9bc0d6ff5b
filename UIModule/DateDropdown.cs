// Company library UIModule: DateDropdown. Fills three uGUI drop-downs with years (from a first year to this one), months and
// the days of the chosen month; option 0 of each is an empty "not chosen" entry, so a part not chosen reads 0.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UIModule
{
    public class DateDropdown
    {
        private Dropdown _year, _month, _day;
        private int _firstYear;
        private Action _changed;

        /// <summary>
        /// Fills the lists and connects them; null drop-downs are skipped throughout. Years run
        /// from this year down to firstYear, so index 1 is the current year; when firstYear is
        /// after this year only the blank entry is present.
        /// </summary>
        public void Init(int firstYear, Dropdown year, Dropdown month, Dropdown day, Action changed)
        {
            _firstYear = firstYear;
            _year = year; _month = month; _day = day;
            _changed = changed;
            var years = new List<string> { "" };
            for (int y = DateTime.Now.Year; y >= firstYear; y--) years.Add(y.ToString());
            Fill(_year, years);
            var months = new List<string> { "" };
            for (int m = 1; m <= 12; m++) months.Add(m.ToString());
            Fill(_month, months);
            FillDays();
            // A year or month change rebuilds the day list before the change callback runs, so the
            // callback sees a day list that fits the month.
            if (_year != null) _year.onValueChanged.AddListener(i => { FillDays(); Changed(); });
            if (_month != null) _month.onValueChanged.AddListener(i => { FillDays(); Changed(); });
            if (_day != null) _day.onValueChanged.AddListener(i => Changed());
        }

        /// <summary>Shows the date (the lists then hold it as chosen).</summary>
        public void SetDateChecked(DateTime date)
        {
            // Year options run downward, so the index is computed back: a date in this year gives
            // 1, last year gives 2. A value that changes fires its listener, which refills the
            // days and calls the change callback.
            if (_year != null) _year.value = DateTime.Now.Year - date.Year + 1;
            if (_month != null) _month.value = date.Month;
            FillDays();
            if (_day != null) _day.value = date.Day;
        }

        public int GetYear() { return Read(_year); }
        public int GetMonth() { return Read(_month); }
        public int GetDay() { return Read(_day); }

        public DateTime GetDate()
        {
            int y = GetYear(), m = GetMonth(), d = GetDay();
            return y == 0 || m == 0 || d == 0 ? DateTime.MinValue : new DateTime(y, m, d);
        }

        private void FillDays()
        {
            int y = GetYear(), m = GetMonth();
            // With no month chosen, all 31 days are offered; with a month but no year, 2000 is
            // used, which is a leap year, so February offers 29.
            int count = m == 0 ? 31 : DateTime.DaysInMonth(y == 0 ? 2000 : y, m);
            int chosen = GetDay();
            var days = new List<string> { "" };
            for (int d = 1; d <= count; d++) days.Add(d.ToString());
            Fill(_day, days);
            // The earlier day is restored, without firing a change, only if it still fits: day 31
            // is not put back after switching to month 4, which has 30 days.
            if (_day != null && chosen <= count) _day.SetValueWithoutNotify(chosen);
        }

        private void Changed() { if (_changed != null) _changed(); }

        private static void Fill(Dropdown dropdown, List<string> texts)
        {
            if (dropdown == null) return;
            dropdown.ClearOptions();
            dropdown.AddOptions(texts);
        }

        private static int Read(Dropdown dropdown)
        {
            int n;
            // Index 0 is the blank entry; out-of-range indexes and option text that is not a
            // number also read as 0.
            if (dropdown == null || dropdown.value <= 0 || dropdown.value >= dropdown.options.Count) return 0;
            return int.TryParse(dropdown.options[dropdown.value].text, out n) ? n : 0;
        }
    }
}
