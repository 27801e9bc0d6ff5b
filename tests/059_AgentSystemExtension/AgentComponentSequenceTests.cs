/*
 * Runs a sequence end to end: a sequence saved for a scene node, played from a Lua agent script
 * bound to that node, fires its key frames on the agent. The constructor empties the scene and
 * scene packages, builds the container and puts a fresh script folder first in the agent search
 * path. Dispose undoes this: it takes the sequence master's handlers off the scene manager, clears
 * packages, restores the earlier container, empties the scene and deletes the folder.
 */
using System;
using System.IO;
using System.Reflection;
using ActionSystemShell;
using Autofac;
using GUISceneManager;
using NS_Sequence;
using UnityEngine;
using Xunit;

namespace Tests.AgentComponentSequenceTests
{
    public class AgentComponentSequenceTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor's Build, so this holds the container from
        /// before the test, which Dispose puts back.
        /// </summary>
        readonly IContainer container = DependencyInjection.Container;
        readonly string folder = Path.Combine(Path.GetTempPath(), "seq-agents-" + Guid.NewGuid().ToString("N"));

        public AgentComponentSequenceTests()
        {
            PlayerLoopRunner.ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            typeof(global::SequenceExtension.SequenceTrack_Event).GetHashCode();
            DependencyInjection.Build(null);
            Directory.CreateDirectory(folder);
            // Inserted first so "door.lua" is looked up in this folder before the others.
            AgentSystem.AgentSystem.singleton.ScriptFolders.Insert(0, folder);
        }

        public void Dispose()
        {
            Unhook();
            SceneManager.Instance.ClearAllScenePackages();
            DependencyInjection.Container = container;
            PlayerLoopRunner.ClearScene();
            Directory.Delete(folder, true);
        }

        // The master's Init hooks the scene manager's events for good (in the program it lives as long); this master ends
        // with the test, so its handlers are taken off for the tests after it.
        internal static void Unhook()
        {
            var master = SequenceMasterMain.SequenceMasterMain.singleton;
            var manager = SceneManager.Instance;
            // Each entry is "event:handler": the part before the colon names an event on
            // SceneManager, the part after it a method on the master.
            foreach (var hook in new[] { "DefaultSceneChangedEvent:SwitchScene", "SceneCreatedEvent:CreateNewScene", "SceneDeletedEvent:ClearSceneSequenceData" })
            {
                var ev = typeof(SceneManager).GetEvent(hook.Split(':')[0]);
                // The handler is looked up whether public or not.
                var method = master.GetType().GetMethod(hook.Split(':')[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A delegate for the same target and method equals the one that was added, so
                // RemoveEventHandler takes that handler off.
                ev.RemoveEventHandler(manager, Delegate.CreateDelegate(ev.EventHandlerType, master, method));
            }
        }

        [Fact]
        public void AScriptPlaysItsScenesSequenceWhoseKeysRunLuaOnTheAgent()
        {
            // The package, the scene and the empty door node exist before the master's Init; the
            // node's Guid later names the sequence.
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            var door = scene.CreateSceneNode("", SceneNodeType.Empty);
            SequenceMasterMain.SequenceMasterMain.singleton.Init();
            var sequences = SequenceControl.singleton.curEditScene;
            // maxFrame 8 is the last frame, which the script's end callback receives.
            var mgr = new SequenceMgr { name = "Intro", maxFrame = 8 };
            sequences.RefreshOneSequenceMgr(mgr);
            sequences.curMgr = mgr;
            var seq = mgr.CreateNewSequence();
            // Giving both name and guid the door node's Guid ties this sequence to that node.
            seq.name = seq.guid = door.Guid;
            mgr.Load();
            bool isNew = true;
            var luaTrack = seq.CreateTrack("SequenceTrack_DoLuaString", ref isNew);
            var luaKey = (global::SequenceExtension.Track_KeyFrame_ACString)luaTrack.CreateKeyFrame();
            luaKey.keyframe = 2;
            // Runs at frame 2: bumps a global counter and stores the agent's id on the agent,
            // proving the key ran once and with self bound to this agent.
            luaKey.data = "keyRuns = (keyRuns or 0) + 1 self.keyRan = self.id";
            luaTrack.AddKeyFrame(luaKey);
            // CreateTrack takes isNew by ref and may change it, so it is set again before the
            // second track.
            isNew = true;
            var evtTrack = seq.CreateTrack("SequenceTrack_Event", ref isNew);
            var evtKey = (global::SequenceExtension.Track_KeyFrame_Event)evtTrack.CreateKeyFrame();
            // At frame 4 the event "Open" reaches the script's SeqEvt_Open with "wide" as its
            // param.
            evtKey.keyframe = 4;
            evtKey.eventName = "Open";
            evtKey.param = "wide";
            evtTrack.AddKeyFrame(evtKey);
            // Saved before the script is bound, so playback reads the stored sequence data.
            SequenceMasterMain.SequenceMasterMain.singleton.SaveSequenceData(scene);

            File.WriteAllText(Path.Combine(folder, "door.lua"), @"
                local Door = {}
                function Door:Start() self.Sequence:PlaySequence('Intro', function(mgr, frame) self.over = frame end) end
                function Door:SeqEvt_Open(track, param) self.opened = param end
                return Door");
            AgentScriptBinder.AddBinder(door.RealObject, "door.lua");
            door.RealObject.GetComponent<AgentScriptBinder>().ActiveScript();
            var agent = (AgentSystem.Agent)null;
            // At most 100 frames; the agent may not exist at first, and the loop ends once it does
            // and its end callback has set "over".
            for (int i = 0; i < 100 && (agent == null || agent.insTable["over"] == null); i++)
            {
                PlayerLoopRunner.RunFrame();
                agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(door.RealObject);
            }
            Assert.Equal(agent.id, Convert.ToInt32(agent.insTable["keyRan"]));
            Assert.Equal(1, Convert.ToInt32(AgentSystem.AgentSystem.singleton._lua["keyRuns"]));
            Assert.Equal("wide", agent.insTable["opened"]);
            Assert.Equal(8, Convert.ToInt32(agent.insTable["over"]));
        }
    }
}
