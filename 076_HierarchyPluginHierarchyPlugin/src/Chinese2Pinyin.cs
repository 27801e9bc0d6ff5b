using System.Collections.Generic;
using Microsoft.International.Converters.PinYinConverter;

namespace HierarchyPlugin.HierarchyPlugin
{
    /// <summary>
    /// Pinyin spellings of a text for the keyword search (written from its caller, PinyinSearch): every
    /// combination of its characters' readings, tone digits dropped, joined by commas, at most maxCount of them.
    /// A character that is not Chinese, or has no reading, stands for itself.
    /// </summary>
    public static class Chinese2Pinyin
    {
        public static string getAllPossiblePinyin(string str, int maxCount)
        {
            List<string> spellings = new List<string> { string.Empty };
            foreach (char ch in str)
            {
                List<string> readings = Readings(ch);
                List<string> next = new List<string>();
                foreach (string head in spellings)
                {
                    foreach (string reading in readings)
                    {
                        if (next.Count < maxCount)
                        {
                            next.Add(head + reading);
                        }
                    }
                }
                spellings = next;
            }
            return string.Join(",", spellings.ToArray());
        }

        static List<string> Readings(char ch)
        {
            List<string> readings = new List<string>();
            if (ChineseChar.IsValidChar(ch))
            {
                foreach (string pinyin in new ChineseChar(ch).Pinyins)
                {
                    if (string.IsNullOrEmpty(pinyin)) continue;
                    string reading = pinyin.TrimEnd('0', '1', '2', '3', '4', '5');
                    if (!readings.Contains(reading)) readings.Add(reading);
                }
            }
            if (readings.Count == 0) readings.Add(ch.ToString());
            return readings;
        }
    }
}
