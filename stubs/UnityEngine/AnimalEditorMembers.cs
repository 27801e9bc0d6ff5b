// Part of the Unity engine stand-in (stubs/UnityEngine): members 007's animal editor loaders call:
// AnimationCurve.AddKey (keys kept sorted by time) and ImageConversion.LoadImage without the readable flag.
namespace UnityEngine
{
    public partial class AnimationCurve
    {
        /// <summary>Adds the key in time order and returns its index.</summary>
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            m_Keys.Insert(i, key);
            return i;
        }
    }

    public static partial class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data) { return tex.LoadImage(data); }
    }
}
