/*
 * Bridges GameObjects to asset binding: Attach returns a register holder for a control, Bind ties
 * a description to a target with optional callbacks, and Release undoes that.
 */
using System;
using NAssetsDatabase.Common;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// 资源桥接的绑定器
    /// </summary>
    public interface IBridgeBinder
    {
        IAssetRegisterHolder Attach(GameObject targetControl);

        void Bind<T>(GameObject targetControl , object bindTarget, IAssetDescription description, Action<T> bindFunc = null,Action error = null) where T : class;

        void Release(object bindTarget, IAssetDescription description);
    }
}
