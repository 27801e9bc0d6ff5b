/*
 * Drives a gaze crosshair from the centre of the main camera. Each frame it raycasts forward,
 * times the dwell on the currently gazed item, and reports through one callback. BindItem wraps a
 * GameObject in a crosshair item whose enter and exit events set the current item and reset the
 * timer. Start begins timing, and Pause stops both timing and updates. While started, the timer
 * alternates between a trigger phase that runs to TriggerTime and a wait phase that lasts
 * SpaceTime more, then restarts. The callback gets the hit point and distance, typed Hit, Trigger,
 * TriggerSpace or NoHit, or left untyped when an item is gazed but timing is stopped.
 */
namespace SRInputInteractiveLib
{
    using System;
    using System.Collections.Generic;
    using Autofac;
    using MinoLix.VLEventSystems;
    using SRInputDeviceLib;
    using SRInputEventSystemLib;
    using SRInputPerformanceLib;
    using UnityEngine;

    [RegisterAttribute]
    class SRCrossHairHoverMgrComponent : SRInteractiveComponent, ISRCrossHairHoverMgrComponent, ISRPerformance, ISREventUpdateHandler
    {
        /// <summary>
        /// Hits farther than this from the ray origin count as NoHit.
        /// </summary>
        private float _fMaxDistance = 10f;
        /// <summary>
        /// Items keyed by the id CreatePerformance returned; one GameObject can be bound under
        /// several ids.
        /// </summary>
        private Dictionary<int, SRCrossHairItem> _crossHairItems = new Dictionary<int, SRCrossHairItem>();
        /// <summary>
        /// Scratch map, so UnBindItem(GameObject) can remove entries without changing
        /// _crossHairItems while it is being iterated.
        /// </summary>
        private Dictionary<int, SRCrossHairItem> _dicRemove = new Dictionary<int, SRCrossHairItem>();
        /// <summary>
        /// Gates only timing. Raycasts and callbacks still run while it is false.
        /// </summary>
        private bool _bStart;
        /// <summary>
        /// True during the wait after a trigger, and after the gaze leaves the current item.
        /// </summary>
        private bool _bPause;
        /// <summary>
        /// Seconds of dwell since the last reset, accumulated only while started.
        /// </summary>
        private float _fSustainTime = 0f;
        private Action<SRInteractiveData> _action;
        /// <summary>
        /// Set by an item's enter event and cleared by that item's exit or by unbinding it.
        /// </summary>
        private ISRCrossHairItem _curItem;
        public override void Init()
        {
            base.Init();
            StartUpdate();
        }

        public void SetCallBack(Action<SRInteractiveData> data)
        {
            _action = data;
        }

        public int BindItem(GameObject obj, CrossHoverData data)
        {
            ISRCrossHairItem item = SRPerformanceFacade.CreatePerformance<ISRCrossHairItem>(obj, "", out int id);
            // A null argument gets a fresh CrossHoverData with both times zero.
            if (data == null)
            {
                item.ItemData = new CrossHoverData();
            }
            else
            {
                item.ItemData = data;
            }
            // Enter makes the item current and starts the trigger phase. An exit clears the
            // current item only if it belongs to that item, so a late exit from an old item does
            // not cancel a newer enter. Either way the timer restarts from zero.
            item.SetEventCB(info =>
            {
                if (info.type == CrossHairEnterType.Enter)
                {
                    _curItem = info.item;
                    _bPause = false;
                }
                else if (info.item == _curItem)
                {
                    _curItem = null;
                    _bPause = true;
                }
                _fSustainTime = 0f;
            });
            _crossHairItems.Add(id, item as SRCrossHairItem);

            return id;
        }

        /// <summary>
        /// Stopping updates also stops the per-frame callback until Start is called.
        /// </summary>
        public void Pause()
        {
            _bStart = false;
            _fSustainTime = 0f;
            StopUpdate();
        }

        public void ResetItemData(int id, CrossHoverData data)
        {

            if (_crossHairItems.TryGetValue(id, out SRCrossHairItem item))
            {
                item.ItemData = data;
            }
        }

        /// <summary>
        /// Restarts updates, so the callback resumes even after Pause.
        /// </summary>
        public void Start()
        {
            _fSustainTime = 0f;
            _bStart = true;
            _bPause = false;
            StartUpdate();
        }


        public void UnBindItem(GameObject obj)
        {
            _dicRemove.Clear();
            foreach (var kv in _crossHairItems)
            {
                if (kv.Value.gameobject == obj)
                {
                    _dicRemove.Add(kv.Key, kv.Value);
                }
            }
            foreach (var kv in _dicRemove)
            {
                UnBindItem(kv.Key);
            }
            _dicRemove.Clear();
        }

        /// <summary>
        /// Unbinding the current item clears it and puts the timer in the wait state, as an exit
        /// would. Unknown ids are ignored.
        /// </summary>
        public void UnBindItem(int id)
        {
            if (_crossHairItems.TryGetValue(id, out SRCrossHairItem item) && item == _curItem)
            {
                _curItem = null;
                _bPause = true;
                _fSustainTime = 0f;
            }
            _crossHairItems.Remove(id);
        }

        public void SetMaxDistance(float maxDistance)
        {
            _fMaxDistance = maxDistance;
        }

        public void ResetItemData(GameObject obj, CrossHoverData data)
        {
            foreach (var kv in _crossHairItems)
            {
                if (kv.Value.gameobject == obj)
                {
                    kv.Value.ItemData = data;
                }
            }
        }

