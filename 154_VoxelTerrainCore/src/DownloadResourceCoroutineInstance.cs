/*
 * MonoBehaviour whose latest awoken instance is exposed through Instance, so plain classes can run
 * coroutines on it; Instance is null before Awake and after OnDestroy.
 */
using UnityEngine;

namespace VoxelTerrainCore
{
    public class DownloadResourceCoroutineInstance : MonoBehaviour
    {
        private static DownloadResourceCoroutineInstance s_instance;

        public static DownloadResourceCoroutineInstance Instance
        {
            get
            {
                return s_instance;
            }
        }

        private void Awake()
        {
            s_instance = this;
        }

        private void OnDestroy()
        {
            s_instance = null;
        }
    }
}
