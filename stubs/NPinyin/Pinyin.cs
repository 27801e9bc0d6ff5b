// Stand-in for the NPinyin library (NPinyin.Pinyin), which no package registry serves: only the member 093's pinyin tag calls,
// Pinyin.GetPinyin(char). The readings come from Debian's rime-data-luna-pinyin (its luna_pinyin.dict.yaml: a YAML header
// ended by "...", then "character TAB reading [TAB weight]" lines, toneless); a character's pinyin is its most weighted
// reading, and among readings of one weight (many simplified characters weigh none: 学 xiao, xue) the one weighted most
// in Debian's rime-data-pinyin-simp (its pinyin_simp.dict.yaml, of simplified characters and of the same form: 学 xue).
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

        /// <summary>Each character's luna_pinyin entries, the most weighted first (one without a weight after those with one).</summary>
        static readonly Dictionary<char, string[][]> LunaEntries = Entries(Dict)
            .GroupBy(f => f[0][0])
            .ToDictionary(g => g.Key, g => g.OrderByDescending(f => Weight(f)).ToArray());

        /// <summary>Each character's readings, in that order.</summary>
        internal static readonly Dictionary<char, string[]> Readings = LunaEntries.ToDictionary(p => p.Key, p => p.Value.Select(f => f[1]).ToArray());

        /// <summary>pinyin_simp's weight of each character's reading ("学 xue").</summary>
        static readonly Dictionary<string, double> SimplifiedWeights = Entries(SimplifiedDict)
            .GroupBy(f => f[0] + " " + f[1]).ToDictionary(g => g.Key, g => g.Max(f => Weight(f)));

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
            // the most weighted reading; of those of one weight the one pinyin_simp weighs most
            string[][] entries;
            return LunaEntries.TryGetValue(ch, out entries)
                ? entries.OrderByDescending(Weight).ThenByDescending(SimplifiedWeight).First()[1]
                : ch.ToString();
        }

        static double SimplifiedWeight(string[] fields)
        {
            double weight;
            return SimplifiedWeights.TryGetValue(fields[0] + " " + fields[1], out weight) ? weight : -1;
        }
    }
}
