using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Autofac;
using GarreLor;
using SRInputDeviceLib;
using Tests.GarreLorTests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.SRInputDeviceLibTests
{
    [Collection("GarreLor")]
    public class SRInputDeviceLibTests : IClassFixture<ResPlatformFixture>
    {
        private readonly ResPlatformFixture _platform;

        public SRInputDeviceLibTests(ResPlatformFixture platform)
        {
            _platform = platform;
            InputKit.Reset();
        }

        private static string ConfigFolder(string root) => Path.Combine(root, "SRInputDeviceLib/Config/Input");

        /// <summary>A copy of the shipped configs in a folder of its own, with DeviceResPackage.json changed.</summary>
        private static string ConfigCopy(Func<string, string> packages)
        {
            string root = Path.Combine(Path.GetTempPath(), "input-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ConfigFolder(root));
            foreach (string file in Directory.GetFiles(ConfigFolder(Application.streamingAssetsPath)))
                File.Copy(file, Path.Combine(ConfigFolder(root), Path.GetFileName(file)));
            string list = Path.Combine(ConfigFolder(root), "DeviceResPackage.json");
            File.WriteAllText(list, packages(File.ReadAllText(list)));
            return root;
        }

        // Job 1: a plug-in is added by its key and activated: its parts are made, in the order the manager drives them.
        [Fact]
        public void DeviceAddedByKeyStartsItsParts()
        {
            var steps = new List<string>();
            Action model = () => steps.Add("model"), sdk = () => steps.Add("sdk");
            Action<int> pad = id => steps.Add("pad " + id);
            MinoLixInputListener.OnCreate3DInputModelFinish += model;
            MinoLixInputListener.OnDeviceInitFinish += sdk;
            MinoLixInputListener.OnAfterCreateGamePadFinish += pad;
            try
            {
                InputKit.Activate("SRUnityInput");
            }
            finally
            {
                MinoLixInputListener.OnCreate3DInputModelFinish -= model;
                MinoLixInputListener.OnDeviceInitFinish -= sdk;
                MinoLixInputListener.OnAfterCreateGamePadFinish -= pad;
            }
            Assert.Equal(new[] { "model", "pad 0", "sdk" }, steps);
            var parts = SRVLInputManager.GetActiveDevicePartManager().GetAllDeviceParts().Select(p => p.GetType().Name);
            Assert.Equal(new[] { "MinoLixPCCamera", "SRPCTouch", "SRCursor", "MinoLixPCKeyCode", "PCGamePad" }, parts);
        }

        // Job 1: a key nothing registers adds no device, and activating it leaves nothing active.
        [Fact]
        public void UnknownKeyAddsNoDevice()
        {
            SRVLInputManager.AddDevice("NoSuchInput");
            SRVLInputManager.SetDeviceActive("NoSuchInput");

            Assert.Null(SRVLInputManager.GetDevicePartsManager("NoSuchInput"));
            Assert.Equal("", SRVLInputManager.GetActiveDeviceName());
            Assert.False(SRVLInputManager.GetKey(VLKeyCode.Space));
        }

        // Job 1: a device assembly the container does not know yet is injected when its device is added.
        [Fact]
        public void DeviceAssemblyIsInjectedWhenItsDeviceIsAdded()
        {
            var builder = new ContainerBuilder();
            DependencyInjection.RegisterAll(builder, new[] { typeof(SRVLInputManager).Assembly });
            DependencyInjection.Container = builder.Build();
            Assert.False(DependencyInjection.Container.IsRegisteredWithKey<IMinoLixInputBase>("SRThreeGlassesInput"));

            SRVLInputManager.AddDevice("SRThreeGlassesInput");

            Assert.NotNull(SRVLInputManager.GetDevicePartsManager("SRThreeGlassesInput"));
            Assert.True(DependencyInjection.Container.IsRegisteredWithKey<IMinoLixInputBase>("BraribexViveInput"));
        }

        // Job 1: a package whose version differs from the device's is downloaded and unzipped first; the device is added
        // when it is in, and then starts from what was unzipped.
        [Fact]
        public void NewerPackageIsDownloadedAndUnzippedBeforeTheDeviceIsAdded()
        {
            const string guid = "8c2e4dae-3b6f-4e8c-9a3d-5f9b2c4e6a83";
            string root = ConfigCopy(json => json.Replace("\"GearInput\", \"guid\": \"" + guid + "\", \"version\": \"1.0.0\"", "\"GearInput\", \"guid\": \"" + guid + "\", \"version\": \"1.1.0\""));
            byte[] rig = ResFactoryTests.Bundle("GameCamera.prefab",
                "GameObject: GameCamera\n  GameObject: Rotater\n    GameObject: Slider\n      GameObject: Downloaded\n        Component: UnityEngine.Camera\n");
            var package = new MemoryStream();
            using (var zip = new ZipArchive(package, ZipArchiveMode.Create, true))
            using (var entry = zip.CreateEntry("SRInputDeviceLib/GearVR/GameCamera.assetbundle").Open())
                entry.Write(rig, 0, rig.Length);
            _platform.Publish(guid, "GearVR.zip", package.ToArray());
            ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, Path.Combine(root, "cache") + "/", false, "tests");
            SRVLInputManager.ResFileManager.ConfigRootPath = root;
            SRVLInputManager.ResFileManager.ResRootPath = root;
            bool added = false;
            SRVLInputManager.ResDownCallback = () => added = true;
            try
            {
                SRVLInputManager.AddDevice("GearInput");
                Assert.True(SRVLInputManager.ResDownSucceed);
                Assert.Null(SRVLInputManager.GetDevicePartsManager("GearInput"));
                Assert.True(InputKit.Until(() => added), "the package was not downloaded");
            }
            finally
            {
                SRVLInputManager.ResDownCallback = null;
                SRVLInputManager.ResDownSucceed = false;
            }
            Assert.True(File.Exists(Path.Combine(root, "SRInputDeviceLib/GearVR/GameCamera.assetbundle")));
            SRVLInputManager.SetDeviceActive("GearInput");
            Assert.True(InputKit.Until(() => SRVLInputManager.deviceMainInput.CameraGameObject != null));
            Assert.Equal("[SRCameraRoot]/Rotater/Slider/Downloaded", PlayerLoopRunner.PathOf(SRVLInputManager.deviceMainInput.CameraGameObject));
        }

        // Job 1: switching to another device takes the first one's rig down and starts the second (Gear's camera removes
        // its own device while it is taken down).
        [Fact]
        public void SwitchingDevicesTakesTheFirstRigDown()
        {
            InputKit.Activate("GearInput");
            var gearRoot = SRVLInputManager.deviceMainInput.Root;
            SRVLInputManager.AddDevice("SRUnityInput");
            SRVLInputManager.SetDeviceActive("SRUnityInput");
            InputKit.Frame();

            Assert.Equal("SRUnityInput", SRVLInputManager.GetActiveDeviceName());
            Assert.True(gearRoot == null);
            Assert.Equal("MinoLixPCCamera", SRVLInputManager.deviceMainInput.GetType().Name);
        }

        // Job 2: a key is down in the frame it is pressed, held while it is, and up in the frame it is let go, asked by
        // code or by name.
        [Fact]
        public void KeyIsDownHeldAndUpFrameByFrame()
        {
            InputKit.Activate("SRUnityInput");
            var states = new List<string>();
            Input.SimulateKey(KeyCode.Space, true);
            InputKit.Frame();
            states.Add(InputKit.State(VLKeyCode.Space) + InputKit.State("Space"));
            InputKit.Frame();
            states.Add(InputKit.State(VLKeyCode.Space) + InputKit.State("Space"));
            Input.SimulateKey(KeyCode.Space, false);
            InputKit.Frame();
            states.Add(InputKit.State(VLKeyCode.Space) + InputKit.State("Space"));
            InputKit.Frame();
            states.Add(InputKit.State(VLKeyCode.Space) + InputKit.State("Space"));

            Assert.Equal(new[] { "dh-dh-", "-h--h-", "--u--u", "------" }, states);
        }

        // Job 2: a query with a response-chain id answers only for the active chain; -1 answers always. Key sets report
        // which of their keys is held.
        [Fact]
        public void ResponseChainGatesQueriesAndKeySetsNameTheKey()
        {
            InputKit.Activate("SRUnityInput");
            Input.SimulateKey(KeyCode.A, true);
            InputKit.Frame();
            SRVLInputManager.SetActiveResponID(5);

            Assert.True(SRVLInputManager.GetKey(VLKeyCode.A, 5));
            Assert.False(SRVLInputManager.GetKey(VLKeyCode.A, 6));
            Assert.True(SRVLInputManager.GetKey(VLKeyCode.A));
            VLKeyCode pressed;
            Assert.True(SRVLInputManager.GetKeys(new[] { VLKeyCode.W, VLKeyCode.A }, out pressed));
            Assert.Equal(VLKeyCode.A, pressed);
            Assert.False(SRVLInputManager.GetKeysDown(new[] { VLKeyCode.W }, out pressed));
            Assert.Equal(VLKeyCode.None, pressed);
        }

        // Job 2: touches come through the touch part, one record a finger, pressed while touching.
        [Fact]
        public void TouchesComeThroughTheTouchPart()
        {
            InputKit.Activate("SRUnityInput");
            Input.SimulateTouches(new Touch { fingerId = 3, phase = TouchPhase.Began, position = new Vector2(10, 20) });
            InputKit.Frame();

            Assert.Equal(1, SRVLInputManager.touchCount);
            Assert.Equal(new Vector2(10, 20), SRVLInputManager.GetTouch(0).position);
            Assert.True(SRVLInputManager.touches[0].IsDown);

            var finger = SRVLInputManager.GetTouch(0);
            Input.SimulateTouches();
            InputKit.Frame();
            Assert.Equal(0, SRVLInputManager.touchCount);
            Assert.False(finger.IsDown);
        }

        // Job 3: the configs name the default device, its part layout and the packages; none is to be downloaded when
        // the versions agree, and one is when they differ.
        [Fact]
        public void ConfigsGiveTheDefaultDeviceAndThePackagesToDownload()
        {
            var config = DependencyInjection.Container.Resolve<IMinoLixConfigManager>();
            config.InitDevicePartsConfig();

            Assert.Equal("SRUnityInput", config.GetDefaultDevice.defaultDevice);
            Assert.Equal("SRUnityInput", config.CurrentDeviceName);
            Assert.Equal("SRUnityInput", config.GetDeviceSetEntity.packages.Single().packageName);
            Assert.Equal(new[] { "5a0c2b8e-1f4d-4c6a-9e1b-3d7f0a2c4e61" }, config.GetResGuid());
            Assert.Empty(config.GetDiffVersionGuid());

            SRVLInputManager.ResFileManager.ConfigRootPath = ConfigCopy(json => json.Replace("\"version\": \"1.0.0\" },\n    { \"packageName\": \"BraribexViveInput\"", "\"version\": \"2.0.0\" },\n    { \"packageName\": \"BraribexViveInput\""));
            config.InitDevicePartsConfig("SRUnityInput");
            Assert.Equal(new[] { "5a0c2b8e-1f4d-4c6a-9e1b-3d7f0a2c4e61" }, config.GetDiffVersionGuid());
        }

        // Job 3: a named axis of axisinfo.json follows its keys: it rises while D is held and snaps back when A is. A
        // headset angle axis gives no jump on the frame its camera appears, then the turn of each frame.
        [Fact]
        public void AxisFollowsItsKeys()
        {
            var turn = new SRAxisInput { type = 21, paramData = 3, axis = 1, sensitivity = 1 };
            turn.AxisUpdate();
            InputKit.Activate("SRUnityInput");
            Transform head = SRVLInputManager.deviceMainInput.CameraComponent.transform;
            head.eulerAngles = new Vector3(0, 30, 0);
            turn.AxisUpdate();
            Assert.Equal(0f, turn.value);
            head.eulerAngles = new Vector3(0, 40, 0);
            turn.AxisUpdate();
            Assert.Equal(10f, turn.value, 3);
            Assert.Contains(SRVLInputManager.GetAllAxesConfigs(), a => a.AxesName == "Horizontal");
            Input.SimulateKey(KeyCode.D, true);
            for (int i = 0; i < 5; i++)
                InputKit.Frame();
            float right = SRVLInputManager.GetAxis("Horizontal");
            Input.SimulateKey(KeyCode.D, false);
            Input.SimulateKey(KeyCode.A, true);
            InputKit.Frame();
            float left = SRVLInputManager.GetAxis("Horizontal");
            Input.SimulateKey(KeyCode.A, false);

            Assert.InRange(right, 0.2f, 1f);
            Assert.InRange(left, -0.1f, 0f);
        }

        // Job 4: a pointer raycaster hits the world-space canvas registered with the raycast facade, and a projection ray
        // bends down after its forward stretch.
        [Fact]
        public void PointerHitsRegisteredCanvasAndProjectionRayBends()
        {
            var cameraObject = new GameObject("Main Camera");
            cameraObject.AddComponent<Camera>();
            cameraObject.tag = "MainCamera";
            var canvasObject = new GameObject("Canvas");
            var canvas = canvasObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.worldCamera = cameraObject.GetComponent<Camera>();
            canvasObject.transform.position = new Vector3(0, 0, 5);
            var image = new GameObject("Image").AddComponent<Image>();
            image.transform.SetParent(canvasObject.transform, false);
            image.rectTransform.sizeDelta = new Vector2(4, 4);
            Assert.NotNull(SRRaycastFacade.AddTarget(canvas));
            InputKit.Frame();

            var pointer = SRRaycasterFactory.createRay(SRRaycastMode.Laser, cameraObject, null);
            pointer.Init();
            pointer.raycastMethodContainer.Add(SRRaycastMethodMode.UGUI);
            pointer.Raycast(Vector3.zero);
            Assert.Same(image.gameObject, pointer.FirstRaycastResult().gameObject);
            Assert.Equal(5f, pointer.FirstRaycastResult().distance, 3);

            SRRaycastFacade.RemoveTarget(canvas);
            pointer.raycastMode = SRRaySegmentGeneratorMode.ProjectionLine;
            pointer.Raycast(Vector3.zero);
            var points = pointer.HitPoints;
            Assert.Equal(new Vector3(0, 0, 2), points[1]);
            Assert.True(points.Last().y < -100, "the ray goes down after its forward stretch");
        }

        // Job 5: a device bundle's prefab is loaded from its file; a missing file answers once, with nothing.
        [Fact]
        public void BundleLoadsItsPrefabAndAMissingOneGivesNull()
        {
            var answers = new List<GameObject>();
            string common = Path.Combine(Application.streamingAssetsPath, "SRInputDeviceLib/CommonPart/");
            SRAssetBoundleLoader.Instance.LoadAssetBundle<GameObject>(common + "GuangBiao.assetbundle", "GuangBiao.assetbundle", answers.Add);
            SRAssetBoundleLoader.Instance.LoadAssetBundle<GameObject>(common + "Missing.assetbundle", "Missing.assetbundle", answers.Add);
            InputKit.Until(() => answers.Count == 2);
            for (int i = 0; i < 5; i++)
                InputKit.Frame();

            Assert.Equal(2, answers.Count);
            Assert.Null(answers[0]);
            Assert.Equal("GuangBiao", answers[1].name);
        }

        // Job 6: the master-controller config of version 2.0.1 maps hands to buttons; a press of a mapped key is the
        // master control's press. A config of another version loads nothing.
        [Fact]
        public void MasterControllerConfigMapsButtonsAndNeedsItsVersion()
        {
            InputKit.Activate("SRUnityInput");
            var master = new SRMasterControllerInput();
            Assert.True(master.InitConfig("MasterController.json"));
            Assert.Equal(VLKeyCode.BRARIBEX_L_Axis1, master.GetAxesNameByHand<ISRMastarControllerBase>(HandType.LeftHand).Single().buttonKey);
            InputKit.Press(KeyCode.Escape);
            InputKit.Frame();
            Assert.True(master.GetMasterControllerDown("Menu"));
            Assert.False(master.GetMasterControllerDown("Select"));

            string old = Path.Combine(Path.GetTempPath(), "master-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(old, File.ReadAllText(Path.Combine(ConfigFolder(Application.streamingAssetsPath), "MasterController.json")).Replace("2.0.1", "2.0.0"));
            var stale = new SRMasterControllerInput();
            string path = SRConfigLoader.ConfigPath;
            SRConfigLoader.ConfigPath = Path.GetDirectoryName(old) + "/";
            try
            {
                stale.InitConfig(Path.GetFileName(old));
            }
            finally
            {
                SRConfigLoader.ConfigPath = path;
            }
            Assert.Null(stale.GetAxesNameByHand<ISRMastarControllerBase>(HandType.LeftHand));
        }
    }
}
