using System;

namespace MeldeLor.UI.Calendar.LunarCalendar
{
    /// <summary>
    /// A date in the lunar calendar and its Chinese names.
    /// </summary>
    public interface ILunarDateTime
    {
        /// <summary>
        /// Takes the lunar date of a Gregorian date; throws outside the converter's years.
        /// </summary>
        void FromDateTime(DateTime dateTime);

        /// <summary>
        /// The text a calendar cell shows: the month name on its first day ("正月", "闰四月"),
        /// otherwise the day name ("初二", "十五", "廿一").
        /// </summary>
        string GetDay();
    }

    /// <summary>
    /// The lunar date of a Gregorian date, from LunarSolarConverter.
    /// </summary>
    public class ChineseDateTime : ILunarDateTime
    {
        private static readonly string[] MonthNames = { "正", "二", "三", "四", "五", "六", "七", "八", "九", "十", "冬", "腊" };
        private static readonly string[] Digits = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };

        public int Year { get; private set; }
        public int Month { get; private set; }
        public int Day { get; private set; }
        public bool IsLeapMonth { get; private set; }

        public ChineseDateTime(DateTime dateTime)
        {
            FromDateTime(dateTime);
        }

        public void FromDateTime(DateTime dateTime)
        {
            var lunar = LunarSolarConverter.SolarToLunar(new Solar
            {
                SolarYear = dateTime.Year,
                SolarMonth = dateTime.Month,
                SolarDay = dateTime.Day
            });
            Year = lunar.LunarYear;
            Month = lunar.LunarMonth;
            Day = lunar.LunarDay;
            IsLeapMonth = lunar.Isleap;
        }

        public string GetMonth()
        {
            return (IsLeapMonth ? "闰" : string.Empty) + MonthNames[Month - 1] + "月";
        }

        public string GetDay()
        {
            return Day == 1 ? GetMonth() : DayName(Day);
        }

        private static string DayName(int day)
        {
            if (day <= 10) return "初" + Digits[day - 1];
            if (day < 20) return "十" + Digits[day - 11];
            if (day == 20) return "二十";
            if (day < 30) return "廿" + Digits[day - 21];
            return "三十";
        }
    }
}
