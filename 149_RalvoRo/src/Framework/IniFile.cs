/*
 * Reads an ini file into a map of sections, each a map of trimmed key/value strings, which
 * GetString looks up with a fallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IniAnalyze
{
    /// <summary>
    /// An ini file read into sections of key=value lines (";" and "#" start comments).
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// Section names always ignore case, whatever caseSensitive says. Only the per-section key
        /// maps take the chosen comparer.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads the file; caseSensitive makes keys match by case.</summary>
        public bool ParseIni(string path, bool caseSensitive)
        {
            // Cleared before the existence check, so a missing file leaves no sections and returns
            // false.
            sections.Clear();
            if (!File.Exists(path)) return false;
            var comparer = caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            Dictionary<string, string> current = null;
            foreach (var raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                var line = raw.Trim();
                // Lines are trimmed before the test, so indented comments are skipped. A ';' after
                // a value stays part of the value.
                if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
                if (line[0] == '[' && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    // A repeated section header merges into the existing section instead of
                    // replacing it.
                    if (!sections.TryGetValue(name, out current))
                    {
                        sections[name] = current = new Dictionary<string, string>(comparer);
                    }
                    continue;
                }
                int eq = line.IndexOf('=');
                // Skips lines without '=', lines starting with '=', and key lines that come before
                // any section header.
                if (eq <= 0 || current == null) continue;
                // Splits at the first '=', so "a=b=c" gives key "a" and value "b=c". A later
                // duplicate key overwrites the earlier one.
                current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return true;
        }

        public string GetString(string section, string key, string defaultValue)
        {
            Dictionary<string, string> values;
            string value;
            if (sections.TryGetValue(section, out values) && values.TryGetValue(key, out value)) return value;
            return defaultValue;
        }
    }
}
