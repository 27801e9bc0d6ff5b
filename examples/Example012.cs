using System;
using System.IO;
using System.Linq;
using Autofac;
using GUISceneManager;
using UnityEngine;

namespace Examples
{
    // The chemistry lab (012) driven by a scene's Lua agent scripts, over 023's vessels and 024's engine:
    //   mono out/Examples.exe 012 make SCENE.ui     the editor's part: a scene of a "Beaker" node (script beaker.lua)
    //       a "Teacher" node (steps.lua) and a "Tube" node (tube.lua)
    //   mono out/Examples.exe 012 SCENE.ui [frames=N]
    //       the player's part: the scene loaded and played (074 switches its scripts on), the agent system makes the
    //       agents (scripts looked up beside the scene file) and runs N frames (200), 20 ms apart, as the engine
    //       reacts on its own thread; what the scripts print is what 012's components report. The scripts get the
    //       lab's config folder (Data/StreamingAssets, 023's ContainerConfig.json) as the Lua global STREAMING.
    public static class Example012
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1) return Usage();
            // As the player does: every assembly of the folder loaded (the agent-system extensions).
            foreach (var dll in Directory.GetFiles(Path.GetDirectoryName(typeof(Example012).Assembly.Location), "*.dll"))
            {
                try { System.Reflection.Assembly.LoadFrom(dll); } catch (Exception) { }
            }
            DependencyInjection.Build(null);
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            if (args[0] == "make" && args.Length > 1) return Make(scene, Path.GetFullPath(args[1]));

            var opt = args.Skip(1).Where(a => a.Contains("=")).ToDictionary(a => a.Split('=')[0], a => a.Substring(a.IndexOf('=') + 1));
            var file = Path.GetFullPath(args[0]);
            scene.LoadFromLocalFile(file);
            var system = AgentSystem.AgentSystem.singleton;
            system.ScriptFolders.Insert(0, Path.GetDirectoryName(file));
            system._lua["STREAMING"] = Application.streamingAssetsPath;
            ScenePlayer.Instance.Play();
            int frames = opt.ContainsKey("frames") ? int.Parse(opt["frames"]) : 200;
            for (int i = 0; i < frames; i++)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(20);
            }
            foreach (var agent in system.manager.Agents)
                Console.WriteLine("agent " + agent.id + " " + agent.className + " on " + agent.agentObj.name);
            ScenePlayer.Instance.Stop();
            PlayerLoopRunner.RunFrame();
            RalvoRo.ChemistryEngine.Interface.ChemistryEngineMgr.Instance.StopReaction();
            // The lab's logger (SetLog) keeps a thread of its own that never ends.
            Environment.Exit(0);
            return 0;
        }

        static int Make(Scene scene, string file)
        {
            foreach (var node in new[] { "Beaker:beaker.lua", "Teacher:steps.lua", "Tube:tube.lua" })
            {
                var go = scene.CreateSceneNode("", SceneNodeType.Empty).RealObject;
                go.name = node.Split(':')[0];
                ActionSystemShell.AgentScriptBinder.AddBinder(go, node.Split(':')[1]);
            }
            scene.SaveToLocalFile(file);
            Console.WriteLine("saved " + file + ": Beaker (beaker.lua), Teacher (steps.lua), Tube (tube.lua)");
            return 0;
        }

        static int Usage()
        {
            Console.WriteLine("usage: mono out/Examples.exe 012 make SCENE.ui | SCENE.ui [frames=N]");
            return 2;
        }
    }
}
