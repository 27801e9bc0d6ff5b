/*
 * Tracks objects for range raycasting: renderers to test, objects the ray has touched, trigger
 * colliders kept per side, and objects with stored Bounds. Each group has its own add and remove
 * methods, and init prepares the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    public interface ISRRangeRaycastGameObjectmanager
    {
        /// <summary>
        /// 曾经射线碰到过的Obj
        /// </summary>
        List<GameObject> BecameObject { get; }

        /// <summary>
        /// 添加Renderer测试物体
        /// </summary>
        /// <param name="renderer"></param>
        void AddRendererObject(Renderer renderer);

        /// <summary>
        /// 移除Renderer测试物体
        /// </summary>
        /// <param name="renderer"></param>
        /// <returns></returns>
        bool RemoveRendererObj(Renderer renderer);

        /// <summary>
        /// 添加曾经碰到的
        /// </summary>
        /// <param name="obj"></param>
        void AddBecameObject(GameObject obj);


        /// <summary>
        /// 移除曾经碰到的
        /// </summary>
        /// <param name="obj"></param>
        void RemoveBecameObject(GameObject obj);

        /// <summary>
        /// index selects a side; which value maps to ListLeftTriggleObject or
        /// ListRightTriggleObject is left to the implementer.
        /// </summary>
        void AddTriggleObject(int index,Collider obj);

        void RemoveTriggleObject(int index, Collider obj);

        List<Collider> ListLeftTriggleObject { get; }

        List<Collider> ListRightTriggleObject { get; }

        Dictionary<GameObject, Bounds> DicBoundObject { get; }

        List<GameObject> ListBoundObject { get; }

        void AddBoundObject(GameObject obj, Bounds bound);

        void RemoveBoundObject(GameObject obj);

        void init();
    }
}
