using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Common._3dpControl;
using GUISceneManager;
using NS_Sequence;
using UnityEngine;

namespace Examples
{
    // The agent system (004) running a scene's Lua agent scripts, with 059's sequence and 138's GUI components:
    //   mono out/Examples.exe 004 make SCENE.ui     the editor's part: a scene of a "Door" node (script door.lua),
    //       a "Panel" node (panel.lua), a number box and a button (GUI nodes in a sketchpad), and the scene's sequence
    //       "Intro" (118 keeps it in the scene's root info): a Lua-string key at frame 5 and an "Open" event key at frame
    //       10 on the door.
    //   mono out/Examples.exe 004 SCENE.ui [frames=N] [server=PORT | client=HOST:PORT]
    //       the player's part: the scene loaded and played (074 switches its scripts on), the agent system makes the
    //       agents (scripts looked up beside the scene file), runs N frames (60) and prints what the scripts and
    //       components report and the controls' state; the player's own agent (player.lua, PlayerControl) is made for
    //       the connection's player before, and after the frames the door's Lua function Wave runs as an async action.
    //       server= listens for a second process of the program, client= connects to one: component calls then run
    //       where their FuncNetPro says. With 011 the desktop input device runs (129/130) and the Door is a clickable
    //       board before the camera: the user clicks it (frame 25) and presses O (frame 30), which door.lua handles
    //       through 011's Event (OnClickFunc) and Input (BindKeyDown) components.
    public static class Example004
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1) return Usage();
            // As the player does: every assembly of the folder loaded (the controls, the agent-system extensions).
            foreach (var dll in Directory.GetFiles(Path.GetDirectoryName(typeof(Example004).Assembly.Location), "*.dll"))
            {
                try { System.Reflection.Assembly.LoadFrom(dll); } catch (Exception) { }
            }
            DependencyInjection.Build(null);
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            SequenceMasterMain.SequenceMasterMain.singleton.Init();
            if (args[0] == "make" && args.Length > 1) return Make(scene, Path.GetFullPath(args[1]));

            var opt = args.Skip(1).Where(a => a.Contains("=")).ToDictionary(a => a.Split('=')[0], a => a.Substring(a.IndexOf('=') + 1));
            var file = Path.GetFullPath(args[0]);
            scene.LoadFromLocalFile(file);
            // A GUI scene's root is its canvas, which a sketchpad's start asks for.
            scene.Root.RealObject.AddComponent<CanvasControl.CanvasControl>();
            var system = AgentSystem.AgentSystem.singleton;
            system.ScriptFolders.Insert(0, Path.GetDirectoryName(file));
            // The editor names the controls a script drives by their guids.
            var number = scene.Root.SceneNodes.First(n => ControlUtility.Get3DpControl<IControl>(n.RealObject)?.GetType().Name == "NumberInputControl");
            var button = scene.Root.SceneNodes.First(n => ControlUtility.Get3DpControl<IControl>(n.RealObject)?.GetType().Name == "ButtonControl");
            system._lua["NUMBER"] = number.Guid;
            system._lua["BUTTON"] = button.Guid;
            Console.WriteLine("components: " + string.Join(", ", system.ComponentTypes.Select(AgentSystem.AgentComponentBase.LuaName)));
            string link;
            if (opt.TryGetValue("server", out link)) system.StartServer(int.Parse(link));
            if (opt.TryGetValue("client", out link)) system.ConnectToServer(link.Split(':')[0], int.Parse(link.Split(':')[1]));
            if (system.bServer || system.IsClient) WaitForPeer(opt.ContainsKey("server"));

            // The player's own agent, for the connection's player (1 on the server, the id it gave on a client).
            AgentSystem.AgentSystem.AddAddtiveAgentClass(new List<string> { Path.Combine(Path.GetDirectoryName(file), "player.lua") }, true);
            var player = (AgentSystem.PlayerControl)system.manager.InstanceOneAgent("player", system.IsClient ? AgentSystem.AgentSystem.ConnectionPlayerID : 1, null, system.bServer || system.IsClient);
            player.agentObj = new GameObject("Player");
            GameObject doorObject = StartInput();
            ScenePlayer.Instance.Play();
            int frames = opt.ContainsKey("frames") ? int.Parse(opt["frames"]) : 60;
            for (int i = 0; i < frames; i++)
            {
                // The user clicks the button (at frame 20).
                if (i == 20 && !system.IsClient) UnityEngine.EventSystems.EventSystem.SimulateClick(button.RealObject);
                // The user clicks the door (at frame 25) and presses O (at frame 30).
                if (i == 25 && doorObject != null)
                {
                    Input.SimulateMousePosition(UnityEngine.EventSystems.EventSystem.ScreenPointOf(doorObject));
                    Input.SimulateKeyPress(KeyCode.Mouse0);
                }
                if (i == 30) Input.SimulateKeyPress(KeyCode.O);
                PlayerLoopRunner.RunFrame();
                if (system.bServer || system.IsClient) System.Threading.Thread.Sleep(20);
            }
            // The host runs the door's Lua function Wave as an async action and waits for it.
            var door = system.manager.Agents.First(a => a.className == "door");
            var wave = new AgentSystemAction.LuaFunctionAction();
            wave.GetParam<AgentSystemAction.LuaFunctionAction.Param>().luaFunction = door.insTable["Wave"] as NLua.LuaFunction;
            wave.GetParam<AgentSystemAction.LuaFunctionAction.Param>().luaParams = new object[] { door.insTable, 3 };
            bool waved = false;
            wave.Play().ThenDo(() => waved = true);
            for (int i = 0; i < 10 && !waved; i++) PlayerLoopRunner.RunFrame();
            Console.WriteLine("action: Wave " + wave.Status + (waved ? ", then done" : ""));
            foreach (var agent in system.manager.Agents.Where(a => a != player))
                Console.WriteLine("player " + player.ownerID + " (" + player.roleType + ") relevant for " + agent.className + ": " + player.IsNetRelevantFor(agent));
            var box = (NumberInputControl.NumberInputControl)ControlUtility.Get3DpControl<IControl>(number.RealObject);
            var text = button.RealObject.GetComponentInChildren<UnityEngine.UI.Text>();
            Console.WriteLine("number box: value " + box.CurrentValue + ", max " + box.MaxValue + ", active " + number.RealObject.activeSelf + "; button text " + (text == null ? "-" : text.text)
                + "; sketchpad order " + string.Join(", ", number.RealObject.transform.parent.Cast<Transform>().Select(t => t.name)));
            foreach (var agent in system.manager.Agents)
                Console.WriteLine("agent " + agent.id + " " + agent.className + " on " + agent.agentObj.name + ": " + agent.roleType + ", functions " + string.Join(" ", agent.GetAllFuncs().OrderBy(f => f)));
            ScenePlayer.Instance.Stop();
            PlayerLoopRunner.RunFrame();
            Console.WriteLine("agents after stop: " + system.manager.Agents.Count());
            system.CloseLink();
            return 0;
        }

        // 011's click and key components take their input from the input system: the desktop device started as a
        // program does (130's event system over 129's device), and the Door given a board (a world-space canvas with an
        // image) 6 units before the device's camera, 4 to the right, for the pointer to hit.
        static GameObject StartInput()
        {
            SRInputEventSystemLib.SREventFacade.PlaybackInputModule.StartSystem("SRUnityInput");
            for (int i = 0; i < 600 && (SRInputDeviceLib.SRVLInputManager.GetActiveDeviceName() != "SRUnityInput" || SRInputDeviceLib.SRVLInputManager.deviceMainInput.CameraComponent == null); i++)
                PlayerLoopRunner.RunFrame();
            var binder = UnityEngine.Object.FindObjectsOfType<ActionSystemShell.AgentScriptBinder>().FirstOrDefault(b => b.luaScript == "door.lua");
            Camera cam = SRInputDeviceLib.SRVLInputManager.deviceMainInput.CameraComponent;
            if (binder == null || cam == null)
                return null;
            GameObject door = binder.gameObject;
            var canvas = door.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.worldCamera = cam;
            door.transform.position = cam.transform.position + cam.transform.forward * 6 + cam.transform.right * 4;
            door.transform.rotation = cam.transform.rotation;
            door.transform.localScale = Vector3.one * 0.01f;
            if (door.GetComponent<RectTransform>() == null) door.AddComponent<RectTransform>();
            ((RectTransform)door.transform).sizeDelta = new Vector2(100, 200);
            door.AddComponent<UnityEngine.UI.Image>();
            SRInputDeviceLib.SRRaycastFacade.AddTarget(canvas);
            return door;
        }

        // A server waits (up to 30 s) for its client to connect, a client for the server's player id.
        static void WaitForPeer(bool server)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < 30 && (server ? AgentSystem.AgentSystem.singleton.ClientCount == 0 : AgentSystem.AgentSystem.ConnectionPlayerID == 0))
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(20);
            }
        }

        static int Make(Scene scene, string file)
        {
            var door = scene.CreateSceneNode("", SceneNodeType.Empty).RealObject;
            door.name = "Door";
            ActionSystemShell.AgentScriptBinder.AddBinder(door, "door.lua");
            var panel = scene.CreateSceneNode("", SceneNodeType.Empty).RealObject;
            panel.name = "Panel";
            ActionSystemShell.AgentScriptBinder.AddBinder(panel, "panel.lua");
            // The controls sit in a sketchpad (a window), as the designer places them: 140's layer manager orders a
            // control among its container's controls. Under a GUI node 073 links the nodes only; the control joins its
            // sketchpad as the editor's hook does.
            var pad = scene.CreateSceneNode("Sketchpad", SceneNodeType.GUI).RealObject;
            foreach (var key in new[] { "NumberInputControl", "ButtonControl" })
            {
                var control = scene.CreateSceneNode(key, SceneNodeType.GUI).RealObject;
                scene.SetHierarchy(pad, control, true);
                control.transform.SetParent(pad.transform, false);
            }

            string doorGuid = SceneManager.Instance.FindSceneNode(door).Guid;
            var sequences = SequenceControl.singleton.curEditScene;
            var mgr = new SequenceMgr { name = "Intro", maxFrame = 20 };
            sequences.RefreshOneSequenceMgr(mgr);
            sequences.curMgr = mgr;
            var seq = mgr.CreateNewSequence();
            seq.name = seq.guid = doorGuid;
            mgr.Load();
            bool isNew = true;
            var lua = seq.CreateTrack("SequenceTrack_DoLuaString", ref isNew);
            var luaKey = (SequenceExtension.Track_KeyFrame_ACString)lua.CreateKeyFrame();
            luaKey.keyframe = 5;
            luaKey.data = "print('door: key frame runs Lua on ' .. self.gameObject.name)";
            lua.AddKeyFrame(luaKey);
            isNew = true;
            var evt = seq.CreateTrack("SequenceTrack_Event", ref isNew);
            var evtKey = (SequenceExtension.Track_KeyFrame_Event)evt.CreateKeyFrame();
            evtKey.keyframe = 10;
            evtKey.eventName = "Open";
            evtKey.param = "wide";
            evt.AddKeyFrame(evtKey);
            SequenceMasterMain.SequenceMasterMain.singleton.SaveSequenceData(scene);
            scene.SaveToLocalFile(file);
            Console.WriteLine("saved " + file + ": Door (door.lua), Panel (panel.lua), Sketchpad with NumberInputControl and ButtonControl, sequence Intro on " + doorGuid);
            return 0;
        }

        static int Usage()
        {
            Console.WriteLine("usage: mono out/Examples.exe 004 make SCENE.ui | SCENE.ui [frames=N] [server=PORT | client=HOST:PORT]");
            return 2;
        }
    }
}
