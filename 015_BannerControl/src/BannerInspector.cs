/*
 * Holds a BannerControl reference set through Bind, which rejects null before storing it.
 */
using System;
using UnityEngine;

namespace BannerControl
{
    public class BannerInspector : MonoBehaviour
    {
        private BannerControl _proxy;

        public void Bind(BannerControl proxy)
        {
            if (proxy == null) throw new System.ArgumentNullException("proxy");
            _proxy = proxy;
        }

    }
}
