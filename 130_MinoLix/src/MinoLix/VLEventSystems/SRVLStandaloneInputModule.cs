using System.Collections.Generic;
using Autofac;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.VLEventSystems
{
    /// <summary>
    /// The event system's input module that hosts the SR input modules (PC, touch, gaze, VR ray, VR collider,
    /// common keys), keyed by InputModuleType. Each frame it updates the input layer (129), drops event objects
    /// whose scene object is gone, lets every module whose device is there process its input, then runs the
    /// event components' updates (SREventComponent.StartUpdate); late and fixed updates follow the engine's.
    /// </summary>
    public class SRVLStandaloneInputModule : BaseInputModule
    {
        public static SRVLStandaloneInputModule instance;

        public Dictionary<InputModuleType, ISRBaseInputModule> InputModuleList = new Dictionary<InputModuleType, ISRBaseInputModule>();

        private int m_pointerOverLayers = -1;
        private bool m_debug;

        protected override void Awake()
        {
            base.Awake();
            instance = this;
        }

        protected override void OnDestroy()
        {
            if (instance == this)
                instance = null;
            base.OnDestroy();
        }

        /// <summary>Resolves the module registered under type and starts it; true when it is (or already was) in.</summary>
        public bool AddInputModule(InputModuleType type)
        {
            if (InputModuleList.ContainsKey(type))
                return true;
            ISRBaseInputModule module;
            if (!DependencyInjection.Container.TryResolveKeyed(type, typeof(ISRBaseInputModule), out object resolved))
                return false;
            module = (ISRBaseInputModule)resolved;
            module.init();
            if (m_pointerOverLayers != -1)
                module.PointerOverLayers = m_pointerOverLayers;
            module.SetDeBugMode(m_debug);
            InputModuleList.Add(type, module);
            return true;
        }

        public bool RemoveInputModule(InputModuleType type)
        {
            ISRBaseInputModule module;
            if (!InputModuleList.TryGetValue(type, out module))
                return false;
            module.Reset();
            return InputModuleList.Remove(type);
        }

        /// <summary>The layers (a mask) whose objects count as "pointer over an object" for every module.</summary>
        public void SetPointerOverLayers(int layers)
        {
            m_pointerOverLayers = layers;
            foreach (var module in InputModuleList.Values)
                module.PointerOverLayers = layers;
        }

        /// <summary>Switches one hand of a module on or off (the module's isActive).</summary>
        public bool SetModouleActive(InputModuleType type, int hand, bool active)
        {
            ISRBaseInputModule module;
            return InputModuleList.TryGetValue(type, out module) && module.isActive(hand, active);
        }

        public void SetDeBugMode(bool isDebug)
        {
            m_debug = isDebug;
            foreach (var module in InputModuleList.Values)
                module.SetDeBugMode(isDebug);
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            foreach (var module in InputModuleList.Values)
            {
                if (module.prerequisite && module.IsPointerOverGameObject(pointerId))
                    return true;
            }
            return false;
        }

        public override void Process()
        {
            SRPlaybackInputModule.ActivatePendingDevice();
            if (string.IsNullOrEmpty(SRVLInputManager.GetActiveDeviceName()))
                return;
            SRVLInputManager.Update();
            SREventFacade.eventObjManager.Process();
            foreach (var module in new List<ISRBaseInputModule>(InputModuleList.Values))
            {
                if (module.prerequisite)
                    module.Process();
            }
            SREventFacade.eventObjManager.Update();
        }

        protected virtual void LateUpdate()
        {
            SREventFacade.eventObjManager.LateUpdate();
        }

        protected virtual void FixedUpdate()
        {
            SREventFacade.eventObjManager.FixUpdate();
        }
    }

    /// <summary>
    /// Starts and stops the input system: an event system object with the SR standalone module, the common
    /// event object (whole-screen and global events), the master-controller and axis configs, the device added to
    /// the input layer and, once it is added (after its packages are in), made active with the input modules it can
    /// drive.
    /// </summary>
    [Register(typeof(ISRPlaybackInputModule), null, Singleton = true)]
    public class SRPlaybackInputModule : ISRPlaybackInputModule
    {
        private static string s_pendingDevice;
        private GameObject m_root;
        private bool m_axesLoaded;

        public void StartSystem(string device = "SRUnityInput", string resdirPath = "")
        {
            if (!string.IsNullOrEmpty(resdirPath))
                SRVLInputManager.ResFileManager.ResRootPath = resdirPath;
            if (m_root == null)
            {
                m_root = new GameObject("SRInputEventSystem");
                Object.DontDestroyOnLoad(m_root);
                EventSystem.current = m_root.AddComponent<EventSystem>();
                m_root.AddComponent<SRVLStandaloneInputModule>();
            }
            if (SREventFacade.eventObjManager.GetCommonEventObj() == null)
                SREventFacade.eventObjManager.SetCommonEventObj(SREventFacade.eventObjManager.CreateEventObj());
            // The master-controller buttons and the named axes, once (both append what they load).
            if (SRVLInputManager.MasterControllerInput.GetAxesNameByHand<ISRMastarControllerBase>(0) == null)
                SRVLInputManager.MasterControllerInput.InitConfig("MasterController.json");
            if (!m_axesLoaded)
                m_axesLoaded = SREventFacade.axisManager.InitConfig("SRAxisConfig.json");
            ChangeDevice(device);
        }

        public void ChangeDevice(string device)
        {
            if (SRVLInputManager.GetDevicePartsManager(device) == null)
                SRVLInputManager.AddDevice(device);
            s_pendingDevice = device;
            ActivatePendingDevice();
        }

        public bool AddInputModule(InputModuleType type)
        {
            return SRVLStandaloneInputModule.instance != null && SRVLStandaloneInputModule.instance.AddInputModule(type);
        }

        public void StopSystem()
        {
            s_pendingDevice = null;
            if (m_root != null)
                Object.Destroy(m_root);
            m_root = null;
            SRVLStandaloneInputModule.instance = null;
        }

        /// <summary>Activates the device asked for once the input layer has added it, with its input modules.</summary>
        internal static void ActivatePendingDevice()
        {
            string device = s_pendingDevice;
            if (device == null || SRVLInputManager.GetDevicePartsManager(device) == null || SRVLStandaloneInputModule.instance == null)
                return;
            s_pendingDevice = null;
            SRVLInputManager.SetDeviceActive(device);
            var host = SRVLStandaloneInputModule.instance;
            foreach (InputModuleType type in new List<InputModuleType>(host.InputModuleList.Keys))
                host.RemoveInputModule(type);
            bool vr = SRVLInputManager.SurportVRCamera(device);
            var types = vr
                ? new[] { InputModuleType.VRRay, InputModuleType.VRCollider, InputModuleType.Gaze, InputModuleType.Touch, InputModuleType.Common }
                : new[] { InputModuleType.PC, InputModuleType.Touch, InputModuleType.Common };
            foreach (var type in types)
                host.AddInputModule(type);
            AddTouchRaycasters(SRVLInputManager.GetGamePad((int)SRPlayerNo.One));
        }

        /// <summary>
        /// The first pad's raycasters the touch module asks for: the pointer it is switched by and, after the
        /// input, one through each finger's screen point (canvases there and along the camera's ray).
        /// </summary>
        private static void AddTouchRaycasters(IMinoLixGamePad pad)
        {
            if (pad == null)
                return;
            foreach (SRRaycastMode mode in new[] { SRRaycastMode.Pointer, SRRaycastMode.AfterInput })
            {
                ISRRaycaster raycaster = pad.Raycaster(mode) ?? pad.AddRaycaster(mode);
                if (raycaster == null || raycaster.raycastMethodContainer != null)
                    continue;
                raycaster.Init();
                raycaster.raycastMethodContainer.Add(SRRaycastMethodMode._2D_SCREENPOS);
                raycaster.raycastMethodContainer.Add(SRRaycastMethodMode.NONE_PHYSICS);
            }
        }
    }
}
