using System;
using System.Collections.Generic;
using MeldeLor.UI.Calendar.LunarCalendar;

namespace MeldeLor.UI.Calendar.Config
{
    /// <summary>
    /// Festivals of the lunar calendar, looked up by a Gregorian date. 除夕 is the last day of the
    /// twelfth month, whether it has 29 or 30 days. Dates outside the converter's years have none.
    /// </summary>
    public class LunarHoliday
    {
        private static readonly Dictionary<int, string> Holidays = new Dictionary<int, string>
        {
            { 0101, "春节" }, { 0115, "元宵节" }, { 0202, "龙抬头" }, { 0505, "端午节" }, { 0707, "七夕节" },
            { 0715, "中元节" }, { 0815, "中秋节" }, { 0909, "重阳节" }, { 1208, "腊八节" }, { 1223, "小年" }
        };

        public string GetCalendarText(int year, int month, int day)
        {
            try
            {
                var lunar = ToLunar(new DateTime(year, month, day));
                string name;
                if (!lunar.Isleap && Holidays.TryGetValue(lunar.LunarMonth * 100 + lunar.LunarDay, out name)) return name;
                var next = ToLunar(new DateTime(year, month, day).AddDays(1));
                if (next.LunarMonth == 1 && next.LunarDay == 1 && !next.Isleap) return "除夕";
            }
            catch (IndexOutOfRangeException)
            {
            }
            return string.Empty;
        }

        private static Lunar ToLunar(DateTime date)
        {
            return LunarSolarConverter.SolarToLunar(new Solar { SolarYear = date.Year, SolarMonth = date.Month, SolarDay = date.Day });
        }
    }

    /// <summary>
    /// Holidays on fixed Gregorian dates.
    /// </summary>
    public class SolarHoliday
    {
        private static readonly Dictionary<int, string> Holidays = new Dictionary<int, string>
        {
            { 0101, "元旦" }, { 0214, "情人节" }, { 0308, "妇女节" }, { 0312, "植树节" }, { 0401, "愚人节" },
            { 0501, "劳动节" }, { 0504, "青年节" }, { 0601, "儿童节" }, { 0701, "建党节" }, { 0801, "建军节" },
            { 0910, "教师节" }, { 1001, "国庆节" }, { 1224, "平安夜" }, { 1225, "圣诞节" }
        };

        public string GetCalendarText(int year, int month, int day)
        {
            string name;
            return Holidays.TryGetValue(month * 100 + day, out name) ? name : string.Empty;
        }
    }
}
