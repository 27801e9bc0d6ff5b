using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ActionSystemShell;
using AgentAttributeInCSharp;
using AgentSystem;
using UnityEngine;
using Xunit;

namespace Tests.AgentSystemTests
{
    public enum ProbeKind { Zero, One, Two }

    // An agent component of some extension part: found by the agent system through its [AgentAttriInFunction] methods.
    public class AgentComponent_Probe : AgentComponentBase
    {
        public static readonly List<string> Calls = new List<string>();

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public string Take(int count, float scale, string text, ProbeKind kind, bool flag = true)
        {
            Calls.Add(Owner.agentObj.name + " Take " + count + " " + scale + " " + text + " " + kind + " " + flag);
            return text + count;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.CL_TellServer)]
        public void Later(Action<int> done)
        {
            Calls.Add("Later");
            done(7);
        }

        // Public but not marked: Lua may not call it.
        public void Hidden()
        {
            Calls.Add("Hidden");
        }
    }

    public class AgentSystemTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "agents-" + Guid.NewGuid().ToString("N"));

        public AgentSystemTests()
        {
            Directory.CreateDirectory(folder);
            AgentSystem.AgentSystem.singleton.ScriptFolders.Insert(0, folder);
            AgentComponent_Probe.Calls.Clear();
        }

        public void Dispose()
        {
            AgentSystem.AgentSystem.singleton.ScriptFolders.Remove(folder);
            PlayerLoopRunner.ClearScene();
            Directory.Delete(folder, true);
        }

        GameObject Bound(string name, string className, string lua)
        {
            File.WriteAllText(Path.Combine(folder, className + ".lua"), lua);
            var go = new GameObject(name);
            AgentScriptBinder.AddBinder(go, className + ".lua");
            return go;
        }

        [Fact]
        public void ASwitchedOnScriptBecomesAnAgentWhoseLuaCallsReachItsComponentsWithTheirArguments()
        {
            var go = Bound("Cup", "cupAgent", @"
                local Cup = {}
                function Cup:Start()
                    self.result = self.Probe:Take(3, 1.5, 'n', 2)
                    self.Probe:Later(function(v) self.later = v end)
                end
                function Cup:Update(dt) self.frames = (self.frames or 0) + 1 end
                function Cup:SeqEvt_Open(track, param) end
                return Cup");
            PlayerLoopRunner.RunFrames(2);
            Assert.Empty(AgentComponent_Probe.Calls);   // switched off: no agent yet

            go.GetComponent<AgentScriptBinder>().ActiveScript();
            PlayerLoopRunner.RunFrames(2);
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(go);
            Assert.NotNull(agent);
            Assert.Equal(new[] { "Cup Take 3 1.5 n Two True", "Later" }, AgentComponent_Probe.Calls);
            Assert.Equal("n3", agent.insTable["result"]);
            Assert.Equal(7L, Convert.ToInt64(agent.insTable["later"]));
            Assert.Equal(2L, Convert.ToInt64(agent.insTable["frames"]));
            Assert.Contains("SeqEvt_Open", agent.GetAllFuncs());

            go.GetComponent<AgentScriptBinder>().UnActiveScript();
            PlayerLoopRunner.RunFrame();
            Assert.Null(AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(go));
        }

        [Fact]
        public void LuaReachesOnlyTheMarkedMethods()
        {
            var go = Bound("Lid", "lidAgent", @"
                local Lid = {}
                function Lid:Start()
                    self.hidden = tostring(self.Probe.Hidden)
                    self.ok, self.err = pcall(function() self.Probe:Hidden() end)
                end
                return Lid");
            go.GetComponent<AgentScriptBinder>().ActiveScript();
            PlayerLoopRunner.RunFrame();
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(go);
            Assert.Equal("nil", agent.insTable["hidden"]);
            Assert.Equal(false, agent.insTable["ok"]);
            Assert.DoesNotContain("Hidden", AgentComponent_Probe.Calls);
        }
    }
}
