// Part of the Unity engine stand-in: PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.txt (one "type key=value" a line).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

    public partial class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Unity keeps prefs in platform storage, but this stub writes a text file, so backslash,
        /// newline, carriage return and '=' in keys and strings are escaped to keep one entry a
        /// line and the first '=' the separator; for example "a=b" is saved as "a\eb".
        /// </summary>
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
            }
            return sb.ToString();
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        int sp = line.IndexOf(' '), eq = line.IndexOf('=');
                        if (sp < 0 || eq < sp) continue;
                        string type = line.Substring(0, sp), key = Unescape(line.Substring(sp + 1, eq - sp - 1)), val = line.Substring(eq + 1);
                        if (type == "int") s_Values[key] = int.Parse(val, Inv);
                        else if (type == "float") s_Values[key] = float.Parse(val, Inv);
                        else s_Values[key] = Unescape(val);
                    }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>Writes the values to the file (Unity also saves on quit).</summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var p in Values)
            {
                string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
                string val = p.Value is float ? ((float)p.Value).ToString("R", Inv) : p.Value is int ? ((int)p.Value).ToString(Inv) : Escape((string)p.Value);
                sb.Append(type).Append(' ').Append(Escape(p.Key)).Append('=').Append(val).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }
        internal static void SaveIfLoaded() { if (s_Values != null) Save(); }
    }
}
