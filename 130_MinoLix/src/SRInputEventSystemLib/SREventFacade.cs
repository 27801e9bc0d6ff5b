/*
 * Static access point for the input event system's shared services and for per-hand raycast ignore
 * lists. Each service property creates or resolves its instance on first read and caches it in a
 * static field, except PlaybackInputModule, which resolves on every read. The setters and
 * BindEventManage replace a cached instance. The ignore lists hold the GameObjects that raycasts
 * for hand 1 or hand 2 should skip, and SetRayHitLayers forwards a layer mask to the standalone
 * input module.
 */
using Autofac;
using SRInputDeviceLib;
using MinoLix.InputModule;
using MinoLix.VLEventSystems;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRInputEventSystemLib
{
    public class SREventFacade
    {
        private static ISREventObjManager _eventObjManager;
        private static ISRResponChainManager _responChainManager;
        private static ISRPlaybackInputModule _inputEventSystemManager;
        private static ISRAxisManger _axisManager;
        private static ISRGrestureConfig _gestureMgr;
        private static ISRKeyEventMgr _keyEventMgr;

        public static ISRGrestureConfig GestureMgr
        {
            get
            {
                if (_gestureMgr == null)
                {
                    // Resolved by the key SRGrestureConfig rather than by type alone.
                    _gestureMgr = DependencyInjection.Container.ResolveKeyed<ISRGrestureConfig>("SRGrestureConfig");
                }
                return _gestureMgr;
            }
            set { _gestureMgr = value; }
        }
        public static ISREventObjManager eventObjManager
        {
            get
            {
                if (_eventObjManager == null)
                {
                    // Created directly rather than through the container, so only the setter or
                    // BindEventManage can swap in another implementation.
                    _eventObjManager = new SREventObjManager();
                }
                return _eventObjManager;
            }
            set { _eventObjManager = value; }
        }

        public static ISRResponChainManager responChainManager
        {
            get
            {
                if (_responChainManager == null)
                {
                    _responChainManager = new SRResponChainManager();
                }
                return _responChainManager;
            }
            set { _responChainManager = value; }
        }

        public static ISRPlaybackInputModule PlaybackInputModule
        {
            get
            {
                // There is no null check here: the container is queried on each get, and the field
                // is overwritten with the result.
                _inputEventSystemManager=DependencyInjection.Container.Resolve<ISRPlaybackInputModule>();
                return _inputEventSystemManager;
            }
            set { _inputEventSystemManager = value; }
        }

        public static ISRAxisManger axisManager
        {
            get
            {
                if (_axisManager == null)
                {
                    _axisManager = DependencyInjection.Container.Resolve<ISRAxisManger>();
                }
                return _axisManager;
            }
            set { _axisManager = value; }
        }

        public static ISRKeyEventMgr KeyEventMgr
        {
            get
            {
                if (_keyEventMgr == null)
                {
                    _keyEventMgr= DependencyInjection.Container.Resolve<ISRKeyEventMgr>();
                }
                return _keyEventMgr;
            }
            set
            {
                _keyEventMgr = value;
            }
        }

        /// <summary>
        /// Has the same effect as the eventObjManager setter, so the next get returns this manager
        /// instead of creating a default one.
        /// </summary>
        public static void BindEventManage(ISREventObjManager manager)
        {
            _eventObjManager = manager;
        }



        /// <summary>
        /// 射线检测要忽略的目标
        /// </summary>
        static Dictionary<int, List<GameObject>> ignoreTriggerObjetc = new Dictionary<int, List<GameObject>>();

        /// <summary>
        /// Hand 1 and hand 2 each have one fixed list. The dictionary only ever maps keys 1 and 2
        /// to these same list instances.
        /// </summary>
        static List<GameObject> leftIgnoreList = new List<GameObject>();
        static List<GameObject> rightIgnoreList = new List<GameObject>();
        /// <summary>
        /// 设置射线检测忽略指定物体
        /// </summary>
        /// <param name="go">要忽略的物体</param>
        public static void AddIgnoreGameObjetc(int handIndex, GameObject go)
        {
            // Only hand indices 1 and 2 are stored, and any other index is ignored. The key is
            // added on first use. A GameObject added twice appears twice and needs two removals.
            if (!ignoreTriggerObjetc.ContainsKey(handIndex))
            {
                if (handIndex == 1)
                {
                    leftIgnoreList.Add(go);
                    ignoreTriggerObjetc.Add(handIndex, leftIgnoreList);
                }
                if (handIndex == 2)
                {
                    rightIgnoreList.Add(go);
                    ignoreTriggerObjetc.Add(handIndex, rightIgnoreList);
                }
            }
            else
            {
                if (handIndex == 1)
                {
                    leftIgnoreList.Add(go);
                    ignoreTriggerObjetc[handIndex] = leftIgnoreList;
                }
                if (handIndex == 2)
                {
                    rightIgnoreList.Add(go);
                    ignoreTriggerObjetc[handIndex] = rightIgnoreList;
                }
            }
        }

        /// <summary>
        /// 移除射线忽略目标。
        /// </summary>
        public static void RemoveIgnoreGameObjetc(int handIndex, GameObject go)
        {
            // List.Remove drops only the first occurrence. Removing from a hand whose key is
            // absent does nothing.
            if (ignoreTriggerObjetc.ContainsKey(handIndex))
            {
                if (handIndex == 1)
                {
                    leftIgnoreList.Remove(go);
                    ignoreTriggerObjetc[handIndex] = leftIgnoreList;
                }
                if (handIndex == 2)
                {
                    rightIgnoreList.Remove(go);
                    ignoreTriggerObjetc[handIndex] = rightIgnoreList;
                }
            }
        }
        /// <summary>
        /// 移除所有射线忽略目标。
        /// </summary>
        public static void RemoveAllIgnoreGameObjetc(int handIndex,GameObject go)
        {
            // Clears both lists and the dictionary. Until the next add, CheckIgnoreTriggerObject
            // returns false for every hand.
            ignoreTriggerObjetc.Clear();
            leftIgnoreList.Clear();
            rightIgnoreList.Clear();
        }
        /// <summary>
        /// 检查指定手的射线忽略目标。
        /// </summary>
        public static bool CheckIgnoreTriggerObject(int handIndex, GameObject target)
        {
            // Returns false when the hand has no key yet, for example before the first
            // AddIgnoreGameObjetc for that hand or after RemoveAllIgnoreGameObjetc.
            if (ignoreTriggerObjetc.ContainsKey(handIndex) && ignoreTriggerObjetc[handIndex].Contains(target))
            {
                return true;
            }
            return false;
        }

        public static bool useRigibody { get; set; } = true;

        /// <summary>
        /// 设置指针的检测，确定射线检测哪些Layer范围内的物体
        /// </summary>
        public static void SetRayHitLayers(int layers)
        {
            // Requires SRVLStandaloneInputModule.instance to exist when this is called; the mask
            // is passed on unchanged.
            SRVLStandaloneInputModule.instance.SetPointerOverLayers(layers);
        }
    }
}
