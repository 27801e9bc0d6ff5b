/*
 * Runs the agent system in-process. Lua scripts written to a temporary folder are bound to
 * GameObjects, switched on and stepped with PlayerLoopRunner frames, so each agent's Lua table
 * calls into its C# components. AgentComponent_Probe records every call that gets through in a
 * static list, and the tests compare that list in order. The network tests run the singleton as a
 * server or as a client and check which calls run locally and which frames are sent. The singleton
 * is shared, so Dispose closes the link, resets ConnectionPlayerID, removes the folder entry and
 * clears the scene.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ActionSystemShell;
using AgentAttributeInCSharp;
using AgentSystem;
using AgentSystemAction;
using NLua;
using UnityEngine;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

namespace Tests.AgentSystemTests
{
    public enum ProbeKind { Zero, One, Two }

    // An agent component of some extension part: found by the agent system through its [AgentAttriInFunction] methods.
    public class AgentComponent_Probe : AgentComponentBase
    {
        /// <summary>
        /// Static and so shared by every probe instance and test; the test constructor clears it.
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public string Take(int count, float scale, string text, ProbeKind kind, bool flag = true)
        {
            // One entry is the owner's name followed by each argument's ToString. For example,
            // Take(3, 1.5, "n", 2) with the default flag records "Cup Take 3 1.5 n Two True" and
            // returns "n3".
            Calls.Add(Owner.agentObj.name + " Take " + count + " " + scale + " " + text + " " + kind + " " + flag);
            return text + count;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.CL_TellServer)]
        public void Later(Action<int> done)
        {
            Calls.Add("Later");
            // The callback is called before Later returns, passing 7, which the Lua closure stores
            // in self.later.
            done(7);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.RunOnServer)]
        public void Told(int value)
        {
            Calls.Add("Told " + value);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.ReliableBroadcast)]
        public void Shared(string text)
        {
            Calls.Add("Shared " + text);
        }

        // Public but not marked: Lua may not call it.
        public void Hidden()
        {
            Calls.Add("Hidden");
        }
    }

    // A player's component kept while its connection is away (PlayerControl finds it by the "ReConnection" in its name).
    public class AgentComponent_ReConnection : AgentComponentBase
    {
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Public, FuncNetPro = FUNCNETPRO.None)]
        public void Resume() { }
    }

    // The other end of the link in the test: a server that keeps what its client sends.
    public class RecordingBehavior : WebSocketBehavior
    {
        /// <summary>
        /// Static because the server creates its own behaviour instance per connection. Tests drain
        /// it before use.
        /// </summary>
        public static readonly ConcurrentQueue<byte[]> Received = new ConcurrentQueue<byte[]>();
        protected override void OnMessage(MessageEventArgs e) { Received.Enqueue(e.RawData); }
    }

    public class AgentSystemTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance keeps each test's scripts apart; Dispose deletes it.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "agents-" + Guid.NewGuid().ToString("N"));

        public AgentSystemTests()
        {
            Directory.CreateDirectory(folder);
            // Placed at the head of ScriptFolders and removed in Dispose, so that the scripts
            // Bound writes are found by file name.
            AgentSystem.AgentSystem.singleton.ScriptFolders.Insert(0, folder);
            AgentComponent_Probe.Calls.Clear();
        }

        public void Dispose()
        {
            AgentSystem.AgentSystem.singleton.CloseLink();
            AgentSystem.AgentSystem.ConnectionPlayerID = 0;
            AgentSystem.AgentSystem.singleton.ScriptFolders.Remove(folder);
            PlayerLoopRunner.ClearScene();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Writes the Lua source as &lt;className&gt;.lua and attaches a binder naming that file.
        /// The binder starts switched off, as the first test shows.
        /// </summary>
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
            // Two frames after switching on give frames = 2, so Update ran on both, and Start's
            // calls are already recorded.
            PlayerLoopRunner.RunFrames(2);
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(go);
            Assert.NotNull(agent);
            Assert.Equal(new[] { "Cup Take 3 1.5 n Two True", "Later" }, AgentComponent_Probe.Calls);
            Assert.Equal("n3", agent.insTable["result"]);
            // Lua numbers come back as long or double; Convert.ToInt64 takes either.
            Assert.Equal(7L, Convert.ToInt64(agent.insTable["later"]));
            Assert.Equal(2L, Convert.ToInt64(agent.insTable["frames"]));
            Assert.Contains("SeqEvt_Open", agent.GetAllFuncs());

            go.GetComponent<AgentScriptBinder>().UnActiveScript();
            // One frame after UnActiveScript is enough for the manager to drop the agent.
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
            // Unmarked methods are not put on the component's Lua side, so the field reads as nil
            // and calling it fails inside pcall.
            Assert.Equal("nil", agent.insTable["hidden"]);
            Assert.Equal(false, agent.insTable["ok"]);
            Assert.DoesNotContain("Hidden", AgentComponent_Probe.Calls);
        }

        /// <summary>
        /// Binds port 0 so the system picks a free loopback port, reads it, then releases it for
        /// the test to reuse.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Pumps frames with a 10 ms pause until done() holds or 10 seconds pass. It never fails by
        /// itself; the assertions that follow do.
        /// </summary>
        static void FramesUntil(Func<bool> done)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 10)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Layout: a 4-byte channel type (CHTYPE_AGENT), a 4-byte agent id, both in BitConverter
        /// byte order, then the RPC body with each value converted by ValueProtocol.FromObject.
        /// </summary>
        static byte[] CallFrame(int agentId, string name, params object[] values)
        {
            var bytes = Encoding.UTF8.GetBytes(name);
            var rpc = new RPCProtocol { funcName = bytes, funcNameLength = bytes.Length, listParams = values.Select(ValueProtocol.FromObject).ToList() };
            return BitConverter.GetBytes((int)ChannelType.CHTYPE_AGENT).Concat(BitConverter.GetBytes(agentId)).Concat(rpc.ToBytes()).ToArray();
        }

        static string CallName(byte[] frame)
        {
            // Skips the 8-byte channel and agent-id header that CallFrame writes.
            return Encoding.UTF8.GetString(RPCProtocol.FromBytes(frame.Skip(8).ToArray()).funcName);
        }

        [Fact]
        public void ARemoteCallKeepsItsNameAndValuesOnTheWire()
        {
            var frame = CallFrame(4, "GUI.Show", "g", 3, 1.5f, true, null, "长");
            var rpc = RPCProtocol.FromBytes(frame.Skip(8).ToArray());
            Assert.Equal("GUI.Show", Encoding.UTF8.GetString(rpc.funcName));
            // Values come back widened: int 3 as 3L and float 1.5f as double 1.5. Null and the
            // non-ASCII string survive unchanged.
            Assert.Equal(new object[] { "g", 3L, 1.5, true, null, "长" }, rpc.listParams.Select(p => p.ToObject()).ToArray());
            // The agent id sits at byte offset 4, after the channel type.
            Assert.Equal(4, BitConverter.ToInt32(frame, 4));
            var control = ControlProtocol.FromBytes(new ControlProtocol { ownerId = 7 }.ToBytes());
            Assert.Equal(7, control.ownerId);
        }

        [Fact]
        public void OnAServerAClientsCallRunsAndABroadcastGoesToTheClients()
        {
            var system = AgentSystem.AgentSystem.singleton;
            int port = FreePort();
            system.StartServer(port);
            var go = Bound("Lamp", "lampAgent", "local Lamp = {} function Lamp:Start() end return Lamp");
            go.GetComponent<AgentScriptBinder>().ActiveScript();
            PlayerLoopRunner.RunFrame();
            var agent = system.manager.GetAgentByObj(go);
            // On a server the agent is the authority, so calls meant for the server run there.
            Assert.Equal(RoleType.Authority, agent.roleType);

            var received = new ConcurrentQueue<byte[]>();
            using (var client = new WebSocket("ws://localhost:" + port + "/Connect"))
            {
                client.OnMessage += (s, e) => received.Enqueue(e.RawData);
                client.Connect();
                FramesUntil(() => received.Count > 0);
                byte[] first;
                Assert.True(received.TryDequeue(out first));
                // The first message after connecting is a control frame giving this first client
                // ownerId 1.
                Assert.Equal((int)ChannelType.CHTYPE_CONTROL, BitConverter.ToInt32(first, 0));
                Assert.Equal(1, ControlProtocol.FromBytes(first.Skip(4).ToArray()).ownerId);

                // Told is marked RunOnServer, so a client's call to it runs on the server with the
                // sent value.
                client.Send(CallFrame(agent.id, "Probe.Told", 5L));
                FramesUntil(() => AgentComponent_Probe.Calls.Count > 0);
                Assert.Equal(new[] { "Told 5" }, AgentComponent_Probe.Calls);

                // A broadcast made on the server runs there and goes to the client; a server-run call stays.
                ((LuaFunction)system._lua.DoString("return function(a) a.Probe:Shared('hi') a.Probe:Told(6) end", "call")[0]).Call(agent.insTable);
                FramesUntil(() => received.Count > 0);
                // Both calls ran on the server in order. Only the broadcast produced a frame, so
                // the next message received is Probe.Shared, addressed to this agent.
                Assert.Equal(new[] { "Told 5", "Shared hi", "Told 6" }, AgentComponent_Probe.Calls);
                byte[] shared;
                Assert.True(received.TryDequeue(out shared));
                Assert.Equal("Probe.Shared", CallName(shared));
                Assert.Equal(agent.id, BitConverter.ToInt32(shared, 4));
            }
        }

        [Fact]
        public void OnAClientACallForTheServerIsSentAndNotRunThere()
        {
            int port = FreePort();
            var server = new WebSocketServer(port);
            server.AddWebSocketService<RecordingBehavior>("/Connect");
            server.Start();
            try
            {
                // Empties anything an earlier test left in the static queue.
                while (RecordingBehavior.Received.TryDequeue(out _)) { }
                var system = AgentSystem.AgentSystem.singleton;
                system.ConnectToServer("localhost", port);
                var go = Bound("Fan", "fanAgent", "local Fan = {} function Fan:Start() self.Probe:Told(9) self.Probe:Take(1, 2, 'local', 0) end return Fan");
                go.GetComponent<AgentScriptBinder>().ActiveScript();
                FramesUntil(() => RecordingBehavior.Received.Count > 0);
                // As a client the agent is a simulated proxy.
                Assert.Equal(RoleType.SimulatedProxy, system.manager.GetAgentByObj(go).roleType);
                // Told did not run locally while Take did. The 2 prints as "2", and kind 0 becomes
                // Zero.
                Assert.Equal(new[] { "Fan Take 1 2 local Zero True" }, AgentComponent_Probe.Calls);
                byte[] sent;
                Assert.True(RecordingBehavior.Received.TryDequeue(out sent));
                Assert.Equal("Probe.Told", CallName(sent));
                // Told's argument goes out as a long, as in the wire round-trip test.
                Assert.Equal(9L, RPCProtocol.FromBytes(sent.Skip(8).ToArray()).listParams[0].ToObject());
            }
            finally
            {
                AgentSystem.AgentSystem.singleton.CloseLink();
                server.Stop();
            }
        }

        [Fact]
        public void ALuaFunctionRunsAsAnActionFrameByFrameAndStopsWhenAborted()
        {
            var lua = AgentSystem.AgentSystem.singleton._lua;
            // The function yields once per iteration, n times, and only afterwards sets the global
            // actionDone to n.
            var func = (LuaFunction)lua.DoString("return function(n) for i = 1, n do coroutine.yield() end actionDone = n end", "f")[0];
            var action = new LuaFunctionAction();
            action.GetParam<LuaFunctionAction.Param>().luaFunction = func;
            action.GetParam<LuaFunctionAction.Param>().luaParams = new object[] { 3 };
            var operation = action.Play();
            PlayerLoopRunner.RunFrame();
            // After one frame the coroutine has yielded and the operation is still pending.
            Assert.True(operation.keepWaiting);
            PlayerLoopRunner.RunFrames(5);
            Assert.False(operation.keepWaiting);
            Assert.Equal(ActionStatus.Stop, action.Status);
            // Five more frames cover the remaining yields. The action then reports Stop, and the
            // global holds 3.
            Assert.Equal(3L, Convert.ToInt64(lua["actionDone"]));

            // Cleared so the aborted run below can show it never reached the final assignment.
            lua["actionDone"] = null;
            var aborted = new LuaFunctionAction();
            aborted.GetParam<LuaFunctionAction.Param>().luaFunction = func;
            aborted.GetParam<LuaFunctionAction.Param>().luaParams = new object[] { 3 };
            aborted.Play();
            PlayerLoopRunner.RunFrame();
            aborted.Stop();
            PlayerLoopRunner.RunFrames(5);
            // Stop after the first frame means later frames never resume the coroutine, so
            // actionDone stays unset.
            Assert.Null(lua["actionDone"]);
        }

        [Fact]
        public void APlayerComingBackGetsItsWaitingComponentAndOnlyNearAgentsAreRelevant()
        {
            // A script whose table has PlayerControl = true; once registered below, instances of
            // it are created as PlayerControl.
            File.WriteAllText(Path.Combine(folder, "playerAgent.lua"), "return { PlayerControl = true }");
            AgentSystem.AgentSystem.AddAddtiveAgentClass(new List<string> { Path.Combine(folder, "playerAgent.lua") }, true);
            var system = AgentSystem.AgentSystem.singleton;
            var left = (PlayerControl)system.manager.InstanceOneAgent("playerAgent", 1, null, false);
            var waiting = left.GetReconnectionComp();
            Assert.IsType<AgentComponent_ReConnection>(waiting);
            string address = IPAddress.Loopback.ToString();
            // Parks the leaving player's reconnection component under its address, which switches
            // the component off.
            system.game.AddReconnectComp(address, waiting);
            Assert.False(waiting.IsActive);

            var back = (PlayerControl)system.manager.InstanceOneAgent("playerAgent", 2, null, false);
            Assert.False(back.CheckReconnect("elsewhere"));
            // Only a matching address hands the parked component over: it moves into back's
            // componentList under "ReConnection", takes back as owner and is switched on again.
            Assert.True(back.CheckReconnect(address));
            Assert.Same(waiting, back.componentList["ReConnection"]);
            Assert.Same(back, waiting.Owner);
            Assert.True(waiting.IsActive);
            // The parked entry was taken by the first match, so a second check finds nothing.
            Assert.False(back.CheckReconnect(address));

            back.agentObj = new GameObject("Back");
            left.agentObj = new GameObject("Left");
            left.agentObj.transform.position = new Vector3(0, 0, 10);
            left.RelevantDis = 10;
            // back stays at the origin and left is 10 away. A distance equal to RelevantDis counts
            // as relevant, while RelevantDis 9 below does not.
            Assert.True(back.IsNetRelevantFor(left));
            back.OnUpdate(0);
            left.RelevantDis = 9;
            Assert.False(back.IsNetRelevantFor(left));
        }
    }
}
