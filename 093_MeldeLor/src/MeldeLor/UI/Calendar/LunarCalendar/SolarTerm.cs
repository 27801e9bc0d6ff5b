using System;

namespace MeldeLor.UI.Calendar.LunarCalendar
{
    /// <summary>
    /// The 24 solar terms.
    /// </summary>
    public interface ISolarTerm
    {
        /// <summary>
        /// The name of the solar term falling on the date, or an empty string.
        /// </summary>
        string GetSolarTerm(DateTime dateTime);
    }

    /// <summary>
    /// Solar term dates from the mean tropical year: term n of a year starts
    /// 525948.76 * (year - 1900) + Offsets[n] minutes after 1900-01-06 02:05 UTC; each month holds
    /// two terms, starting with 小寒 in January.
    /// </summary>
    public class SolarTerm : ISolarTerm
    {
        private static readonly string[] Names =
        {
            "小寒", "大寒", "立春", "雨水", "惊蛰", "春分", "清明", "谷雨", "立夏", "小满", "芒种", "夏至",
            "小暑", "大暑", "立秋", "处暑", "白露", "秋分", "寒露", "霜降", "立冬", "小雪", "大雪", "冬至"
        };

        private static readonly int[] Offsets =
        {
            0, 21208, 42467, 63836, 85337, 107014, 128867, 150921, 173149, 195551, 218072, 240693,
            263343, 285989, 308563, 331033, 353350, 375494, 397447, 419210, 440795, 462224, 483532, 504758
        };

        private static readonly DateTime Base = new DateTime(1900, 1, 6, 2, 5, 0, DateTimeKind.Utc);

        /// <summary>
        /// The (UTC) day term n (0 = 小寒) of the year begins.
        /// </summary>
        public static DateTime GetTermDate(int year, int n)
        {
            return Base.AddMinutes(525948.76 * (year - 1900) + Offsets[n]).Date;
        }

        public string GetSolarTerm(DateTime dateTime)
        {
            var first = (dateTime.Month - 1) * 2;
            for (var n = first; n <= first + 1; n++)
            {
                if (GetTermDate(dateTime.Year, n) == dateTime.Date) return Names[n];
            }
            return string.Empty;
        }
    }
}
