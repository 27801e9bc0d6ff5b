/*
 * Drives the mechanic engine's analytic force model directly: friction on a pushed box, a pulley
 * block, a lever, gravity and collision switches, and object removal. Each test calls Start, which
 * stops the engine, reloads its materials, destroys the frame helper and empties the registry, and
 * then calls AnalysisForce by hand so that results do not depend on frame timing. Only the first
 * test keeps the helper in order to check frame-driven stepping, and it cleans up in a finally
 * block because the engine is a shared static instance.
 */
using RenlaVia;
using UnityEngine;
using Xunit;

namespace Tests.RenlaVia
{
    public class MechanicEngineTests
    {
        /// <summary>
        /// Matches the gravity the engine applies, so expected forces can be written as multiples
        /// of G.
        /// </summary>
        private const float G = 9.81f;
        private static readonly MechanicEngine engine = MechanicEngine.GetInstance();

        // Loads the materials and empties the registry; the helper objects are removed so that
        // only the tests step the engine.
        private static void Start()
        {
            engine.StopSimulation();
            engine.Init(Application.streamingAssetsPath);
            for (GameObject h = GameObject.Find("MechanicEngine"); h != null; h = GameObject.Find("MechanicEngine"))
            {
                Object.DestroyImmediate(h);
            }
            engine.Clear();
        }

        private static MechanicObject Body(float mass, bool isStatic)
        {
            MechanicObject body = engine.AddObject(mass, new GameObject("body"), isStatic);
            // Surface material 0 is what makes the 0.3 kinetic coefficient checked below apply.
            body.AddComponent<ForceFriction>().SetSurfaceMaterial(0);
            return body;
        }

        // A 2 kg wooden box lying on a wooden table, pushed sideways.
        private static MechanicObject BoxOnTable(float push, out MechanicObject table)
        {
            table = Body(20, true);
            MechanicObject box = Body(2, false);
            box.SetApplyForce(new Vector3(push, 0, 0));
            // The contact link with an upward normal is what lets the table supply support and
            // friction to the box.
            engine.LinkTwoObject(box, table, Vector3.up, LinkType.Contact);
            return box;
        }

        private static void Near(Vector3 expected, Vector3 actual)
        {
            // Vectors are compared by the length of their difference, within 1e-3.
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
        }

        [Fact]
        public void StartedEngineLoadsMaterialsAndStepsOnFrames()
        {
            Start();
            // Start destroyed the helper, so a second Init is needed to create the object that
            // steps the engine on frames.
            engine.Init(Application.streamingAssetsPath);
            GameObject helper = GameObject.Find("MechanicEngine");
            try
            {
                Assert.NotNull(helper);
                MechanicObject table;
                MechanicObject box = BoxOnTable(12, out table);
                LinerMotion motion = box.AddComponent<LinerMotion>();
                Assert.Equal(0.3f, box.GetComponent<ForceFriction>().getMoCaXiShu(0, 0).DongMoCaXiShu);

                engine.StartSimulation();
                PlayerLoopRunner.RunFrames(6);
                // The push minus kinetic friction: 12 − 0.3 × 2 × 9.81 = 6.114 along x.
                Near(new Vector3(12 - 0.3f * 2 * G, 0, 0), box.GetFinalForce());
                float v = motion.GetVelocity().x;
                Assert.True(v > 0);

                engine.StopSimulation();
                PlayerLoopRunner.RunFrames(6);
                // After stopping, frames no longer step the engine, so the velocity stays exactly
                // as it was.
                Assert.Equal(v, motion.GetVelocity().x);
            }
            finally
            {
                engine.StopSimulation();
                // Without this, the helper would go on stepping the engine during later tests.
                Object.DestroyImmediate(helper);
                engine.Clear();
            }
        }

        [Fact]
        public void PulleyBlockComponentSharesTheLoadOverItsRopes()
        {
            Start();
            MechanicObject block = engine.AddObject(0.5f, new GameObject("block"), false);
            PulleyBlock pulleys = block.AddComponent<PulleyBlock>();
            pulleys.SetPulleyLinkType(1, 1, true);
            pulleys.SetHookObject(engine.AddObject(3, new GameObject("load"), false));
            engine.StartSimulation();
            engine.AnalysisForce(block);

            Assert.Same(pulleys, engine.GetObject(block.GetGuid()).GetComponent<PulleyBlock>());
            // This link type gives three supporting rope lines.
            Assert.Equal(3, pulleys.GetLineCount());
            // The hooked 3 kg load adds to the block's own 0.5 kg.
            Assert.Equal(3.5f, block.GetMass());
            // Each of the three lines carries a third of the total weight: 3.5 × 9.81 / 3 ≈ 11.45
            // upward.
            Near(new Vector3(0, 3.5f * G / 3, 0), pulleys.GetBalanceForce());
            engine.StopSimulation();
        }

