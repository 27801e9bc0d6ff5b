// Part of the Unity engine stand-in (stubs/UnityEngine): UnityEngine.Audio.AudioMixer and AudioMixerGroup as data.
// A mixer keeps its exposed parameters' values (SetFloat/GetFloat); nothing is mixed. In an asset bundle a
// mixer is a text file NAME.mixer whose lines name its groups, the first being the master; loading it as an
// AudioMixerGroup gives that master group.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        internal readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();

        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return m_Params.Remove(name); }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return m_Groups.Where(g => string.IsNullOrEmpty(subPath) || g.name.Contains(subPath)).ToArray();
        }

        /// <summary>A mixer from the lines of a .mixer file (group names, the master first; "Master" if none).</summary>
        internal static AudioMixer FromText(string name, IEnumerable<string> lines)
        {
            var mixer = new AudioMixer { name = name };
            var groups = lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
            if (groups.Count == 0) groups.Add("Master");
            foreach (var g in groups) mixer.m_Groups.Add(new AudioMixerGroup { name = g, audioMixer = mixer });
            return mixer;
        }

        /// <summary>The mixer itself, or its master group when asked for a group (null for other types).</summary>
        internal Object As(System.Type type)
        {
            if (type == typeof(AudioMixerGroup)) return m_Groups[0];
            return type.IsAssignableFrom(typeof(AudioMixer)) ? this : null;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
