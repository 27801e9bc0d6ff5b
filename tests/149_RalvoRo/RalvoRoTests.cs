/*
 * Checks the lab runtime against shared singletons such as LabModelInstance,
 * AppData.LabObjUnitManager, LabObjectManager and UndoRedoManager, so state set earlier in a fact
 * carries into its later calls. Each instance rebuilds the container with an IVLabCommon whose
 * UseLocalResource is false and points VLabApplication.SystemTempPath at a fresh temp folder,
 * which also receives saved labs, downloads and the analytics log. Lab files are packed, unpacked,
 * converted from an older version and compared by version, and elements are published to a
 * LocalServerProcess, then fetched and fetched again when a newer version appears. The remaining
 * facts cover guid-keyed lab objects, the display-angle switch with its listeners, undo and redo,
 * and analytics calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Ionic.Zip;
using LabDataConvert;
using LabModel_2_0_0;
using LitJson;
using RalvoRo;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.RunningControl;
using UnityEngine;
using VLabObjDownLoad;
using Xunit;

namespace Tests.RalvoRo
{
    /// <summary>
    /// Facts in one xUnit collection do not run in parallel, which these need because they share
    /// singletons and static paths.
    /// </summary>
    [Collection("NativeStandIns")]
    public class RalvoRoTests
    {
        /// <summary>
        /// Registered as IVLabCommon, so code that resolves it sees UseLocalResource as false.
        /// </summary>
        private class DownloadedResources : IVLabCommon
        {
            public bool UseLocalResource { get { return false; } }
        }

        /// <summary>
        /// Carries no members; it is only the key under which a display-angle listener is added and
        /// removed.
        /// </summary>
        private class Receiver : IMsgReceiver { }

        /// <summary>
        /// A random folder per instance that becomes SystemTempPath, the pack target and the
        /// analytics output folder.
        /// </summary>
        private readonly string temp = Path.Combine(Path.GetTempPath(), "ralvoro-" + Path.GetRandomFileName());

        public RalvoRoTests()
        {
            DependencyInjection.Build(b => b.RegisterInstance(new DownloadedResources()).As<IVLabCommon>());
            Directory.CreateDirectory(temp);
            VLabApplication.SystemTempPath = temp;
        }

        [Fact]
        public void SavedLabFileOpensWithItsEquipmentAndSettings()
        {
            var lab = LabModelInstance.Instance;
            lab.SetData(new JsonData(), new LabModel());
            // Starts from an empty model and switches to its first scene, so templates and objects
            // have a scene to go into.
            lab.SwitchFirstScene();
            var scene = lab.sceneModelInstance;
            // A type 1001 object is made from its template and one setting is set to false, so the
            // reload can show that both came back.
            var template = scene.equipmentTemplateModelInstance.AddEquipTemplateInstance(ZalleRa.CreateEquipTemplateData("1001"));
            scene.equipObjectModelInstance.AddEquipObjectInstance(ZalleRa.CreateEquipObjectDataByEquipTemplate(template, "1001"));
            lab.settingModelInstance.SetValue("XianShiDuShu", false);
            // Writes the lab data into the lab file folder, then packs that folder as lab.raldedor
            // inside temp.
            Assert.True(RaldeDor.SaveLabDataExt(RaldeDor.GetLabFilePath(), LabConstants.LabDataName + LabConstants.LabConfigSuffix));
            Assert.True(RaldeDor.CompressFolder(RaldeDor.GetLabFilePath(), temp + "/", "lab.raldedor"));

            // Empties the model, so the assertions below can pass only if loading the zip restored
            // it.
            lab.SetData(new JsonData(), new LabModel());
            Assert.True(RaldeDor.LoadLabDataFromZip(Path.Combine(temp, "lab.raldedor")));

            // The lab name is the packed file's name without its extension: "lab.raldedor" gives
            // "lab".
            Assert.Equal("lab", RaldeDor.LabName);
            var objects = LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.GetAllEquipObjectInstance().Values.ToList();
            Assert.Equal(new[] { 1001 }, objects.Select(o => o.LabObjectType));
            Assert.Equal(false, LabModelInstance.Instance.settingModelInstance.GetValue("XianShiDuShu"));
            // The creation time is kept in its sortable form (e.g. 2024-05-01T14:30:00), as GetJson wrote it.
            Assert.Matches(@"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}$", LabModelInstance.Instance.data.createTime);
            // Saving the opened lab again keeps its creation time.
            LabModelInstance.Instance.data.createTime = "2020-01-02T03:04:05";
            Assert.Contains("\"createTime\":\"2020-01-02T03:04:05\"", LabModelInstance.Instance.GetJson());
            // A lab file that is not there fails to open, rather than reopening the lab unpacked before.
            Assert.False(RaldeDor.LoadLabDataFromZip(Path.Combine(temp, "missing.raldedor")));
        }

        [Fact]
        public void OlderLabDocumentIsConvertedAndLoaded()
        {
            string file = Path.Combine(temp, "old.raldedor");
            // A version 1.0 document with one scene whose ID is 3; loading converts it to 2.0.0
            // and makes scene 3 current.
            File.WriteAllText(file, "{\"version\":\"1.0\",\"currentSceneID\":3,\"labScenes\":[{\"ID\":3}]}");
            Assert.True(RaldeDor.LoadLabObjData(file));
            Assert.Equal("2.0.0", LabModelInstance.Instance.data.version);
            Assert.Equal(3, LabModelInstance.Instance.sceneModelInstance.ID);
        }

        // An old lab's text box, anchored at its parent's corner, is put back where it was saved.
        [Fact]
        public void OldLabElementIsRestoredWhereItWasSaved()
        {
            // A 200 by 100 panel whose text is anchored at the bottom-left corner with an offset
            // of 10, 20. With default pivots, its local position is (-100 + 10, -50 + 20) = (-90,
            // -30).
            var parent = (RectTransform)new GameObject("Panel", typeof(RectTransform)).transform;
            parent.sizeDelta = new Vector2(200, 100);
            var saved = (RectTransform)new GameObject("Text", typeof(RectTransform)).transform;
            saved.SetParent(parent, false);
            saved.anchorMin = saved.anchorMax = Vector2.zero;
            saved.anchoredPosition = new Vector2(10, 20);
            var info = new OldLabData.Transform2DInfo();
            info.SetTransform2D(saved);

            // The new RectTransform has default centre anchors, where (10, 20) would sit at local
            // (10, 20). Matching both the anchored and the local position therefore needs the
            // saved anchors restored too.
            var restored = (RectTransform)new GameObject("Text", typeof(RectTransform)).transform;
            restored.SetParent(parent, false);
            info.ResetTransformInfo(restored);
            Assert.Equal(saved.localPosition, restored.localPosition);
            Assert.Equal(new Vector2(10, 20), restored.anchoredPosition);
        }

        /// <summary>
        /// "2.0" counts as the same version as "2.0.0"; a newer or older file version, or an empty
        /// one, does not match.
        /// </summary>
        [Theory]
        [InlineData("2.0.0", "2.0.0", true)]
        [InlineData("2.0.0", "2.0", true)]
        [InlineData("2.0.0", "2.0.1", false)]
        [InlineData("2.0.0", "1.9.9", false)]
        [InlineData("2.0.0", "", false)]
        public void LabVersionsCompareByTheirNumbers(string model, string file, bool same)
        {
            Assert.Equal(same, CompatibilityUtility.CompareVersion(model, file));
        }

        /// <summary>
        /// "1.10.0" against "1.9.0" shows the parts compare as numbers, since as text "1.9.0" would
        /// rank higher and trigger a fetch. An empty local version fetches, while an empty server
        /// version does not.
        /// </summary>
        [Theory]
        [InlineData("1.2.0", "1.3.0", true)]
        [InlineData("1.2.0", "1.2.0", false)]
        [InlineData("1.10.0", "1.9.0", false)]
        [InlineData("", "1.0.0", true)]
        [InlineData("1.0.0", "", false)]
        public void ElementIsFetchedOnlyWhenTheServerHasANewerVersion(string local, string server, bool fetch)
        {
            Assert.Equal(fetch, LabObjDownLoad.CheckNewVersion(local, server));
        }

        /// <summary>
        /// Publishes a Beaker element of the given version: a zip holding its document and resource
        /// description, plus a materials.json entry marked PUBLISHED that points at the zip. The
        /// old package is deleted first, so each call writes a fresh one.
        /// </summary>
        private static void Publish(LocalServerProcess server, string version)
        {
            string package = Path.Combine(server.Data, "cs", "files", "materials", "Beaker_PC.ele");
            Directory.CreateDirectory(Path.GetDirectoryName(package));
            File.Delete(package);
            using (var zip = new ZipFile())
            {
                zip.AddEntry("Beaker.raldedor", "{\"ID\":1001,\"LabObjVersion\":\"" + version + "\",\"Name\":\"Beaker\"}");
                zip.AddEntry("resource/Beaker.json", "{\"ObjName\":\"beaker\",\"NumberName\":\"B\",\"LuaAgent\":\"BeakerAgent\",\"Classificate\":\"Container\"}");
                zip.Save(package);
            }
            Directory.CreateDirectory(Path.Combine(server.Data, "materials"));
            File.WriteAllText(Path.Combine(server.Data, "materials", "materials.json"),
                "[{\"id\":\"1001\",\"name\":\"Beaker\",\"cname\":\"beaker\",\"version\":\"" + version + "\",\"terminal\":\"PC\",\"type\":\"Element\"," +
                "\"status\":\"PUBLISHED\",\"crc\":\"0\",\"min_player_version\":\"1.0.0.0\",\"sub_class\":\"\",\"file\":\"materials/Beaker_PC.ele\"}]");
        }

        /// <summary>
        /// Starts a download of the elements named in labMain into store through the server's
        /// materials url. It pumps frames with short sleeps until keepWaiting turns false or 20
        /// seconds pass, then returns the packages the loader found it needed to fetch.
        /// </summary>
        private List<LabObjZip> Download(LocalServerProcess server, string labMain, string store)
        {
            var loader = new LabObjDownLoad(labMain, store, "PUBLISHED", server.Url.TrimEnd('/') + "/materials/v0.1/materials/urls");
            var until = DateTime.Now.AddSeconds(20);
            while (loader.keepWaiting && DateTime.Now < until)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.False(loader.keepWaiting);
            return loader.GetNeedDownLoadList();
        }

        [Fact]
        public void LabElementsAreDownloadedAndRefetchedWhenNewer()
        {
            using (var server = new LocalServerProcess())
            {
                string labMain = Path.Combine(temp, "LabData.raldedor");
                // The lab document uses one object of type 1001, the ID the published Beaker
                // carries.
                File.WriteAllText(labMain, "{\"labScenes\":[{\"items\":[{\"labObjType\":1001,\"name\":\"Beaker\"}]}]}");
                string store = temp + "/store/";
                Publish(server, "1.2.0");

                // The first run fetches 1.2.0 and unpacks it under a folder named after the
                // package file; the second finds nothing newer and returns an empty list.
                Assert.Equal(new[] { "1.2.0" }, Download(server, labMain, store).Select(z => z.LabObjVersion));
                Assert.True(File.Exists(store + "Beaker_PC/Beaker.raldedor"));
                Assert.Empty(Download(server, labMain, store));

                // Once 1.3.0 is published, the same element is fetched again and its stored
                // document is overwritten.
                Publish(server, "1.3.0");
                Assert.Equal(new[] { "1.3.0" }, Download(server, labMain, store).Select(z => z.LabObjVersion));
                Assert.Contains("1.3.0", File.ReadAllText(store + "Beaker_PC/Beaker.raldedor"));

                // With the store as the download path, adding a unit named Beaker picks up
                // LuaAgent "BeakerAgent" from the downloaded resource/Beaker.json.
                ConstantData.LabObjDownLoadPath = store;
                AppData.LabObjUnitManager.AddObjUnit(new LabObjUnit { ResourceName = "Beaker", type = 1001 });
                Assert.Equal("BeakerAgent", AppData.LabObjUnitManager.FindObjUnit(1001).LuaAgent);
            }
        }

        [Fact]
        public void LabObjectsAreKeptByGuidWithTheirAgentData()
        {
            // The type 3003 unit carries LampAgent, and the JSON built for guid g-1 and type 3003
            // exposes it, as the lookup below shows.
            AppData.LabObjUnitManager.AddObjUnit(new LabObjUnit { ResourceName = "Lamp", type = 3003, Name = "lamp", LuaAgent = "LampAgent", NumberName = "L" });
            var json = ZalleRa.CreateJsonData(new JsonData(), "g-1", "3003", true);
            var go = new GameObject("Lamp");
            LabObjectManager.Instance.AddLabObj("g-1", go, json);

            Assert.Same(go, LabObjectManager.Instance.GetLabObjGoByID("g-1"));
            Assert.Equal("LampAgent", (string)LabObjectManager.Instance.GetLabObjJsonDataByID("g-1")["LuaAgent"]);
            // Deleting by guid drops the GameObject mapping, so the lookup returns null.
            LabObjectManager.Instance.DelLabObjByID("g-1");
            Assert.Null(LabObjectManager.Instance.GetLabObjGoByID("g-1"));
        }

        [Fact]
        public void DisplaySwitchUpdatesTheSettingAndTellsItsListener()
        {
            var control = RunningSettingManager.Instance.CurrentControl;
            var receiver = new Receiver();
            var heard = new List<object>();
            UnityEngine.Events.UnityAction<string, object> callback = (name, value) => heard.Add(value);
            object settingHeard = null;
            // Listening on both the control and the XianShiJiaoDu setting lets one switch show
            // both notification paths.
            LabModelInstance.Instance.settingModelInstance.AddListener("XianShiJiaoDu", v => settingHeard = v);

            control.AddListenerOnChangeDisplayAngle(receiver, callback);
            control.ChangeDisplayAngle(true);
            // The control listener is removed between the two changes, so heard holds only true,
            // while the setting listener stays attached and ends with false.
            control.RemoveListenerOnChangeDisplayAngle(receiver, callback);
            control.ChangeDisplayAngle(false);

            Assert.Equal(new object[] { true }, heard);
            Assert.Equal(false, settingHeard);
            Assert.False(control.GetDisplayAngle());
        }

        /// <summary>
        /// Undo and Redo each move Value by one, so Value counts the edits currently applied.
        /// </summary>
        private class Counter : IUndoRedoCommand
        {
            public int Value;
            public void Undo() { Value--; }
            public void Redo() { Value++; }
        }

        [Fact]
        public void EditsAreUndoneAndRedone()
        {
            var edit = new Counter();
            // Clears the shared manager so commands from other facts cannot affect CanRedo.
            UndoRedoManager.Instance.Clear();
            // Value must go from 0 to 1 when the command is added, since Undo then brings it back
            // to 0; Redo returns it to 1, after which nothing is left to redo.
            UndoRedoManager.Instance.AddExecuteCommand(edit);
            UndoRedoManager.Instance.Undo();
            Assert.Equal(0, edit.Value);
            Assert.True(UndoRedoManager.Instance.CanRedo());
            UndoRedoManager.Instance.Redo();
            Assert.Equal(1, edit.Value);
            Assert.False(UndoRedoManager.Instance.CanRedo());
        }

        [Fact]
        public void AnalyticsEventsReachTheNativeSdk()
        {
            // NdData.txt in the folder given at init is expected to hold one line per accepted
            // call, whose first tab-separated field names the call.
            Assert.True(NDDataHelper.InitNDDataSDK("key", temp, "1.0", "web", NDDataHelper.ENV_TYPE.ENV_TYPE_INTEGRATION));
            Assert.True(NDDataHelper.Login(7));
            Assert.True(NDDataHelper.AddEvent("open", new Dictionary<string, string> { { "lab", "a" } }));
            // An event with no parameters is refused and writes no line, which is why only one
            // event line appears below.
            Assert.False(NDDataHelper.AddEvent("empty", new Dictionary<string, string>()));
            NDDataHelper.ReleaseNDDataSDK();
            Assert.Equal(new[] { "init", "login", "event", "release" },
                File.ReadAllLines(Path.Combine(temp, "NdData.txt")).Select(l => l.Split('\t')[0]));
            Assert.Contains("event\topen\tlab=a", File.ReadAllLines(Path.Combine(temp, "NdData.txt")));
        }
    }
}
