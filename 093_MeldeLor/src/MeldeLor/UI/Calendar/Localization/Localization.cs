/*
 * Stores phrases, each holding translations keyed by language, plus the list of languages seen.
 * Changing CurrentLanguage rebuilds a name-to-translation cache for that language and then raises
 * OnLanguageChanged; all text lookups read only that cache. So phrases added after the language
 * was set stay invisible until the language changes again, and a phrase with no translation in the
 * current language looks up as null.
 */
using System;
using System.Collections.Generic;

namespace MeldeLor.UI.Calendar.Localization
{
    public class Localization
    {
        /// <summary>
        /// Cache for the current language only, filled by UpdateTranslations and emptied by
        /// ClearPhrase.
        /// </summary>
        private readonly Dictionary<string, Translation> _currentTranslations = new Dictionary<string, Translation>();
        /// <summary>
        /// 切换语言
        /// </summary>
        public Action<string> OnLanguageChanged;
        /// <summary>
        /// 当前的语言
        /// </summary>
        private string _currentLanguage;

        /// <summary>
        /// 语言的选项
        /// </summary>
        public List<string> Languages { get; private set; }

        /// <summary>
        /// 短语列表
        /// </summary>
        public List<Phrase> Phrases { get; private set; }

        /// <summary>
        /// 当前的语言
        /// </summary>
        public string CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                // Setting the same value again skips both the rebuild and the event.
                if (_currentLanguage == value)
                    return;
                _currentLanguage = value;
                UpdateTranslations();
            }
        }

        /// <summary>
        /// 获取翻译短语
        /// </summary>
        /// <param name="phraseName">短语名称</param>
        public Translation GetTranslation(string phraseName)
        {
            Translation translation = null;
            if (_currentTranslations != null && phraseName != null)
                _currentTranslations.TryGetValue(phraseName, out translation);
            return translation;
        }

        /// <summary>
        /// 获取翻译文本
        /// </summary>
        /// <param name="phraseName">短语名称</param>
        public string GetTranslationText(string phraseName)
        {
            Translation translation = GetTranslation(phraseName);
            // Null when the name is null or unknown, or when it has no text for the current
            // language.
            return translation?.Text;
        }

        /// <summary>
        /// 添加短语
        /// </summary>
        /// <param name="phraseName">短语名称</param>
        public Phrase AddPhrase(string phraseName)
        {
            if (Phrases == null)
                Phrases = new List<Phrase>();

            // Names are unique in Phrases: an existing phrase is returned, not duplicated.
            Phrase phrase = Phrases.Find(p => p.Name == phraseName);
            if (phrase != null) return phrase; // 已经存在
            phrase = new Phrase { Name = phraseName };
            Phrases.Add(phrase);
            return phrase;
        }

        /// <summary>
        /// 添加短语
        /// </summary>
        /// <param name="phrases">短语集合</param>
        public void AddPhrase(List<Phrase> phrases)
        {
            // A phrase whose name already exists is skipped, not merged, so its translations are
            // dropped. The languages of the phrases added join Languages.
            if (phrases == null || phrases.Count == 0) return;
            if (Phrases == null)
                Phrases = new List<Phrase>();

            foreach (Phrase phrase in phrases)
            {
                Phrase p = Phrases.Find(pr => pr.Name == phrase.Name);
                if (p != null) // 已经存在
                    continue;
                Phrases.Add(phrase);
                foreach (Translation translation in phrase.Translations)
                    AddLanguage(translation.Language);
            }
        }

        /// <summary>
        /// 清空短语
        /// </summary>
        public void ClearPhrase()
        {
            // Needs Phrases to have been created by an earlier AddPhrase call. Languages is kept,
            // and the cache stays empty until CurrentLanguage changes.
            Phrases.Clear();
            _currentTranslations.Clear();
        }

        /// <summary>
        /// 添加翻译短语
        /// </summary>
        /// <param name="phraseName">短语名称</param>
        /// <param name="language">语言</param>
        /// <param name="text">翻译文本</param>
        public Translation AddTranslation(string phraseName, string language, string text)
        {
            // The language is recorded even when the phrase already holds a translation for it,
            // and in that case the text passed in is ignored.
            AddLanguage(language);
            return AddPhrase(phraseName).AddTranslation(language, text);
        }

        /// <summary>
        /// 添加翻译的语言
        /// </summary>
        /// <param name="language">语言</param>
        private void AddLanguage(string language)
        {
            if (Languages == null)
                Languages = new List<string>();
            if (!Languages.Contains(language))
                Languages.Add(language);
        }

        /// <summary>
        /// 更改当前的翻译
        /// </summary>
        private void UpdateTranslations()
        {
            _currentTranslations.Clear();
            if (Phrases != null)
            {
                // Walking from the end means that if Phrases ever holds two entries with one name,
                // the later one fills the cache and ContainsKey skips the earlier one.
                for (int i = Phrases.Count - 1; i >= 0; i--)
                {
                    Phrase phrase = Phrases[i];
                    string name = phrase.Name;
                    if (!_currentTranslations.ContainsKey(name))
                    {
                        Translation translation = phrase.FindTranslation(_currentLanguage);
                        if (translation != null) _currentTranslations.Add(name, translation);
                    }
                }
            }
            // Raised after the cache is ready, so handlers can already read translations for the
            // new language.
            OnLanguageChanged?.Invoke(_currentLanguage);
        }
    }
}
