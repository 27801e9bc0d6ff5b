/*
 * Base for the camera actions that SRCameraControl drives. It holds the rig handed over by
 * SetCamera, an enable flag, a behaviour state and the required axis names, and leaves Process to
 * subclasses. The control calls Process once per LateUpdate while the action is enabled. actionID
 * returns GetHashCode, so it matches the key SRCameraControl uses when it removes queued actions.
 */
using Autofac;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    /// <summary>
    /// 相机基本动作
    /// </summary>
    public abstract class SRCameraActionBase : ISRCameraAction
    {
        /// <summary>
        /// 操作的相机
        /// </summary>
        protected ISRCameraRig _cameraRig;
        /// <summary>
        /// 当前状态
        /// </summary>
        protected SRCameraBehaviourState _behaviourState;
        /// <summary>
        /// 动作的ID，方便定位到动作实例
        /// </summary>
        protected int? _actionID;
        /// <summary>
        /// 必要的输入
        /// </summary>
        protected string[] _actionReadyAxes = new string[0];
        /// <summary>
        /// 默认相机也是最大时间
        /// </summary>
        protected float MaxDeltaTime = 0.02f;

        /// <summary>
        /// 动作标记
        /// </summary>
        public virtual int? actionID => GetHashCode();
        /// <summary>
        /// 是否可用
        /// </summary>
        protected bool _enable;

        public virtual bool enable
        {
            get => _enable;
            set => _enable = value;
        }

        public virtual SRCameraBehaviourState behaviourState => _behaviourState;

        /// <summary>
        /// 过程
        /// </summary>
        public abstract void Process();

        public virtual void SetActionReadyAxisNames(params string[] axisNames)
        {
            _actionReadyAxes = axisNames;
        }


        /// <summary>
        /// SRCameraControl calls this when the action is added, so _cameraRig stays null until
        /// then.
        /// </summary>
        public virtual void SetCamera(ISRCameraRig camera)
        {
            _cameraRig = camera;
        }
    }
}
