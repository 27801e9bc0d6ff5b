using Autofac;

namespace RallaTor.Scripts.Config
{
    /// <summary>The app's language, as a lower-case code ("zh-cn", "en-us").</summary>
    [Register(Singleton = true)]
    public class LanguageManager
    {
        private string _languageCode = "zh-cn";

        public string GetLanguageCode() { return _languageCode; }

        public void SetLanguageCode(string code) { _languageCode = code; }
    }
}
