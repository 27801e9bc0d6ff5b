/*
 * Wraps a Localization store with calendar texts: year, month, weekday and today labels. The
 * constructor parses a built-in table into phrases. LoadCfg reads a file, and ParserCfg parses
 * text into more phrases, while ClearCfg drops all phrases and restores the built-in table.
 * Lookups go through the store's per-language cache, which reflects only the phrases present when
 * CurrentLanguage was last changed, so set the language after loading configuration.
 */
using System;
using System.Collections.Generic;
using MeldeLor.UI.Calendar.Localization;
using MeldeLor.UI.Calendar.Parser;
using System.IO;

namespace MeldeLor.UI.Calendar.Config
{
    public class CalendarLocalization
    {
        /// <summary>
        /// 年
        /// </summary>
        public const string YearStr = "年";

        /// <summary>
        /// 月
        /// </summary>
        public const string MonthStr = "月";

        private readonly MeldeLor.UI.Calendar.Localization.Localization _localization;

        private readonly LocalizationInfoParser _parser;

        /// <summary>
        /// 当前语言
        /// </summary>
        public string CurrentLanguage
        {
            get { return _localization.CurrentLanguage; }
            set { _localization.CurrentLanguage = value; }
        }

        /// <summary>
        /// 语言选项
        /// </summary>
        public List<string> Languages => _localization.Languages;
        
        public CalendarLocalization()
        {
            _localization = new MeldeLor.UI.Calendar.Localization.Localization();
            _parser = new LocalizationInfoParser();
            // Built-in phrases are added first. Because AddPhrase skips names it already holds,
            // later configuration can add new keys but leaves built-in ones, such as January, as
            // they are.
            List<Phrase> phrases = _parser.Parser(_defaultData);
            _localization.AddPhrase(phrases);
        }

        /// <summary>
        /// 配置数据的文件路径
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        public void LoadCfg()
        {
            // A missing path or file is not an error; the call simply does nothing.
            if (string.IsNullOrEmpty(Url) || !File.Exists(Url)) return;
            string text = File.ReadAllText(Url);
            if (!string.IsNullOrEmpty(text)) ParserCfg(text);
        }

        /// <summary>
        /// 解析配置文本
        /// </summary>
        /// <param name="customText">配置文件文本</param>
        public void ParserCfg(string customText)
        {
            List<Phrase> phrases = _parser.Parser(customText);
            _localization.AddPhrase(phrases);
        }

        /// <summary>
        /// 清空配置数据
        /// </summary>
        public void ClearCfg()
        {
            // Restores only the built-in phrases, then re-applies the current language so the
            // cache is rebuilt.
            string language = _localization.CurrentLanguage;
            _localization.ClearPhrase();
            List<Phrase> phrases = _parser.Parser(_defaultData);
            _localization.AddPhrase(phrases);
            if (language != null)
            {
                // The setter returns early when the value is unchanged, so the language is briefly
                // set to empty to force a rebuild; OnLanguageChanged is raised for both
                // assignments.
                _localization.CurrentLanguage = string.Empty;
                _localization.CurrentLanguage = language;
            }
        }

        /// <summary>
        /// 获取年份字符串
        /// </summary>
        public string GetYearString(int year)
        {
            string s = year.ToString();
            // Only the language name 中文 gets the 年 suffix, so 1990 becomes 1990年; any other
            // language gets the bare number.
            if (_localization.CurrentLanguage == "中文")
                s += YearStr;
            return s;
        }

        /// <summary>
        /// English month names used as phrase keys, indexed by month minus one.
        /// </summary>
        private readonly string[] _monthStr =
        {
            "January", "February", "March", "April", "May", "June",
            "July", "August", "September", "October", "November", "December"
        };

        /// <summary>
        /// 获取月份字符串
        /// </summary>
        public string GetMonthString(int month)
        {
            // Months outside 1 to 12 give an empty string. Otherwise month 1 reads index 0, key
            // January, and the result is null if the current language has no text for it.
            if (month < 1 || month > 12) return string.Empty;
            return _localization.GetTranslationText(_monthStr[month - 1]);
        }

        /// <summary>
        /// 获取周时间的简写文本
        /// </summary>
        public string GetWeekString(DayOfWeek week)
        {
            // DayOfWeek.ToString gives English names such as Monday, which match the keys in the
            // built-in table.
            return _localization.GetTranslationText(week.ToString());
        }

        /// <summary>
        /// 获取今天的文本
        /// </summary>
        public string GetTodayString()
        {
            return _localization.GetTranslationText("today");
        }

        /// <summary>
        /// Each block is a key line followed by language:text lines for 中文 and English; the parser
        /// splits on line breaks and trims the indentation.
        /// </summary>
        private readonly string _defaultData = @"
            key:today
            中文:返回今天
            English:Today

            key:January
            中文:1月
            English:Jan

            key:February
            中文:2月
            English:Feb

            key:March
            中文:3月
            English:Mar

            key:April
            中文:4月
            English:Apr

            key:May
            中文:5月
            English:May

            key:June
            中文:6月
            English:Jun

            key:July
            中文:7月
            English:Jul

            key:August
            中文:8月
            English:Aug

            key:September
            中文:9月
            English:Sept

            key:October
            中文:10月
            English:Oct

            key:November
            中文:11月
            English:Nov

            key:December
            中文:12月
            English:Dec

            key:Monday
            中文:一
            English:Mon

            key:Tuesday
            中文:二
            English:Tues

            key:Wednesday
            中文:三
            English:Wed

            key:Thursday
            中文:四
            English:Thur

            key:Friday
            中文:五
            English:Fri

            key:Saturday
            中文:六
            English:Sat

            key:Sunday
            中文:日
            English:Sun
            ";
    }
}
