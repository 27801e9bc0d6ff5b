/*
 * Runs the force engine on real GameObjects and checks falling and resting bodies, ignored
 * collision pairs, pausing and speed-up, magnet pull, and rope suspension. The constructor
 * resolves RunningStateControl from a fresh container, builds a World with a Lab child, loads the
 * engine from the streaming assets and starts the simulation. Bodies are registered through Body,
 * and time advances only through Seconds, which pumps frames at 60 per second. The run state,
 * speed, registered magnets and the scene are shared, so Dispose restores them together with
 * Time.fixedDeltaTime.
 */
using System;
using Autofac;
using RalvoRo;
using RalvoRo.ForceEngine;
using UnityEngine;
using VLabGeneralAbility;
using Xunit;

namespace Tests.RalvoRoForceEngine
{
    public class ForceEngineTests : IDisposable
    {
        /// <summary>
        /// Captured before any test runs, so Dispose can put back a step length that the engine or
        /// a speed change altered.
        /// </summary>
        private readonly float fixedDeltaTime = Time.fixedDeltaTime;

        private readonly RunningStateControl control;

        public ForceEngineTests()
        {
            PlayerLoopRunner.ClearScene();
            control = DependencyInjection.Build(null).Resolve<RunningStateControl>();
            var world = new GameObject("World");
            new GameObject("Lab").transform.SetParent(world.transform, false);
            ForceEngineMgr.Instance.Init(Application.streamingAssetsPath);
            ForceEngineMgr.Instance.StartSimulation();
        }

        public void Dispose()
        {
            // The engine keeps the last run state and speed it heard.
            control.ChangeRunState(LabRunningState.Running);
            // A rate of 1 is normal speed, undoing tests that double it.
            control.ChangeSpeedRate(1);
            ForceEngineMgr.Instance.StopSimulation();
            ForceMagnetMgr.Instance.ClearAllObjects();
            PlayerLoopRunner.ClearScene();
            Time.fixedDeltaTime = fixedDeltaTime;
        }

        /// <summary>
        /// A box collider of the given edge length, registered with the engine; only dynamic bodies
        /// get gravity, so static ones stay where they are placed.
        /// </summary>
        private static ForceObject Body(string name, Vector3 position, float size, float mass, bool isStatic)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            go.AddComponent<BoxCollider>().size = Vector3.one * size;
            var obj = ForceEngineMgr.Instance.AddForceObject(0, go, mass, isStatic);
            obj.SetEnable(true);
            obj.GetComponent<UnityRigidbodyComponent>().EnableGravity = !isStatic;
            return obj;
        }

        private static void Seconds(float seconds)
        {
            // Converts seconds to frames at 60 frames per second, rounding up; for example, 1.5 s
            // becomes 90 frames and 0.5 s becomes 30.
            PlayerLoopRunner.RunFrames(Mathf.CeilToInt(seconds * 60f));
        }

        [Fact]
        public void DroppedBoxComesToRestOnTheFloorHeldByItsSupport()
        {
            // While the engine runs, Unity's own physics stepping is off and the engine advances
            // physics itself.
            Assert.False(Physics.autoSimulation);
            var box = Body("Box", new Vector3(0, 1, 0), 0.2f, 2f, false);
            Seconds(1.5f);

            var rb = box.GetComponent<UnityRigidbodyComponent>();
            // A 0.2 box comes to rest with its centre half its size above the floor, at y = 0.1.
            Assert.Equal(0.1f, box.UnityObject.transform.position.y, 2);
            Assert.Equal(2f * Physics.gravity.y, rb.GetFinalForceByType(ForceType.Gravity).y, 3);
            // The collision force is equal and opposite to gravity on the 2 kg box, so the box is
            // held still by its support.
            Assert.Equal(-2f * Physics.gravity.y, rb.GetFinalForceByType(ForceType.Collision).y, 3);
            Assert.Same(box, ForceEngineMgr.Instance.GetForceObjectByGameObject(box.UnityObject));

            ForceEngineMgr.Instance.Exit();
            // Exit hands physics stepping back to Unity and forgets every registered object.
            Assert.True(Physics.autoSimulation);
            Assert.Null(ForceEngineMgr.Instance.GetForceObject(box.ObjectId));
        }

        [Fact]
        public void IgnoredPairPassesThroughEachOther()
        {
            var lower = Body("Lower", new Vector3(0, 0.1f, 0), 0.2f, 1f, false);
            var upper = Body("Upper", new Vector3(0, 0.6f, 0), 0.2f, 1f, false);
            // With collisions ignored, the upper box falls through the lower one and both end at
            // the floor.
            ForceEngineMgr.Instance.IgnoreObjectCollision(lower, upper, true);
            Seconds(1f);
            Assert.Equal(0.1f, upper.UnityObject.transform.position.y, 2);
            Assert.Equal(0.1f, lower.UnityObject.transform.position.y, 2);
        }

        [Fact]
        public void PausedLabHoldsItsBodiesStill()
        {
            var box = Body("Box", new Vector3(0, 1, 0), 0.2f, 1f, false);
            control.ChangeRunState(LabRunningState.Paused);
            Seconds(0.5f);
            // While paused, 30 frames pass without the box leaving y = 1.
            Assert.Equal(1f, box.UnityObject.transform.position.y, 3);
            control.ChangeRunState(LabRunningState.Running);
            control.ChangeSpeedRate(2);
            Assert.Equal(2, LabModelInstance.Instance.settingModelInstance.RunningState.speedRate);
            Seconds(0.2f);
            // 0.2 s at double speed is 0.4 s of fall: 0.78 m.
            Assert.Equal(1f - 0.5f * 9.81f * 0.4f * 0.4f, box.UnityObject.transform.position.y, 1);
        }

