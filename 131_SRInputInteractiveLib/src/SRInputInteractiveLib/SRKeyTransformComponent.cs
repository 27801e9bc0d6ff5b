/*
 * Each frame while EnableCtrl is on, moves, rotates and scales the game object from keyboard axes.
 * It reads combined axis directions for the "Positon", "Rotation" and "Scale" properties and
 * passes them to a speed model. It then applies the model's per-frame offsets to the transform and
 * reports them through the callback. Init must run first, because it creates both helpers that the
 * forwarding methods use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 键盘Transform组件
    /// </summary>
    [RegisterAttribute(Singleton=false)]
    class SRKeyTransformComponent : SRInteractiveComponent,ISRKeyTransformComponent,ISREventUpdateHandler
    {
        private ISRKeyMoveSpeed _moveSpeed;
        private ISRKeyPhysicalAxis _combineAxis;
        /// <summary>
        /// Chooses whether translation and rotation use world or local axes; Init sets it to World.
        /// </summary>
        private Space _space;

        public void SetMoveSpace(Space space)
        {
            _space = space;
        }

        public void SetKeyMoveSpeed(Vector3 v3moveSpeed,Vector3 v3addSpeed,string property)
        {
            _moveSpeed.SetMoveSpeed(v3moveSpeed, v3addSpeed,property);
        }

        public void SetMoveDirection(Vector3 v3direction,string property)
        {
            _moveSpeed.SetMoveDirection(v3direction,property);
        }

        public Vector3 GetPhysicalDirection(string propertyName)
        {
            return _combineAxis.GetPhysicalDirection(propertyName);
        }

        public void AddPhysicaAxis(string propertyName, Vector3 direction, string mainAxis, List<string> combineAxis)
        {
            _combineAxis.AddPhysicaAxis(propertyName,direction,mainAxis,combineAxis);
        }

        public void DeletePhysicaAxis(string propertyName, Vector3 physicalAxis)
        {
            _combineAxis.DeletePhysicaAxis(propertyName,physicalAxis);
        }

        /// <summary>
        ///设置计算类型
        /// </summary>
        /// <param name="type">类型.</param>
        private void SetCalculateType(CalculateType type)
        {
            _combineAxis.SetCalculateType(type);
        }

        public override void Init()
        {
            // Init creates both helpers, so calling any forwarding method before Init dereferences
            // a null field.
            base.StartUpdate(-1);
            _space = Space.World;
            _moveSpeed = new SRKeyMoveSpeed();
            _combineAxis = new SRKeyPhysicalAxis();
            _moveSpeed.SpeedInit();
        }

        public override void process()
        {
            if (EnableCtrl)
            {
                // These property keys must match the names used when registering axes and speeds,
                // spelled exactly as here.
                SetMoveDirection(GetPhysicalDirection("Positon"), "Positon");
                SetMoveDirection(GetPhysicalDirection("Rotation"), "Rotation");
                SetMoveDirection(GetPhysicalDirection("Scale"), "Scale");

                // Speeds advance with the frame time only after all three directions are set, so
                // the offsets read next reflect this frame's keys.
                _moveSpeed.SpeedProcess(Time.deltaTime);

                OnSpeedChanged(_moveSpeed.GetSpeedChangedOffset("Positon"), _moveSpeed.GetSpeedChangedOffset("Rotation"), _moveSpeed.GetSpeedChangedOffset("Scale"));
            }
        }

        private void OnSpeedChanged(Vector3 v3move,Vector3 v3rotate,Vector3 v3scale)
        {
            // In World the world axes are used; the single-argument overloads below move and
            // rotate along the object's own local axes.
            if (_space == Space.World)
            {
                gameobject.transform.Translate(v3move, _space);
                gameobject.transform.Rotate(v3rotate, _space);
            }
            else
            {
                gameobject.transform.Translate(v3move);
                gameobject.transform.Rotate(v3rotate);
            }
            // Scale is added to localScale whichever space is selected.
            gameobject.transform.localScale += v3scale;

            //数据监听中心回调数据
            m_cCallBackInfo.Reset();
            // The position and angle fields carry this frame's offsets, not absolute values; the
            // scale offset goes in m_v3Offset.
            m_cCallBackInfo.m_v3WorldPosition = v3move;
            m_cCallBackInfo.m_v3EulerAngles = v3rotate;
            m_cCallBackInfo.m_v3Offset = v3scale;
            CallBackInvoke("", m_cCallBackInfo);
        }

        public void OnUpdate()
        {
            process();
        }
    }
}
