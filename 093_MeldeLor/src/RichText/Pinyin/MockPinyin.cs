/*
 * A test IPinyin that returns "ei" for 'A', "bi" for 'B' and "none" for any other code.
 */
using RichText.Core.Pinyin;

namespace RichText.Pinyin
{
    public class MockPinyin : IPinyin
    {
        public string GetPinyin(int ch)
        {
            switch (ch)
            {
                case 'A':
                    return "ei";
                case 'B':
                    return "bi";
            }
            return "none";
        }
    }
}
