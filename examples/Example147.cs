using System;
using System.Globalization;
using System.Linq;
using Autofac;
using RalvoRo.ForceEngine;
using UnityEngine;
using VLabGeneralAbility;

namespace Examples
{
    // mono out/Examples.exe 147 [seconds=S] [speed=RATE] [pause=P] [box=MASS@HEIGHT] [magnet=K*B@DISTANCE] [rope=LENGTH@MASS]:
    // a small force experiment in a lab room (the engine's floor at y=0) run by the force engine (147) over the engine
    // stand-in's physics for S seconds (2 by default), at the lab's speed RATE (n times, -n for 1/n) and paused by the
    // lab after P seconds, as the lab's run control (149's RunningStateControl) tells the engine:
    //   box      a 0.2 m box of MASS kg dropped from HEIGHT m: where it lies, its speed and the forces by type
    //   magnet   a static magnet (strength K*B, area 1) on the floor and a 0.1 kg iron cube DISTANCE m from its face:
    //            the pull on the iron and how far it moved
    //   rope     a weight of MASS kg hung from a hook 3 m up by a rope of LENGTH m: how far below the hook it hangs
    public static class Example147
    {
        public static int Run(string[] args)
        {
            float seconds = 2f, pause = -1f;
            DependencyInjection.Init();
            var control = DependencyInjection.Container.Resolve<RunningStateControl>();
            var lab = new GameObject("World");
            new GameObject("Lab").transform.SetParent(lab.transform, false);
            ForceEngineMgr.Instance.Init(Application.streamingAssetsPath);
            Action report = null;
            foreach (var arg in args)
            {
                int eq = arg.IndexOf('=');
                string key = eq > 0 ? arg.Substring(0, eq) : arg, value = eq > 0 ? arg.Substring(eq + 1) : "";
                string[] parts = value.Split('@');
                switch (key)
                {
                    case "seconds": seconds = F(value); break;
                    case "speed": control.ChangeSpeedRate(int.Parse(value)); break;
                    case "pause": pause = F(value); break;
                    case "box": report += Box(F(parts[0]), F(parts[1])); break;
                    case "magnet": report += Magnet(parts[0].Split('*').Select(F).ToArray(), F(parts[1])); break;
                    case "rope": report += Rope(F(parts[0]), F(parts[1])); break;
                    default: Console.Error.WriteLine("unknown part {0}", arg); return 2;
                }
            }
            ForceEngineMgr.Instance.StartSimulation();
            int frames = Mathf.CeilToInt(seconds * 60f), running = pause < 0 ? frames : Math.Min(frames, Mathf.CeilToInt(pause * 60f));
            PlayerLoopRunner.RunFrames(running);
            if (running < frames)
            {
                control.ChangeRunState(LabRunningState.Paused);
                PlayerLoopRunner.RunFrames(frames - running);
            }
            ForceEngineMgr.Instance.StopSimulation();
            var run = RalvoRo.LabModelInstance.Instance.settingModelInstance.RunningState;
            Console.WriteLine("after {0:F2} s ({1} physics steps of {2} s), the lab {3} at speed rate {4}:", Time.fixedTime, Mathf.RoundToInt(Time.fixedTime / Time.fixedDeltaTime), Time.fixedDeltaTime,
                (LabRunningState)run.runningState, run.speedRate);
            if (report != null) report();
            return 0;
        }

        private static float F(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static string V(Vector3 v)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z);
        }

        private static ForceObject Body(string name, Vector3 position, Vector3 size, float mass, bool isStatic)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            go.AddComponent<BoxCollider>().size = size;
            var obj = ForceEngineMgr.Instance.AddForceObject(0, go, mass, isStatic);
            obj.SetEnable(true);
            obj.GetComponent<UnityRigidbodyComponent>().EnableGravity = !isStatic;
            return obj;
        }

        private static Action Box(float mass, float height)
        {
            var box = Body("Box", new Vector3(0, height, 0), Vector3.one * 0.2f, mass, false);
            var rb = box.GetComponent<UnityRigidbodyComponent>();
            return () =>
            {
                Console.WriteLine("box {0} kg from {1} m: at {2}, velocity {3}", mass, height, V(box.UnityObject.transform.position), V(rb.GetVelocity()));
                Console.WriteLine("  gravity {0}, support {1}, net {2}", V(rb.GetFinalForceByType(ForceType.Gravity)), V(rb.GetFinalForceByType(ForceType.Collision)), V(rb.GetFinalForce()));
            };
        }

        private static Action Magnet(float[] kb, float distance)
        {
            var magnetObj = Body("Magnet", new Vector3(3, 0.1f, 0), Vector3.one * 0.2f, 1f, true);
            var magnet = magnetObj.AddComponent<UnityMagnetComponent>();
            magnet.InitMagnetData(kb[0], kb[1], 1f);
            magnet.OuterRadius = -1;
            magnet.Attract = true;
            ForceMagnetMgr.Instance.AddMagnetObject(magnetObj.ObjectId, true);

            var start = new Vector3(3 - 0.1f - distance - 0.05f, 0.05f, 0);
            var iron = Body("Iron", start, Vector3.one * 0.1f, 0.1f, false);
            iron.AddComponent<UnityIronComponent>();
            ForceMagnetMgr.Instance.AddIronObject(iron.ObjectId, false);
            return () =>
            {
                Vector3 at = iron.UnityObject.transform.position;
                Console.WriteLine("magnet K*B {0}, reach {1} m; iron started {2} m from its face", kb[0] * kb[1], magnet.OuterRadius, distance);
                Console.WriteLine("  iron moved {0:F2} m to {1}; last pull {2}", at.x - start.x, V(at), V(magnet.GetCurrentMagneticForce));
            };
        }

        private static Action Rope(float length, float mass)
        {
            var hook = Body("Hook", new Vector3(-3, 3, 0), Vector3.one * 0.1f, 1f, true);
            var crane = new GameObject("Crane");
            crane.transform.position = hook.UnityObject.transform.position;
            foreach (var part in new[] { "Start", "End", "Body" })
            {
                new GameObject(part).transform.SetParent(crane.transform, false);
            }
            crane.transform.Find("End").localPosition = new Vector3(0, -0.5f, 0);
            var rope = ForceEngineMgr.Instance.AddForceObject(0, crane, 0.1f, true);
            rope.SetEnable(true);
            var link = rope.AddComponent<UltimateRopeLinkComponent>();
            link.InitRope("Start", "End", "Body", "Material", length, 0.01f);

            var weight = Body("Weight", new Vector3(-3, 2.4f, 0), Vector3.one * 0.1f, mass, false);
            link.StartNodeConnectTarget(hook, Vector3.zero);
            link.EndNodeConnectTarget(weight, Vector3.zero);
            link.FreezeRope(false);
            return () =>
            {
                float below = hook.UnityObject.transform.position.y - weight.UnityObject.transform.position.y;
                Console.WriteLine("rope {0} m ({1} links) holding {2} kg: the weight hangs {3:F2} m below the hook at {4}, velocity {5}",
                    length, crane.transform.Find("Body").GetComponent<UltimateRope>().Links.Count, mass, below,
                    V(weight.UnityObject.transform.position), V(weight.GetComponent<UnityRigidbodyComponent>().GetVelocity()));
            };
        }
    }
}
