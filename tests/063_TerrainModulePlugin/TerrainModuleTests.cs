/*
 * Tests the terrain module plug-in from start to finish. A voxel hill is built, saved and
 * published to the resource platform under a new id. A scene file with a GUI-type node whose build
 * parameter is that id is then loaded in a separate application domain. The test rewrites
 * FactoryConfig.xml so the GUI type maps to the plug-in's assembly, and it restores the file
 * afterwards. The child domain gets its hosts and paths through SetData and answers with one
 * result string that the test compares. The scene is cleared on construction, after publishing and
 * on Dispose, so no terrain or camera leaks into later tests.
 */
using System;
using System.IO;
using System.Linq;
using GUISceneManager;
using Tests.GarreLorTests;
using Tests.VoxelTerrainCoreTests;
using TerrainModulePlugin;
using UnityEngine;
using VoxelTerrainCore;
using Xunit;

namespace Tests.TerrainModulePluginTests
{
    /// <summary>063's plug-in: a voxel terrain loaded by resource id as a scene's custom-type node.</summary>
    [Collection("ResTransfer")]
    public class TerrainModuleTests : IDisposable
    {
        /// <summary>
        /// Shared resource platform fixture; it supplies both hosts and the Publish call.
        /// </summary>
        private readonly ResPlatformFixture _platform;
        /// <summary>
        /// Per-instance cache folder under the temp path, made unique by a GUID so runs never share
        /// downloads; it ends in a slash, and sub-folders are joined onto it.
        /// </summary>
        private readonly string _cache = Path.Combine(Path.GetTempPath(), "terrain-module-tests-" + Guid.NewGuid().ToString("N")) + "/";

        public TerrainModuleTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
        }

        /// <summary>A 32 by 32 map with a hill built at (16, 8, 16), published under a fresh id.</summary>
        private string PublishHill()
        {
            // TerrainMgr is initialised while a camera tagged MainCamera exists in the scene.
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            TerrainMgr.Instance.Init();
            var info = new TerraSetInfo { TerraSize = new Vector3(32, 16, 32), terrainType = TerrainType.Voxel_Terrain, m_lFillAreaList = new System.Collections.Generic.List<FillAreaInfo>() };
            var terrain = TerrainMgr.Instance.CreateTerrain(info);
            // Builds a sphere of size 4 at block (16, 8, 16), the same block LoadScene later
            // probes to tell ground from air.
            new ActionDataVoxel(new DummyActionRecorder(), new Vector3i(16, 8, 16), Vector3.one * 4, 0, ActionDataType.Build, BrushShape.Sphere).Do(terrain);
            string id = Guid.NewGuid().ToString();
            // SaveMap serialises the current map as hill, so it must run before the scene is
            // cleared below.
            _platform.Publish(id, "hill.NewVoxelTerra", VoxelTerrainTests.SaveMap("hill"));
            // Clearing here means any terrain seen later can only come from the plug-in's load,
            // not from this build.
            PlayerLoopRunner.ClearScene();
            return id;
        }

