using System;
using RenlaVia;
using UnityEngine;

namespace Examples
{
    // mono out/Examples.exe 148 [frames]: a small mechanics experiment. Two 2 kg wooden boxes rest
    // on a wooden table and are pushed sideways by 5 N and 12 N; a lever carries 1 kg at 0.2 m on
    // the left and 0.5 kg at 0.3 m on the right; a pulley block (one moving, one fixed pulley)
    // lifts 3 kg. The engine runs for some frames and prints what its force analysis gives.
    public static class Example148
    {
        public static int Run(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 60;
            MechanicEngine engine = MechanicEngine.GetInstance();
            engine.Init(Application.streamingAssetsPath);

            MechanicObject table = engine.AddObject(20, new GameObject("Table"), true);
            table.AddComponent<ForceFriction>().SetSurfaceMaterial(0);
            MechanicObject boxA = Box(engine, table, "BoxA", 5);
            MechanicObject boxB = Box(engine, table, "BoxB", 12);

            MechanicObject lever = engine.AddObject(1, new GameObject("Lever"), true);
            Leverage leverage = lever.AddComponent<Leverage>();
            leverage.AddMechanicObject(engine.AddObject(1, new GameObject("LeftWeight"), false), -0.2f);
            leverage.AddMechanicObject(engine.AddObject(0.5f, new GameObject("RightWeight"), false), 0.3f);

            MechanicObject block = engine.AddObject(0.5f, new GameObject("PulleyBlock"), false);
            PulleyBlock pulleyBlock = block.AddComponent<PulleyBlock>();
            pulleyBlock.SetPulleyLinkType(1, 1, true);
            pulleyBlock.SetHookObject(engine.AddObject(3, new GameObject("Load"), false));

            engine.StartSimulation();
            PlayerLoopRunner.RunFrames(frames);
            engine.StopSimulation();

            Console.WriteLine("after {0} frames ({1:F2} s of fixed steps):", frames, Time.fixedTime);
            Console.WriteLine("friction wood/wood: static {0}, kinetic {1}",
                boxA.GetComponent<ForceFriction>().getMoCaXiShu(0, 0).JingMoCaXiShu, boxA.GetComponent<ForceFriction>().getMoCaXiShu(0, 0).DongMoCaXiShu);
            Console.WriteLine("BoxA pushed 5 N:  net force {0}  velocity {1}", Show(boxA.GetFinalForce()), Show(boxA.GetComponent<LinerMotion>().GetVelocity()));
            Console.WriteLine("BoxB pushed 12 N: net force {0}  velocity {1}", Show(boxB.GetFinalForce()), Show(boxB.GetComponent<LinerMotion>().GetVelocity()));
            Console.WriteLine("table net force {0}", Show(table.GetFinalForce()));
            Console.WriteLine("lever tilt {0:F2} degrees (positive: left side down)", leverage.GetOffsetAngular());
            Console.WriteLine("pulley block: {0} rope segments, rope force {1}, block and load mass {2} kg",
                pulleyBlock.GetLineCount(), Show(pulleyBlock.GetBalanceForce()), block.GetMass());
            return 0;
        }

        private static MechanicObject Box(MechanicEngine engine, MechanicObject table, string name, float push)
        {
            MechanicObject box = engine.AddObject(2, new GameObject(name), false);
            box.AddComponent<ForceFriction>().SetSurfaceMaterial(0);
            box.AddComponent<LinerMotion>();
            box.SetApplyForce(new Vector3(push, 0, 0));
            // The box lies on the table: its contact points down onto the table.
            engine.LinkTwoObject(box, table, Vector3.up, LinkType.Contact);
            return box;
        }

        private static string Show(Vector3 v)
        {
            return string.Format("({0:F3}, {1:F3}, {2:F3})", v.x, v.y, v.z);
        }
    }
}
