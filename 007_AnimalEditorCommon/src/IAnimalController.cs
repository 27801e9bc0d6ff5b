/*
 * Declares what a MonoBehaviour must provide to drive one animal in the editor: loading and
 * applying configurations asynchronously, playing animation states by name or clip id, reading and
 * writing named adjust values, swapping skins and textures, and building colliders. Only the three
 * config getters are implemented here, and all of them read the skeleton config that a subclass
 * stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimalEditor.Common
{
    public abstract class IAnimalController : MonoBehaviour
    {
        /// <summary>
        /// Subclasses must assign this before PartCfg, CameraCfg or ShotInfo is read; while it is
        /// null, each of those getters throws a NullReferenceException.
        /// </summary>
        protected SkeletonConfig _skeletonCfg;

        public AnimalPartConfig PartCfg { get { return _skeletonCfg.animalPartCfg; } }

        public CameraConfig CameraCfg { get { return _skeletonCfg.cameraCfg; } }
        public ShotCameraInfo ShotInfo { get { return _skeletonCfg.cameraInfo; } }

        /// <summary>
        /// This is a plain delegate field rather than an event, so assigning with = replaces every
        /// handler already attached, and any holder of the controller can invoke or clear it.
        /// </summary>
        public Action OnAnimationStart;

        public abstract AnimalResourceConfig AnimalResCfg{get;}
        public abstract AnimalConfig AnimalCfg { get; }
        public abstract SkinnedMeshRenderer CombineMesh { get; }

        //currently all adjust name of joint.IsAdjustable should be unique,can't have two joint with same name but one is adjustable one is not
        public abstract string[] AdjustNames { get; }

        public abstract float GetAdjust(string adjustName);
        public abstract bool SetAdjust(string adjustName, float value);

        public abstract string CurrentAnimationStateNames { get; }
        public abstract IAnimationController AnimationController { get; }
        public abstract string[] AnimationStateNames { get; }
        public abstract HashSet<KeyValuePair<string, HashSet<string>>> AdjustGroup { get; }

        public abstract AnimalStateInfo[] AnimalStates { get; }
        public abstract string[] IndependentAudioNames { get; }

        public abstract List<IMaterialController>MaterialControllerList { get; }
        public abstract IDecalController DecalController { get; }

        public abstract bool Play(string stateName, bool once = false, bool blend = true, Action<string> onEndFrame = null);

        /// <summary>
        /// Takes the same parameters as Play, but the target is a clip id rather than a state name.
        /// </summary>
        public abstract bool PlayWithId(string clipId, bool once = false, bool blend = true,Action<string> onEndFrame = null);
        public abstract void ChangeSkin(string guid, string partName, Action<AsyncResult> completeCb = null);
        //说明：应用角色资源配置，动画配置不变
        public abstract void Apply(Action<AsyncResult> completeCallback, ProgressAction progressAction = null);
        // 说明：加载角色资源配置，动画配置改变
        public abstract void SetAnimalConfig(AnimalConfig animalCfg, Action<AsyncResult> completeCallback, ProgressAction progressAction = null);
        public abstract string[] ReplaceableTextureProperties { get; }
        public abstract bool ReplaceTexture(string propertyName, Texture2D texture);
        public abstract ColliderInfo GetColliderInfo();
        public abstract void RemoveAllCollider();
        public abstract void CreateBoxCollider();
        public abstract void CreateBoxCollider(string boneName);
        public abstract void CreateBoneCollider();


    }
}
