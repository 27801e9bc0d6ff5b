/*
 * Builds animal avatars from a resource id and hands them out as proxies. Load fetches the
 * AnimalConfig through the shared AssetCacheManager and parses it. It asks AnimalAvatar.Create to
 * build the avatar, then applies the collider type and IK before reporting the GameObject. Each
 * created object is mapped to its resource id so GetBuildParam can return that id later.
 * AnimalProxy wraps an AnimalAvatar to expose playback, texture, skin, decal, material and slot
 * operations, mostly forwarding to the avatar or reading its AnimalResCfg; AnimimalProxy forwards
 * a smaller subset of the same calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnimalEditor.Avatar;
using AnimalEditor.Avatar.Slot;
using AnimalEditor.Common;
using AnimalEditor.IK;
using CustomTypeInterface;
using Tomato.Modularity;
using UnityEngine;

namespace AnimalModule
{
    [Tomato.Modularity.Module(ModuleName = "AnimalModule", OnDemand = true)]
    public class AnimalFactory : ICustomTypeFactory, IModule
    {
        /// <summary>
        /// Holds whichever instance was constructed last, because the constructor overwrites it as
        /// well as the Instance getter.
        /// </summary>
        private static AnimalFactory s_instance;

        /// <summary>
        /// Creates an instance lazily on first read when none exists yet; an earlier explicit
        /// construction is returned as is.
        /// </summary>
        public static AnimalFactory Instance
        {
            get
            {
                if (s_instance == null) s_instance = new AnimalFactory();
                return s_instance;
            }
        }
        /// <summary>
        /// Maps each GameObject produced by Load to the resId it was built from; GetBuildParam
        /// reads it back and yields null for objects it has not seen.
        /// </summary>
        readonly Dictionary<GameObject, string> _objectDict = new Dictionary<GameObject, string>();

        private AssetCacheManager _assetManager;
        private IAnimalCreate _creator;
        
        /// <summary>
        /// Read inside the creation callback, not when Load is called, so a change made before an
        /// avatar finishes loading still applies to that avatar.
        /// </summary>
        public ColliderType ColliderType = ColliderType.Box;
        /// <summary>
        /// Each instance gets its own asset cache and avatar creator, and the two share that one
        /// cache.
        /// </summary>
        public AnimalFactory()
        {
            _assetManager = new AssetCacheManager(new ResMulitLoader());
            _creator = new AnimalAvatarCreate(_assetManager);
            s_instance = this;
        }

        public string GetBuildParam(GameObject obj)
        {
            if (_objectDict.ContainsKey(obj))
            {
                return _objectDict[obj];
            }

            return null;
        }

        /// <summary>
        /// Returns null; no dependency ids are reported for any object.
        /// </summary>
        public List<string> GetDependResourceIDs(GameObject go)
        {
            return null;
        }

        /// <summary>
        /// Reports exactly one result per call through loadFinished: true with the GameObject, or
        /// false with null. A null or empty resID throws before any load starts.
        /// </summary>
        public void Load(string resID, Action<bool, GameObject> loadFinished,Action<float> loadProgress,object data = null)
        {
            if (string.IsNullOrEmpty(resID))
            {
                throw new ArgumentNullException("resId is null!");
            }

            // The AnimalConfig asset arrives as its XML text. A null or empty result is
            // treated as a download failure.
            _assetManager.Load(AnimalAssetType.AnimalConfig, resID, obj =>
            {
                // Both casts use as, so a non-LoadAssetInfo argument or a non-string asset yields
                // null and falls into the download-error branch below.
                string configPath = (obj as LoadAssetInfo)?.Asset as string;
                if (!string.IsNullOrEmpty(configPath))
                {
                    AnimalConfig config = null;
                    try
                    {
                        // A parse exception is logged and reported as a failed load, and the
                        // method returns without trying to create an avatar.
                        config = AnimalConfig.LoadFromXml(configPath);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("AnimalConfig Load Error:"+e.Message);
                        loadFinished?.Invoke(false, null);
                        return;
                    }
                    Debug.Log($"AnimalConfig is Loaded: {UnityClassToString.ToString(config, 4)}");
                    // The progress callback is wrapped in a ProgressAction under a fixed key, and
                    // the result r is tested directly as a bool while also carrying ErrorMsg for
                    // the failure branch.
                    AnimalAvatar.Create(config, _assetManager, (animal, r) =>
                    {
                        if (r)
                        {
                            animal.SetCollider(ColliderType);
                            var go = animal.gameObject;

                            // The IK manager is made from the skeleton's IK config, and its grounder and
                            // limb IK components are switched on here. A skeleton without IK config
                            // gives an avatar without IK.
                            GenerateIk(animal);
                            if (animal.IKManager != null)
                            {
                                // Every QuarGrounder controller is cast to
                                // IKQuarGrounderController and its grounder component enabled, and
                                // every LimbIK controller is cast to IKLimbController and its limb
                                // IK enabled.
                                var controllers =
                                    animal.IKManager.GetIKControllersByType(IKControllerType.QuarGrounder);
                                for (int i = 0; i < controllers.Count; i++)
                                {
                                    ((IKQuarGrounderController) controllers[i]).animalGrounderIk.enabled = true;
                                }
                                
                                var controllers2 =
                                    animal.IKManager.GetIKControllersByType(IKControllerType.LimbIK);
                                for (int i = 0; i < controllers2.Count; i++)
                                {
                                    ((IKLimbController) controllers2[i]).limbIk.enabled = true;
                                }
                            }

                            // The first resID recorded for a GameObject is kept; a repeated object
                            // does not overwrite it.
                            if (!_objectDict.ContainsKey(go))
                            {
                                _objectDict.Add(go,resID);
                            }

                            // Success is reported through CoroutineHelper.Instance.Invoke, while
                            // the failure paths call loadFinished directly inside the callback.
                            CoroutineHelper.Instance.Invoke(()=>{ loadFinished?.Invoke(true,go); });

                        }
                        else
                        {
                            Debug.LogError("Animal Create Error:" + r.ErrorMsg);
                            loadFinished?.Invoke(false, null);
                        }
                    }, new ProgressAction(loadProgress,"Animal_Loading_Progress"));
                }
                else
                {
                    Debug.LogError("AnimalConfig Download Error:" + resID);
                    loadFinished?.Invoke(false,null);
                }
            },null);
        }

        /// <summary>
        /// Only a null avatar or a null SkeletonCfg returns early; a null ikConfig is logged and
        /// still passed on to CreateIK.
        /// </summary>
        public void GenerateIk(AnimalAvatar animalAvatar)
        {
            if (animalAvatar == null)
            {
                Debug.Log("animalAvatar is null");
                return;
            }

            if (animalAvatar.SkeletonCfg == null)
            {
                Debug.Log("animalAvatar SkeletonCfg is null");
                return;
            }

            if (animalAvatar.SkeletonCfg.ikConfig == null)
            {
                Debug.Log("ikConfig is null");
            }
            
           
            AnimalAvatar.CreateIK(animalAvatar, animalAvatar.SkeletonCfg.ikConfig);
        }

        /// <summary>
        /// Returns null when the GameObject is null or destroyed or has no AnimalAvatar component,
        /// and otherwise returns a new proxy on every call.
        /// </summary>
        public AnimalProxy GetAnimalProxy(GameObject go)
        {
            if (go)
            {
                var animal = go.GetComponent<AnimalAvatar>();
                if (animal)
                {
                    return new AnimalProxy(animal);
                }
            }

            return null;
        }

        public void Initialize(object parameter)
        {
            Debug.Log("<color=yellow>Animal Factory Initialize</color>");
        }
    }

    /// <summary>
    /// Stores the avatar given to its constructor and forwards texture replacement, playback and
    /// state queries straight to it.
    /// </summary>
    public class AnimimalProxy
    {
        private AnimalAvatar _avater;

        public AnimimalProxy(AnimalAvatar avater)
        {
            _avater = avater;
        }
        
        /// <summary>
        /// 动物的部通道换贴图名
        /// </summary>
        public string[] ReplaceableTextureProperties => _avater.ReplaceableTextureProperties;

        /// <summary>
        /// 替换动物部通道贴图
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="texture"></param>
        /// <returns></returns>
        public bool RepelaceTexture(string propertyName, Texture2D texture)
        {
            return _avater.ReplaceTexture(propertyName,texture);
        }

        /// <summary>
        /// 播放动物动作
        /// </summary>
        /// <param name="stateName"></param>
        /// <param name="once"></param>
        /// <param name="blend"></param>
        /// <param name="onEndFrame"></param>
        /// <returns></returns>
        public bool Play(string stateName,bool once = false, bool blend = true, Action<string> onEndFrame = null)
        {
            return _avater.Play(stateName,once,blend,onEndFrame);
        }
        
        /// <summary>
        /// 使用动作文件播放动物动作
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="once"></param>
        /// <param name="blend"></param>
        /// <param name="onEndFrame"></param>
        /// <returns></returns>
        public bool PlayWithId(string resId,bool once = false, bool blend = true, Action<string> onEndFrame = null)
        {
            return _avater.PlayWithId(resId,once,blend,onEndFrame);
        }

        /// <summary>
        /// 获取动物动作信息
        /// </summary>
        /// <returns></returns>
        public AnimalStateInfo[] GetAnimalStateInfo()
        {
            return _avater.AnimalStates;
        }
    }
    
    
    /// <summary>
    /// Holds one AnimalAvatar and exposes editing calls on it; most members dereference the avatar
    /// directly, so they need it to be present.
    /// </summary>
    public class AnimalProxy
    {
        private AnimalAvatar _avater;

        public AnimalProxy(AnimalAvatar avater)
        {
            _avater = avater;
        }
        /// <summary>
        /// Uses Unity's overloaded null check, so this turns false once the wrapped avatar has been
        /// destroyed as well as when it was never set.
        /// </summary>
        public bool IsAnimalAlive => _avater != null;

        /// <summary>
        /// 动物的部通道换贴图名
        /// </summary>
        public string[] ReplaceableTextureProperties => _avater.ReplaceableTextureProperties;

        /// <summary>
        /// 替换动物部通道贴图
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="texture"></param>
        /// <returns></returns>
        public bool ReplaceTexture(string propertyName, Texture2D texture)
        {
            return _avater.ReplaceTexture(propertyName, texture);
        }

        /// <summary>
        /// 播放动物动作
        /// </summary>
        /// <param name="stateName"></param>
        /// <param name="once">不变</param>
        /// <param name="blend">混合淡入</param>
        /// <param name="onEndFrame"></param>
        /// <returns></returns>
        public bool Play(string stateName, bool once = false, bool blend = true, Action<string> onEndFrame = null)
        {
            return _avater.Play(stateName, once, blend, onEndFrame);
        }

        /// <summary>
        /// 使用动作文件播放动物动作
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="once">不变</param>
        /// <param name="blend">混合淡入</param>
        /// <param name="onEndFrame"></param>
        /// <returns></returns>
        public bool PlayWithId(string resId, bool once = false, bool blend = true, Action<string> onEndFrame = null)
        {
            return _avater.PlayWithId(resId, once, blend, onEndFrame);
        }

        /// <summary>
        /// 获取动物动作信息
        /// </summary>
        /// <returns></returns>
        public AnimalStateInfo[] GetAnimalStateInfo()
        {
            return _avater.AnimalStates;
        }
        
        /// <summary>
        /// 替换动物蒙皮部件
        /// </summary>
        /// <param name="skinName">部件蒙皮名</param>
        /// <param name="partName">部件名称，如Body</param>
        public void ChangeSkin(string skinName, string partName, Action<AsyncResult> completeCb = null)
        {
            // Looks the part up by Name in skinPartResList, then the skin option by Name within
            // that part; with duplicate names the first match wins. The option's Guid, not its
            // name, is what reaches the avatar.
            var sprConfig = _avater.AnimalResCfg.skinPartResList.FirstOrDefault(spr => spr.Name == partName);
            if (sprConfig == null)
            {
                completeCb?.Invoke(AsyncResult.GetFailed("No Found Part: " + partName));
                return;
            }

            // An unknown skin name reports the same message text as an unknown part, naming the
            // part.
            var sokConfig = sprConfig.SkinOptionList.FirstOrDefault(so => so.Name == skinName);
            if (sokConfig == null)
            {
                completeCb?.Invoke(AsyncResult.GetFailed("No Found Part: " + partName));
                return;
            }

            _avater.ChangeSkin(sokConfig.Guid, partName, completeCb);
        }

        /// <summary>
        /// 部件名称列表，如Body
        /// </summary>
        /// <returns></returns>
        public string[] GetPartNames()
        {
            // Returns names in the order of skinPartResList; these are the partName values
            // ChangeSkin and GetPartSkinNames accept.
            return _avater.AnimalResCfg.skinPartResList.Select(spr => spr.Name).ToArray();
        }

        /// <summary>
        /// 部件所有节点名称列表
        /// </summary>
        /// <param name="partName"></param>
        /// <returns></returns>
        public string[] GetPartSkinNames(string partName)
        {
            var part = _avater.AnimalResCfg.skinPartResList.FirstOrDefault(spr => spr.Name == partName);
            // Returns null, not an empty array, when no part has the given name.
            return part?.SkinOptionList.Select(so => so.Name).ToArray();
        }

        /// <summary>
        /// 花纹资源文件
        /// </summary>
        /// <returns></returns>
        public DecalPartResourceConfig[] GetDecalPartResourceConfigs()
        {
            return _avater.AnimalResCfg.decalPartResourceList;
        }
        
        /// <summary>
        /// 花纹层
        /// </summary>
         public IDecalController DecalController => _avater.DecalController;

        /// <summary>
        /// 材质部件列表
        /// </summary>
        public List<IMaterialController> MaterialControllerList => _avater.MaterialControllerList;

        /// <summary>
        /// 准备插槽数据
        /// </summary>
        /// <param name="onComplete"></param>
        public void PrepareSlotItemConfigs(Action<AsyncResult> onComplete = null)
        {
            _avater.PrepareSlotItemConfigs(onComplete);
        }

        /// <summary>
        /// 换插槽操作
        /// </summary>
        /// <param name="slotItem">换什么，如BodyDecal</param>
        /// <param name="slotPart">插槽类别文件，如饰品</param>
        /// <param name="slotCategory">插件类型子目录如 头饰</param>
        /// <param name="completeCb"></param>
        public void ChangeSlot(SlotItem slotItem, SlotPartResourceConfig slotPart, SlotCategory slotCategory, Action<AsyncResult<SlotController.SlotStore>> completeCb = null)
        {
            // The slot path is built as part name, a slash, then category name, so part
            // "Accessories" with category "Head" gives "Accessories/Head". The category's material
            // list is applied along with the item.
            _avater.ChangeSlot(slotItem.Guid, $"{slotPart.Name}/{slotCategory.Name}", slotItem.Slot, slotCategory.config.MaterialList, (store, slotItemLoadSucc, materialSucc) =>
            {
                // The item-load failure is checked first, so when both the item and its materials
                // fail, only the item-load message is reported.
                if (!slotItemLoadSucc)
                {
                    completeCb?.Invoke(AsyncResult<SlotController.SlotStore>.GetFailed("插槽物体加载失败, 缺失资源或加载超时"));
                    return;
                }
                if (!materialSucc)
                {
                    completeCb?.Invoke(AsyncResult<SlotController.SlotStore>.GetFailed("材质应用失败, 缺失材质资源或加载超时"));
                    return;
                }
                completeCb?.Invoke(AsyncResult<SlotController.SlotStore>.GetSuccess(store));
            });
        }

        /// <summary>
        /// 获取插槽类别，如饰品
        /// </summary>
        /// <returns></returns>
        public SlotPartResourceConfig[] GetSlotParts()
        {
            return _avater.AnimalResCfg.slotPartList;
        }

        /// <summary>
        /// 设置射线碰撞
        /// </summary>
        /// <param name="type"></param>
        public void SetCollider(ColliderType type)
        {
            _avater.SetCollider(type);
        }
        
        /// <summary>
        /// 插槽内容列表
        /// </summary>
        /// <returns></returns>
        public ICollection<SlotController.SlotStore> GetSlotStores()
        {
            // Returns null when the avatar has no SlotController.
            return _avater.SlotController?.slots;
        }

        /// <summary>
        /// Builds a new list on every read, so adding to or removing from the returned list does
        /// not change the controller's own collection.
        /// </summary>
        public List<IMaterialController> SlotMaterialControllerList => _avater.SlotController.materialControllers.ToList();

        /// <summary>
        /// 射线点击插槽物体
        /// </summary>
        /// <param name="ray"></param>
        /// <returns></returns>
        public SlotController.SlotStore RaycastSlotStore(Ray ray)
        {
            // Returns null when there is no SlotController; otherwise the hit is decided by
            // RayItem.
            return _avater.SlotController?.RayItem(ray);
        }
    }
}
