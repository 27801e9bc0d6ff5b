/*
 * Tests the PlayAnimation sequence track. The constructor serves a bundle holding wave.anim under
 * resource wave-id, builds a sequence for an avatar with a bone child, and adds one key at frame 2
 * that points to that resource. The tests cover loading the key's clip while saving only its guid
 * and name, scrubbing through a hidden AnimationFake proxy, and playing the key to its end before
 * the track is removed. Dispose stops every player and clears the scene, so no proxy or player
 * outlives a test.
 */
using System;
using System.Linq;
using NS_Sequence;
using SequenceExtension;
using SequencePlayer;
using Tests.GarreLorTests;
using UnityEngine;
using Xunit;
using static Tests.NSSequence.SequenceScene;

namespace Tests.PlayAnimation
{
    [Collection("GarreLor")]
    public class PlayAnimationTests : IDisposable
    {
        private SequenceMgr mgr;
        private Sequence seq;
        private SequenceTrackBase track;
        private Track_KeyFrame_PlayAnimation key;

        // An object with a child bone, an animation track with a key at frame 2 on resource "wave-id": a bundle
        // holding wave.anim (0.2 s), served by the resource factory.
        public PlayAnimationTests()
        {
            // The bundle is written to a temp file and registered for offline lookup before the
            // manager is initialised.
            OfflineResources("wave-id", TempFile("wave.assetbundle", ResFactoryTests.Bundle("wave.anim", "length: 0.2")));
            mgr = Init();
            seq = Add(mgr, "avatar", Vector3.zero);
            // The bone is attached after the avatar is added and before mgr.Load runs.
            new GameObject("bone").transform.SetParent(Adapter.objects["avatar"].transform, false);
            mgr.Load();
            track = Track(seq, "SequenceTrack_PlayAnimation");
            // The key's frame and guid are set before AddKeyFrame, so the track receives a
            // complete key.
            key = (Track_KeyFrame_PlayAnimation)track.CreateKeyFrame();
            key.keyframe = 2;
            key.guid = "wave-id";
            track.AddKeyFrame(key);
        }

        public void Dispose()
        {
            PlayerManager.singleton.StopAll();
            PlayerLoopRunner.ClearScene();
        }

        private void LoadKey()
        {
            bool loaded = false;
            // The callback is set before Load, so a load that finishes during the call is not
            // missed.
            key.CB_LoadFinish = k => loaded = true;
            key.Load();
            Assert.True(Wait(() => loaded));
        }

        [Fact]
        public void KeyOfADroppedResourceLoadsItsClipAndKeepsOnlyItsGuid()
        {
            LoadKey();
            Assert.True(key.isMedia);
            Assert.Equal("wave", key.animName);
            Assert.Equal(0.2f, key.length);
            SequenceControl.singleton.curEditScene.SaveAllmgr();
            string xml = SequenceControl.singleton.listXml["mgr"];
            Assert.Contains("<guid>wave-id</guid>", xml);
            Assert.Contains("<ToSerializeName>wave</ToSerializeName>", xml);
            // Only the guid and the serialised name are saved; the clip itself never is.
            Assert.DoesNotContain("animClip", xml);
        }

        [Fact]
        public void ScrubbingSamplesTheClipOnAHiddenProxy()
        {
            LoadKey();
            GameObject fake = GameObject.Find("AnimationFake");
            Assert.NotNull(fake);
            // The proxy has its own bone child, which is kept inactive.
            Assert.False(fake.transform.Find("bone").gameObject.activeSelf);

            // At frame 5, outside edit mode, the proxy's animator gets the PlayCameraController
            // controller, and both animators stay disabled.
            mgr.SampleFrame(5);
            Assert.Equal("PlayCameraController", fake.GetComponent<Animator>().runtimeAnimatorController.name);
            Assert.False(fake.GetComponent<Animator>().enabled);
            Assert.False(seq.gObj.GetComponent<Animator>().enabled);

            // In edit mode, sampling frame 2 (the key's frame) puts the wave clip on the proxy's
            // AnimationPlayer.
            SequenceControl.singleton.curEditScene.bEditMode = true;
            mgr.SampleFrame(2);
            Assert.Equal("wave", fake.GetComponent<AnimationPlayer>().clip.name);
        }

        [Fact]
        public void PlayedKeyFetchesItsClipPlaysItToTheEndAndRemovalRestoresThePose()
        {
            int over = -1;
            PlayerManager.singleton.PlaySequence(seq, (s, f) => over = f, 0, 40);
            Assert.True(Wait(() => seq.gObj.GetComponent<AnimationPlayer>() != null));
            Assert.Equal("wave", seq.gObj.GetComponent<AnimationPlayer>().clip.name);
            GameObject fake = GameObject.Find("AnimationFake");
            Assert.NotNull(fake.GetComponent<AnimationPlayer>());
            // The key played again before its clip ends: the new play goes on.
            key.animClip = fake.GetComponent<AnimationPlayer>().clip;
            ((SequenceTrack_PlayAnimation)track).PlaykeyFrame(key);
            PlayerLoopRunner.RunFrame();
            Assert.NotNull(fake.GetComponent<AnimationPlayer>());
            // The 0.2 s clip must end within 30 frames, after which its player component is
            // removed.
            Assert.True(Frames(() => fake.GetComponent<AnimationPlayer>() == null, 30));

            Transform bone = seq.gObj.transform.Find("bone");
            // The bone is moved by hand; removing the track must put it back at zero.
            bone.localPosition = new Vector3(0, 5, 0);
            seq.RemoveTrack(track);
            Assert.Equal(Vector3.zero, bone.localPosition);
            // The proxy must be gone within three frames of the removal.
            Assert.True(Frames(() => GameObject.Find("AnimationFake") == null, 3));
        }
    }
}
