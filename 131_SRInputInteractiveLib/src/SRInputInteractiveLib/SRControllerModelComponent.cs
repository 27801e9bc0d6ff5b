/*
 * Each frame, casts the gamepad ray for one hand and reports when it starts or stops pointing at
 * UI. UI here means layer 5, or an object whose event trigger is VR-ray only. On entering, it
 * switches the input module's VR-ray-only mode on for that hand and sends EnterUI, with the object
 * and its direct children, to the action bound for the hand. On leaving, it switches that mode off
 * and sends ExitUI for the remembered object. BlindController supplies the hand index, action and
 * input module that process uses.
 */
namespace SRInputInteractiveLib
{
    using System;
    using Autofac;

    using MinoLix.VLEventSystems;
    using SRInputDeviceLib;
    using SRInputEventSystemLib;
    using SRInputPerformanceLib;
    using UnityEngine;
    using System.Collections.Generic;
    using Tomato;

    [RegisterAttribute(Singleton = false)]
    class SRControllerModelComponent : SRInteractiveComponent, ISRControllerModelComponent, ISRPerformance, ISREventUpdateHandler
    {

        #region LateInit

        /// <summary>
        /// Only one hand is tracked. Each BlindController call replaces the index, while actions
        /// for earlier indices stay in the dictionary.
        /// </summary>
        private int m_index;

        /// <summary>
        /// The first action bound for an index is kept; later binds for the same index do not
        /// replace it.
        /// </summary>
        private Dictionary<int, Action<SRInteractiveData>> m_controllerActions = new Dictionary<int, Action<SRInteractiveData>>();

        private Ray? m_ray;

        private GameObject enterGameObject;

        /// <summary>
        /// Layer 5 is Unity's built-in UI layer.
        /// </summary>
        private int m_layer = 5;

        /// <summary>
        /// True between EnterUI and ExitUI, so EnterUI is not resent every frame while the ray
        /// stays on UI.
        /// </summary>
        bool isEnterUI = false;

        SRVLStandaloneInputModule inputmoudle;

        public void BlindController(int index, Action<SRInteractiveData> action)
        {
            m_index = index;
            if (!m_controllerActions.ContainsKey(index))
            {
                m_controllerActions.Add(index, action);
            }
            // Takes the event system's current input module and casts it, so that module must be a
            // SRVLStandaloneInputModule.
            inputmoudle = (SRVLStandaloneInputModule)UnityEngine.EventSystems.EventSystem.current.currentInputModule;
        }

        public override void Init()
        {
            this.StartUpdate();
        }

        public override void process()
        {
            // With no gamepad or no ray for the hand, the frame is skipped and the enter state is
            // kept.
            var input = SRVLInputManager.GetGamePad(m_index);

            m_ray = input?.GetGamePadRay();

            if (m_ray == null)
            {
                return;
            }

            RaycastHit hitInfo;
            // While a move component is active, a hit is handled like a miss, so the exit branch
            // below may run.
            if (Physics.Raycast(m_ray.Value, out hitInfo) && !SRDragObjectInfoCenter.isMoveComActive)
            {
                if (hitInfo.collider.gameObject.layer == m_layer || IsRayInteractObject(hitInfo.collider.gameObject))
                {
                    // Moving straight from one UI object to another sends no new EnterUI, and
                    // enterGameObject stays the first object.
                    if (!isEnterUI)
                    {
                        inputmoudle.SetModouleActive(InputModuleType.VRRayOnly, m_index, true);
                        isEnterUI = true;
                        enterGameObject = hitInfo.collider.gameObject;
                        m_cCallBackInfo.Reset();
                        m_cCallBackInfo.m_strInteractiveType = InteractiveType.EnterUI;
                        m_cCallBackInfo.m_strType = "EnterUI";
                        m_cCallBackInfo.m_nVrHandIndex = m_index;
                        m_cCallBackInfo.m_cureentSelectUI = hitInfo.collider.gameObject;
                        // Collects direct children only, in sibling order.
                        for (int i = 0; i < hitInfo.collider.transform.childCount; i++)
                        {
                            m_cCallBackInfo.m_selectUIChilds.Add(hitInfo.collider.transform.GetChild(i));
                        }
                        m_controllerActions[m_index]?.Invoke(m_cCallBackInfo);
                    }
                }
                else if (hitInfo.collider.gameObject.layer != m_layer && !IsRayInteractObject(hitInfo.collider.gameObject))
                {
                    if (enterGameObject != null)
                    {
                        // While a move component's ray is active, the VR-ray mode is left on, but
                        // ExitUI is still sent.
                        if (!SRDragObjectInfoCenter.isMoveComRayActive)
                        {
                            inputmoudle.SetModouleActive(InputModuleType.VRRayOnly, m_index, false);
                        }
                        isEnterUI = false;
                        m_cCallBackInfo.Reset();
                        m_cCallBackInfo.m_strInteractiveType = InteractiveType.EnterUI;
                        m_cCallBackInfo.m_strType = "ExitUI";
                        m_cCallBackInfo.m_nVrHandIndex = m_index;
                        m_cCallBackInfo.m_selectUIChilds.Clear();
                        m_cCallBackInfo.m_cureentSelectUI = enterGameObject;
                        for (int i = 0; i < enterGameObject.transform.childCount; i++)
                        {
                            m_cCallBackInfo.m_selectUIChilds.Add(enterGameObject.transform.GetChild(i));
                        }
                        m_controllerActions[m_index]?.Invoke(m_cCallBackInfo);
                        enterGameObject = null;
                    }
                }
            }
            else
            {
                // Runs when the ray lost its hit, or a move component is active, after UI had been
                // entered.
                if (enterGameObject != null || isEnterUI)
                {
                    isEnterUI = false;
                    // This returns before ExitUI, clearing isEnterUI but keeping enterGameObject,
                    // so this branch runs again next frame until the move ray ends.
                    if (SRDragObjectInfoCenter.isMoveComRayActive)
                    {
                        return;
                    }

                    inputmoudle.SetModouleActive(InputModuleType.VRRayOnly, m_index, false);
                    m_cCallBackInfo.Reset();
                    m_cCallBackInfo.m_strInteractiveType = InteractiveType.EnterUI;
                    m_cCallBackInfo.m_strType = "ExitUI";
                    m_cCallBackInfo.m_nVrHandIndex = m_index;
                    m_cCallBackInfo.m_cureentSelectUI = enterGameObject;
                    m_cCallBackInfo.m_selectUIChilds.Clear();
                    // With no remembered object, ExitUI carries a null object and no children.
                    if (enterGameObject != null)
                    {
                        for (int i = 0; i < enterGameObject.transform.childCount; i++)
                        {
                            m_cCallBackInfo.m_selectUIChilds.Add(enterGameObject.transform.GetChild(i));
                        }
                    }
                    m_controllerActions[m_index]?.Invoke(m_cCallBackInfo);

                    enterGameObject = null;
                }
            }
        }

        /// <summary>
        /// True when the object's event data marks its trigger type as VR-ray only; objects without
        /// event data give false.
        /// </summary>
        private bool IsRayInteractObject(GameObject go)
        {
            var data = SRVLExecuteEvents.GetSrEventObject(go);
            if (data?.eventTriggerType == EventTriggerType.VRRayOnly)
            {
                return true;
            }
            return false;
        }

        public void OnUpdate()
        {
            this.process();
        }
        #endregion
    }
}
