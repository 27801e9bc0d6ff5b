// Company library Localization.Loc, written from its callers: a module registers a CSV table (first row "Key,<code>,<code>...",
// then one key a row; quoted cells may hold commas), Get(module, key) answers the text in the current language (the key
// itself when the table or the key is missing, or the cell is empty); a language change is broadcast as
// MSG_ON_LOCALIZATION_LANGUAGE_CHANGE (language name, code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Localization.Loc
{
    public class LocalizationInstance
    {
        private readonly Dictionary<string, Dictionary<string, string>> _table = new Dictionary<string, Dictionary<string, string>>();

        public string Module { get; private set; }

        public LocalizationInstance(string module) { Module = module; }

        public void Load(string csvPath)
        {
            // Cleared first, so a missing file leaves an empty table and every Get answers its
            // key.
            _table.Clear();
            if (string.IsNullOrEmpty(csvPath) || !File.Exists(csvPath))
            {
                UnityEngine.Debug.LogWarning("localization table not found: " + csvPath);
                return;
            }
            string[] codes = null;
            foreach (string line in File.ReadAllLines(csvPath, Encoding.UTF8))
            {
                if (line.Trim().Length == 0) continue;
                List<string> cells = Split(line);
                // The first non-blank row is the header; its first cell (the key column) is never
                // used as a language code.
                if (codes == null) { codes = cells.ToArray(); continue; }
                var texts = new Dictionary<string, string>();
                // Cell i goes under language code i, e.g. header Key,zh-CN,en and row ok,Fine,OK
                // give zh-CN to Fine and en to OK. Codes are trimmed but texts are not; cells
                // beyond the header are dropped, and a short row simply lacks the later languages.
                for (int i = 1; i < cells.Count && i < codes.Length; i++) texts[codes[i].Trim()] = cells[i];
                // A key that appears twice keeps the later row.
                _table[cells[0].Trim()] = texts;
            }
        }

        public string Get(string key)
        {
            Dictionary<string, string> texts;
            string text;
            // A null key, an unknown key, a language missing from the row or an empty cell all
            // fall back to returning the key (null for a null key).
            if (key != null && _table.TryGetValue(key, out texts) && texts.TryGetValue(LocalizationManager.CurrentLanguageCode, out text)
                && !string.IsNullOrEmpty(text))
                return text;
            return key;
        }

        /// <summary>
        /// Splits one line only, so a quoted cell cannot span lines. For a,"b,c",d it gives a, b,c
        /// and d; a doubled quote inside quotes gives one quote character.
        /// </summary>
        private static List<string> Split(string line)
        {
            var cells = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else cell.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { cells.Add(cell.ToString()); cell.Length = 0; }
                else cell.Append(c);
            }
            // The last cell is always added, so a trailing comma gives a final empty cell and an
            // empty line gives one empty cell.
            cells.Add(cell.ToString());
            return cells;
        }
    }

    public static class LocalizationManager
    {
        private static readonly Dictionary<string, LocalizationInstance> s_Modules = new Dictionary<string, LocalizationInstance>();

        public static string CurrentLanguageCode { get; private set; } = "zh-CN";

        public static LocalizationInstance RegisterModule(string module, string csvPath)
        {
            var instance = new LocalizationInstance(module);
            instance.Load(csvPath);
            // Replaces any instance already held under that name, including an empty one made
            // earlier by GetModuleInstance.
            s_Modules[module] = instance;
            return instance;
        }

        public static LocalizationInstance GetModuleInstance(string module)
        {
            LocalizationInstance instance;
            if (!s_Modules.TryGetValue(module, out instance))
            {
                // An unregistered module gets an empty instance that stays registered, so Get
                // answers the key until RegisterModule replaces it.
                instance = new LocalizationInstance(module);
                s_Modules[module] = instance;
            }
            return instance;
        }

        public static string Get(string module, string key)
        {
            return GetModuleInstance(module).Get(key);
        }

        public static string GetLanguageCode()
        {
            return CurrentLanguageCode;
        }

        public static void SetLanguageByCode(string code)
        {
            // Setting the current code again broadcasts nothing.
            if (string.IsNullOrEmpty(code) || code == CurrentLanguageCode) return;
            CurrentLanguageCode = code;
            // The modules that follow the language (031's saved language, 100's shelf, 104's store) hear it by name.
            Welrazo.MessageHelper.MessageHelper.BroadcastMsg("MSG_ON_LOCALIZATION_LANGUAGE_CHANGE",
                System.Globalization.CultureInfo.GetCultureInfo(code).NativeName, code);
        }
    }
}
