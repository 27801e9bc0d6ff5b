/*
 * Turns the key/value config text into Phrase objects. Each unit becomes a phrase named after its
 * key. Each pair whose key and value are both non-empty becomes a translation, with the key as the
 * language and the value as the text.
 */
using System.Collections.Generic;
using MeldeLor.UI.Calendar.Localization;

namespace MeldeLor.UI.Calendar.Parser
{
    public class LocalizationInfoParser
    {
        private readonly ConfigParser _parser;

        public LocalizationInfoParser()
        {
            _parser = new ConfigParser();
        }

        public List<Phrase> Parser(string text)
        {
            List<ConfigParser.ConfigUnit> units = _parser.Parser(text);
            List<Phrase> phrases = new List<Phrase>();
            foreach (ConfigParser.ConfigUnit unit in units)
            {
                // A unit with no valid pairs still yields a phrase, just one with no translations.
                Phrase phrase = new Phrase {Name = unit.Name};
                foreach (ConfigParser.KeyValue keyValue in unit.KeyValues)
                {
                    Translation translation = ParserTranslation(keyValue);
                    if (translation != null)
                        phrase.Translations.Add(translation);
                }
                phrases.Add(phrase);
            }
            return phrases;
        }

        public Translation ParserTranslation(ConfigParser.KeyValue keyValue)
        {
            Translation translation = null;
            // Pairs with an empty key or value give null and are left out of the phrase.
            if (!string.IsNullOrEmpty(keyValue.Key) && !string.IsNullOrEmpty(keyValue.Value))
            {
                translation = new Translation { Language = keyValue.Key, Text = keyValue.Value };
            }
            return translation;
        }
    }
}
