/*
 * Chooses the short caption shown under a calendar day and the flag entry for it. GetText tries,
 * in order, the custom and holiday texts of CalendarText, then the solar term for the date, then
 * the lunar day from the shared lunar date object. GetFlag asks CalendarFlag.
 */
using System;
using MeldeLor.UI.Calendar.LunarCalendar;
using MeldeLor.UI.Calendar.Config;

namespace MeldeLor.UI.Calendar
{
    /// <summary>
    /// 带文本的日历设置
    /// </summary>
    public class WithTextSetting
    {
        /// <summary>
        /// 文本信息
        /// </summary>
        public readonly CalendarText CalendarText;
        /// <summary>
        /// 日期标志信息
        /// </summary>
        public readonly CalendarFlag CalendarFlag;

        private readonly ILunarDateTime _chineseDateTime;
        private readonly ISolarTerm _solarTerm;

        public WithTextSetting()
        {
            // The lunar date object is created once and moved to each requested date with
            // FromDateTime.
            _chineseDateTime = new ChineseDateTime(DateTime.Today);
            CalendarText = new CalendarText();
            CalendarFlag = new CalendarFlag();
            _solarTerm = new SolarTerm();
        }

        /// <summary>
        /// 根据时间获取文本
        /// </summary>
        /// <param name="dateTime">日期时间</param>
        public string GetText(DateTime dateTime)
        {
            string str = string.Empty;
            //先查找指定的节日、节气等信息
            str = CalendarText.GetTextInfo(dateTime, true);
            if (string.IsNullOrEmpty(str))
            {
                //再查找节气
                string solarTerm = _solarTerm.GetSolarTerm(dateTime);
                if (string.IsNullOrEmpty(solarTerm))
                {
                    //最后显示农历的天数
                    try
                    {
                        _chineseDateTime.FromDateTime(dateTime);
                        str = _chineseDateTime.GetDay();
                    }
                    catch (System.Exception)
                    {
                        str = string.Empty;
                    }
                }
                else
                {
                    //节气
                    str = solarTerm;
                }
            }
            return str;
        }

        /// <summary>
        /// 根据时间获取日期标志
        /// </summary>
        /// <param name="dateTime">日期时间</param>
        public DateInfo GetFlag(DateTime dateTime)
        {
            // Uses the default ignoreYear, so a flag matches its month and day in every year.
            return CalendarFlag.GetFlagInfo(dateTime);
        }
    }
}
