/*
 * Holds one named phrase and its translations, with at most one per language when they are added
 * through AddTranslation.
 */
using System.Collections.Generic;

namespace MeldeLor.UI.Calendar.Localization
{
    /// <summary>
    /// 短语
    /// </summary>
    public class Phrase
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 翻译列表
        /// </summary>
        public List<Translation> Translations { get; private set; } = new List<Translation>();

        /// <summary>
        /// 查找翻译
        /// </summary>
        public Translation FindTranslation(string language)
        {
            // Returns the first translation whose language name is exactly equal, or null.
            return Translations.Find(t => t.Language == language);
        }

        /// <summary>
        /// 添加翻译
        /// </summary>
        public Translation AddTranslation(string language, string text)
        {
            // An existing translation for the language is returned as is; its Text is not replaced
            // by the new text.
            Translation translation = FindTranslation(language);
            if (translation != null) return translation; // 已经存在
            translation = new Translation { Language = language, Text = text };
            Translations.Add(translation);
            return translation;
        }
    }
}
