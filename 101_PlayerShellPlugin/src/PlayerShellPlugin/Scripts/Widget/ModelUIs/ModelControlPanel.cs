/*
 * Sets up the control overlay for a loaded 3D model and keeps a reference to that model for
 * rotation. InitShow binds the tagged child transforms, then uses the format string to decide
 * which sub-panels to show and attaches their controller components. It then inspects the target's
 * animation components and disables its colliders. RotationTarget tweens the stored target and
 * does nothing until InitShow has set it. RendererObjectInfo pairs a renderer with a material
 * array.
 */
using HDAvatarEditer;
using PlayerShellCommon.EventDispatcher;
using DG.Tweening;
using PlayerShellCommon.OperateControl;
using PlayerShellPlugin.Common.Log;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace PlayerShellPlugin.Scripts.Widget.ModelUIs
{
    public class ModelControlPanel : MonoBehaviour, IOperateControlTarget
    {
        [TransformSearch("changeskybox", "UnityEngine.Transform")]
        private Transform _skyBoxControl;

        [TransformSearch("modelinfopanel", "UnityEngine.Transform")]
        private Transform _modelInfoPanel;

        [TransformSearch("rolecontrolpanel", "UnityEngine.Transform")]
        private Transform _characterActionPanel;

        private Transform _targetTrans = null;

        private List<RendererObjectInfo> _targetRendererSrcLists;

        private AssetBundleLoader _loader;

        public void InitShow(AssetBundleLoader load, Transform target, string format, RectTransform canvasTransform)
        {
            // Must come first: the three TransformSearch fields read just below are only filled by
            // this call.
            UiBind.AutoSetField(this, transform);

            _loader = load;

            //是否为SurfaceModel
            GameObject modelBgLight = _skyBoxControl.gameObject;
            // "EARTH_SURFACE" hides both the background-light control and the info panel; any
            // other format shows them and adds their controllers.
            bool isNotEarthSurface = (format != "EARTH_SURFACE");
            modelBgLight.SetActive(isNotEarthSurface);
            if (isNotEarthSurface)
            {
                //设置模型背景光
                var lightControl = modelBgLight.AddComponent<ModelBackgroundLightControl>();
                // The light control gets the same loader that is later handed to the info panel.
                lightControl.InitAssetLoader(_loader);
            }

            #region 信息面板
            GameObject infoPanel = _modelInfoPanel.gameObject;

            //是否为SurfaceModel
            isNotEarthSurface = (format != "EARTH_SURFACE");
            infoPanel.SetActive(isNotEarthSurface);
            if (isNotEarthSurface)
            {
                //设置模型信息面板
                var infoControl = infoPanel.AddComponent<ModelInfoPanel>();
                // canvasTransform is passed on to the info panel, whose own InitShow also loads
                // its icons through the loader.
                infoControl.InitShow(_loader, canvasTransform);
            }

            #endregion

            #region 动作控制面板

            GameObject characterPanel = _characterActionPanel.gameObject;

            //是否为姿态模型，姿态模型没有任何动作
            bool isCharacterModel = (format == "ROLE_CONFIG_FILE");
            // The role-config result is overwritten here, so the action panel is hidden for every
            // format and the branch below does not run.
            isCharacterModel = false;

            characterPanel.SetActive(isCharacterModel);
            if (isCharacterModel)
            {
                var actionControl = characterPanel.AddComponent<CharacterControlPanel>();
                Character character = target.GetComponent<Character>();
                actionControl.InitShow(character, canvasTransform);
            }
            #endregion

            // The list is reused across repeated InitShow calls instead of being reallocated.
            if (_targetRendererSrcLists != null)
            {
                _targetRendererSrcLists.Clear();
            }
            else
            {
                _targetRendererSrcLists = new List<RendererObjectInfo>();
            }

            // Stored for RotationTarget, which ignores calls while this is still null.
            _targetTrans = target;

            //查找该模型上的动画
            SearchTargetAnimation(_targetTrans);

            //查找该模型上的碰撞体//0529之前有此功能，不需要启用碰撞体
            SetColliderAcvtive(_targetTrans, false);

            PlayerLogger.LogWarning("this-->" + _targetTrans);
        }

        /// <summary>
        /// Only reports through the log which animation source the target has. For an Animation
        /// component with a clip it turns on playAutomatically; an Animator is left unchanged.
        /// </summary>
        private void SearchTargetAnimation(Transform target)
        {
            //查找动画控制器
            Animator animator = target.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                // Counts as playable only when a controller exists and lists at least one clip.
                if (animator.runtimeAnimatorController != null && animator.runtimeAnimatorController.animationClips.Length > 0)
                {
                    PlayerLogger.Log("播放动画,动画顺序按照控制器(Controller)编辑播放");
                }
                else
                {
                    PlayerLogger.Log("AnimatorController 为空，使用了Animator,但是没有控制器(Controller)");
                }
            }

            //播放第一个动画片段
            Animation ani = target.GetComponentInChildren<Animation>();
            if (ani != null)
            {
                if (ani.clip != null)
                {
                    ani.playAutomatically = true;
                }
                else
                {
                    PlayerLogger.Log("Animation 上没有可播放的动画Clip");
                }
            }

            if (animator == null && ani == null)
            {
                PlayerLogger.Log("没有可以用于播放动作的动画管理器");
            }
        }

        private void SetColliderAcvtive(Transform target, bool active)
        {
            // The parameterless GetComponentsInChildren includes colliders on the target itself
            // but skips those on inactive children.
            Collider[] colliderArray = target.GetComponentsInChildren<Collider>();
            foreach (var collider in colliderArray)
            {
                collider.enabled = active;
            }
        }

        #region RotationTarget

        /// <summary>
        /// Adds rot to the target's current local Euler angles and tweens towards the sum over 1.5
        /// seconds; for example (0, 90, 0) plus (0, 30, 0) aims at (0, 120, 0).
        /// </summary>
        public void RotationTarget(Vector3 rot)
        {
            if (_targetTrans != null)
            {
                Vector3 aimRot = _targetTrans.localRotation.eulerAngles + rot;
                _targetTrans
                    .DORotate(aimRot, 1.5f);
            }
        }

        #endregion
    }


    /// <summary>
    /// Holds a renderer and its materials; the getters are internal, so only this assembly can read
    /// them while any code can set them.
    /// </summary>
    public class RendererObjectInfo
    {
        /// <summary>
        /// 模型Renderer
        /// </summary>
        public Renderer MeshRenderer { internal get; set; }

        /// <summary>
        /// Renderer材料
        /// </summary>
        public Material[] MeaterialArray { internal get; set; }

        /// <summary>
        /// 构建实体
        /// </summary>
        /// <param name="meshRenderer"></param>
        /// <param name="listMaterial"></param>
        public RendererObjectInfo(Renderer meshRenderer, Material[] listMaterial)
        {
            MeshRenderer = meshRenderer;
            MeaterialArray = listMaterial;
        }
    }
}
