/*
 * Holds string constants for language codes and one Unity version label, which DownloadInfoData's
 * constructor uses as its default version.
 */
namespace ResTransfer
{
    public class LanguageType//多语言
    {

        public const string zh_CN = "zh-CN";
        public const string zh_HK = "zh-HK";
        public const string zh_TW = "zh-TW";
        public const string en_US = "en-US";
        public const string ja_JP = "ja-JP";
    }

    public class UnityVersion
    {
        public const string U3D2017_4_5f1 = "U3D2017.4.5f1";
    }

}