        [Fact]
        public void SupportAndStaticFrictionBalanceASmallPush()
        {
            Start();
            MechanicObject table;
            MechanicObject box = BoxOnTable(5, out table);
            engine.StartSimulation();
            engine.AnalysisForce(table);
            // A 5 push stays below the static limit, so support and static friction cancel it
            // along with the weight; since the 12 push does not cancel, the limit lies between 5
            // and 12.
            Near(Vector3.zero, box.GetFinalForce());
            Near(Vector3.zero, table.GetFinalForce());

            // Unlinked, the same box keeps its weight and the push.
            engine.RemoveLink(box, table);
            // Without the link there is no support or friction, leaving the push of 5 and the
            // weight of −19.62.
            engine.AnalysisForce(box);
            Near(new Vector3(5, -2 * G, 0), box.GetFinalForce());
            engine.StopSimulation();
        }

        [Fact]
        public void APushOverTheStaticLimitLeavesPushMinusKineticFriction()
        {
            Start();
            MechanicObject table;
            MechanicObject box = BoxOnTable(12, out table);
            engine.StartSimulation();
            engine.AnalysisForce(box);
            Near(new Vector3(12 - 0.3f * 2 * G, 0, 0), box.GetFinalForce());
            engine.StopSimulation();
        }

        [Fact]
        public void LeverTiltsTowardTheLargerMoment()
        {
            Start();
            MechanicObject lever = engine.AddObject(1, new GameObject("lever"), true);
            Leverage leverage = lever.AddComponent<Leverage>();
            MechanicObject heavy = engine.AddObject(1, new GameObject("heavy"), false);
            leverage.AddMechanicObject(heavy, -0.2f);
            leverage.AddMechanicObject(engine.AddObject(0.5f, new GameObject("light"), false), 0.3f);
            engine.StartSimulation();
            engine.AnalysisForce(lever);
            // Moments of 1 × 0.2 and 0.5 × 0.3 give the ratio 0.15 / 0.2 = 0.75, and the lever
            // tilts acos(0.75) ≈ 41.41° toward the heavy side.
            Assert.Equal(Mathf.Acos(0.75f) * Mathf.Rad2Deg, leverage.GetOffsetAngular(), 3);

            // Adding an object that is already on the lever moves it to the new arm rather than
            // adding it twice, since the next expected value uses 0.1.
            leverage.AddMechanicObject(heavy, -0.1f);
            engine.AnalysisForce(lever);
            // The heavy moment is now 0.1 G against 0.15 G on the light side, so the tilt flips
            // sign: −acos(2/3) ≈ −48.19°.
            Assert.Equal(-Mathf.Acos(0.1f * G / (0.15f * G)) * Mathf.Rad2Deg, leverage.GetOffsetAngular(), 3);
            engine.StopSimulation();
        }

        [Fact]
        public void GravityCollisionIgnoringAndRemoval()
        {
            Start();
            GameObject ga = new GameObject("a"), gb = new GameObject("b"), trigger = new GameObject("trigger");
            trigger.transform.SetParent(gb.transform);
            Collider ca = ga.AddComponent<BoxCollider>(), cb = gb.AddComponent<BoxCollider>(), ct = trigger.AddComponent<BoxCollider>();
            ct.isTrigger = true;
            MechanicObject a = engine.AddObject(1, ga, false), b = engine.AddObject(1, gb, false);

            engine.EnableGravity(a, true);
            // The Rigidbody comes from AddObject, and EnableGravity sets its useGravity flag.
            Assert.True(ga.GetComponent<Rigidbody>().useGravity);
            engine.IgnoreObjectCollision(a, b, true);
            Assert.True(Physics.GetIgnoreCollision(ca, cb));
            // Only b's solid collider is paired, not the trigger on its child.
            Assert.False(Physics.GetIgnoreCollision(ca, ct));
            engine.IgnoreObjectCollision(a, b, false);
            Assert.False(Physics.GetIgnoreCollision(ca, cb));

            engine.LinkTwoObject(a, b, Vector3.up, LinkType.Contact);
            engine.RemoveObject(b);
            Assert.Null(engine.GetObject(b.GetGuid()));
            engine.StartSimulation();
            // Removing b also removed its link, so a carries only its own weight.
            engine.AnalysisForce(a);
            Near(new Vector3(0, -G, 0), a.GetFinalForce());
            engine.Clear();
            Assert.Null(engine.GetObject(a.GetGuid()));
            engine.StopSimulation();
        }
    }
}
