// Stand-in for the NPinyin library (NPinyin.Pinyin), which no package registry serves: only the member 093's pinyin tag calls,
// Pinyin.GetPinyin(char). A character's pinyin is its reading weighted most in Debian's rime-data-pinyin-simp (its
// pinyin_simp.dict.yaml, of simplified characters: a YAML header ended by "...", then "character TAB reading [TAB weight]"
// lines, toneless); a character it lacks takes its most weighted reading in Debian's rime-data-luna-pinyin (luna_pinyin.dict.yaml,
// of the same form; a traditional-character dictionary, which weighs old readings of simplified characters most: 开 jian).
// Any other character comes back as itself, as the library does for characters that are not Chinese.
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
        const string SimplifiedDict = "/usr/share/rime-data/pinyin_simp.dict.yaml";

        /// <summary>Each character's luna_pinyin readings, the most weighted first (one without a weight after those with one).</summary>
        internal static readonly Dictionary<char, string[]> Readings = MostWeightedFirst(Dict);

        /// <summary>Each character's pinyin_simp readings, in that order.</summary>
        static readonly Dictionary<char, string[]> SimplifiedReadings = MostWeightedFirst(SimplifiedDict);

        static Dictionary<char, string[]> MostWeightedFirst(string dict)
        {
            return Entries(dict).GroupBy(f => f[0][0])
                .ToDictionary(g => g.Key, g => g.OrderByDescending(f => Weight(f)).Select(f => f[1]).ToArray());
        }

        static IEnumerable<string[]> Entries(string dict)
        {
            return File.ReadLines(dict).SkipWhile(l => l != "...")
                .Select(l => l.Split(new[] { '\t', ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                .Where(f => f.Length > 1 && f[0].Length == 1);
        }

        static double Weight(string[] fields)
        {
            double weight;
            return fields.Length > 2 && double.TryParse(fields[2].TrimEnd('%'), NumberStyles.Float, CultureInfo.InvariantCulture, out weight) ? weight : -1;
        }

        /// <summary>The pinyin (without tone marks) of a Chinese character; any other character as a one-character string.</summary>
        public static string GetPinyin(char ch)
        {
            string[] readings;
            return SimplifiedReadings.TryGetValue(ch, out readings) || Readings.TryGetValue(ch, out readings) ? readings[0] : ch.ToString();
        }
    }
}
