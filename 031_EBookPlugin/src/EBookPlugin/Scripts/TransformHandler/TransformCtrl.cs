/*
 * Moves, scales and rotates a given Transform from mouse input, and exposes itself through a
 * static Instance that Awake assigns. Dragging takes two calls: StartMove records the target's
 * screen depth and its offset from the cursor, and SetMove, called while dragging, reuses both so
 * the grabbed point stays under the cursor. Every method returns early when the target is null.
 */
using UnityEngine;

namespace EBookPlugin.Scripts.TransformHandler
{
    /// <summary>
    /// 绑定物体有3D/2D组件
    /// 用于控制物体移动、旋转、缩放
    /// 输入相机，物体
    /// </summary>
    public class TransformCtrl : MonoBehaviour
    {
        /// <summary>
        /// 目标的屏幕坐标
        /// </summary>
        private Vector3 _targetScreenPos;
        /// <summary>
        /// 目标的世界坐标
        /// </summary>
        private Vector3 _targetWorldPos;
        /// <summary>
        /// 鼠标当前的屏幕坐标
        /// </summary>
        private Vector3 _mouseScreenPos;
        /// <summary>
        /// 目标点与鼠标点的差值
        /// </summary>
        private Vector3 _offset;
        /// <summary>
        /// 单例调用
        /// </summary>
        public static TransformCtrl Instance;

        private void Awake()
        {
            // Whichever TransformCtrl wakes last becomes Instance, replacing any earlier one.
            Instance = this;
        }

        /// <summary>
        /// 开始移动
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="target"></param>
        public void StartMove(Camera camera, Transform target)
        {
            if (target == null)
            {
                return;
            }

            _targetScreenPos = camera.WorldToScreenPoint(target.position);
            // Uses the target's own screen depth, so ScreenToWorldPoint lands on the plane the
            // object sits in.
            _mouseScreenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _targetScreenPos.z);
            // This offset keeps the grabbed point under the cursor, rather than snapping the pivot
            // to it.
            _offset = target.position - camera.ScreenToWorldPoint(_mouseScreenPos);
        }

        /// <summary>
        /// 设置移动
        /// </summary>
        /// <param name="camera"></param>
        public void SetMove(Camera camera, Transform target)
        {
            if (target == null)
            {
                return;
            }
            // Depends on _targetScreenPos from StartMove. Without that call, the depth is the
            // default z of 0.
            _mouseScreenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _targetScreenPos.z);
            _targetWorldPos = camera.ScreenToWorldPoint(_mouseScreenPos) + _offset;
            target.position = _targetWorldPos;
        }
        /// <summary>
        /// 设置缩放
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public void SetScale(Transform target, float value, Vector3 minScale, Vector3 maxScale)
        {
            if (target == null)
            {
                return;
            }
            // Scales uniformly by 1 + value, so a value of 0.1 on scale 2 gives 2.2. A value of -1
            // or less gives a scale at or below zero, which the clamp below raises to minScale.
            target.localScale *= (1 + value);
            Vector3 _tempScale = target.localScale;
            // Only the x component is compared, and an out-of-range result is replaced by the
            // whole min or max vector.
            if (_tempScale.x < minScale.x)
            {
                target.localScale = minScale;
            }
            else if (_tempScale.x > maxScale.x)
            {
                target.localScale = maxScale;
            }
        }

        /// <summary>
        /// 设置旋转
        /// </summary>
        /// <param name="target"></param>
        public void SetRotate(Transform target)
        {
            if (target == null)
            {
                return;
            }
            // Each axis turn is the mouse axis multiplied by 200 and by Time.deltaTime. Horizontal
            // movement turns the target around up, and vertical movement turns it around right.
            target.transform.Rotate(Vector3.up, -Time.deltaTime * 200 * Input.GetAxis("Mouse X"));
            target.transform.Rotate(Vector3.right, Time.deltaTime * 200 * Input.GetAxis("Mouse Y"));
        }
    }
}
