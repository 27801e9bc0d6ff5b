/*
 * Drives the assigned IAssetQueue once per frame from Unity's Update callback, so AssetQueue must
 * be set before the first frame.
 */
using UnityEngine;

namespace NAssetsDatabase
{
    internal class AssetUpdater : MonoBehaviour
    {
        public IAssetQueue AssetQueue { get; set; }
        
        private void Update()
        {
            AssetQueue.Update();
        }
    }
}
