// Stand-in for the NPinyin library (NPinyin.Pinyin), which no package registry serves: only the member 093's pinyin tag calls,
// Pinyin.GetPinyin(char). The readings come from Debian's rime-data-luna-pinyin (its luna_pinyin.dict.yaml: a YAML header
// ended by "...", then "character TAB reading [TAB weight]" lines, toneless); a character's pinyin is its most weighted
// reading. Any other character comes back as itself, as the library does for characters that are not Chinese.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PinYinConverter")]

namespace NPinyin
{
    public static class Pinyin
    {
        const string Dict = "/usr/share/rime-data/luna_pinyin.dict.yaml";

        /// <summary>Each character's readings, the most weighted first (one without a weight after those with one).</summary>
        internal static readonly Dictionary<char, string[]> Readings = File.ReadLines(Dict).SkipWhile(l => l != "...")
            .Select(l => l.Split(new[] { '\t', ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            .Where(f => f.Length > 1 && f[0].Length == 1)
            .GroupBy(f => f[0][0])
            .ToDictionary(g => g.Key, g => g.OrderByDescending(f => Weight(f)).Select(f => f[1]).ToArray());

        static double Weight(string[] fields)
        {
            double weight;
            return fields.Length > 2 && double.TryParse(fields[2].TrimEnd('%'), NumberStyles.Float, CultureInfo.InvariantCulture, out weight) ? weight : -1;
        }

        /// <summary>The pinyin (without tone marks) of a Chinese character; any other character as a one-character string.</summary>
        public static string GetPinyin(char ch)
        {
            string[] readings;
            return Readings.TryGetValue(ch, out readings) ? readings[0] : ch.ToString();
        }
    }
}
