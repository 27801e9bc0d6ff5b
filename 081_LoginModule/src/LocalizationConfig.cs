 /*
  * Holds the module name and a shared, writable language code that starts as "zh-CN".
  */
 namespace LoginModule
{
    /// <summary>
    /// 本地化配置
    /// </summary>
    internal class LocalizationConfig
    {
        public const string ModuleName = "LoginModule";
        public static string LanguageCode = "zh-CN";
    }


}
