/*
 * Builds and drives an animal avatar: a cloned skeleton object with a combined skinned mesh,
 * per-part materials, decals, slot items, animation and audio clips, adjustable body parts and
 * generated colliders. The static Create overloads chain ordered asynchronous stages. CreateAvatar
 * loads the skeleton, its XML config and the animation and audio clips, then instantiates the
 * object; the resource config is resolved next; finally SetAnimalConfig loads skins, DMaps,
 * materials, decals and slot items before showing the mesh. Later edits such as ChangeSkin,
 * ChangeSlot, SetAdjust, Play and ReplaceTexture work on the same shared state: _animalCfg, which
 * AnimalCfg returns with live adjust values and decal layers, and _materialControllerList, which
 * feeds the decal controller and the combined skin. LateUpdate ticks the skeleton and IK each
 * frame, and OnDestroy releases materials, the combined skin and every asset the loader recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AnimalEditor.Avatar.Slot;
using AnimalEditor.Common;
using AnimalEditor.IK;
using AnimalEditor.IK.Controllers;
using UnityEngine;

namespace AnimalEditor.Avatar
{
    public partial class AnimalAvatar : IAnimalController
    {
        #region Private Fields 
        /// <summary>
        /// Every material controller currently applied to the avatar, across all skin parts.
        /// SetAnimalConfig and ChangeSkin hand its materials to the decal controller. The
        /// material-only reload copies them onto the combined skin, ReplaceTexture searches it by
        /// name, and OnDestroy clears each entry.
        /// </summary>
        private readonly List<IMaterialController> _materialControllerList = new List<IMaterialController>();
        /// <summary>
        /// Maps a skin part name to the controllers loaded for that part. Each list is a subset of
        /// _materialControllerList, so ChangeSkin can pull one part's old controllers out of the
        /// shared list without touching the other parts. It is emptied on each full skin or
        /// material reload in SetAnimalConfig.
        /// </summary>
        private readonly Dictionary<string, List<IMaterialController>> _skinMaterialDict = new Dictionary<string, List<IMaterialController>>();

        /// <summary>
        /// Assigned by CreateAvatar, wrapping the IAssetManager given to Create. Every later load
        /// goes through it, and OnDestroy releases its referenced assets and then the loader
        /// itself.
        /// </summary>
        private AnimalAssetManager _loader;
        private AnimalResourceConfig _animalResCfg;
        /// <summary>
        /// The configuration currently applied. SetAnimalConfig swaps it in before its loads start,
        /// Play and ChangeSkin write the chosen state and skin index back into it, and ChangeSlot
        /// edits its SlotParts array.
        /// </summary>
        private AnimalConfig _animalCfg;

        /// <summary>
        /// Exists only when the skeleton config defines a DMap part. It is added to the skeleton as
        /// an adjustable part and passed to CombinedSkin when that is first built.
        /// </summary>
        private DMapPart _dMapPart;
        private Skeleton _skeleton;
        /// <summary>
        /// Created by the first successful skin load in SetAnimalConfig and reused afterwards;
        /// ChangeSkin combines into this same instance.
        /// </summary>
        private CombinedSkin _combinedSkin;
        /// <summary>
        /// Created lazily, either by SetAnimalConfig (only when the skeleton config has a slot
        /// definition) or by ChangeSlot.
        /// </summary>
        private SlotController _slotController;

        private AnimatorController _animationController;
        private IKManager _ikManager;
        /// <summary>
        /// Created by the first LoadDecal once the DecalCombine shader has loaded; later decal
        /// loads release the same instance and refill it.
        /// </summary>
        private IDecalController _decalController;
        #endregion

        #region Private Properties
        /// <summary>
        /// Null until a resource config has been assigned; ReplaceTexture and
        /// ReplaceableTextureProperties treat that as having no replaceable textures.
        /// </summary>
        private ReplaceableTextureProperty[] ReplaceableTexturePropertyList
        {
            get
            {
                return _animalResCfg?.replaceableTexturePropertyList;
            }
        }
        #endregion

        #region Override Members

        #region PropertiesMembers

        /// <summary>
        /// Rebuilt on every read. When a skeleton exists, AdjustDataList is overwritten with one
        /// entry per skeleton part holding its current value. DecalLayers is replaced by the decal
        /// controller's live layers. The returned object is _animalCfg itself, so it reflects edits
        /// made through SetAdjust or the decal controller.
        /// </summary>
        public override AnimalConfig AnimalCfg
        {
            get
            {
                if (_skeleton != null)
                {
                    List<AdjustData> adjustDataList = new List<AdjustData>();
                    foreach (var partName in _skeleton.Parts)
                    {
                        adjustDataList.Add(new AdjustData { AdjustName = partName, Rate = _skeleton.GetPart(partName).Value });
                    }
                    _animalCfg.AdjustDataList = adjustDataList.ToArray();
                }

                if (_decalController != null)
                {
                    _animalCfg.DecalLayers = _decalController.DecalInfos;
                }

                return _animalCfg;
            }
        }

        public SkeletonConfig SkeletonCfg { get { return _skeletonCfg; } }

        public override AnimalResourceConfig AnimalResCfg { get { return _animalResCfg; } }

        public override SkinnedMeshRenderer CombineMesh { get { return _combinedSkin.SkinMesh; } }

        public override IDecalController DecalController { get { return _decalController; } }

        public override List<IMaterialController> MaterialControllerList { get { return _materialControllerList; } }

        public SlotController SlotController { get { return _slotController; } }

        public IKManager IKManager { get { return _ikManager; } }

        /// <summary>
        /// Builds a new set on each call: one pair per skeleton group, keyed by group name, whose
        /// set holds the names of that group's parts. The inner set is filled after the pair is
        /// added; the pair holds a reference to it, so callers see the filled contents.
        /// </summary>
        public override HashSet<KeyValuePair<string, HashSet<string>>> AdjustGroup
        {
            get
            {
                HashSet<KeyValuePair<string, HashSet<string>>> adjustGroup = new HashSet<KeyValuePair<string, HashSet<string>>>();
                foreach (var groupName in _skeleton.Groups)
                {
                    var group = new HashSet<string>();
                    adjustGroup.Add(new KeyValuePair<string, HashSet<string>>(groupName, group));
                    foreach (var adjust in _skeleton.GetParts(groupName))
                    {
                        group.Add(adjust.Name);
                    }
                }
                return adjustGroup;
            }
        }

        /// <summary>
        /// Returns an empty array rather than null before the skeleton exists.
        /// </summary>
        public override string[] AdjustNames { get { if (_skeleton == null) { return new string[0]; } return _skeleton.Parts; } }

        public override string[] AnimationStateNames { get { return _animationStateNames; } }

        public override AnimalStateInfo[] AnimalStates { get { return _animalStates; } }

        public override string[] IndependentAudioNames { get { return _independentAudioNames; } }

        /// <summary>
        /// Returns the configured DefaultState if set. Otherwise it falls back to the name of the
        /// first AmtState, and returns null when neither exists. For example, a null DefaultState
        /// with AmtStates [Idle, Walk] yields "Idle".
        /// </summary>
        public override string CurrentAnimationStateNames
        {
            get
            {
                if (_animalCfg != null && _animalCfg.AnimationConfig != null)
                {
                    if (_animalCfg.AnimationConfig.DefaultState != null)
                    {
                        return _animalCfg.AnimationConfig.DefaultState;
                    }
                    else if (_animalCfg.AnimationConfig.AmtStates != null && _animalCfg.AnimationConfig.AmtStates.Length > 0 && _animalCfg.AnimationConfig.AmtStates[0] != null)
                    {
                        return _animalCfg.AnimationConfig.AmtStates[0].Name;
                    }
                }

                return null;
            }
        }

        public override IAnimationController AnimationController { get { return _animationController; } }

        /// <summary>
        /// Null without a resource config; otherwise the Name of each replaceable texture property
        /// in config order. These are the names ReplaceTexture accepts.
        /// </summary>
        public override string[] ReplaceableTextureProperties
        {
            get
            {
                var rtList = ReplaceableTexturePropertyList;
                if (rtList == null)
                {
                    return null;
                }
                return rtList.Select((p) => p.Name).ToArray();
            }
        }

        private string[] _animationStateNames;

        private AnimalStateInfo[] _animalStates;

        private string[] _independentAudioNames;

        #endregion

        #region Override Functions


        /// <summary>
        /// Returns the part's current value, or -1 when the skeleton has no part by that name.
        /// </summary>
        public override float GetAdjust(string adjustName)
        {
            var part = _skeleton.GetPart(adjustName);
            if (part != null)
            {
                return part.Value;
            }
            return -1f;
        }

        /// <summary>
        /// Clamps to the 0..1 range before storing, so 1.3 becomes 1 and -0.2 becomes 0. For an
        /// unknown part name nothing changes and the method returns false.
        /// </summary>
        public override bool SetAdjust(string adjustName, float value)
        {
            var part = _skeleton.GetPart(adjustName);
            if (part != null)
            {
                part.Value = Mathf.Clamp01(value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Nothing is recorded unless the controller accepts the state. When it does and a config
        /// with an AnimationConfig exists, the state becomes DefaultState, so a saved AnimalCfg
        /// restarts in the last played state, and onEndFrame replaces the previous finish callback.
        /// OnAnimationStart fires for any accepted play.
        /// </summary>
        public override bool Play(string stateName, bool once = false, bool blend = true, Action<string> onEndFrame = null)
        {
            if (_animationController.Play(stateName, once, blend))
            {
                if (_animalCfg != null && _animalCfg.AnimationConfig != null)
                {
                    _animalCfg.AnimationConfig.DefaultState = stateName;
                    _animationController.OnAnimationFinish = onEndFrame;
                }
                OnAnimationStart?.Invoke();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same flow as Play, but the controller resolves a clip id to a state name; a null or
        /// empty name means nothing played and false is returned.
        /// </summary>
        public override bool PlayWithId(string clipId, bool once = false, bool blend = true, Action<string> onEndFrame = null)
        {
            var name = _animationController.PlayWithId(clipId, once, blend);
            if (!string.IsNullOrEmpty(name))
            {
                _animalCfg.AnimationConfig.DefaultState = name;
                _animationController.OnAnimationFinish = onEndFrame;
                OnAnimationStart?.Invoke();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Swaps the skin of one part at runtime. It loads the model by guid and looks up the part,
        /// and the skin's index within it, in _animalCfg. That index is recorded as the part's
        /// current skin. The skin's DMaps and materials are then loaded, and the new mesh is
        /// combined into the combined skin at the part's index.
        /// </summary>
        public override void ChangeSkin(string skinGuid, string part, Action<AsyncResult> completeCb = null)
        {
            if (_animalCfg == null)
            {
                if (completeCb != null)
                {
                    completeCb(AsyncResult.GetFailed("Missing AnimalCfg! "));
                }
                return;
            }
            _loader.Load(AnimalAssetType.ModelSkin, skinGuid, part, partObj =>
            {
                var skinGo = (partObj as LoadAssetInfo).Asset as GameObject;
                if (skinGo)
                {
                    var skinSkinMesh = skinGo.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (skinSkinMesh)
                    {
                        AnimalSkinPart skinPart;
                        // partIdx is the position in the combined skin that Combine replaces;
                        // skinPart comes back null when _animalCfg has no part with this name.
                        int partIdx = _animalCfg.GetPartByName(part, out skinPart);
                        if (skinPart == null)
                        {
                            Debug.Log("No Found Part: " + part);
                            return;
                        }

                        int skinindex = skinPart.GetSkinIndexByGuid(skinGuid);
                        if (skinindex < 0)
                        {
                            Debug.Log("No Found Skin: " + skinGuid);
                            return;
                        }

                        // skinPart.Current, which supplies the DMap names and MaterialSet used
                        // below, is read after this assignment.
                        skinPart.CurrentIndex = skinindex;
                        // This skin's controllers are collected in their own list. Once the skin
                        // is combined, they replace the part's previous controllers in the shared
                        // list.
                        var partMatCtrlList = new List<IMaterialController>();
                        var skinAsset = new SkinAsset
                        {
                            skinMesh = skinSkinMesh,
                            guid = skinGuid
                        };

                        // Completion handler for this skin's loads: the DMap task plus one task
                        // per material item.
                        var asyncSpawn = new AsyncSpawn((result) =>
                        {
                            if (result)
                            {
                                // The materials are taken from this part's list after every load
                                // has finished.
                                skinAsset.materials = partMatCtrlList.ToArray();
                                try
                                {
                                    // If Combine throws, completeCb receives only the failure.
                                    _combinedSkin.Combine(partIdx, skinAsset);
                                }
                                catch (Exception e)
                                {
                                    if (completeCb != null)
                                    {
                                        completeCb(AsyncResult.GetFailed(string.Format("Combin Skin Error: {0}", e.Message)));
                                    }
                                    return;
                                }

                                List<IMaterialController> oldMatCtrlList;
                                // The part's previous controllers are removed from the shared
                                // list, and the same dictionary list object is refilled with the
                                // new ones. A part seen for the first time gets a new list. In
                                // both cases the new controllers are then appended to the shared
                                // list.
                                if (_skinMaterialDict.TryGetValue(skinPart.Name, out oldMatCtrlList))
                                {
                                    _materialControllerList.RemoveAll(oldMatCtrlList.Contains);
                                    oldMatCtrlList.Clear();
                                    oldMatCtrlList.AddRange(partMatCtrlList);
                                }
                                else
                                {
                                    _skinMaterialDict.Add(skinPart.Name, new List<IMaterialController>(partMatCtrlList));
                                }
                                _materialControllerList.AddRange(partMatCtrlList);

                                // The decal controller is given the whole material list again, not
                                // just this part's, before repainting.
                                _decalController.ClearMaterial();
                                _decalController.AddMaterial(_materialControllerList.Select((matCtrl) => matCtrl.Material));
                                _decalController.Repaint(false);
                            }
                            if (completeCb != null)
                            {
                                completeCb(result);
                            }
                        });

                        // Fills skinAsset's thin and fat DMaps for the newly chosen skin; no
                        // progress callback is passed.
                        asyncSpawn.Add((cb) =>
                        {
                            LoadDmap(skinPart.Current, skinAsset, cb, null);
                        });

                        foreach (var matItem in skinPart.Current.MaterialSet)
                        {
                            asyncSpawn.Add((skinCb) =>
                            {
                                // Each controller joins partMatCtrlList before Apply is called, so
                                // the list follows MaterialSet order; a failed apply becomes a
                                // failure naming the material.
                                var matCtrl = new MaterialController(matItem, _loader);
                                partMatCtrlList.Add(matCtrl);
                                matCtrl.Apply((result) =>
                                {
                                    skinCb?.Invoke(result ? AsyncResult.Success : AsyncResult.GetFailed(string.Format("Apply Material\"{0}\"Error: {1}", matCtrl.MaterialData.Name, result.ErrorMsg)));
                                }, null);
                            });
                        }

                        asyncSpawn.Do();
                        return;
                    }
                    // Reached when the loaded object has no SkinnedMeshRenderer in its children.
                    // It logs, then falls through to the failure callback below.
                    Debug.LogErrorFormat("Load Resource{0} isn't Skin, Object Name is: {1}", skinGuid, skinGo.name);
                }
                // This is also the path when the load produced no GameObject.
                completeCb?.Invoke(AsyncResult.GetFailed(string.Format("Switch Skin Failed, Load {0} Failed! ", skinGuid)));
            }, null);
        }

        #endregion
        #endregion

        #region Unity Events
        /// <summary>
        /// LateUpdate runs after Unity's animation update in each frame, so the skeleton Tick and
        /// then the IK pass act on this frame's animated pose.
        /// </summary>
        public void LateUpdate()
        {
            if (_skeleton != null)
            {
                _skeleton.Tick();
            }
            if (IKManager)
                IKManager.LateUpdate0();
        }

        /// <summary>
        /// Teardown order: material controllers are cleared first, then the combined skin. Each
        /// cached asset the loader recorded is then released by guid and type, and finally the
        /// loader itself.
        /// </summary>
        private void OnDestroy()
        {
            //destroy material asset
            if (_materialControllerList != null)
            {
                for (var i = 0; i < _materialControllerList.Count; i++)
                {
                    _materialControllerList[i].Clear();
                }
            }

            if (_combinedSkin != null)
            {
                _combinedSkin.Clear();
            }

            if (_loader != null)
            {
                for (int i = 0; i < _loader.ReferenceAssetInfoList.Count; i++)
                {
                    _loader.ReleaseAssetCache(_loader.ReferenceAssetInfoList[i].Guid, _loader.ReferenceAssetInfoList[i].Type);
                }
                _loader.Release();
            }
        }
        #endregion

        #region Other Methods
        private void LoadAsset()
        {

        }
        #endregion

        #region Static Members
        /// <summary>
        /// Wraps one weighted step of progressAction as a queue task. The task starts the progress
        /// async and reports success when that signals completion. Each call with weight 1 adds one
        /// step to the overall progress.
        /// </summary>
        private static AsyncQueueCallback GetProgressAction(ProgressAction progressAction, float weight)
        {
            Action<Action> progressAsync = progressAction.GetProgressAsync(weight);
            return new AsyncQueueCallback((cb) =>
            {
                if (progressAsync != null)
                {
                    progressAsync(() => { cb(AsyncResult.Success); });
                }
            });
        }

        /// <summary>
        /// 创建 Avatar 对象（异步）
        /// </summary>
        /// <param name="skeletonGuid">骨架资源的 Guid</param>
        /// <param name="amtStates">动物的动作状态列表</param>
        /// <param name="indepentAudioInfos">独立音频资源列表(array)</param>
        /// <param name="loader">资源加载器</param>
        /// <param name="completeCallback">创建完成的回调</param>
        /// <param name="progressAction">进度条回调</param>
        private static void CreateAvatar(string skeletonGuid, AmtState[] amtStates, AudioInfo[] indepentAudioInfos, IAssetManager loader, Action<AsyncResult<AnimalAvatar>> completeCallback, ProgressAction progressAction)
        {
            // These locals are shared by the load tasks below, which fill them in as their loads
            // finish; the completion handler reads them to assemble the avatar.
            GameObject skeletonObj = null;
            SkeletonConfig skeletonCfg = null;
            ClipInfo[] clipInfos = null;
            ClipAudioInfo[] indepentClipAudioInfos = null;
            AnimalAvatar avatar = null;
            AnimalAssetManager assetManager = new AnimalAssetManager(loader);
            // On success, the loaded skeleton prefab is cloned and an AnimalAvatar component is
            // added to the clone. The loader, skeleton config, animator controller, state lists
            // and independent audio names are then filled in. A Skeleton built from the config's
            // part setup is rooted at the new object, with the DMap part added if the config
            // defines one. An exception in that setup ends creation with a failure carrying its
            // message.
            var asyncSpawn = new AsyncSpawn((result) =>
            {
                if (result.IsSuccess)
                {
                    // The avatar lives on a clone, so the loaded skeleton asset itself never gets
                    // the component.
                    var skeletonGo = UnityEngine.Object.Instantiate(skeletonObj);
                    avatar = skeletonGo.AddComponent<AnimalAvatar>();
                    avatar._loader = assetManager;
                    avatar._skeletonCfg = skeletonCfg;
                    avatar._animationController = new AnimatorController(skeletonGo, clipInfos, indepentClipAudioInfos);
                    // Both arrays keep amtStates order; _animalStates pairs each state's guid with
                    // its name.
                    avatar._animationStateNames = amtStates.Select((state) => state.Name).ToArray();
                    avatar._animalStates = amtStates.Select(state => new AnimalStateInfo { Guid = state.Guid, StateName = state.Name }).ToArray();
                    // With no independent audios, _independentAudioNames stays null.
                    if (indepentAudioInfos != null)
                    {
                        avatar._independentAudioNames = indepentAudioInfos.Select(audio => audio.Name).ToArray();
                    }

                    // Parts listed in the skeleton config become adjustable through GetAdjust and
                    // SetAdjust once the root is set.
                    avatar._skeleton = new Skeleton(avatar._skeletonCfg.animalPartCfg);
                    try
                    {
                        avatar._skeleton.SetRoot(avatar.transform);

                        if (avatar._skeletonCfg.animalPartCfg.DMapPart != null)
                        {
                            avatar._dMapPart = new DMapPart(avatar._skeletonCfg.animalPartCfg.DMapPart);
                            avatar._skeleton.AddPart(avatar._dMapPart);
                        }
                    }
                    catch (Exception e)
                    {
                        completeCallback(AsyncResult<AnimalAvatar>.GetFailed(e.Message));
                        Debug.LogError("completeCallback.Invoke(AsyncResult<AnimalAvatar>.GetFailed(e.Message))");
                        return;
                    }

                    if (completeCallback != null)
                    {
                        completeCallback(AsyncResult<AnimalAvatar>.GetSuccess(avatar));
                    }
                }
                else
                {
                    completeCallback(AsyncResult<AnimalAvatar>.GetFailed(result.ErrorMsg));
                }
            });

            asyncSpawn.Add((cb) =>
            {
                // The skeleton load fails this task when the asset isn't a GameObject.
                assetManager.Load(AnimalAssetType.Skeleton, skeletonGuid, (asset) =>
                {
                    skeletonObj = (asset as LoadAssetInfo).Asset as GameObject;
                    if (skeletonObj == null)
                    {
                        cb(AsyncResult.GetFailed("Load Skeleton Failed! "));
                        return;
                    }

                    cb(AsyncResult.Success);

                }, null);
            });

            // Progress steps, each of weight 1: one after the skeleton, one after its config, one
            // per animation state, one after all states, and one after the independent audios when
            // any exist. For example, three states plus audios give 2 + 3 + 1 + 1 = 7 steps.
            if (progressAction != null)
            {
                asyncSpawn.Add(GetProgressAction(progressAction, 1f));
            }

            asyncSpawn.Add((cb) =>
            {
                // The skeleton config is fetched with the same guid as the skeleton, as a separate
                // asset type holding XML text. An empty text and a parse exception each fail this
                // task, with different messages.
                assetManager.Load(AnimalAssetType.SkeletonConfig, skeletonGuid, (asset) =>
                {

                    var skeletonCfgStr = (asset as LoadAssetInfo)?.Asset as string;
                    if (string.IsNullOrEmpty(skeletonCfgStr))
                    {
                        cb(AsyncResult.GetFailed(string.Format("Load Skeleton Config \"{0}\" Failed! ", skeletonGuid)));
                    }
                    else
                    {
                        try
                        {
                            skeletonCfg = SkeletonConfig.LoadFormXml(skeletonCfgStr);
                            cb(AsyncResult.Success);

                        }
                        catch (Exception e)
                        {
                            cb(AsyncResult.GetFailed(string.Format("Parse Skeleton Config \"{0}\" Error: ", skeletonGuid) + e.Message));
                        }
                    }
                }, null);
            });
            if (progressAction != null)
            {
                asyncSpawn.Add(GetProgressAction(progressAction, 1f));
            }

            // clipInfos is sized up front and each task writes only its own index, so the array
            // lines up with amtStates.
            clipInfos = new ClipInfo[amtStates.Length];
            for (int stateIdx = 0; stateIdx < amtStates.Length; stateIdx++)
            {
                var amt = amtStates[stateIdx];
                // stateIdx is a single variable shared by every iteration of the for loop. Without
                // this copy, each task's lambda would read its final value instead of its own
                // index.
                var index = stateIdx;
                var amtName = amt.Name;
                asyncSpawn.Add((cb) =>
                {
                    assetManager.Load(AnimalAssetType.AnimationClip, amt.Guid, (asset) =>
                    {
                        var AnimationClip = (asset as LoadAssetInfo).Asset as AnimationClip;

                        if (AnimationClip == null)
                        {
                            cb(AsyncResult.GetFailed(string.Format("Load AnimationClip \"{0}\" Failed! guid: \"{1}\"", amt.Name, amt.Guid)));
                        }
                        else
                        {
                            // The clip is renamed to its state name and stored. The state's audio
                            // layers are then loaded, and this task reports success only after
                            // they are attached to its ClipInfo.
                            AnimationClip.name = amtName;
                            clipInfos[index] = new ClipInfo() { guid = amt.Guid, clip = AnimationClip };
                            LoadAudioClip(amt, assetManager, (audiosList) =>
                            {
                                clipInfos[index].audioLayers = audiosList;
                                cb(AsyncResult.Success);
                            });
                        }
                    }, null);

                });
                if (progressAction != null)
                {
                    asyncSpawn.Add(GetProgressAction(progressAction, 1f));
                }
            }

            if (progressAction != null)
            {
                asyncSpawn.Add(GetProgressAction(progressAction, 1f));
            }

            if (indepentAudioInfos != null && indepentAudioInfos.Length > 0)
            {
                // Created only when there is at least one independent audio; otherwise it stays
                // null and is passed as null to AnimatorController.
                indepentClipAudioInfos = new ClipAudioInfo[indepentAudioInfos.Length];
                for (int i = 0; i < indepentAudioInfos.Length; i++)
                {
                    // The same per-iteration copy as for the states, since i is shared by every
                    // iteration.
                    var index = i;
                    var audioInfo = indepentAudioInfos[i];
                    asyncSpawn.Add((cb) =>
                    {
                        assetManager.Load(AnimalAssetType.AudioClip, audioInfo.Guid, (asset) =>
                        {
                            var audio = (asset as LoadAssetInfo).Asset as AudioClip;
                            if (audio == null)
                            {
                                cb(AsyncResult.GetFailed(string.Format("Load AnimationClip \"{0}\" Failed! guid: \"{1}\"", audioInfo.Name, audioInfo.Guid)));
                            }
                            else
                            {
                                audio.name = audioInfo.Name;
                                // Copies every playback setting from the AudioInfo onto the clip
                                // entry, with the clip renamed to the configured name.
                                indepentClipAudioInfos[index] = new ClipAudioInfo()
                                {
                                    name = audio.name,
                                    audioClip = audio,
                                    delay = audioInfo.Delay,
                                    cutIn = audioInfo.CutIn,
                                    cutOut = audioInfo.CutOut,
                                    fadeIn = audioInfo.FadeIn,
                                    fadeOut = audioInfo.FadeOut,
                                    mute = audioInfo.Mute,
                                    byPassEffects = audioInfo.ByPassEffects,
                                    byPassListenerEffects = audioInfo.ByPassListenerEffects,
                                    byPassReverbZones = audioInfo.ByPassReverbZones,
                                    playOnAwake = audioInfo.PlayOnAwake,
                                    loop = audioInfo.Loop,
                                    priority = audioInfo.Priority,
                                    volume = audioInfo.Volume,
                                    pitch = audioInfo.Pitch,
                                    stereoPan = audioInfo.StereoPan,
                                    spatialBlend = audioInfo.SpatialBlend,
                                    reverbZoneMix = audioInfo.ReverbZoneMix,
                                    dopplerLevel = audioInfo.DopplerLevel,
                                    spread = audioInfo.Spread,
                                    volumeRolloff = audioInfo.VolumeRolloff,
                                    minDistance = audioInfo.MinDistance,
                                    maxDistance = audioInfo.MaxDistance,
                                };
                                cb(AsyncResult.Success);
                            }

                        }, null);
                    });
                }
                if (progressAction != null)
                {
                    asyncSpawn.Add(GetProgressAction(progressAction, 1f));
                }
            }

            asyncSpawn.Do();
        }

        /// <summary>
        /// 创建Animalavatar实例
        /// </summary>
        /// <param name="animalResourceCfg">动物模型配置</param>
        /// <param name="assetManager">资源加载器</param>
        /// <param name="completeCallback">回调函数</param>
        /// <param name="progressAction">进度条回调函数</param>
        /// <returns>创建过程终止方法</returns>
        public static Action Create(AnimalResourceConfig animalResourceCfg, IAssetManager assetManager, Action<AnimalAvatar, AsyncResult> completeCallback, ProgressAction progressAction)
        {
            // Captured by both stages and by the returned abort action. It is set when
            // CreateAvatar reports, and cleared again if the config conversion fails.
            AnimalAvatar animalAvatar = null;
            // Final handler: on success with a live avatar the resource config is assigned. The
            // callback runs in every case with whatever avatar remains, which is null after a
            // failed conversion.
            var asyncSequence = new AsyncSequence((result) =>
            {
                if (result.IsSuccess && animalAvatar)
                {
                    animalAvatar._animalResCfg = animalResourceCfg;
                }
                if (completeCallback != null)
                {
                    completeCallback(animalAvatar, result);
                }
            });

            // Each stage gets its own sub-progress of weight 1 under progressAction: one for
            // building the avatar, one for applying its settings.
            ProgressAction createProgress = null;
            if (progressAction != null)
            {
                createProgress = new ProgressAction(progressAction.GetProgressAction(1f), "Create Avatar Progress");
            }
            asyncSequence.Add((cb) =>
            {
                // The skeleton guid, states and independent audios come straight from the resource
                // config.
                CreateAvatar(animalResourceCfg.skeletonGuid, animalResourceCfg.AmtStates, animalResourceCfg.IndependentAudios, assetManager, (result) =>
                {
                    animalAvatar = result.Object;
                    cb(result);
                }, createProgress);
            });

            ProgressAction setProgress = null;
            if (progressAction != null)
            {
                setProgress = new ProgressAction(progressAction.GetProgressAction(1f), "Animal Setting Progress");
            }

            asyncSequence.Add(cb =>
            {
                // Converts the resource config into an AnimalConfig with the avatar's loader and
                // applies it. SetAnimalConfig's result becomes this stage's result.
                animalResourceCfg.ToAnimalConfig(animalAvatar._loader, (animalCfg, result) =>
                {
                    if (result.IsSuccess)
                    {
                        animalAvatar.SetAnimalConfig(animalCfg, cb, setProgress);
                    }
                    else
                    {
                        // On a conversion failure, the avatar is destroyed and the failure is
                        // passed to the sequence's own final callback.
                        Destroy(animalAvatar.gameObject);
                        animalAvatar = null;
                        cb(result);
                    }
                });
            });
            asyncSequence.Do();

            // The returned action aborts creation. It breaks the sequence and, in the break
            // callback, destroys any avatar made so far at once with DestroyImmediate.
            return () =>
            {
                asyncSequence.Break(() =>
                {
                    Debug.Log("Create Break:" + animalAvatar);
                    if (animalAvatar)
                    {
                        Debug.Log("To Destory animalAvatar Immediate");
                        DestroyImmediate(animalAvatar.gameObject);
                    }
                });
            };
        }

        /// <summary>
        /// yield return null resumes the coroutine on the next frame, so callback runs one frame
        /// after the coroutine starts.
        /// </summary>
        private static IEnumerator DelayOneFrame(Action callback)
        {
            yield return null;
            callback?.Invoke();
        }

        /// <summary>
        /// Creates an avatar from a saved AnimalConfig in four ordered stages. First the skeleton
        /// avatar is built; then the resource config is resolved; then the config derived from it
        /// is merged into animalCfg; finally the merged config is applied.
        /// </summary>
        public static Action Create(AnimalConfig animalCfg, IAssetManager assetManager, Action<AnimalAvatar, AsyncResult> completeCallback, ProgressAction progressAction)
        {
            AnimalAvatar animalAvatar = null;
            var asyncSequence = new AsyncSequence((result) =>
            {
                // On success the config is stored on the avatar; on failure the avatar is
                // destroyed and set to null. The callback is deferred one frame through
                // CoroutineHelper and DelayOneFrame.
                if (animalAvatar)
                {
                    if (result.IsSuccess)
                    {
                        animalAvatar._animalCfg = animalCfg;
                    }
                    else
                    {
                        // Rollback
                        Destroy(animalAvatar);
                        animalAvatar = null;
                    }
                    CoroutineHelper.Instance.StartCoroutine(DelayOneFrame(() =>
                    {
                        completeCallback?.Invoke(animalAvatar, result);
                    }));
                    if (animalAvatar)
                    {
                        // 这个必须放到 completeCallback 执行之后，不然一开始播放的状态无法触发 OnPlay event
                        // 因为 Unity 中，gameObject.SetActive 会导致所有 Awake 方法以及 OnEnable 方法会是同步执行的
                        // 导致在这个过程中的事件调用都无效了
                        animalAvatar.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Without an avatar the caller gets null and a failure; a result that would
                    // have reported success is replaced by "Avatar Lost!".
                    completeCallback?.Invoke(null, result ? AsyncResult.GetFailed("Avatar Lost!") : result);
                }
            });

            ProgressAction avatarProgress = null;
            if (progressAction != null)
            {
                // Sub-progress for the skeleton stage; the apply stage gets its own below.
                avatarProgress = new ProgressAction(progressAction.GetProgressAction(1f), "Create Skeleton Progress");
            }
            asyncSequence.Add((cb) =>
            {
                CreateAvatar(animalCfg.SkeletonGuid, animalCfg.AnimationConfig.AmtStates, animalCfg.IndependentAudios, assetManager, (result) =>
                {
                    animalAvatar = result.Object;
                    if (animalAvatar)
                    {
                        // 这个必须放到 completeCallback 执行之后，不然一开始播放的状态无法触发 OnPlay event
                        animalAvatar.gameObject.SetActive(false);
                    }
                    cb(result);
                }, avatarProgress);
            });

            //LoadAnimalResource
            asyncSequence.Add((cb) =>
            {
                // The resource config is resolved in this order: one already on the avatar, then
                // animalCfg.ResourceCfg, then an XML asset loaded by AnimalResourceGuid. With none
                // of these the stage fails.
                if (animalAvatar)
                {
                    if (animalAvatar._animalResCfg == null)
                    {
                        if (animalCfg.ResourceCfg != null)
                        {
                            animalAvatar._animalResCfg = animalCfg.ResourceCfg;
                            cb(AsyncResult.Success);
                        }
                        else if (!string.IsNullOrEmpty(animalCfg.AnimalResourceGuid))
                        {

                            animalAvatar._loader.Load(AnimalAssetType.Config, animalCfg.AnimalResourceGuid, (obj) =>
                            {
                                var resStr = (obj as LoadAssetInfo).Asset as string;
                                if (string.IsNullOrEmpty(resStr))
                                {
                                    cb(AsyncResult.GetFailed("Load AnimalResource Failed! "));
                                }
                                else if (animalAvatar)
                                {
                                    animalAvatar._animalResCfg = AnimalResourceConfig.LoadXml(resStr);
                                    cb(AsyncResult.Success);
                                }
                                else
                                {
                                    cb(AsyncResult.GetFailed("Avartar is null"));
                                }

                            }, null);
                        }
                        else
                        {
                            cb(AsyncResult.GetFailed("Can't found AnimalResourceConfig,(AnimalConfig.ResourceCfg and AnimalConfig.AnimalResourceGuid is null)"));
                        }
                    }
                    else
                    {
                        cb(AsyncResult.Success);
                    }

                }
                else
                {
                    cb(AsyncResult.GetFailed("Avartar is null"));
                }
            });

            asyncSequence.Add(cb =>
            {
                // When the conversion succeeds, the captured animalCfg is replaced by
                // animalCfg.Combine(aCfg). The apply stage and the final handler therefore both
                // use the merged config.
                animalAvatar._animalResCfg.ToAnimalConfig(animalAvatar._loader, (aCfg, result) =>
                {
                    if (result)
                    {
                        animalCfg = animalCfg.Combine(aCfg);
                    }
                    cb(result);
                });
            });

            ProgressAction setProgress = null;
            if (progressAction != null)
            {
                setProgress = new ProgressAction(progressAction.GetProgressAction(1f), "Animal Setting Progress");
            }
            asyncSequence.Add((animalCb) =>
            {
                // The apply step is wrapped in a one-task AsyncSpawn whose completion is the
                // sequence's callback for this stage.
                var asyncSpawn = new AsyncSpawn(animalCb);
                asyncSpawn.Add((cb) =>
                {
                    if (animalAvatar)
                    {
                        animalAvatar.SetAnimalConfig(animalCfg, cb, setProgress);
                    }
                    else
                    {
                        cb(AsyncResult.GetFailed("Avartar is null"));
                    }
                });
                asyncSpawn.Do();
            });

            asyncSequence.Do();
            // Abort action: breaks the sequence and destroys the avatar's GameObject with Destroy,
            // which Unity carries out at the end of the frame.
            return () =>
            {
                asyncSequence.Break(() =>
                {
                    if (animalAvatar)
                    {
                        Destroy(animalAvatar.gameObject);
                    }
                });
            };
        }

        /// <summary>
        /// Re-applies the current config. The old and new configs are then the same object, so what
        /// reloads depends on what the Compare methods return for it.
        /// </summary>
        public override void Apply(Action<AsyncResult> completeCallback, ProgressAction progressAction)
        {
            SetAnimalConfig(_animalCfg, completeCallback, progressAction);
        }

        /// <summary>
        /// Applies a full configuration. _animalCfg switches to the new config at once, and each
        /// area is queued only when needed. Skins, DMaps and their materials load when there is no
        /// previous config or CompareSkin returns true; otherwise materials alone reload when
        /// CompareMaterial returns true. Decals load when CompareDecal returns true, and slots only
        /// while no slot controller exists.
        /// </summary>
        public override void SetAnimalConfig(AnimalConfig animalCfg, Action<AsyncResult> completeCallback, ProgressAction progressAction)
        {
            if (animalCfg == null)
            {
                if (completeCallback != null)
                {
                    completeCallback(AsyncResult.GetFailed("AnimalConfig is null! "));
                }
                return;
            }

            var oldAnimalCfg = _animalCfg;
            _animalCfg = animalCfg;

            // Runs after the queued work. On success, decals get all materials and repaint, and
            // adjust values from the config are written to matching skeleton parts. Names with no
            // part are skipped, and values are stored as given, without SetAdjust's clamp. The
            // default state is then played and the combined skin shown. The callback gets the
            // result either way.
            var quenue = new AsyncSpawn(r =>
            {
                if (r)
                {
                    _decalController.AddMaterial(_materialControllerList.Select((matCtrl) => matCtrl.Material));
                    _decalController.Repaint(false);

                    if (animalCfg.AdjustDataList != null)
                    {
                        foreach (var adjustData in animalCfg.AdjustDataList)
                        {
                            var adjust = _skeleton.GetPart(adjustData.AdjustName);
                            if (adjust != null)
                            {
                                adjust.Value = adjustData.Rate;
                            }
                        }
                    }

                    if (animalCfg.AnimationConfig != null)
                    {
                        Play(animalCfg.AnimationConfig.DefaultState);
                    }
                    _combinedSkin.Visible = true;
                }
                if (completeCallback != null)
                {
                    completeCallback(r);
                }
            });

            //生成Skin组和DMAP
            if (oldAnimalCfg == null || oldAnimalCfg.CompareSkin(animalCfg))
            {
                var skinAssetList = new List<SkinAsset>();
                // LoadSkinList fills skinAssetList with one SkinAsset per part, and Combine
                // receives them all in a single call.
                quenue.Add((cb) => LoadSkinList(animalCfg.SkinPartList, skinAssetList, (result) =>
                {
                    if (result)
                    {
                        // The combined skin is created only once, and the loaded skin assets are
                        // combined into it on every load.
                        try
                        {
                            if (_combinedSkin == null)
                            {
                                _combinedSkin = new CombinedSkin(_skeleton.RootBone, _dMapPart);
                                _combinedSkin.transform.parent = transform;
                                // Kept hidden while loads run; the success handler above makes it
                                // visible.
                                _combinedSkin.Visible = false;
                            }
                            _combinedSkin.Combine(skinAssetList.ToArray());
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(string.Format("{0},{1}", e.Message, e.StackTrace));
                            // On a combine exception, cb is invoked with the failure only.
                            cb(AsyncResult.GetFailed(string.Format("Skin Combine Error: {0}", e.Message)));
                            return;
                        }
                    }
                    cb(result);
                }, progressAction));
            }
            else if (oldAnimalCfg == null || oldAnimalCfg.CompareMaterial(animalCfg))
            {
                // Each part loads into its own SkinAsset and matCtrlList.
                _materialControllerList.Clear();
                _skinMaterialDict.Clear();
                quenue.Add((matCb) =>
                {
                    // Once the parts' materials have reloaded, the combined skin's material array
                    // is rebuilt from the shared controller list.
                    var asyncSpawn = new AsyncSpawn((result) =>
                    {
                        _combinedSkin.materials = _materialControllerList.Select(mat => mat.Material).ToArray();
                        matCb(result);
                    });
                    foreach (var skinPart in animalCfg.SkinPartList)
                    {
                        // Captured per part. The part's controllers replace its dictionary entry
                        // and join the shared list only when its materials load successfully.
                        var partName = skinPart.Name;
                        var skin = skinPart.Current;
                        asyncSpawn.Add((cb) =>
                        {
                            var matCtrlList = new List<IMaterialController>();
                            var skinAsset = new SkinAsset();
                            LoadMaterialList(skin.MaterialSet, matCtrlList, skinAsset, (result) =>
                            {
                                if (result)
                                {
                                    if (!_skinMaterialDict.ContainsKey(partName))
                                    {
                                        _skinMaterialDict.Add(partName, new List<IMaterialController>(matCtrlList));
                                    }
                                    else
                                    {
                                        _skinMaterialDict[partName].Clear();
                                        _skinMaterialDict[partName].AddRange(matCtrlList);
                                    }
                                    _materialControllerList.AddRange(matCtrlList);
                                }
                                cb(result);
                            }, progressAction);
                        });
                    }
                    asyncSpawn.Do();
                });
            }

            if (oldAnimalCfg == null || oldAnimalCfg.CompareDecal(animalCfg))
            {
                // LoadDecal either creates the decal controller or releases and refills the
                // existing one with animalCfg.DecalLayers.
                quenue.Add((cb) => {
                    LoadDecal(animalCfg.DecalLayers, cb);
                });

                if (progressAction != null)
                {
                    quenue.Add(GetProgressAction(progressAction, 1f));
                }
            }

            // Slot setup happens once per avatar: after the controller exists, later configs don't
            // reload slots here.
            if (_slotController == null)
            {
                if (oldAnimalCfg == null || oldAnimalCfg.CompareSlot(animalCfg))
                {
                    if (_skeletonCfg.slotDefintion != null)
                    {
                        _slotController = new SlotController(transform, _skeletonCfg.slotDefintion, _loader);
                    }

                    if (animalCfg.SlotParts != null)
                    {
                        // Each saved part's material is re-registered on the slot controller,
                        // removed and then added. One task is queued per adjust setting to fetch
                        // and attach its slot item.
                        foreach (var partSetting in animalCfg.SlotParts)
                        {
                            _slotController.RemovePartMaterial(partSetting.Name);
                            _slotController.AddPartMaterial(partSetting.Name, partSetting.MaterialItem);
                            foreach (var adjustSetting in partSetting.Adjusts)
                            {
                                quenue.Add(GetSlotItemLoadAction(adjustSetting, partSetting));
                            }
                        }
                    }
                }
            }

            quenue.Do();
        }
        #endregion

        #region IK
        /// <summary>
        /// For key frame importing, create ik manager
        /// </summary>
        /// <param name="animalAvatar">Animal avatar.</param>
        /// <param name="ikConfig">Ik config.</param>
        public static void CreateIK(AnimalAvatar animalAvatar, IKConfig ikConfig)
        {
            // Without an IK config nothing is created, and the avatar keeps whatever IK manager it
            // already has.
            if (ikConfig == null)
            {
                Debug.Log("animalAvatar ikconfig is null");
                return;
            }
            var ikManager = IKManager.CreateIKManager(animalAvatar.gameObject, ikConfig);
            animalAvatar.InitIKManager(ikManager);
        }
        #endregion

        #region Loaders

        /// <summary>
        /// Loads one skin's thin and fat DMaps into skinAsset as two tasks. The asset type follows
        /// the skin's DMapType: body gives BodyDMap, head gives HeadDMap, and expression or any
        /// other value gives DMap.
        /// </summary>
        private void LoadDmap(AnimalSkin skinPart, SkinAsset skinAsset, Action<AsyncResult> completeCb, Action<float> progressCb)
        {
            AsyncSpawn asyncSpawn = new AsyncSpawn(completeCb);
            AnimalAssetType assetType = AnimalAssetType.DMap;
            switch (skinPart.DMapType)
            {
                case DmapType.BodyType:
                    assetType = AnimalAssetType.BodyDMap;
                    break;
                case DmapType.HeadType:
                    assetType = AnimalAssetType.HeadDMap;
                    break;
                case DmapType.ExpressionType:
                    assetType = AnimalAssetType.DMap;
                    break;
            }

            // progressCb reports thin plus fat, each 0..1, so the total runs from 0 to 2. With no
            // thin map configured (counted as 1) and the fat map half loaded, it reports 1.5.
            float thinProgress = 0;
            float fatProgress = 0;

            asyncSpawn.Add(cb =>
            {
                // A missing thin map name is not an error: it logs a warning, counts as fully
                // progressed and succeeds.
                if (skinPart == null || string.IsNullOrEmpty(skinPart.DMapThin))
                {
                    Debug.LogWarning("没有配置瘦图");
                    thinProgress = 1;
                    progressCb?.Invoke(thinProgress + fatProgress);
                    cb(AsyncResult.Success);
                }
                else
                {
                    _loader.Load(assetType, skinPart.DMapThin, asset =>
                    {
                        // A null load result fails this task. On success the skin's DMap type is
                        // recorded with the map.
                        if (asset == null)
                        {
                            cb(AsyncResult.GetFailed(string.Format("【批量加载】加载瘦DMap:{0}失败", skinPart.DMapThin)));
                        }
                        else
                        {
                            skinAsset.dmapType = skinPart.DMapType;
                            skinAsset.thinDMap = (asset as LoadAssetInfo).Asset;
                            cb(AsyncResult.Success);
                        }

                    }, f =>
                    {
                        thinProgress = f;
                        progressCb?.Invoke(thinProgress + fatProgress);
                    });
                }
            });

            asyncSpawn.Add(cb =>
            {
                // The same rule for the fat map: no name means a warning and success.
                if (skinPart == null || string.IsNullOrEmpty(skinPart.DMapFat))
                {
                    Debug.LogWarning("没有配置胖图");
                    fatProgress = 1;
                    progressCb?.Invoke(thinProgress + fatProgress);
                    cb(AsyncResult.Success);

                }
                else
                {
                    _loader.Load(assetType, skinPart.DMapFat, asset =>
                    {
                        if (asset == null)
                        {
                            cb(AsyncResult.GetFailed(string.Format("【批量加载】加载胖DMap:{0}失败", skinPart.DMapFat)));
                        }
                        else
                        {
                            skinAsset.dmapType = skinPart.DMapType;
                            skinAsset.fatDMap = (asset as LoadAssetInfo).Asset;
                            cb(AsyncResult.Success);
                        }

                    }, f =>
                    {
                        fatProgress = f;
                        progressCb?.Invoke(thinProgress + fatProgress);
                    });
                }
            });
            asyncSpawn.Do();
        }

        /// <summary>
        /// Starts from empty material lists. For each part's current skin it queues three tasks
        /// that share one SkinAsset: load the model mesh, load its DMaps, and load and apply its
        /// materials. Each task gets its own sub-progress of weight 1.
        /// </summary>
        private void LoadSkinList(IList<AnimalSkinPart> skinParts, List<SkinAsset> skinAssetList, Action<AsyncResult> completeCb, ProgressAction progressAction)
        {
            _materialControllerList.Clear();
            _skinMaterialDict.Clear();

            AsyncSpawn asyncSpawn = new AsyncSpawn(completeCb);
            foreach (var skinPart in skinParts)
            {
                var partName = skinPart.Name;               // 关键部件名
                var skin = skinPart.Current;                // 模型加载所需数据
                var skinAsset = new SkinAsset
                {
                    guid = skin.SkinModelGuid
                };

                ProgressAction skinProgress = null;
                if (progressAction != null)
                {
                    skinProgress = new ProgressAction(progressAction.GetProgressAction(1f));
                }

                asyncSpawn.Add(cb =>
                {
                    _loader.Load(AnimalAssetType.ModelSkin, skin.SkinModelGuid, partName, (asset) =>
                    {
                        var skinGo = (asset as LoadAssetInfo).Asset as GameObject;
                        if (skinGo)
                        {
                            // Prefers a SkinnedMeshRenderer whose parent has the same name as the
                            // loaded object, and otherwise uses one on the object itself. The load
                            // fails when neither exists.
                            var skinGo2 = skinGo.GetComponentsInChildren<SkinnedMeshRenderer>();
                            var preferred = skinGo2.FirstOrDefault(x => x.transform.parent != null && x.transform.parent.name == skinGo.name);
                            skinAsset.skinMesh = preferred != null ? preferred : skinGo.GetComponent<SkinnedMeshRenderer>();
                            if (skinAsset.skinMesh)
                            {
                                cb(AsyncResult.Success);
                                return;
                            }
                        }
                        cb(AsyncResult.GetFailed(string.Format("加载蒙皮\"{0}\"失败! ", skin.Name)));

                    }, skinProgress != null ? skinProgress.GetProgressAction(1f) : null);
                });

                ProgressAction dMapProgress = null;
                if (progressAction != null)
                {
                    dMapProgress = new ProgressAction(progressAction.GetProgressAction(1f));
                }

                asyncSpawn.Add(cb =>
                {
                    LoadDmap(skin, skinAsset, (result) =>
                    {
                        // The SkinAsset joins the list when its DMap task completes, whether or
                        // not that task succeeded.
                        skinAssetList.Add(skinAsset);
                        cb(result);
                    }, dMapProgress != null ? dMapProgress.GetProgressAction(1f) : null);
                });
                ProgressAction matProgress = null;
                if (progressAction != null)
                {
                    matProgress = new ProgressAction(progressAction.GetProgressAction(1f));
                }

                asyncSpawn.Add(cb =>
                {
                    var matCtrlList = new List<IMaterialController>();
                    // Each part's controllers are collected separately, then recorded under the
                    // part name and appended to the shared list only on success.
                    LoadMaterialList(skin.MaterialSet, matCtrlList, skinAsset, (result) =>
                    {
                        if (result)
                        {
                            if (!_skinMaterialDict.ContainsKey(partName))
                            {
                                _skinMaterialDict.Add(partName, new List<IMaterialController>(matCtrlList));
                            }
                            else
                            {
                                _skinMaterialDict[partName].Clear();
                                _skinMaterialDict[partName].AddRange(matCtrlList);
                            }
                            _materialControllerList.AddRange(matCtrlList);
                        }
                        cb(result);

                    }, matProgress);
                });
            }
            asyncSpawn.Do();
        }

        /// <summary>
        /// Creates one controller per material item and adds it to matCtrlList before any apply
        /// starts, so the list follows materialItems order. skinAsset.materials is set from the
        /// list only when the applies report success.
        /// </summary>
        private void LoadMaterialList(IList<AnimalSkinMaterial> materialItems, List<IMaterialController> matCtrlList, SkinAsset skinAsset, Action<AsyncResult> callback, ProgressAction progressAction)
        {
            if (skinAsset == null)
            {
                callback?.Invoke(AsyncResult.GetFailed("没有蒙皮或蒙皮信息加载错误, 无法赋予材质! "));
                return;
            }

            var asyncSpawn = new AsyncSpawn((result) =>
            {
                if (result)
                {
                    skinAsset.materials = matCtrlList.ToArray();
                }

                if (callback != null)
                {
                    callback(result);
                }
            });

            foreach (var matItem in materialItems)
            {
                var matCtrl = new MaterialController(matItem, _loader);
                matCtrlList.Add(matCtrl);

                ProgressAction matProgress = null;
                if (progressAction != null)
                {
                    // Each material gets its own labelled sub-progress of weight 1.
                    matProgress = new ProgressAction(progressAction.GetProgressAction(1f), string.Format("Load Material \"{0}\" Progress", matItem.Name));
                }

                asyncSpawn.Add(cb =>
                {
                    matCtrl.Apply(result =>
                    {
                        cb?.Invoke(result ? AsyncResult.Success : AsyncResult.GetFailed(string.Format("Load Material \"{0}\" Error: {1}", matCtrl.Name, result.ErrorMsg)));
                    }, matProgress);
                });

            }
            asyncSpawn.Do();
        }

        /// <summary>
        /// Queue task that loads a saved slot item by guid, instantiates it and attaches it at the
        /// adjust's slot with the part and adjust settings. It reports success as soon as the item
        /// is added, without waiting for the item's material callback.
        /// </summary>
        private AsyncQueueCallback GetSlotItemLoadAction(SlotAdjustSetting adjustSetting, SlotPartSetting partSetting)
        {
            return new AsyncQueueCallback((cb) =>
            {
                _loader.Load(AnimalAssetType.SlotItem, adjustSetting.Guid, partSetting.Name, (slotObj) =>
                {
                    if (slotObj == null)
                    {
                        cb?.Invoke(AsyncResult.GetFailed(string.Format("Load Slot Object {0}/{1}(Slot: {2}) Failed", partSetting.Name, adjustSetting.Guid, adjustSetting.Slot)));
                        return;
                    }
                    var slotItemGo = Instantiate((slotObj as LoadAssetInfo).Asset as GameObject);
                    _slotController.AddSlotItem(adjustSetting.Slot, slotItemGo, partSetting, adjustSetting, matSucc =>
                    {
                    });
                    cb?.Invoke(AsyncResult.Success);
                }, null);
            });
        }

        /// <summary>
        /// Builds one ClipAudioLayerInfo per audio layer that has clip infos. Layers with null clip
        /// infos are skipped, so entries need not line up with AudioLayerInfos. For example, layers
        /// holding 2 clips, null and 1 clip give two entries, holding 2 and 1 clips. The sequence's
        /// completion handler ignores its result and always passes info to callback.
        /// </summary>
        private static void LoadAudioClip(AmtState amt, IAssetManager loader, Action<List<ClipAudioLayerInfo>> callback)
        {
            var info = new List<ClipAudioLayerInfo>();
            var asyncSequence = new AsyncSequence((cd) => { callback(info); });
            if (amt.AudioLayerInfos != null)
            {
                foreach (var audioLayerInfo in amt.AudioLayerInfos)
                {
                    if (audioLayerInfo.AudioClipInfos != null)
                    {
                        ClipAudioLayerInfo clipAudioLayerInfo = new ClipAudioLayerInfo();
                        info.Add(clipAudioLayerInfo);
                        for (int index = 0; index < audioLayerInfo.AudioClipInfos.Length; index++)
                        {
                            var audioinfo = audioLayerInfo.AudioClipInfos[index];
                            asyncSequence.Add((cd) =>
                            {
                                loader.Load(AnimalAssetType.AudioClip, audioinfo.Guid, (asset) =>
                                {
                                    if (asset == null)
                                    {
                                        cd?.Invoke(AsyncResult.GetFailed(string.Format("Load Audio Fail  GUID : {0} ", audioinfo.Guid)));
                                        return;
                                    }
                                    ClipAudioInfo clipAudioInfo = new ClipAudioInfo
                                    {
                                        audioClip = (asset as LoadAssetInfo).Asset as AudioClip,
                                        delay = audioinfo.Delay,
                                        cutIn = audioinfo.CutIn,
                                        cutOut = audioinfo.CutOut,
                                        fadeIn = audioinfo.FadeIn,
                                        fadeOut = audioinfo.FadeOut,
                                        mute = audioinfo.Mute,
                                        byPassEffects = audioinfo.ByPassEffects,
                                        byPassListenerEffects = audioinfo.ByPassListenerEffects,
                                        byPassReverbZones = audioinfo.ByPassReverbZones,
                                        playOnAwake = audioinfo.PlayOnAwake,
                                        loop = audioinfo.Loop,
                                        priority = audioinfo.Priority,
                                        volume = audioinfo.Volume,
                                        pitch = audioinfo.Pitch,
                                        stereoPan = audioinfo.StereoPan,
                                        spatialBlend = audioinfo.SpatialBlend,
                                        reverbZoneMix = audioinfo.ReverbZoneMix,
                                        dopplerLevel = audioinfo.DopplerLevel,
                                        spread = audioinfo.Spread,
                                        volumeRolloff = audioinfo.VolumeRolloff,
                                        minDistance = audioinfo.MinDistance,
                                        maxDistance = audioinfo.MaxDistance,
                                    };
                                    // Clips are appended to their layer's list as each load
                                    // returns.
                                    clipAudioLayerInfo.audioInfos.Add(clipAudioInfo);
                                    cd?.Invoke(AsyncResult.Success);
                                }, null);
                            });
                        }
                    }
                }
            }
            asyncSequence.Do();
        }

        /// <summary>
        /// Loads the DecalCombine shader first; without it the whole decal load fails. Tasks then
        /// create or reset the controller, add one layer per DecalInfo and repaint.
        /// </summary>
        private void LoadDecal(DecalInfo[] decalInfos, Action<AsyncResult> callback)
        {
            _loader.Load(AnimalAssetType.ToolShader, "DecalCombine", (obj) =>
            {
                var decalShader = (obj as LoadAssetInfo).Asset as Shader;
                if (decalShader)
                {
                    var asyncSpawn = new AsyncSpawn(callback);
                    asyncSpawn.Add((cb) =>
                    {
                        if (_decalController == null)
                        {
                            _decalController = new DecalController(decalShader, _loader);
                        }
                        else
                        {
                            // An existing controller is released here and then refilled by the
                            // layer tasks below.
                            _decalController.Release();
                        }
                        cb(AsyncResult.Success);
                    });

                    if (decalInfos != null)
                    {
                        foreach (var decalInfo in decalInfos)
                        {
                            asyncSpawn.Add((cb) =>
                            {
                                // A layer that fails to load fails its task with the decal's guid
                                // in the message.
                                _decalController.AddLayer(decalInfo, new Action<bool>((isSucceed) =>
                                {
                                    if (isSucceed)
                                    {
                                        cb?.Invoke(AsyncResult.Success);
                                    }
                                    else
                                    {
                                        cb?.Invoke(AsyncResult.GetFailed("Load Decal Failed: " + decalInfo.Guid));
                                    }
                                }));
                            });
                        }
                    }
                    asyncSpawn.Add((cb) =>
                    {
                        _decalController.Repaint(false);
                        if (cb != null)
                        {
                            cb(AsyncResult.Success);
                        }
                    });
                    asyncSpawn.Do();
                }
                else
                {
                    callback(AsyncResult.GetFailed("Load Decal Shader(DecalCombine) Failed!"));
                }
            }, null);
        }
        #endregion

        #region IK Methods

        /// <summary>
        /// Only stores the manager; from then on LateUpdate drives it every frame.
        /// </summary>
        public void InitIKManager(IKManager ikManager)
        {
            _ikManager = ikManager;
        }
        #endregion

        #region Attach Item
        /// <summary>
        /// Load no suffix guid for Slot Settings
        /// </summary>
        /// <param name="onComplete"></param>
        public void PrepareSlotItemConfigs(Action<AsyncResult> onComplete = null)
        {
            // Fails at once when the resource config lists no slot parts.
            if (AnimalResCfg.slotPartList == null)
            {
                onComplete?.Invoke(AsyncResult.GetFailed("此动物类型没有可用的插槽资源"));
                return;
            }

            var asyncSequence = new AsyncSpawn(result =>
            {
                onComplete?.Invoke(result);
            });

            for (int index = 0; index < AnimalResCfg.slotPartList.Length; index++)
            {
                var part = AnimalResCfg.slotPartList[index];
                for (int slotCategoryIndex = 0; slotCategoryIndex < part.slotCategory.Length; slotCategoryIndex++)
                {
                    var category = part.slotCategory[slotCategoryIndex];
                    // Only categories without a parsed config are loaded. The XML is parsed into
                    // the category, so a later call skips it. The asset label passed is
                    // "part/category".
                    if (category.config == null)
                    {
                        asyncSequence.Add(cb =>
                        {
                            _loader.Load(AnimalAssetType.SlotItemConfig, category.Guid, $"{part.Name}/{category.Name}", (obj) =>
                            {
                                var xml = (obj as LoadAssetInfo).Asset as string;
                                if (!string.IsNullOrEmpty(xml))
                                {
                                    category.config = SlotItemConfig.LoadFromXml(xml);
                                    cb?.Invoke(AsyncResult.Success);
                                }
                                else
                                {
                                    cb?.Invoke(AsyncResult.GetFailed(string.Format("Can't load SlotItemConfig {0}", category.Guid)));
                                }
                            });
                        });
                    }
                }
            }
            asyncSequence.Do();
        }

        /// <summary>
        /// Load Guid with suffix for initial Skin Settings
        /// </summary>
        /// <param name="slotGuid"></param>
        /// <param name="part"></param>
        /// <param name="slot"></param>
        /// <param name="initMatGuids"></param>
        /// <param name="callback"></param>
        public void ChangeSlot(string slotGuid, string part, string slot, List<ArcMaterialInfo> initMatGuids, Action<SlotController.SlotStore, bool, bool> callback = null)
        {
            Debug.Log(string.Format("Change Slot Object: {0}/{1} Slot:{2}", part, slotGuid, slot));
            // A config without slot parts gets an empty array, so the lookup and Array.Resize
            // below work on a real array.
            var partSettings = _animalCfg.SlotParts;
            if (partSettings == null)
            {
                partSettings = new SlotPartSetting[0];
                Debug.Log("Part Settings Create");
                _animalCfg.SlotParts = partSettings;
            }
            var partSetting = default(SlotPartSetting);
            var adjustSetting = default(SlotAdjustSetting);
            if (_slotController == null)
            {
                _slotController = new SlotController(transform, _skeletonCfg.slotDefintion, _loader);
            }
            // Loads and instantiates the slot item, then attaches it at the slot with partSetting
            // and adjustSetting. When the item's material result arrives, it runs the given action
            // and then reports the slot's store. Both settings are read when this runs, so values
            // assigned after this point are the ones used.
            var addSlotItem = new Action<Action>(action =>
            {
                _loader.Load(AnimalAssetType.SlotItem, slotGuid, part, slotObj =>
                {
                    if (slotObj == null)
                    {
                        callback?.Invoke(null, false, partSetting == null);
                        return;
                    }
                    var slotItemGo = Instantiate((slotObj as LoadAssetInfo).Asset as GameObject);
                    _slotController.AddSlotItem(slot, slotItemGo, partSetting, adjustSetting, matSucc =>
                    {
                        action();
                        callback?.Invoke(_slotController.GetStore(slot), true, matSucc);
                    });
                });
            });

            partSetting = partSettings.FirstOrDefault((ps) => { return ps.Name == part; });
            // A part with no setting yet first loads its materials from initMatGuids. Only after
            // the item is attached is the new setting appended to _animalCfg.SlotParts, together
            // with its adjust.
            if (partSetting == null)
            {
                LoadMaterialItem(part, initMatGuids, result =>
                {
                    // This checks for a null or failed result.
                    if (result == null || !result.IsSuccess)
                    {
                        // A failed or missing material result ends the change with a null store
                        // and both flags false.
                        Debug.LogError(result?.ErrorMsg);
                        callback?.Invoke(null, false, false);
                        return;
                    }
                    partSetting = new SlotPartSetting
                    {
                        Name = part,
                        MaterialItem = result.Object
                    };
                    Debug.Log("New Part Setting");
                    _slotController.AddPartMaterial(part, partSetting.MaterialItem);
                    GetSlotAdjustSetting(partSetting, slotGuid, slot, out adjustSetting);

                    addSlotItem(() =>
                    {
                        // Array.Resize allocates a new array, so it is written back to
                        // _animalCfg.SlotParts; the new last element is then filled through the
                        // same reference.
                        Array.Resize(ref partSettings, partSettings.Length + 1);
                        _animalCfg.SlotParts = partSettings;
                        partSettings[partSettings.Length - 1] = partSetting;
                        partSetting.Adjusts.Add(adjustSetting);
                        RemoveUnusedSlotPart(part, slot);
                    });
                });
                return;
            }

            // For an existing part, a new adjust is recorded only when the part had none for this
            // slot; otherwise the existing adjust is reused.
            var isAdjustNew = GetSlotAdjustSetting(partSetting, slotGuid, slot, out adjustSetting);
            addSlotItem(() =>
            {
                if (isAdjustNew)
                {
                    partSetting.Adjusts.Add(adjustSetting);
                    RemoveUnusedSlotPart(part, slot);
                }
            });
        }

        /// <summary>
        /// The same slot change as the other overload, built as an AsyncSequence with a single
        /// AsyncResult callback. It loads and instantiates the slot item first. For a part without
        /// a setting, it then loads the part's materials and attaches the item before registering
        /// the new part setting. On success the callback gets the slot's store.
        /// </summary>
        public void ChangeSlot(string slotGuid, string part, string slot, List<ArcMaterialInfo> initMatGuids, Action<AsyncResult<SlotController.SlotStore>> callback = null)
        {
            Debug.Log(string.Format("Change Slot Object: {0}/{1} Slot:{2}", part, slotGuid, slot));
            var partSettings = _animalCfg.SlotParts;
            if (partSettings == null)
            {
                partSettings = new SlotPartSetting[0];
                Debug.Log("Part Settings Create");
                _animalCfg.SlotParts = partSettings;
            }
            var partSetting = default(SlotPartSetting);
            var adjustSetting = default(SlotAdjustSetting);
            if (_slotController == null)
            {
                _slotController = new SlotController(transform, _skeletonCfg.slotDefintion, _loader);
            }
            partSetting = partSettings.FirstOrDefault((ps) =>
            {
                return ps.Name == part;
            });
            GameObject slotItemGo = null;
            var asyncSequence = new AsyncSequence(result =>
            {
                callback?.Invoke(result ? AsyncResult<SlotController.SlotStore>.GetSuccess(_slotController.GetStore(slot)) : AsyncResult<SlotController.SlotStore>.GetFailed(result.ErrorMsg));
            });
            asyncSequence.Add(cb =>
            {
                _loader.Load(AnimalAssetType.SlotItem, slotGuid, part, slotObj =>
                {
                    if (slotObj == null)
                    {
                        callback?.Invoke(AsyncResult<SlotController.SlotStore>.GetFailed(string.Format("Load Sloat Object \"{0}\" Failed, Missing Resource or Timeout!", slotGuid)));
                        return;
                    }
                    slotItemGo = Instantiate((slotObj as LoadAssetInfo).Asset as GameObject);
                    // For a part that already has a setting, a new adjust for this slot is
                    // recorded right after the item is instantiated, and the slot is cleared from
                    // other parts.
                    if (partSetting != null && GetSlotAdjustSetting(partSetting, slotGuid, slot, out adjustSetting))
                    {
                        partSetting.Adjusts.Add(adjustSetting);
                        RemoveUnusedSlotPart(part, slot);
                    }
                    cb?.Invoke(AsyncResult.Success);
                });
            });
            if (partSetting == null)
            {
                asyncSequence.Add(cb =>
                {
                    LoadMaterialItem(part, initMatGuids, result =>
                    {
                        if (!result.IsSuccess)
                        {
                            callback?.Invoke(AsyncResult<SlotController.SlotStore>.GetFailed(string.Format("Apply Material {0} Failed, Missing Material Resource or Timeout!", initMatGuids)));
                            return;
                        }
                        partSetting = new SlotPartSetting
                        {
                            Name = part,
                            MaterialItem = result.Object
                        };
                        Debug.Log("New Part Setting");
                        _slotController.AddPartMaterial(part, partSetting.MaterialItem);
                        GetSlotAdjustSetting(partSetting, slotGuid, slot, out adjustSetting);
                        cb?.Invoke(AsyncResult.Success);
                    });
                });
                asyncSequence.Add(cb =>
                {
                    _slotController.AddSlotItem(slot, slotItemGo, partSetting, adjustSetting, matSucc =>
                    {
                        // Registration waits for AddSlotItem's material result, which also becomes
                        // this step's result.
                        Array.Resize(ref partSettings, partSettings.Length + 1);
                        _animalCfg.SlotParts = partSettings;
                        partSettings[partSettings.Length - 1] = partSetting;
                        partSetting.Adjusts.Add(adjustSetting);
                        RemoveUnusedSlotPart(part, slot);
                        cb?.Invoke(matSucc);
                    });
                });
            }
            asyncSequence.Do();
        }
        #endregion

        #region Loaders

        /// <summary>
        /// Resolves the property name through the resource config to a material name and a texture
        /// property, then sets the texture on the first material controller with that name. Returns
        /// false when there is no resource config, no such property or no such material; otherwise
        /// returns what SetTexture returns.
        /// </summary>
        public override bool ReplaceTexture(string propertyName, Texture2D texture)
        {
            if (ReplaceableTexturePropertyList == null)
            {
                return false;
            }
            var rtp = ReplaceableTexturePropertyList.Where(p => p.Name == propertyName).FirstOrDefault();
            if (rtp == null)
            {
                return false;
            }

            var matCtrl = _materialControllerList?.FirstOrDefault(mc => mc.Name == rtp.MaterialName);
            if (matCtrl == null)
            {
                return false;
            }

            return matCtrl.SetTexture(rtp.TexturePropertyName, texture);
        }

        #endregion

        #region Slot Other Methods
        /// <summary>
        /// Keeps one part per slot. Every other part holding an adjust for currentSlot loses it; a
        /// part left with no adjusts is dropped from SlotParts and its material removed from the
        /// slot controller. The loop runs over a copy because SlotParts is reassigned inside it.
        /// Example: part A holds slots s1 and s2 and part B takes s1; A keeps only s2 and stays,
        /// but had A held only s1, it would be removed.
        /// </summary>
        private void RemoveUnusedSlotPart(string currentPart, string currentSlot)
        {
            foreach (var partSetting in new List<SlotPartSetting>(_animalCfg.SlotParts))
            {
                if (partSetting.Name != currentPart)
                {
                    if (partSetting.Adjusts.Exists(sad => sad.Slot == currentSlot))
                    {
                        partSetting.Adjusts.RemoveAll(sad => sad.Slot == currentSlot);
                        if (partSetting.Adjusts.Count == 0)
                        {
                            _animalCfg.SlotParts = _animalCfg.SlotParts.Where(sp => sp.Name != partSetting.Name).ToArray();
                            _slotController.RemovePartMaterial(partSetting.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false with the part's existing adjust for the slot. Otherwise it returns true
        /// with a new default adjust (given guid, zero position and rotation, scale ratio 1) not
        /// yet in the part's list; callers add it when they commit the change.
        /// </summary>
        private bool GetSlotAdjustSetting(SlotPartSetting partSetting, string slotGuid, string slot, out SlotAdjustSetting adjustSetting)
        {
            adjustSetting = partSetting.Adjusts.FirstOrDefault(ad => ad.Slot == slot);
            if (adjustSetting == null)
            {
                adjustSetting = new SlotAdjustSetting
                {
                    Guid = slotGuid,
                    Slot = slot,
                    PositionValue = 0f,
                    RotationValue = 0f,
                    ScaleRatio = 1f
                };
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads each material config by guid and parses its XML into a MaterialData. On success
        /// the result is a new AnimalSkinMaterial named matItemName whose Options are those datas,
        /// with Index 0.
        /// </summary>
        private void LoadMaterialItem(string matItemName, List<ArcMaterialInfo> materialGuids, Action<AsyncResult<AnimalSkinMaterial>> callback)
        {
            var materialDatas = new List<MaterialData>();
            var asyncSpawn = new AsyncSpawn((result) =>
            {
                if (result.IsSuccess)
                {
                    callback?.Invoke(AsyncResult<AnimalSkinMaterial>.GetSuccess(new AnimalSkinMaterial
                    {
                        Name = matItemName,
                        Options = materialDatas,
                        Index = 0
                    }));
                }
                else
                {
                    callback?.Invoke(AsyncResult<AnimalSkinMaterial>.GetFailed(result.ErrorMsg));
                }
            });

            for (int i = 0; i < materialGuids.Count; i++)
            {
                var initMatGuid = materialGuids[i].Guid;
                asyncSpawn.Add((cb) =>
                {
                    _loader.Load(AnimalAssetType.ModelSkinMaterial, initMatGuid, (matCfg) =>
                    {
                        // A null config fails this task, and the spawn's completion reports the
                        // failure through callback.
                        if (matCfg == null)
                        {
                            cb?.Invoke(AsyncResult.GetFailed(string.Format("Load Material Config {0} Failed!", initMatGuid)));
                            return;
                        }
                        try
                        {
                            // A parse exception fails this task with the guid and the exception
                            // message.
                            materialDatas.Add(MaterialData.LoadFromXml((matCfg as LoadAssetInfo).Asset as string));
                            cb?.Invoke(AsyncResult.Success);
                        }
                        catch (Exception e)
                        {
                            cb?.Invoke(AsyncResult.GetFailed(string.Format("Read Material Config \"{0}\" Failed: {1}", initMatGuid, e.Message)));
                        }
                    }, null);
                });
            }

            asyncSpawn.Do();
        }
        #endregion


        #region Collider

        /// <summary>
        /// 移除所有部件和身高需要的Collider
        /// </summary>
        public override void RemoveAllCollider()
        {
            // Covers colliders on the avatar and all its children; Unity's Destroy removes them at
            // the end of the current frame.
            Collider[] all = gameObject.GetComponentsInChildren<Collider>();
            foreach (var item in all)
            {
                Destroy(item);
            }
        }

        /// <summary>
        /// 获取自适应部件Collider的信息
        /// </summary>
        public override ColliderInfo GetColliderInfo()
        {
            // Tries the bone-name fragments bip001, pelvis and root in that order and takes the
            // first that matches a transform; returns null when none does.
            ColliderInfo colliderInfo = null;
            colliderInfo = GetColliderInfo("bip001");
            if (colliderInfo != null) { return colliderInfo; }
            colliderInfo = GetColliderInfo("pelvis");
            if (colliderInfo != null) { return colliderInfo; }
            colliderInfo = GetColliderInfo("root");
            return colliderInfo;
        }

        /// <summary>
        /// 获取Collider的信息
        /// </summary>
        /// <param name="bone">骨骼名</param>
        private ColliderInfo GetColliderInfo(string bone)
        {
            // Picks the first transform, from the avatar downward, whose lowercased name contains
            // bone, so "Bip001 Pelvis" matches "bip001". Only the transform name is lowered, so
            // bone must already be lowercase.
            var objIk = gameObject.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name.ToLower().Contains(bone));

            if (!objIk)
            {
                return null;
            }

            // Vertices from every renderer are gathered in the chosen bone's local space. Skinned
            // meshes are baked to their current pose and placed using the renderer's position and
            // rotation only. Meshes on MeshFilters use the full local-to-world matrix, scale
            // included.
            var smrs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            List<Vector3> points = new List<Vector3>();
            Mesh mesh = new Mesh();

            foreach (var item in smrs)
            {
                item.BakeMesh(mesh);
                var matrix = Matrix4x4.Translate(item.transform.position) * Matrix4x4.Rotate(item.transform.rotation);
                var verticesitem = mesh.vertices.Select(v => objIk.InverseTransformPoint(matrix.MultiplyPoint3x4(v))).ToArray();
                points.AddRange(verticesitem);
                mesh.Clear();
            }
            // One Mesh is reused for every bake and cleared in between, then destroyed once.
            DestroyImmediate(mesh, true);

            var mfArr = gameObject.GetComponentsInChildren<MeshFilter>();
            foreach (var item in mfArr)
            {
                var matrix = item.transform.localToWorldMatrix;
                var verticesitem = item.mesh.vertices.Select(v => objIk.InverseTransformPoint(matrix.MultiplyPoint3x4(v))).ToArray();
                points.AddRange(verticesitem);
            }

            Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);

            // The bounds start as a zero-size box at the average point and grow to enclose every
            // point. For example, points (0,0,0) and (2,0,0) give centre (1,0,0) and size (2,0,0).
            // With no points the result is a zero box at the origin.
            if (points.Count > 0)
            {
                //求出中点坐标
                bounds.center = points.Aggregate((a, b) => a + b) / points.Count;

                foreach (var item in points)
                {
                    bounds.Encapsulate(item);
                }
            }

            ColliderInfo colliderInfo = new ColliderInfo()
            {
                gameObject = objIk.gameObject,
                bounds = bounds
            };

            return colliderInfo;
        }

        /// <summary>
        /// 给根骨骼加入BoxCollider
        /// </summary>
        public override void CreateBoxCollider()
        {
            // Replaces the avatar's colliders with one trigger box on the bone GetColliderInfo
            // picks, sized to the gathered vertex bounds in that bone's space.
            RemoveAllCollider();
            ColliderInfo colliderInfo = GetColliderInfo();
            if (colliderInfo != null)
            {
                BoxCollider boxCollider = colliderInfo.gameObject.AddComponent<BoxCollider>();
                boxCollider.center = colliderInfo.bounds.center;
                boxCollider.size = colliderInfo.bounds.size;
                boxCollider.isTrigger = true;
            }
        }

        /// <summary>
        /// 给骨骼加入BoxCollider
        /// </summary>
        /// <param name="boneName">骨骼名</param>
        public override void CreateBoxCollider(string boneName)
        {
            RemoveAllCollider();
            // Lowercased to match GetColliderInfo's comparison; nothing is added when no transform
            // matches.
            ColliderInfo colliderInfo = GetColliderInfo(boneName.ToLower());
            if (colliderInfo != null)
            {
                BoxCollider boxCollider = colliderInfo.gameObject.AddComponent<BoxCollider>();
                boxCollider.center = colliderInfo.bounds.center;
                boxCollider.size = colliderInfo.bounds.size;
                boxCollider.isTrigger = true;
            }
        }

        /// <summary>
        /// 给部件加上自带骨骼的Boxcollider
        /// </summary>
        public override void CreateBoneCollider()
        {
            // Gives each bone that influences the combined mesh its own trigger box. Does nothing
            // when there is no combined skin, and other renderers are ignored.
            RemoveAllCollider();
            SkinnedMeshRenderer smr = _combinedSkin?.SkinMesh;
            if (smr)
            {
                Dictionary<int, List<Vector3>> colliderVertsDics = new Dictionary<int, List<Vector3>>();
                Mesh mesh = new Mesh();
                smr.BakeMesh(mesh);
                // Baked vertices are placed in world space using the renderer's position and
                // rotation, without its scale.
                var matrix = Matrix4x4.Translate(smr.transform.position) * Matrix4x4.Rotate(smr.transform.rotation);
                var weights = smr.sharedMesh.boneWeights;
                var vertices = mesh.vertices;
                // Walks the shared mesh's bone weights, one per vertex, and indexes the baked
                // vertices in the same order. A vertex weighted 0.7 to bone 3 and 0.3 to bone 5
                // lands in both bones' lists.
                for (int i = 0; i < weights.Length; i++)
                {
                    var weight = weights[i];
                    var vertice = matrix.MultiplyPoint3x4(vertices[i]);
                    //影响该索引点的骨骼   权重值
                    GetMeshWeightPoint(colliderVertsDics, vertice, weight.boneIndex0, weight.weight0);//点 ,骨骼所在索引,骨骼所占比例 
                    GetMeshWeightPoint(colliderVertsDics, vertice, weight.boneIndex1, weight.weight1);
                    GetMeshWeightPoint(colliderVertsDics, vertice, weight.boneIndex2, weight.weight2);
                    GetMeshWeightPoint(colliderVertsDics, vertice, weight.boneIndex3, weight.weight3);
                }
                var boneTransformArr = smr.bones;
                foreach (var item in colliderVertsDics)
                {
                    // The dictionary key is an index into smr.bones, the same indexing that
                    // boneIndex0 to boneIndex3 use.
                    var boneColliderTran = boneTransformArr[item.Key];
                    // Each bone's box surrounds only the vertices it influences, expressed in that
                    // bone's local space.
                    var colliderBounds = SetSubCollider(boneColliderTran, item.Value);
                    var boxCollider = boneColliderTran.gameObject.AddComponent<BoxCollider>();
                    boxCollider.center = colliderBounds.center;
                    boxCollider.size = colliderBounds.size;
                    boxCollider.isTrigger = true;
                }
            }
        }

        /// <summary>
        /// 获取点覆盖哪些骨骼点
        /// </summary>
        /// <param name="gizmosList">骨骼索引到点列表的映射</param>
        /// <param name="worldpoint">点</param>
        /// <param name="boneIndex">骨骼所在索引</param>
        /// <param name="boneWeight">骨骼所占比例</param>
        private void GetMeshWeightPoint(Dictionary<int, List<Vector3>> gizmosList, Vector3 worldpoint, int boneIndex, float boneWeight)
        {
            // A zero weight is skipped, so unused influence slots add no points. Otherwise the
            // point joins the bone's list, which is created on first use, so every list holds at
            // least one point.
            if (boneWeight == 0)
            {
                return;
            }
            if (gizmosList.ContainsKey(boneIndex))
            {
                gizmosList[boneIndex].Add(worldpoint);
            }
            else
            {
                gizmosList.Add(boneIndex, new List<Vector3> { worldpoint });
            }
        }

        /// <summary>
        /// 设置GameObject的2个点 MinPontit  MaxPoint
        /// </summary>
        private Bounds SetSubCollider(Transform tran, List<Vector3> points)
        {
            // Works like GetColliderInfo's bounds but in tran's local space: the centre starts at
            // the local average and the box grows to hold each local point. points is never empty
            // here, because GetMeshWeightPoint only creates a list when it adds a point.
            Bounds bounds = default;
            var avgVector = points.Aggregate((a, b) => a + b) / points.Count;
            bounds.center = tran.InverseTransformPoint(avgVector);
            foreach (var item in points)
            {
                var vert = tran.InverseTransformPoint(item);
                bounds.Encapsulate(vert);
            }
            return bounds;
        }
        #endregion

    }
}
