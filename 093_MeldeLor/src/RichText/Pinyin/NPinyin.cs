/*
 * Adapts the NPinyin library's Pinyin.GetPinyin to IPinyin, casting the int code to char.
 */
using RichText.Core.Pinyin;
using NPinyin;

namespace RichText.Pinyin
{
    public class NPinyin : IPinyin
    {
        public string GetPinyin(int ch)
        {
            return global::NPinyin.Pinyin.GetPinyin((char) ch);
        }
    }
}
