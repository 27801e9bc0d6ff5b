/*
 * Registers small built characters with the shared touch module and casts rays at them. The tests
 * check which bones get capsule colliders, which region name a hit reports and which registered
 * callback receives it.
 */
using System.Collections.Generic;
using SpineTouchComponent;
using UnityEngine;
using Xunit;

namespace Tests.SpineTouchComponent
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so frames run by one test cannot
    /// interleave with another's.
    /// </summary>
    [Collection("EngineFrames")]
    public class SpineTouchModuleTests
    {
        // Registered characters stay in the module (it has no unregister), so each test hides its own at the end.
        // A character whose skeleton holds a head at (0,1.6,0) and a hand bone under a longer name.
        private static GameObject Character(string name, List<SpineColliderData> hits)
        {
            var root = new GameObject(name);
            var bip = new GameObject("BIP_ROOT");
            bip.transform.SetParent(root.transform, false);
            var head = new GameObject("Head");
            head.transform.SetParent(bip.transform, false);
            head.transform.position = new Vector3(0, 1.6f, 0);
            var hand = new GameObject("Bip01 L Hand");
            hand.transform.SetParent(bip.transform, false);
            hand.transform.position = new Vector3(0.8f, 1f, 0);
            SpineTouchModule.Instance.RegisterSpineTouch(root, hits.Add);
            // One frame is run before returning, so the colliders the tests inspect are already on
            // the bones.
            PlayerLoopRunner.RunFrames(1);
            return root;
        }

        /// <summary>
        /// A ray starting five units in front of the z = 0 plane and pointing along +z, so it
        /// passes through (x, y) at z = 0.
        /// </summary>
        private static Ray Towards(float x, float y) { return new Ray(new Vector3(x, y, -5), Vector3.forward); }

        [Fact]
        public void RegisterAddsCapsulesToFoundBones()
        {
            var hits = new List<SpineColliderData>();
            var root = Character("Girl", hits);
            var head = root.transform.Find("BIP_ROOT/Head");
            Assert.Equal(SpineType.Head, head.GetComponent<SpineCollider>().spineData.spineType);
            Assert.Equal(0.11f, head.GetComponent<CapsuleCollider>().radius);
            Assert.NotNull(root.transform.Find("BIP_ROOT/Bip01 L Hand").GetComponent<SpineCollider>());
            root.SetActive(false);
        }

        [Fact]
        public void TouchRayReportsTheRegionHit()
        {
            var hits = new List<SpineColliderData>();
            var root = Character("Boy", hits);
            SpineTouchModule.Instance.HandleColliderTouchEvent(Towards(-0.12f, 1.6f));
            SpineTouchModule.Instance.HandleColliderTouchEvent(Towards(0.78f, 1f));
            SpineTouchModule.Instance.HandleColliderTouchEvent(Towards(0.5f, 0.3f));
            // The first ray is aimed at head height and the second just beside the hand. The
            // third, at (0.5, 0.3), hits neither bone, so only two region names are reported.
            Assert.Equal(new[] { "头部", "手掌" }, hits.ConvertAll(h => h.name));
            root.SetActive(false);
        }

        [Fact]
        public void InactiveCharactersAndReplacedCallbacksGetNoTouch()
        {
            var first = new List<SpineColliderData>();
            var hidden = new List<SpineColliderData>();
            var root = Character("Twin", first);
            var other = Character("Hidden", hidden);
            other.SetActive(false);
            var second = new List<SpineColliderData>();
            // Registering the same root again replaces its callback, so the first list gets
            // nothing; the deactivated character gets no touch either.
            SpineTouchModule.Instance.RegisterSpineTouch(root, second.Add);
            SpineTouchModule.Instance.HandleColliderTouchEvent(Towards(-0.12f, 1.6f));
            Assert.Empty(first);
            Assert.Empty(hidden);
            Assert.Single(second);
            root.SetActive(false);
        }
    }
}