        /// <summary>
        /// Edits the ItemData object in place, so every item that shares the same CrossHoverData
        /// instance sees the change.
        /// </summary>
        public void SetTriggerTime(int id, float triggerTime)
        {
            if (_crossHairItems.TryGetValue(id, out SRCrossHairItem item))
            {
                item.ItemData.TriggerTime = triggerTime;
            }
        }


        public void SetTriggerTime(GameObject obj, float triggerTime)
        {
            foreach (var kv in _crossHairItems)
            {
                if (kv.Value.gameobject == obj)
                {
                    kv.Value.ItemData.TriggerTime = triggerTime;
                }
            }
        }

        public void SetSpaceTime(int id, float spaceTime)
        {
            if (_crossHairItems.TryGetValue(id, out SRCrossHairItem item))
            {
                item.ItemData.SpaceTime = spaceTime;
            }
        }

        public void SetSpaceTime(GameObject obj, float spaceTime)
        {
            foreach (var kv in _crossHairItems)
            {
                if (kv.Value.gameobject == obj)
                {
                    kv.Value.ItemData.SpaceTime = spaceTime;
                }
            }
        }

        public void OnUpdate()
        {
            if (SRVLInputManager.deviceMainInput == null)//保证设备管理的mainCamrea不丢失
            {
                return;
            }
            var camCamera = SRVLInputManager.deviceMainInput.CameraComponent;
            if (camCamera == null)
            {
                return;
            }
            if (_bStart)
            {
                // With TriggerTime 2 and SpaceTime 1, progress rises toward 1 over 2 s.
                // TriggerSpace is then reported until 3 s, and then the timer restarts.
                _fSustainTime += Time.deltaTime;
                if (_bPause == false)
                {
                    // Once the dwell reaches TriggerTime, switch to the wait phase; the timer
                    // keeps counting from there.
                    if (_curItem != null && _fSustainTime >= _curItem.ItemData.TriggerTime)
                    {
                        // A frame that jumps past both limits at once pauses too, for that frame.
                        _bPause = true;
                    }
                }
                else
                {
                    if (_curItem != null && _fSustainTime >= _curItem.ItemData.TriggerTime + _curItem.ItemData.SpaceTime)
                    {
                        if (_bPause)
                        {
                            _bPause = false;
                            _fSustainTime = 0f;
                        }
                    }
                }
            }
            //计算屏幕坐标转换世界坐标
            Vector3 screenPos = SRVLInputManager.deviceMainInput.CameraComponent.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
            RaycastHit hitInfo;
            // The ray starts at the screen-centre point, follows the camera's forward axis, and
            // has no length limit; the range is applied below.
            var bRet = UnityEngine.Physics.Raycast(screenPos, camCamera.transform.forward, out hitInfo);

            // The same callback info is reset and reused every frame.
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.max_distance = _fMaxDistance;
            m_cCallBackInfo.m_strInteractiveType = "CrossHair";
            if (bRet)
            {
                // Hits beyond _fMaxDistance from the ray origin fall to the NoHit branch, which
                // also resets the timer.
                if (SRHelper.GeDistance(screenPos, hitInfo.point) <= _fMaxDistance)
                {
                    m_cCallBackInfo.m_hitposition = hitInfo.point;
                    m_cCallBackInfo.m_distance = hitInfo.distance;
                    // With timing on and an item current, progress is dwell over TriggerTime, for
                    // example 0.5 s of 2 s gives 0.25.
                    if (_bStart && _curItem != null)
                    {
                        if (!_bPause)
                        {
                            m_cCallBackInfo.m_strType = "Trigger";
                            m_cCallBackInfo.m_fProcess = _fSustainTime / _curItem.ItemData.TriggerTime;
                        }
                        else if (_bPause)
                        {
                            m_cCallBackInfo.m_strType = "TriggerSpace";
                            m_cCallBackInfo.m_fProcess = 0f;
                        }
                    }
                    else if (_curItem == null)
                    {
                        m_cCallBackInfo.m_strType = "Hit";
                        m_cCallBackInfo.m_fProcess = 0f;
                    }
                }
                else
                {
                    // Leaving range clears the wait state and the timer, so returning to the same
                    // item starts a fresh trigger phase.
                    _bPause = false;
                    _fSustainTime = 0f;
                    m_cCallBackInfo.m_hitposition = GetMaxDistanceHitPos(camCamera, _fMaxDistance);
                    m_cCallBackInfo.m_distance = _fMaxDistance;
                    m_cCallBackInfo.m_strType = "NoHit";
                }

            }
            else
            {
                // The same reset applies when nothing is hit.
                _bPause = false;
                _fSustainTime = 0f;
                m_cCallBackInfo.m_hitposition = GetMaxDistanceHitPos(camCamera, _fMaxDistance);
                m_cCallBackInfo.m_distance = _fMaxDistance;
                m_cCallBackInfo.m_strType = "NoHit";
            }
            _action?.Invoke(m_cCallBackInfo);
        }

        /// <summary>
        /// The point fMaxDis ahead of the camera. With the camera at the origin looking down +z and
        /// a distance of 10, this gives (0, 0, 10).
        /// </summary>
        private Vector3 GetMaxDistanceHitPos(Camera camCamera, float fMaxDis)
        {
            return camCamera.transform.position + camCamera.transform.forward.normalized * fMaxDis;
        }
    }
}
