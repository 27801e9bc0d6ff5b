/*
 * A loader proxy for role-config modifier data that loads nothing asynchronously. LoadInfo
 * completes at once: it replaces OutputData with an empty instance and hands its input straight
 * back through Finish.
 */
using System;
using UnityEngine;

namespace HDAvatarEditer
{
    public class LoaderRoleConfigProxy : LoaderProxyBase<ModifierDataRoleConfig, ModifierDataRoleConfig>, ILoaderProxy
    {

        public LoaderRoleConfigProxy(CharacterBase InOwner, ModifierDataRoleConfig inputData, Action OnLoadFinish) : base(InOwner, inputData, OnLoadFinish) { }
        public LoaderRoleConfigProxy() : base() { }

        public void LoadInfo()
        {
            OutputData = new ModifierDataRoleConfig();
            Finish(InputData);
        }
    }
}
