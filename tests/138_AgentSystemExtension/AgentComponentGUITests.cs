/*
 * Drives the Lua agent system's GUI calls against real scene controls. Each test makes scene nodes
 * and hands their Guids to the shared Lua state as globals. It then writes a script into a
 * temporary script folder, binds the script to a GameObject and runs a frame so the script's Start
 * executes, before checking the controls and the agent's instance table. The constructor clears
 * the scene and its packages, starts the program with the test shell and puts the temporary folder
 * at the front of the script folders. Dispose clears everything again, restores the previous
 * container and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ActionSystemShell;
using Autofac;
using Common._3dpControl;
using GUISceneManager;
using UnityEngine;
using Xunit;

namespace Tests.AgentComponentGUITests
{
    public class AgentComponentGUITests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the container from
        /// before StartWithShell, and Dispose puts it back.
        /// </summary>
        readonly IContainer container = DependencyInjection.Container;
        /// <summary>
        /// A fresh folder for each test instance keeps the scripts of different runs apart.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "gui-agents-" + Guid.NewGuid().ToString("N"));

        public AgentComponentGUITests()
        {
            PlayerLoopRunner.ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            // Evaluating the type arrays only serves to load the control assemblies; the hash is
            // discarded.
            new[] { typeof(NumberInputControl.NumberInputControl), typeof(ButtonControl.ButtonControl), typeof(AgentSystemExtension.AgentComponent_GUI) }.GetHashCode();
            new[] { typeof(VideoPlayerControl.VideoPlayerControl), typeof(ImageControl.ImageControl), typeof(PlayProgressControl.PlayProgressControl), typeof(VolumeControl.VolumeControl), typeof(UnityButton.UnityButton), typeof(UnityText.UnityText), typeof(UnityImage.UnityImage) }.GetHashCode();
            Tests.UIEditorTests.UIEditorTests.StartWithShell(new Tests.UIEditorTests.ShellSceneManager());
            Directory.CreateDirectory(folder);
            // Inserted at index 0, the temporary folder comes ahead of the script folders already
            // configured, and the scripts below are bound by bare file name.
            AgentSystem.AgentSystem.singleton.ScriptFolders.Insert(0, folder);
        }

        public void Dispose()
        {
            SceneManager.Instance.ClearAllScenePackages();
            DependencyInjection.Container = container;
            PlayerLoopRunner.ClearScene();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AScriptSetsControlsByGuidAndItsFunctionRunsOnTheirEvents()
        {
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            var number = scene.CreateSceneNode("NumberInputControl", SceneNodeType.GUI);
            var button = scene.CreateSceneNode("ButtonControl", SceneNodeType.GUI);
            var lua = AgentSystem.AgentSystem.singleton._lua;
            // Globals on the shared Lua state are visible to the scripts it runs, so they are set
            // before the script starts.
            lua["NUMBER"] = number.Guid;
            lua["BUTTON"] = button.Guid;
            File.WriteAllText(Path.Combine(folder, "panel.lua"), @"
                local Panel = {}
                function Panel:Start()
                    self.GUI:NumberInputSetMaxValue(NUMBER, 10)
                    self.GUI:NumberInputSetCurrentValue(NUMBER, 12)
                    self.GUI:AddButtonOnClickListener(BUTTON, function() self.clicked = self.GUI:NumberInputGetCurrentValue(NUMBER, 0) end)
                    self.GUI:Hide(BUTTON)
                end
                return Panel");
            var panel = new GameObject("Panel");
            AgentScriptBinder.AddBinder(panel, "panel.lua");
            // ActiveScript starts the bound script, and the frame that follows is what lets its
            // Start take effect before the assertions.
            panel.GetComponent<AgentScriptBinder>().ActiveScript();
            PlayerLoopRunner.RunFrame();

            var box = (NumberInputControl.NumberInputControl)ControlUtility.Get3DpControl<IControl>(number.RealObject);
            // Start set the maximum to 10 and then the value to 12, which the box holds as 10, its
            // maximum.
            Assert.Equal(10f, box.CurrentValue);
            Assert.False(button.RealObject.activeSelf);
            ((ButtonControl.ButtonControl)ControlUtility.Get3DpControl<IControl>(button.RealObject)).OnClick.Invoke();
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(panel);
            Assert.Equal(10.0, Convert.ToDouble(agent.insTable["clicked"]));
        }

        /// <summary>
        /// Finds the control on the node's object and casts it; if the control is of another type,
        /// the cast throws InvalidCastException.
        /// </summary>
        private static T Of<T>(SceneNodeDescriptor node) where T : class, IControl
        {
            return (T)ControlUtility.Get3DpControl<IControl>(node.RealObject);
        }

        /// <summary>
        /// Binds a script by file name to a new Panel object, activates it and runs one frame. The
        /// panel is returned so a test can look up its agent.
        /// </summary>
        private static GameObject Run(string script)
        {
            var panel = new GameObject("Panel");
            AgentScriptBinder.AddBinder(panel, script);
            panel.GetComponent<AgentScriptBinder>().ActiveScript();
            PlayerLoopRunner.RunFrame();
            return panel;
        }

        [Fact]
        public void AScriptSetsAVideoControlsFileAndPlaysIt()
        {
            SceneManager.Instance.CreatePackage();
            var node = SceneManager.Instance.CreateScene(true).CreateSceneNode("VideoPlayerControl", SceneNodeType.GUI);
            var lua = AgentSystem.AgentSystem.singleton._lua;
            lua["VIDEO"] = node.Guid;
            // The helper writes an mp4 file into the script folder and returns its path, which the
            // script reads as PATH.
            lua["PATH"] = Tests.VideoPlayerControlTests.VideoPlayerControlTests.Mp4(folder, "clip.mp4", 2000);
            File.WriteAllText(Path.Combine(folder, "player.lua"), @"
                local Player = {}
                function Player:Start() self.GUI:SetVideoPath(VIDEO, PATH) end
                function Player:Update(dt) if PLAY then PLAY = false; self.GUI:PlayVideo(VIDEO) end end
                return Player");
            Run("player.lua");

            var video = Of<VideoPlayerControl.VideoPlayerControl>(node);
            Assert.Equal((string)lua["PATH"], video.Path);
            // The video loads over several frames, so frames run until the player reports Ready or
            // 10 seconds pass; PLAY is only set after that.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (video.UiVideoPlayer.PlayStaus != global::MeldeLor.UI.PlayStaus.Ready && clock.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();
            // Update sees PLAY and clears it, so PlayVideo is called once; two frames give the
            // player time to reach Playing.
            lua["PLAY"] = true;
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(global::MeldeLor.UI.PlayStaus.Playing, video.UiVideoPlayer.PlayStaus);
        }

        [Fact]
        public void AScriptRaisesAControlsLayerAmongItsSiblings()
        {
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            var group = scene.CreateSceneNode("Sketchpad", SceneNodeType.GUI);
            var first = scene.CreateSceneNode("UnityText", SceneNodeType.GUI);
            var second = scene.CreateSceneNode("UnityText", SceneNodeType.GUI);
            var layers = DependencyInjection.Container.Resolve<UIEditor.Control.Layer.ILayerManager>();
            foreach (var node in new[] { first, second })
            {
                // Both texts go under the Sketchpad node and each gets a new layer, so first is
                // layer 1 and second is layer 2.
                node.RealObject.transform.SetParent(group.RealObject.transform, false);
                layers.SetNewControlLayer(Of<IControl>(node));
            }
            var lua = AgentSystem.AgentSystem.singleton._lua;
            lua["FIRST"] = first.Guid;
            File.WriteAllText(Path.Combine(folder, "layers.lua"), @"
                local Layers = {}
                function Layers:Start()
                    self.layers = { self.GUI:ControlLayerGetIndex(FIRST) }
                    self.GUI:ControlLayerSetToper(FIRST)
                    self.layers[2] = self.GUI:ControlLayerGetIndex(FIRST)
                    self.GUI:ControlLayerSetIndex(FIRST, 5)
                    self.layers[3] = self.GUI:ControlLayerGetIndex(FIRST)
                end
                return Layers");
            // The script records FIRST's index three times: 1 at the start, 2 after one step up,
            // and 5 after setting it directly.
            var panel = Run("layers.lua");

            // Raised above second, first now comes after second among the group's children.
            Assert.Equal(new[] { second.RealObject, first.RealObject }, new[] { group.RealObject.transform.GetChild(0).gameObject, group.RealObject.transform.GetChild(1).gameObject });
            var seen = (NLua.LuaTable)AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(panel).insTable["layers"];
            // Lua tables count from 1, so the three readings are seen[1] to seen[3]: 1, 2 and 5.
            Assert.Equal(new[] { 1, 2, 5 }, new[] { 1, 2, 3 }.Select(i => Convert.ToInt32(seen[i])));
        }
    }
}
