/*
 * Keeps one static, process-wide list of camera focus behaviours. Instances add themselves on
 * Init, and removal or Clear destroys them. IsFocusing reports whether any of them is moving the
 * camera, which every focus instance checks before it starts.
 */
using System.Collections.Generic;
using MinoLix.VLEventSystems;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
    public class SRCameraFocusController
    {
        /// <summary>
        /// Shared by all callers; nothing here locks it, so it is meant to be used from one thread.
        /// </summary>
        private static List<ISRCameraFocus> CameraFocusList = new List<ISRCameraFocus>();
        /// <summary>
        /// 添加镜头聚焦行为
        /// </summary>
        /// <param name="cameraFocus"></param>
        public static void AddCameraFocusBehaviour(ISRCameraFocus cameraFocus)
        {
            // Adding an instance that is already in the list has no effect.
            if (!CameraFocusList.Contains(cameraFocus))
            {
                CameraFocusList.Add(cameraFocus);
            }
        }
        /// <summary>
        /// 移除镜头聚焦行为
        /// </summary>
        /// <param name="cameraFocus"></param>
        public static void RemoveCameraFocusBehaviour(ISRCameraFocus cameraFocus)
        {
            if (CameraFocusList.Contains(cameraFocus))
            {
                // The instance is destroyed before it is removed; an instance that is not in the
                // list is not destroyed.
                cameraFocus.Destroy();
                CameraFocusList.Remove(cameraFocus);
            }
        }
        /// <summary>
        /// 清空所有
        /// </summary>
        public static void Clear()
        {
            foreach (ISRCameraFocus it in CameraFocusList)
            {
                // Each instance is destroyed, and then the list is emptied.
                it.Destroy();
            }
            CameraFocusList.Clear();
        }
        /// <summary>
        /// 是否正在聚焦
        /// </summary>
        public static bool IsFocusing
        {
            get
            {
                // True if any instance is Active; an empty list gives false.
                foreach (ISRCameraFocus it in CameraFocusList)
                {
                    if (it.cameraBehaviourState == SrCameraBehaviourState.Active)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
