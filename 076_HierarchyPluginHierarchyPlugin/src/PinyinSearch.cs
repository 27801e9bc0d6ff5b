using Microsoft.International.Converters.PinYinConverter;
using System;

namespace HierarchyPlugin.HierarchyPlugin
{
    /// <summary>
    /// Each entry of pinyins belongs to one character and holds its readings separated by commas,
    /// e.g. "xing,hang". A non-Chinese character is its own lowercased text.
    /// </summary>
    static class PinyinMatch
    {
        /// <summary>
        /// True when any reading of the character starts with ch.
        /// </summary>
        static bool IsFirstPinyinContains(String pinyin, char ch)
        {
            string[] pins = pinyin.Split(',');
            foreach (string pin in pins)
            {
                if (pin[0] == ch) return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the longest keyword prefix equal to the tail of a reading. Example: reading
        /// "zhang", target "angx" gives "ang" and length 3. The first reading with any overlap is
        /// used.
        /// </summary>
        static bool IsEndPinyinContains(String pin, string target, out int length)
        {
            length = 0;
            string[] pins = pin.Split(',');
            foreach (string p in pins)
            {
                int len = Math.Min(target.Length, p.Length);
                for (int i = len; i > 0; i--)
                {
                    var tmp = target.Substring(0, i);
                    if (tmp.Equals(p.Substring(p.Length - i)))
                    {
                        length = i;
                        return true;
                    }
                }
            }
            return false;
        }

        static bool IsPinyinContainTarget(string[] pinyins, string target, int start, int end)
        {
            int matchIndex = 0;
            for (int i = start; i < end; i++)
            {
                var pin = pinyins[i];
                for (int j = 0; j < pin.Length; j++)
                {
                    if (pin[j] == target[matchIndex])
                    {
                        matchIndex++;
                        if (matchIndex == target.Length) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Every character in [start, end) must consume at least one keyword letter, and all
        /// letters must be used. Example: ["zhang","san"] with "zhangs": 5 + 1 = 6 letters, so it
        /// matches.
        /// </summary>
        static bool IsPinyinMatchTarget(string[] pinyins, string target, int start, int end)
        {
            int matched = 0;
            int length = 0;
            for (int i = start; i < end; i++)
            {
                if (IsAllMatchOrFirstMatch(pinyins[i], target.Substring(matched), out length))
                {
                    matched += length;
                }
                else
                {
                    return false;
                }
            }
            return matched >= target.Length;
        }

        /// <summary>
        /// length is the longest keyword prefix that begins a reading, or 1 when only the first
        /// letters agree. Example: "zhang" with "zs" gives 1; with "zhangsan" it gives 5. An
        /// exhausted keyword matches with length 0.
        /// </summary>
        static bool IsAllMatchOrFirstMatch(string pinyin, string target, out int length)
        {
            length = 0;
            if (string.IsNullOrEmpty(target)) return true;
            var pins = pinyin.Split(',');
            foreach (var pin in pins)
            {
                if (string.IsNullOrEmpty(pin)) continue;
                int len = Math.Min(pin.Length, target.Length);
                if (pin.IndexOf(target.Substring(0, len)) == 0)
                {
                    length = Math.Max(len, length);
                }
                if (pin[0] == target[0])
                {
                    length = Math.Max(1, length);
                }
            }
            if (length > 0) return true;
            return false;
        }

        /// <summary>
        /// Each character is tried as a start: its reading either begins with the keyword's first
        /// letter or ends with a keyword prefix. Following characters whose readings begin with
        /// later keyword letters widen the window that IsPinyinMatchTarget checks. An empty keyword
        /// never matches.
        /// </summary>
        public static bool IsPinyinMatch(string[] pinyins, string target)
        {
            if (string.IsNullOrEmpty(target)) return false;
            for (int i = 0; i < pinyins.Length; i++)
            {
                int matchFirstLen = 0;
                if (IsFirstPinyinContains(pinyins[i], target[0]) || IsEndPinyinContains(pinyins[i], target, out matchFirstLen))
                {
                    int start = 0;
                    int flag;
                    // After a tail match that prefix is dropped and checking resumes at the next
                    // character. With no next character, the tail alone must cover the keyword.
                    if (matchFirstLen > 0)
                    {
                        start = matchFirstLen;
                        flag = i + 1;
                        if (flag >= pinyins.Length)
                        {
                            if (matchFirstLen >= target.Length)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        start = 1;
                        flag = i;
                    }
                    int nextMatch = flag + 1;
                    for (int j = start; j < target.Length; j++)
                    {
                        if (nextMatch >= pinyins.Length) continue;

                        if (IsFirstPinyinContains(pinyins[nextMatch], target[j]))
                        {
                            nextMatch++;
                        }
                    }
                    int end = nextMatch;
                    if (IsPinyinMatchTarget(pinyins, target.Substring(matchFirstLen), flag, end)) return true;
                }
            }
            return false;
        }
    }

    public class PinyinSearch
    {
        /// <summary>
        /// Both sides are lowercased, so matching ignores case.
        /// </summary>
        public static bool IsMatch(string target, string keyWord)
        {
            if (PinyinMatch.IsPinyinMatch(Chinese2SpellArray(target), keyWord.ToLower()))
            {
                return true;
            }
            return false;
        }

        private static string Chinese2AllSpell(string str)
        {
            return Chinese2Pinyin.getAllPossiblePinyin(str, 8);
        }

        /// <summary>
        /// One entry per char, at the same index as in str.
        /// </summary>
        private static string[] Chinese2SpellArray(string str)
        {
            string[] spells = new string[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                if (IsChinese(str[i]))
                {
                    spells[i] = Chinese2AllSpell(str[i].ToString()).ToLower();
                }
                else
                {
                    spells[i] = str[i].ToString().ToLower();
                }
            }
            return spells;
        }

        private static bool IsChinese(char ch)
        {
            return ChineseChar.IsValidChar(ch);
        }
    }
}
