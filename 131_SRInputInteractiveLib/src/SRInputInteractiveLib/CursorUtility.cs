using System;
using System.Collections.Generic;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// The shared cursor registry (011's cursor manager and the cursor performances use it): cursors by name with
    /// their looks and levels; per slot (a hand) the active cursors, of which the highest level is the one shown.
    /// </summary>
    public class CursorUtility : ICursorUtility
    {
        private static CursorUtility _instance;
        public static CursorUtility Instance
        {
            get { return _instance ?? (_instance = new CursorUtility()); }
        }

        private readonly Dictionary<string, CursorInfo> _cursors = new Dictionary<string, CursorInfo>();
        private readonly Dictionary<int, List<string>> _active = new Dictionary<int, List<string>>();
        private Action<string, string> _onChange;

        public void AddCursor(string name, CursorInfo info)
        {
            _cursors[name] = info;
        }

        /// <summary>
        /// Adds the cursors of a JSON file: a list of { "name", "level", "pcInfo": { "texPath", "hotspot": [x, y] },
        /// "vrInfo": { "leftModel", "rightModel", "offset": [x, y, z] } } (the field names of CursorInfo); a cursor already
        /// known by its name is replaced. A missing file adds nothing.
        /// </summary>
        public void InitData(string configPath)
        {
            if (string.IsNullOrEmpty(configPath) || !System.IO.File.Exists(configPath))
                return;
            LitJson.JsonData list = LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(configPath));
            for (int i = 0; i < list.Count; i++)
            {
                LitJson.JsonData c = list[i];
                PCInfo pc = null;
                VRInfo vr = null;
                if (c.Keys.Contains("pcInfo"))
                    pc = new PCInfo((string)c["pcInfo"]["texPath"], Vec(c["pcInfo"], "hotspot"));
                if (c.Keys.Contains("vrInfo"))
                    vr = new VRInfo((string)c["vrInfo"]["leftModel"], (string)c["vrInfo"]["rightModel"], Vec(c["vrInfo"], "offset"));
                AddCursor((string)c["name"], new CursorInfo(vr, pc, c.Keys.Contains("level") ? (uint)(int)c["level"] : 0));
            }
        }

        static UnityEngine.Vector3 Vec(LitJson.JsonData parent, string key)
        {
            if (!parent.Keys.Contains(key))
                return UnityEngine.Vector3.zero;
            LitJson.JsonData v = parent[key];
            float[] f = new float[3];
            for (int i = 0; i < v.Count && i < 3; i++)
                f[i] = v[i].IsInt ? (int)v[i] : (float)(double)v[i];
            return new UnityEngine.Vector3(f[0], f[1], f[2]);
        }

        public void RemoveCursor(string name, int type = 0)
        {
            DisactiveCursor(name, type);
        }

        public int GetCount()
        {
            return _cursors.Count;
        }

        public void SetCursorLevel(string name, uint nLevel)
        {
            CursorInfo info;
            if (_cursors.TryGetValue(name, out info)) info.level = nLevel;
        }

        public int GetCursorLevel(string name)
        {
            CursorInfo info;
            return _cursors.TryGetValue(name, out info) ? (int)info.level : -1;
        }

        public void SetActiveCursor(string name, int type)
        {
            if (name == null || !_cursors.ContainsKey(name)) return;
            string before = currentCursor(type);
            List<string> list;
            if (!_active.TryGetValue(type, out list)) _active[type] = list = new List<string>();
            if (!list.Contains(name)) list.Add(name);
            Changed(before, currentCursor(type));
        }

        public void DisactiveCursor(string name, int type)
        {
            List<string> list;
            if (name == null || !_active.TryGetValue(type, out list)) return;
            string before = currentCursor(type);
            list.Remove(name);
            Changed(before, currentCursor(type));
        }

        /// <summary>The active cursor of the highest level in the slot (the latest of equal levels); null when none.</summary>
        public string currentCursor(int type = 0)
        {
            List<string> list;
            if (!_active.TryGetValue(type, out list)) return null;
            string best = null;
            foreach (string name in list)
            {
                if (best == null || GetCursorLevel(name) >= GetCursorLevel(best)) best = name;
            }
            return best;
        }

        public void OnChangeAction(Action<string, string> action)
        {
            _onChange += action;
        }

        public void SetVRCursorInfo(string name, VRInfo info)
        {
            CursorInfo cursor;
            if (_cursors.TryGetValue(name, out cursor)) cursor.vrInfo = info;
        }

        public void SetPCCursorInfo(string name, PCInfo info)
        {
            CursorInfo cursor;
            if (_cursors.TryGetValue(name, out cursor)) cursor.pcInfo = info;
        }

        public CursorInfo GetCursorInfo(string name)
        {
            CursorInfo info;
            return _cursors.TryGetValue(name, out info) ? info : null;
        }

        private void Changed(string before, string after)
        {
            if (before != after) _onChange?.Invoke(before, after);
        }
    }
}
