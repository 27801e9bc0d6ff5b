/*
 * Resolves the caption for a calendar day. Custom entries added here are searched first, matched
 * by month and day and, if asked, by year. When none matches, the solar holiday lookup and then
 * the lunar holiday lookup are asked in turn. An empty string comes back if all three have
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace MeldeLor.UI.Calendar.Config
{
    /// <summary>
    /// 日期文本
    /// </summary>
    public class CalendarText
    {
        private readonly LunarHoliday _lunarHoliday;
        private readonly SolarHoliday _solarHoliday;

        private readonly List<DateInfo> _texts;

        public CalendarText()
        {
            _lunarHoliday = new LunarHoliday();
            _solarHoliday = new SolarHoliday();
            _texts = new List<DateInfo>();
        }

        /// <summary>
        /// 添加日期文本
        /// </summary>
        public void AddDateInfo(DateInfo dateInfo)
        {
            if (dateInfo == null) return;
            if (_texts.Contains(dateInfo)) return;
            // Entries stored here are marked as text, not flag, by clearing WithFlag.
            dateInfo.WithFlag = false;
            _texts.Add(dateInfo);
        }

        /// <summary>
        /// 移出日期文本
        /// </summary>
        public void RemoveDateInfo(DateInfo dateInfo)
        {
            if (_texts.Contains(dateInfo))
                _texts.Remove(dateInfo);
        }

        /// <summary>
        /// 根据时间查找文本
        /// </summary>
        /// <param name="dateTime">日期时间</param>
        /// <param name="ignoreYear">是否忽略年份</param>
        public string GetTextInfo(DateTime dateTime, bool ignoreYear = true)
        {
            List<DateInfo> infos = _texts;
            if (!ignoreYear)
                infos = _texts.FindAll(y => y.Year == dateTime.Year);
            string text = "";
            foreach (DateInfo dateInfo in infos)
            {
                // The earliest added entry with the same month and day wins.
                if (dateInfo.Month != dateTime.Month || dateInfo.Day != dateTime.Day) continue;
                text = dateInfo.Name;
                break;
            }

            // An entry whose Name is null or empty counts as no match, so the holiday lookups
            // still run.
            if (string.IsNullOrEmpty(text))
            {
                //没有找到相应的文本，再查询节日和农历的节日
                text = _solarHoliday.GetCalendarText(dateTime.Year, dateTime.Month, dateTime.Day);
                if (string.IsNullOrEmpty(text))
                    text = _lunarHoliday.GetCalendarText(dateTime.Year, dateTime.Month, dateTime.Day);
            }
            return text;
        }
    }
}
