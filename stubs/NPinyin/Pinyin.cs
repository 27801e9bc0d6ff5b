// Stand-in for the NPinyin library (NPinyin.Pinyin), which no package registry serves: only the member 093's pinyin tag calls,
// Pinyin.GetPinyin(char). It knows the pinyin of a small table of common characters, not the library's full character table;
// any other character comes back as itself, as the library does for characters that are not Chinese.
using System.Collections.Generic;

namespace NPinyin
{
    public static class Pinyin
    {
        static readonly Dictionary<char, string> Table = new Dictionary<char, string>();

        static Pinyin()
        {
            Add("一yi 二er 三san 四si 五wu 六liu 七qi 八ba 九jiu 十shi 百bai 千qian 万wan 零ling");
            Add("中zhong 国guo 人ren 大da 小xiao 上shang 下xia 天tian 地di 日ri 月yue 水shui 火huo 山shan 木mu");
            Add("你ni 我wo 他ta 她ta 好hao 是shi 的de 不bu 了le 在zai 有you 和he 学xue 生sheng 文wen 字zi");
            Add("汉han 拼pin 音yin 书shu 本ben 读du 写xie 老lao 师shi 花hua 草cao 鸟niao 鱼yu 春chun 风feng");
        }

        static void Add(string entries)
        {
            foreach (var entry in entries.Split(' '))
                Table[entry[0]] = entry.Substring(1);
        }

        /// <summary>The pinyin (without tone marks) of a Chinese character; any other character as a one-character string.</summary>
        public static string GetPinyin(char ch)
        {
            string py;
            return Table.TryGetValue(ch, out py) ? py : ch.ToString();
        }
    }
}
