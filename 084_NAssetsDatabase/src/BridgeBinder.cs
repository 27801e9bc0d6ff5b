/*
 * Routes each binding to one AssetRegistHolder component on the control. Bind attaches or reuses
 * that component, records it in the holder manager under the description, and then lets it load
 * and bind. Release looks the description up, forgets it, and unbinds only while the component
 * still exists.
 */
using System;
using Autofac;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// Binds an asset description on a control through the control's AssetRegistHolder, and remembers that holder so
    /// Release can unbind it later.
    /// </summary>
    [Register(Singleton = true)]
    internal class BridgeBinder : IBridgeBinder
    {
        private readonly IRegisterHolderManager _holders;

        public BridgeBinder(IRegisterHolderManager holders)
        {
            _holders = holders;
        }

        public IAssetRegisterHolder Attach(GameObject targetControl)
        {
            // Calling GetComponent first keeps one holder per control, so repeated binds reuse it.
            return targetControl.GetComponent<AssetRegistHolder>() ?? targetControl.AddComponent<AssetRegistHolder>();
        }

        public void Bind<T>(GameObject targetControl, object bindTarget, IAssetDescription description, Action<T> bindFunc = null, Action error = null) where T : class
        {
            var holder = Attach(targetControl);
            _holders.Add(description, holder);
            holder.Bind(bindTarget, description, bindFunc, error);
        }

        public void Release(object bindTarget, IAssetDescription description)
        {
            IAssetRegisterHolder holder;
            // A description that was never bound, or was already released, returns with no action.
            if (!_holders.TryGetValue(description, out holder)) return;
            _holders.Remove(description);
            // A destroyed holder already collected its bindings in OnDestroy, so it is skipped.
            if (!holder.IsDestroied)
                holder.UnBind(bindTarget, description);
        }
    }
}
