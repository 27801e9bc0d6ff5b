// Part of the Unity engine stand-in (stubs/UnityEngine): UnityWebRequest.GetAssetBundle and DownloadHandlerAssetBundle,
// as 129's bundle loader reads device bundles from local files. The bytes fetched are opened as the stand-in's bundle
// (a zip, see AssetBundle.cs) when the bundle is first asked for.
namespace UnityEngine.Networking
{
    public partial class UnityWebRequest
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, 0), null);
        }
    }

    public sealed partial class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle m_Bundle;

        public DownloadHandlerAssetBundle(string url, uint crc) { }

        /// <summary>The bundle received, or null when nothing (or no bundle) was received.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Data != null && m_Data.Length > 0) m_Bundle = AssetBundle.LoadFromMemory(m_Data);
                return m_Bundle;
            }
        }
    }
}

namespace UnityEngine
{
    public partial class AssetBundle
    {
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        /// <summary>The bundle's entries by path, lower case, as Unity lists asset names.</summary>
        public string[] GetAllAssetNames()
        {
            var names = new System.Collections.Generic.List<string>();
            foreach (var key in m_Entries.Keys) names.Add(key.ToLowerInvariant());
            names.Sort(System.StringComparer.Ordinal);
            return names.ToArray();
        }
    }
}
