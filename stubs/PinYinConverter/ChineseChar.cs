// Stand-in for Microsoft's pinyin converter (Microsoft.International.Converters.PinYinConverter, served by no registry):
// ChineseChar with the members 076's pinyin search uses. A valid character is one of the CJK block U+4E00..U+9FA5, as the
// library's; its readings come from a small table here (characters with more than one reading, and some of the reader's
// words) and else from the NPinyin stand-in's table, uppercase and without the library's tone digit. A character in
// neither table has no reading.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        static readonly Dictionary<char, string[]> Table = new Dictionary<char, string[]>();

        static ChineseChar()
        {
            Add("行xing,hang 长chang,zhang 重zhong,chong 乐le,yue 的de,di 地di,de 了le,liao 还hai,huan 和he,huo 觉jue,jiao");
            Add("第di 章zhang 节jie 目mu 录lu 性xing 质zhi 物wu 理li 化hua 数shu 语yu 课ke 言yan 历li 史shi 动dong 植zhi");
            Add("张zhang 三san 李li 四si 王wang 赵zhao 前qian 后hou 言yan 附fu 概gai 述shu 习xi 题ti 实shi 验yan 总zong 结jie");
            Add("空kong 气qi 银yin 用yong 途tu 成cheng 分fen 练lian 册ce");
        }

        static void Add(string entries)
        {
            foreach (var entry in entries.Split(' '))
                Table[entry[0]] = entry.Substring(1).ToUpperInvariant().Split(',');
        }

        readonly string[] pinyins;

        public ChineseChar(char ch)
        {
            if (!IsValidChar(ch)) throw new NotSupportedException("not a Chinese character: " + ch);
            ChineseCharacter = ch;
            string[] readings;
            if (!Table.TryGetValue(ch, out readings))
            {
                string py = NPinyin.Pinyin.GetPinyin(ch);
                readings = py == ch.ToString() ? new string[0] : new[] { py.ToUpperInvariant() };
            }
            pinyins = readings;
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
