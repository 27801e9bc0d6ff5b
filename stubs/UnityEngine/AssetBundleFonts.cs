// Part of the Unity engine stand-in: fonts in an AssetBundle. A .ttf/.otf entry loads as a Font named by the file (the
// stand-in lays text out with estimated glyph widths, so the font's data is kept but not read).
using System;
using System.IO;

namespace UnityEngine
{
    public partial class AssetBundle
    {
        static bool IsFontEntry(string key)
        {
            string ext = Path.GetExtension(key).ToLowerInvariant();
            return ext == ".ttf" || ext == ".otf";
        }

        Object LoadFont(string key, Type type)
        {
            if (!type.IsAssignableFrom(typeof(Font))) return null;
            Object o;
            if (m_Loaded.TryGetValue(key, out o) && o) return o;
            string name = Path.GetFileNameWithoutExtension(key);
            o = new Font(name) { fontNames = new[] { name } };
            m_Loaded[key] = o;
            return o;
        }
    }
}
