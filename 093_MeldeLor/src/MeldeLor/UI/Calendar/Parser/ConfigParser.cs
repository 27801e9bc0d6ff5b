/*
 * Parses a line-based text format into named units of key/value pairs. A line of the form key:Name
 * opens a new unit, and the name:value lines that follow are added to it. Lines before the first
 * key are skipped, as are comment lines starting with ## and lines that do not split into exactly
 * two parts.
 */
using System.Collections.Generic;

namespace MeldeLor.UI.Calendar.Parser
{
    public class ConfigParser
    {
        public List<ConfigUnit> Parser(string text)
        {
            List<ConfigUnit> units = new List<ConfigUnit>();
            // Splitting on '\n' leaves any '\r' on the line; the Trim calls below remove it.
            string[] textLines = text.Split('\n');
            ConfigUnit currentUnit = null;
            foreach (string line in textLines)
            {
                string key = ParseKey(line);
                if (!string.IsNullOrEmpty(key))
                {
                    currentUnit = new ConfigUnit { Name = key };
                    units.Add(currentUnit);
                    continue;
                }
                if (currentUnit == null) continue;
                KeyValue keyValue = ParserKeyValue(line);
                if (keyValue != null)
                    currentUnit.KeyValues.Add(keyValue);
            }
            return units;
        }

        public string ParseKey(string text)
        {
            string key = string.Empty;
            // Returns empty rather than null for anything that is not a key line, so callers test
            // with IsNullOrEmpty.
            if (string.IsNullOrEmpty(text) || text.StartsWith("##")) return key;
            // Full-width colons are treated as ordinary colons.
            text = text.Replace('：', ':');
            string[] keyValues = text.Split(':');
            // Exactly one colon is allowed, so a line whose value itself contains a colon is
            // skipped.
            if (keyValues.Length != 2) return key;
            string k = keyValues[0].Trim();
            // The word key is matched case-sensitively after trimming.
            if (k == "key") key = keyValues[1].Trim();
            return key;
        }

        public KeyValue ParserKeyValue(string text)
        {
            KeyValue keyValue = null;
            if (text.StartsWith("##")) return keyValue;
            text = text.Replace('：', ':');
            string[] keyValues = text.Split(':');
            // Emptiness is checked before trimming, so a line like " : x" passes and yields an
            // empty key.
            if (keyValues.Length == 2 && !string.IsNullOrEmpty(keyValues[0]) && !string.IsNullOrEmpty(keyValues[1]))
            {
                keyValue = new KeyValue(keyValues[0].Trim(), keyValues[1].Trim());
            }
            return keyValue;
        }

        public class ConfigUnit
        {
            public string Name { get; set; }
            public List<KeyValue> KeyValues { get; set; }

            public ConfigUnit()
            {
                KeyValues = new List<KeyValue>();
            }
        }

        public class KeyValue
        {
            public string Key { get; set; }
            public string Value { get; set; }

            public KeyValue()
            {
                Key = Value = string.Empty;
            }

            public KeyValue(string key, string value)
            {
                Key = key;
                Value = value;
            }
        }
    }
}
