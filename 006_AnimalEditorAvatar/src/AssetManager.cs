/*
 * Wraps another IAssetManager and forwards every call to it, while recording newly referenced
 * assets from completed loads and refusing load completions once released. Callers can read
 * ReferenceAssetInfoList to get the type and resource id of each asset whose load reported a new
 * reference.
 */
using System.Collections.Generic;
using AnimalEditor.Common;

namespace AnimalEditor.Avatar
{
    public class ReferenceAssetInfo
    {
        public AnimalAssetType Type;
        public string Guid;
    }

    public class AnimalAssetManager : IAssetManager
    {
        private IAssetManager _loader;
        private bool _isReleased;

        public List<ReferenceAssetInfo> ReferenceAssetInfoList { get; private set; } = new List<ReferenceAssetInfo>();

        public AnimalAssetManager(IAssetManager loader)
        {
            _loader = loader;
            _isReleased = false;
        }

        public void Load(AnimalAssetType resType, string guid, System.Action<object> completeCb,
            System.Action<float> progressCb = null)
        {
            // Loads without a part name pass the fixed part string shown here.
            Load(resType, guid, "全身", completeCb, progressCb);
        }

        public void Load(AnimalAssetType resType, string guid, string part, System.Action<object> completeCb,
            System.Action<float> progressCb = null)
        {
            _loader.Load(resType, guid, part, result =>
            {
                // Release only sets a flag, so a load started earlier still finishes in the inner
                // loader; its completion then throws instead of reaching completeCb.
                if (!_isReleased)
                {
                    // completeCb runs before the reference is recorded, and is also called with a
                    // null result, which records nothing.
                    completeCb?.Invoke(result);
                    if (result != null)
                    {
                        // Only results flagged ReferenceIsNew are added, so the list gains at most
                        // one entry per completed load.
                        if ((result as LoadAssetInfo).ReferenceIsNew)
                        {
                            ReferenceAssetInfoList.Add(new ReferenceAssetInfo
                            {
                                Type = resType,
                                Guid = (result as LoadAssetInfo).ResId
                            });
                        }
                    }
                }
                else
                {
                    throw new System.Exception("This loader has been released");
                }
            }, progressCb);
        }

        public void LoadPreview(AnimalAssetType resType, string guid, System.Action<UnityEngine.Texture2D> completeCb)
        {
            _loader.LoadPreview(resType, guid, completeCb);
        }

        public void ClearCache()
        {
            _loader.ClearCache();
        }

        public void ReleaseAssetCache(string resId, AnimalAssetType resType)
        {
            _loader.ReleaseAssetCache(resId, resType);
        }

        public void Release()
        {
            _isReleased = true;
        }
    }
}
