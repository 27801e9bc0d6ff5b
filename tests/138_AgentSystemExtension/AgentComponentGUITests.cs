using System;
using System.Collections.Generic;
using System.IO;
using ActionSystemShell;
using Autofac;
using Common._3dpControl;
using GUISceneManager;
using UnityEngine;
using Xunit;

namespace Tests.AgentComponentGUITests
{
    // The designer's GUI-node factory: the build parameter is the control's factory key.
    public class ControlNodeFactory : ISceneNodeFactory
    {
        public void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data = null)
        {
            loadFinished(true, Control.Create(buildParam).gameObject);
        }

        public string GetBuildParam(GameObject go) { return go.name; }

        public List<string> GetDependResourceIDs(GameObject go) { return new List<string>(); }
    }

    public class AgentComponentGUITests : IDisposable
    {
        readonly IContainer container = DependencyInjection.Container;
        readonly string folder = Path.Combine(Path.GetTempPath(), "gui-agents-" + Guid.NewGuid().ToString("N"));

        public AgentComponentGUITests()
        {
            PlayerLoopRunner.ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            new[] { typeof(NumberInputControl.NumberInputControl), typeof(ButtonControl.ButtonControl), typeof(AgentSystemExtension.AgentComponent_GUI) }.GetHashCode();
            DependencyInjection.Build(b => b.RegisterType<ControlNodeFactory>().As<ISceneNodeFactory>());
            Directory.CreateDirectory(folder);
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
            panel.GetComponent<AgentScriptBinder>().ActiveScript();
            PlayerLoopRunner.RunFrame();

            var box = (NumberInputControl.NumberInputControl)ControlUtility.Get3DpControl<IControl>(number.RealObject);
            Assert.Equal(10f, box.CurrentValue);
            Assert.False(button.RealObject.activeSelf);
            ((ButtonControl.ButtonControl)ControlUtility.Get3DpControl<IControl>(button.RealObject)).OnClick.Invoke();
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(panel);
            Assert.Equal(10.0, Convert.ToDouble(agent.insTable["clicked"]));
        }
    }
}
