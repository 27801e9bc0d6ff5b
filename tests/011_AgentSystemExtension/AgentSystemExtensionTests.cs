using System;
using System.IO;
using ActionSystemShell;
using Autofac;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using Tests.SRInputDeviceLibTests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.AgentSystemExtensionTests
{
    public class AgentSystemExtensionTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "ase-agents-" + Guid.NewGuid().ToString("N"));

        public AgentSystemExtensionTests()
        {
            // 011 loaded before the container is built, so that its registrations are in it.
            Assert.NotNull(typeof(ASEInteractive.ILuaInteractiveInfo).Assembly);
            SREventFacade.eventObjManager.CleanAllEventObjects();
            SREventFacade.axisManager = null;
            InputKit.Reset();
            Input.SimulateTouchScreen(false);
            SREventFacade.PlaybackInputModule.StartSystem("SRUnityInput");
            Assert.True(InputKit.Until(() => SRVLInputManager.GetActiveDeviceName() == "SRUnityInput" && SRVLInputManager.deviceMainInput.CameraComponent != null));
            SRPerformanceFacade.PerformanceFactoryMgr = null;
            Directory.CreateDirectory(folder);
            AgentSystem.AgentSystem.singleton.ScriptFolders.Insert(0, folder);
        }

        public void Dispose()
        {
            AgentSystem.AgentSystem.singleton.ScriptFolders.Remove(folder);
            PlayerLoopRunner.ClearScene();
            Directory.Delete(folder, true);
        }

        /// <summary>A board before the device camera (a world-space canvas with an image) whose agent runs the Lua class.</summary>
        AgentSystem.Agent Board(string lua, out GameObject board)
        {
            File.WriteAllText(Path.Combine(folder, "board.lua"), lua);
            Camera cam = SRVLInputManager.deviceMainInput.CameraComponent;
            board = new GameObject("Board", typeof(RectTransform));
            var canvas = board.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.worldCamera = cam;
            board.transform.position = cam.transform.position + cam.transform.forward * 6;
            board.transform.rotation = cam.transform.rotation;
            board.transform.localScale = Vector3.one * 0.01f;
            ((RectTransform)board.transform).sizeDelta = new Vector2(100, 100);
            board.AddComponent<Image>();
            SRRaycastFacade.AddTarget(canvas);
            AgentScriptBinder.AddBinder(board, "board.lua");
            board.GetComponent<AgentScriptBinder>().ActiveScript();
            AgentSystem.Agent agent = null;
            GameObject go = board;
            Assert.True(InputKit.Until(() => (agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(go)) != null && agent.insTable["started"] != null));
            return agent;
        }

        static void Click(GameObject go)
        {
            Input.SimulateMousePosition(EventSystem.ScreenPointOf(go));
            Input.SimulateKeyPress(KeyCode.Mouse0);
            for (int i = 0; i < 3; i++)
                PlayerLoopRunner.RunFrame();
        }

        // Job 1: a script makes its object clickable (InteractiveClickEx.AddClickComponent) and binds a Lua function to the
        // button's clicks; a click calls it with the agent, the path and the parameter the script gave.
        [Fact]
        public void ClickComponentAddedFromLuaCallsTheLuaFunction()
        {
            GameObject board;
            var agent = Board(@"
                local B = {}
                function B:Start()
                    self.clickId = self.InteractiveClickEx:AddClickComponent(self.id, '', 'lamp')
                    self.InteractiveClickEx:OnClick(self.clickId, 'mastercontrol0', function(me, path, eventType, screen, world, param)
                        me.clicked = (me.clicked or 0) + 1
                        me.param = param
                    end)
                    self.started = true
                end
                return B", out board);
            Assert.True(Convert.ToInt32(agent.insTable["clickId"]) > 0);
            Assert.Null(agent.insTable["clicked"]);

            Click(board);
            Assert.Equal(1, Convert.ToInt32(agent.insTable["clicked"]));
            Assert.Equal("lamp", agent.insTable["param"]);
        }

        // Job 2 and rule (key filter): key-down and key-up bindings by VLKeyCode name get their own key only, down on the
        // press and up on the release, with the key.
        [Fact]
        public void KeyBindingsGetTheirKeyDownAndUp()
        {
            GameObject board;
            var agent = Board(@"
                local B = {}
                function B:Start()
                    self.keys = ''
                    self.Input:BindKeyDown(function(key) self.keys = self.keys .. 'down ' .. tostring(key) .. ';' end, 'O')
                    self.Input:BindKeyUp(function(key) self.keys = self.keys .. 'up ' .. tostring(key) .. ';' end, 'O')
                    self.started = true
                end
                return B", out board);
            Input.SimulateKeyPress(KeyCode.P);
            for (int i = 0; i < 3; i++) PlayerLoopRunner.RunFrame();
            Assert.Equal("", agent.insTable["keys"]);

            Input.SimulateKeyPress(KeyCode.O);
            for (int i = 0; i < 3; i++) PlayerLoopRunner.RunFrame();
            Assert.Equal("down O: 111;up O: 111;", agent.insTable["keys"]);
        }

        // Job 3 and rules (Lua calls with their arguments, one-time and disabled click functions): a click calls the
        // script's function named by Event.OnClick with the arguments given there, a function bound with OnceClickFunc
        // on the first click only, and a disabled name no more.
        [Fact]
        public void ClickEventsCallFunctionsByNameWithTheirArguments()
        {
            GameObject board;
            var agent = Board(@"
                local B = {}
                function B:Start()
                    self.Event:OnClick('Knock', 3, 'times')
                    self.Event:OnceClickFunc(function(me) me.once = (me.once or 0) + 1 end)
                    self.started = true
                end
                function B:Knock(n, what)
                    self.knocks = (self.knocks or 0) + 1
                    self.said = tostring(n) .. ' ' .. what
                end
                return B", out board);
            Click(board);
            Assert.Equal("3 times", agent.insTable["said"]);
            Assert.Equal(1, Convert.ToInt32(agent.insTable["once"]));

            Click(board);
            Assert.Equal(2, Convert.ToInt32(agent.insTable["knocks"]));
            Assert.Equal(1, Convert.ToInt32(agent.insTable["once"]));

            ((NLua.LuaFunction)AgentSystem.AgentSystem.singleton._lua.DoString("return function(a) a.Event:DisableClick('Knock') end", "off")[0]).Call(agent.insTable);
            Click(board);
            Assert.Equal(2, Convert.ToInt32(agent.insTable["knocks"]));

            // Entries that disable themselves from their own click leave the others to run.
            ((NLua.LuaFunction)AgentSystem.AgentSystem.singleton._lua.DoString(@"return function(a)
                a.Event:OnClickFunc('k1', function(me) me.Event:DisableClickFunc('k1'); me.k1 = true end)
                a.Event:OnClickFunc('k2', function(me) me.Event:DisableClickFunc('k2'); me.k2 = true end)
                a.Event:OnClick('Knock', 4, 'more') end", "again")[0]).Call(agent.insTable);
            Click(board);
            Assert.Equal("4 more", agent.insTable["said"]);
            Assert.Equal(new object[] { true, true }, new[] { agent.insTable["k1"], agent.insTable["k2"] });
        }

        static void ClickBlank()
        {
            Input.SimulateMousePosition(new Vector2(10, 10));
            Input.SimulateKeyPress(KeyCode.Mouse0);
            // A single click is told once the time for a second one has passed.
            for (int i = 0; i < 60; i++)
                PlayerLoopRunner.RunFrame();
        }

        // Rule (interactive-work listeners): a listener added to the interaction manager, and one a script binds, is no
        // longer called once removed with the same function.
        [Fact]
        public void RemovedInteractiveWorkListenersAreNoLongerCalled()
        {
            int works = 0;
            Action<ulong, string, string, string> work = (id, path, type, param) => works++;
            var mgr = DependencyInjection.Container.Resolve<ASEInteractive.IInteractiveMgr>();
            mgr.AddClickBlank("mastercontrol0", () => { });
            mgr.AddInteractiveWork(work);
            ClickBlank();
            Assert.Equal(1, works);
            mgr.RemoveInteractiveWork(work);
            ClickBlank();
            Assert.Equal(1, works);

            GameObject board;
            var agent = Board(@"
                local B = {}
                function B:Start()
                    self.works = 0
                    self.onWork = function(me, id, path, type, param) me.works = me.works + 1 end
                    self.InteractiveCommon:BindInteractiveWork(self.onWork)
                    self.started = true
                end
                return B", out board);
            board.SetActive(false); // the clicks are on nothing
            ClickBlank();
            Assert.Equal(1, Convert.ToInt32(agent.insTable["works"]));
            ((NLua.LuaFunction)AgentSystem.AgentSystem.singleton._lua.DoString("return function(a) a.InteractiveCommon:RemoveInteractiveWork(a.onWork) end", "off")[0]).Call(agent.insTable);
            ClickBlank();
            Assert.Equal(1, Convert.ToInt32(agent.insTable["works"]));
        }

        // Job 4 (cursor): a cursor bound from Lua (CursorRegister.Bind) calls its Lua function on a click on its object, and
        // the cursor's view model follows the pointer (4: the click).
        [Fact]
        public void BoundCursorCallsItsFunctionOnAClick()
        {
            GameObject board;
            var agent = Board(@"
                local B = {}
                function B:Start()
                    self.cursorId = self.CursorRegister:Bind(self.id, '', function(me, path, eventType, screen, world, param)
                        me.cursorClicks = (me.cursorClicks or 0) + 1
                    end)
                    self.started = true
                end
                return B", out board);
            int id = Convert.ToInt32(agent.insTable["cursorId"]);
            Assert.True(id > 0);
            Assert.Null(agent.insTable["cursorClicks"]);

            Click(board);
            Assert.Equal(1, Convert.ToInt32(agent.insTable["cursorClicks"]));
            Assert.Equal(4, SRPerformanceFacade.GetPerformance<SRInputInteractiveLib.ISRCursorComponent>(id).ViewModel.CursorType);
        }

        // Job 4 (guide line): a script binds the guide line to a headset's controller (PadRaycaster.BindGuideLineComponent) and
        // has it hit canvases; it draws a line from the controller to the board it points at and tells the point it hits.
        [Fact]
        public void GuideLineOnAControllerShowsWhereItPoints()
        {
            SREventFacade.PlaybackInputModule.ChangeDevice("BraribexViveInput");
            Assert.True(InputKit.Until(() => SRVLInputManager.GetActiveDeviceName() == "BraribexViveInput" && SRVLInputManager.GetGamePad(1) != null
                && SRVLInputManager.GetGamePad(1).gameobject != null));
            GameObject pad = SRVLInputManager.GetGamePad(1).gameobject;
            GameObject board;
            var agent = Board(@"
                local B = {}
                function B:Start()
                    self.lineId = self.PadRaycaster:BindGuideLineComponent(1)
                    self.PadRaycaster:AddRaycastMethod(self.lineId, 'StraightLine', 'Pointer3DGraphic')
                    self.started = true
                end
                return B", out board);
            int id = Convert.ToInt32(agent.insTable["lineId"]);
            pad.transform.position = board.transform.position - board.transform.forward * 3;
            pad.transform.rotation = board.transform.rotation;
            for (int i = 0; i < 3; i++) PlayerLoopRunner.RunFrame();

            var line = pad.GetComponent<LineRenderer>();
            Assert.True(line.enabled);
            Assert.Equal(2, line.positionCount);
            Vector3? hit = SRPerformanceFacade.GetPerformance<SRInputInteractiveLib.ISRGuideLineViewComponent>(id).GetFirstHitPoint();
            Assert.True(hit.HasValue && (hit.Value - board.transform.position).magnitude < 0.01f, "hit " + hit);
            Assert.True((pad.transform.TransformPoint(line.GetPosition(1)) - hit.Value).magnitude < 0.01f);
        }
    }
}
