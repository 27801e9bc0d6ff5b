/*
 * Creates animal controllers by handing either kind of config, together with the shared asset
 * manager, to AnimalAvatar.Create, and returns the Action that call produces. Clear empties the
 * asset manager's cache.
 */
using UnityEngine;
using AnimalEditor.Common;
using AnimalEditor.IK;
using System;
using Object = UnityEngine.Object;

namespace AnimalEditor.Avatar
{
    public class AnimalAvatarCreate:IAnimalCreate
    {
        protected IAssetManager _assetManager;

        public AnimalAvatarCreate(IAssetManager assetManager)
        {
            _assetManager = assetManager;
        }

        public Action CreateAnimalByConfig(AnimalConfig animalCfg, Action<IAnimalController, AsyncResult> createCompleteCallback, ProgressAction progressAction = null)
        {
            // The lambda forwards with ?.Invoke, so null may be passed for createCompleteCallback.
            return AnimalAvatar.Create(animalCfg, _assetManager, (animalController, result) => { createCompleteCallback?.Invoke(animalController, result); }, progressAction);
        }

        public Action CreateAnimalByResourceConfig(AnimalResourceConfig animalResCfg, Action<IAnimalController, AsyncResult> createCompleteCallback, ProgressAction progressAction = null)
        {
            return AnimalAvatar.Create(animalResCfg, _assetManager, (animalController, result) => { createCompleteCallback?.Invoke(animalController, result); }, progressAction);
        }

        public void Clear()
        {
            _assetManager.ClearCache();
        }
    }
}
