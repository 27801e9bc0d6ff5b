/*
 * Keeps a list of dates marked with a flag and finds the one that matches a given day. AddDateInfo
 * marks each entry it accepts by setting WithFlag to true. Lookups compare month and day, and also
 * the year unless it is ignored, and return the earliest added match or null.
 */
using System;
using System.Collections.Generic;

namespace MeldeLor.UI.Calendar.Config
{
    /// <summary>
    /// 日期标识
    /// </summary>
    public class CalendarFlag
    {
        private readonly List<DateInfo> _flags;

        public CalendarFlag()
        {
            _flags = new List<DateInfo>();
        }

        /// <summary>
        /// 添加日期标识
        /// </summary>
        public void AddDateInfo(DateInfo dateInfo)
        {
            if (dateInfo == null) return;
            // Duplicates, as judged by List.Contains, are skipped, so adding the same entry twice
            // keeps one copy.
            if (_flags.Contains(dateInfo)) return;
            dateInfo.WithFlag = true;
            _flags.Add(dateInfo);
        }

        /// <summary>
        /// 移出日期标识
        /// </summary>
        public void RemoveDateInfo(DateInfo dateInfo)
        {
            if (_flags.Contains(dateInfo))
                _flags.Remove(dateInfo);
        }

        /// <summary>
        /// 根据时间查找标识
        /// </summary>
        /// <param name="dateTime">日期时间</param>
        /// <param name="ignoreYear">是否忽略年份</param>
        public DateInfo GetFlagInfo(DateTime dateTime, bool ignoreYear = true)
        {
            List<DateInfo> infos = _flags;
            // By default the year is ignored, so an entry for 3 May matches 3 May of every year.
            if (!ignoreYear)
                infos = _flags.FindAll(y => y.Year == dateTime.Year);
            DateInfo info = null;
            foreach (DateInfo dateInfo in infos)
            {
                if (dateTime.Month != dateInfo.Month || dateTime.Day != dateInfo.Day) continue;
                info = dateInfo;
                break;
            }
            return info;
        }
    }
}
