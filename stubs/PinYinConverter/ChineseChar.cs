// Stand-in for Microsoft's pinyin converter (Microsoft.International.Converters.PinYinConverter, served by no registry):
// ChineseChar with the members 076's pinyin search uses. A valid character is one of the CJK block U+4E00..U+9FA5, as the
// library's; its readings are the NPinyin stand-in's (rime-data-luna-pinyin's, the most weighted first), uppercase and
// without the library's tone digit. A character the dictionary lacks has no reading.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        readonly string[] pinyins;

        public ChineseChar(char ch)
        {
            if (!IsValidChar(ch)) throw new NotSupportedException("not a Chinese character: " + ch);
            ChineseCharacter = ch;
            string[] readings;
            pinyins = NPinyin.Pinyin.Readings.TryGetValue(ch, out readings) ? readings.Select(r => r.ToUpperInvariant()).ToArray() : new string[0];
        }

        public char ChineseCharacter { get; private set; }

        /// <summary>The character's readings, uppercase.</summary>
        public ReadOnlyCollection<string> Pinyins { get { return new ReadOnlyCollection<string>(pinyins); } }

        public short PinyinCount { get { return (short)pinyins.Length; } }

        /// <summary>Whether ch is a Chinese character the converter knows (the CJK block U+4E00..U+9FA5).</summary>
        public static bool IsValidChar(char ch)
        {
            return ch >= '\u4e00' && ch <= '\u9fa5';
        }
    }
}
