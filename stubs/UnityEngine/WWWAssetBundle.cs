// Part of the Unity engine stand-in: WWW.assetBundle, the downloaded bytes opened as an AssetBundle (a zip, see AssetBundle.cs).
namespace UnityEngine
{
    public partial class WWW
    {
        AssetBundle m_AssetBundle;

        public AssetBundle assetBundle
        {
            get
            {
                if (m_AssetBundle == null && isDone) m_AssetBundle = AssetBundle.LoadFromMemory(bytes);
                return m_AssetBundle;
            }
        }
    }
}
