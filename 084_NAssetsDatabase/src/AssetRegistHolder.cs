using System;
using NAssetsDatabase.Common;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// The assets bound on one control: added to the control's object by the bridge; its AssetHolder keeps the
    /// bindings and releases them all when the object is destroyed.
    /// </summary>
    public class AssetRegistHolder : MonoBehaviour, IAssetRegisterHolder
    {
        private IAssetHolder _holder;

        public IAssetHolder AssetHolder => _holder ?? (_holder = new AssetHolder());

        public bool IsDestroied { get; private set; }

        public void Register(IAssetHolder hodle)
        {
            _holder = hodle;
        }

        public void Bind<T>(object bindTarget, IAssetDescription description, Action<T> succc, Action error) where T : class
        {
            AssetHolder.Bind(bindTarget, description, succc, error);
        }

        public void UnBind(object bindTarget, IAssetDescription description)
        {
            AssetHolder.UnBind(bindTarget, description);
        }

        private void OnDestroy()
        {
            IsDestroied = true;
            if (_holder == null) return;
            _holder.IsDestroied = true;
            _holder.Collect();
        }
    }
}
