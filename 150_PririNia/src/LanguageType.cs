/*
 * Four language display names, declared as const, so their values compile into every caller.
 */
namespace PririNia
{
    public class LanguageType
    {
        public const string CHINESE = "Chinese";
        public const string ENGLISH = "English";
        public const string JAPANESE = "Japanese";
        public const string CHINESE_HK = "Chinese (Traditional)";
    }
}