        // The scene: a custom-type node whose type FactoryConfig.xml gives to 063's assembly is built by the plug-in, once
        // the host has loaded the module. 073 loads the plug-in from its bytes (a second copy), so this runs in an
        // application domain of its own, as 156's scene test does.
        [Fact]
        public void ASceneTerrainNodeLoadsThroughThePlugin()
        {
            string id = PublishHill();
            string folder = Path.Combine(_cache, "scene");
            Directory.CreateDirectory(folder);
            string ui = Path.Combine(folder, "terrain.ui");
            // The root is a LINK3DP node whose single child is the GUI-type node carrying the
            // published id in buildParam; LoadScene reads that first child back.
            File.WriteAllText(ui, "<obj guid=\"" + Guid.NewGuid() + "\" buildParam=\"\" type=\"LINK3DP\" name=\"GUIRoot\" isActive=\"True\" hang=\"false\">"
                + "<comp type=\"transform\" position=\"0,0,0\" rotation=\"0,0,0,1\" scale=\"1,1,1\" />"
                + "<obj guid=\"" + Guid.NewGuid() + "\" buildParam=\"" + id + "\" type=\"GUI\" name=\"Terrain\" isActive=\"True\" hang=\"true\">"
                + "<comp type=\"transform\" position=\"0,0,0\" rotation=\"0,0,0,1\" scale=\"1,1,1\" /></obj></obj>");
            string config = Path.Combine(Application.streamingAssetsPath, "GUISceneManager/FactoryConfig.xml");
            // The config is read first so the finally block can write it back even if the scene
            // load fails.
            string original = File.ReadAllText(config);
            File.WriteAllText(config, "<FactoryConfig><Assemblies><AssemblyInfo><Type>GUI</Type><ModuleName>TerrainModulePlugin</ModuleName>"
                + "<RuntimePath>063_TerrainModulePlugin.dll</RuntimePath></AssemblyInfo></Assemblies></FactoryConfig>");
            // The new domain copies this domain's setup information so it resolves the same
            // assemblies.
            var domain = AppDomain.CreateDomain("terrain-scene", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // LoadScene reads these by index: the resource host, the cs host, the cache folder
                // for the domain, then the scene file.
                domain.SetData("args", new[] { _platform.ResHost, _platform.CsHost, Path.Combine(_cache, "domain") + "/", ui });
                domain.DoCallBack(LoadScene);
                // The expected string has three parts: whether the node is bound to the terrain,
                // the node's build parameter, and the probe result, e.g. "True <id> ground".
                Assert.Equal("True " + id + " ground", domain.GetData("result"));
            }
            finally
            {
                // The domain is unloaded first, then the shared config file is restored for other
                // tests.
                AppDomain.Unload(domain);
                File.WriteAllText(config, original);
            }
        }

        private static void LoadScene()
        {
            var args = (string[])AppDomain.CurrentDomain.GetData("args");
            // Drops the last three characters of the resource host to get a base; "cs" and "uc"
            // are appended to it for the other two service hosts.
            string server = args[0].Substring(0, args[0].Length - 3);
            // The transfer component gets the hosts, the cache folder and a token before the
            // resource factory is initialised with the same hosts and folder.
            ResTransfer.ResTransferCompontent.Instance.Init(args[0], server + "cs", server + "uc", "", "", args[2], null);
            ResTransfer.ResTransferCompontent.Instance.SetMacToken(new ResTransfer.UserCenter.UcMacToken("tests-token", DateTime.Now, "tests-key", "tester"));
            GarreLor.ResFactory.Instance.Init(args[1], args[0], args[2], false, "tests");
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            // The host loads the on-demand module (its Initialize readies TerrainMgr from the plug-in's bundle).
            new TerrainModule().Initialize(null);
            // A package is created before the scene that is loaded into it.
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            scene.LoadFromLocalFile(args[3]);
            // Runs frames until a VoxelTerrain exists and has at least one chunk, because the
            // terrain is only built while frames run.
            ResFactoryTests.Frames(() => TerrainMap.GetInstance<VoxelTerrain>() != null && TerrainMap.GetInstance<VoxelTerrain>().voxelMap.Chunks.Any());
            var terrain = TerrainMap.GetInstance<VoxelTerrain>();
            var node = scene.Root.Children.FirstOrDefault();
            var hill = new Vector3i(16, 8, 16);
            // A negative iso value at the hill's block counts as ground; the block position is
            // first split into chunk and in-chunk coordinates.
            bool ground = terrain != null && terrain.GetBlockIsoValue(VoxelMap.BlockPosToChunkPos(hill), VoxelMap.BlockPosToLocalBlockPos(hill)) < 0;
            // Builds the result from three space-separated parts: whether the first scene node's
            // real object is the terrain's game object, its build parameter (empty when there is
            // no node), and ground or air.
            AppDomain.CurrentDomain.SetData("result", (node != null && node.RealObject == terrain.gameObject) + " " + (node == null ? "" : node.BuildParam) + " " + (ground ? "ground" : "air"));
        }
    }
}
