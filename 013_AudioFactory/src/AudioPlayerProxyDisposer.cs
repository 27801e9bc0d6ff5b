/*
 * Holds the proxy attached to a GameObject and releases it when the object is destroyed or when
 * the factory replaces it with a new proxy.
 */
using UnityEngine;

namespace AudioFactory
{
    internal class AudioPlayerProxyDisposer : MonoBehaviour
    {
        public IAudioPlayerProxy Proxy { get; set; }

        public void Release()
        {
            Proxy?.Release();
            Proxy = null;
        }

        private void OnDestroy()
        {
            Release();
        }
    }
}