        private UnityMagnetComponent Magnet(float k, float b)
        {
            if (GameObject.Find("ForceMagnet") == null)
            {
                // The helper object is created only once, so a second magnet in the same scene
                // reuses it.
                new GameObject("ForceMagnet").AddComponent<ForceMagnetHelper>();
            }
            // A static magnet centred at x = 3 whose near face, half of 0.2 in, lies at x = 2.9.
            var magnetObj = Body("Magnet", new Vector3(3, 0.1f, 0), 0.2f, 1f, true);
            var magnet = magnetObj.AddComponent<UnityMagnetComponent>();
            magnet.InitMagnetData(k, b, 1f);
            magnet.OuterRadius = -1;
            magnet.Attract = true;
            // The magnet must be registered with the magnet manager as well as the force engine
            // before it pulls anything.
            ForceMagnetMgr.Instance.AddMagnetObject(magnetObj.ObjectId, true);
            return magnet;
        }

        private static ForceObject Iron(float gap)
        {
            // Places the iron's centre the given gap to the left of the magnet's face at 2.9,
            // resting on the floor at half its 0.1 height.
            var iron = Body("Iron", new Vector3(3 - 0.1f - gap, 0.05f, 0), 0.1f, 0.1f, false);
            iron.AddComponent<UnityIronComponent>();
            ForceMagnetMgr.Instance.AddIronObject(iron.ObjectId, false);
            return iron;
        }

        [Theory]
        [InlineData(0.5f, 8f)]
        [InlineData(1f, 2f)]
        public void MagnetPullsIronInverselyToTheSquareOfTheGap(float gap, float pull)
        {
            var magnet = Magnet(0.2f, 100f);
            Iron(gap);
            PlayerLoopRunner.RunFrame();
            // Halving the gap quadruples the pull: 2 at a gap of 1 becomes 8 at a gap of 0.5, with
            // no vertical part.
            Assert.Equal(pull, magnet.GetCurrentMagneticForce.x, 0);
            Assert.Equal(0f, magnet.GetCurrentMagneticForce.y, 3);
        }

        [Fact]
        public void IronBeyondTheMagnetsReachOrSwitchedOffStaysPut()
        {
            var magnet = Magnet(0.1f, 10f);
            var far = Iron(1.5f);
            Seconds(0.5f);
            Assert.Equal(Vector3.zero, magnet.GetCurrentMagneticForce);
            // At a gap of 1.5 this weaker magnet exerts no force, so the iron stays at x = 1.4.
            Assert.Equal(3 - 0.1f - 1.5f, far.UnityObject.transform.position.x, 3);

            far.UnityObject.transform.position = new Vector3(2.5f, 0.05f, 0);
            far.GetComponent<UnityIronComponent>().Enable = false;
            Seconds(0.5f);
            // A disabled iron component is ignored by the magnet even within reach.
            Assert.Equal(2.5f, far.UnityObject.transform.position.x, 3);
            far.GetComponent<UnityIronComponent>().Enable = true;
            Seconds(0.5f);
            // Once enabled, the iron is drawn against the magnet face, so its centre sits half its
            // width short of it: 2.9 − 0.05 = 2.85.
            Assert.Equal(2.9f - 0.05f, far.UnityObject.transform.position.x, 2);
        }

        private static UltimateRopeLinkComponent Rope(float length, ForceObject weight)
        {
            // A static hook 3 above the floor that anchors the rope's start.
            var hook = Body("Hook", new Vector3(-3, 3, 0), 0.1f, 1f, true);
            var crane = new GameObject("Crane");
            crane.transform.position = hook.UnityObject.transform.position;
            foreach (var part in new[] { "Start", "End", "Body" })
            {
                new GameObject(part).transform.SetParent(crane.transform, false);
            }
            // The End child starts 0.5 below Start, which sets the rope's initial direction.
            crane.transform.Find("End").localPosition = new Vector3(0, -0.5f, 0);
            var owner = ForceEngineMgr.Instance.AddForceObject(0, crane, 0.1f, true);
            owner.SetEnable(true);
            var rope = owner.AddComponent<UltimateRopeLinkComponent>();
            rope.InitRope("Start", "End", "Body", "Material", length, 0.01f);
            rope.StartNodeConnectTarget(hook, Vector3.zero);
            rope.EndNodeConnectTarget(weight, Vector3.zero);
            // Unfrozen, the rope simulates and carries the weight.
            rope.FreezeRope(false);
            return rope;
        }

        [Theory]
        [InlineData(1.5f, 30)]
        [InlineData(2.2f, 44)]
        public void WeightHangsTheRopesLengthBelowTheHookUntilTheRopeGoes(float length, int links)
        {
            var weight = Body("Weight", new Vector3(-3, 2.4f, 0), 0.1f, 2f, false);
            var rope = Rope(length, weight);
            Seconds(1.5f);
            // The weight settles the rope's length below the hook at y = 3, so 1.5 gives 1.5 and
            // 2.2 gives 0.8.
            Assert.Equal(3f - length, weight.UnityObject.transform.position.y, 1);
            // Both rows give 20 links per unit of rope length: 1.5 × 20 = 30 and 2.2 × 20 = 44.
            Assert.Equal(links, GameObject.Find("Crane/Body").GetComponent<UltimateRope>().Links.Count);

            rope.DeleteRope();
            Seconds(1.5f);
            // With the rope gone, the weight falls until it rests on the floor, half its 0.1 size
            // up.
            Assert.Equal(0.05f, weight.UnityObject.transform.position.y, 2);
        }
    }
}
