using System;
using System.IO;
using System.Text;
using GarreLor;
using HDAvatarEditer;
using NS_Sequence;
using SequenceExtension;
using SequencePlayer;
using Tests.GarreLorTests;
using UnityEngine;
using Xunit;
using static Tests.NSSequence.SequenceScene;

namespace Tests.HDAvatar
{
    /// <summary>117's body animation track on a role 075 loaded (the role's object is the sequence's object).</summary>
    [Collection("GarreLor")]
    public class RoleTrackTests : IClassFixture<ResPlatformFixture>, IDisposable
    {
        readonly ResPlatformFixture _platform;

        public RoleTrackTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
            ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, Path.Combine(Path.GetTempPath(), "roletrack-" + Guid.NewGuid().ToString("N")) + "/", false, "tests");
        }

        public void Dispose()
        {
            PlayerManager.singleton.StopAll();
            PlayerLoopRunner.ClearScene();
        }

        // 117 job 1: a body clip by resource id on the role: the key loads it, playing the key puts it in the role's
        // animator (the override slot of the editor controller, from the start), scrubbing poses it at the frame's time.
        [Fact]
        public void ARoleAnimationPlaysAndScrubs()
        {
            var role = HDAvatarTests.Load(HDAvatarTests.PublishSample(_platform));
            string walk = Guid.NewGuid().ToString();
            _platform.Publish(walk, "walk.assetbundle", ResFactoryTests.Bundle("walk.anim", "length: 0.5"));

            var mgr = Init();
            var seq = Add(mgr, "role", Vector3.zero);
            Adapter.objects["role"] = role.gameObject;
            mgr.Load();
            var track = Track(seq, "SequenceTrack_PlayRoleAnim");
            var key = (Track_KeyFrame_PlayRoleAnimation)track.CreateKeyFrame();
            key.keyframe = 2;
            key.guid = walk;
            track.AddKeyFrame(key);
            bool loaded = false;
            key.CB_LoadFinish = k => loaded = true;
            key.Load();
            Assert.True(Wait(() => loaded));
            Assert.Equal("walk", key.animName);

            var animator = role.GetComponent<Animator>();
            var controller = (AnimatorOverrideController)animator.runtimeAnimatorController;
            Assert.Equal("HDEditorController", controller.runtimeAnimatorController.name);

            SequenceControl.singleton.curEditScene.bEditMode = true;
            mgr.SampleFrame(2);
            Assert.True(Wait(() => controller["baseTposAnim"] != null && controller["baseTposAnim"].name == "walk"));
            Assert.Equal(0f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);

            SequenceControl.singleton.curEditScene.bEditMode = false;
            int frame = 2 + (int)(0.25f / Time.fixedDeltaTime);
            mgr.SampleFrame(frame);
            Assert.Equal((frame - 2) * Time.fixedDeltaTime / 0.5f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
            Assert.False(animator.enabled);
        }

        // 117 job 3: the role's voice by resource id: played through the lip sync of the part that accepts one (the
        // head) on the role's voice source; the end callback comes when it has played out.
        [Fact]
        public void ARoleVoicePlaysToItsEnd()
        {
            var role = HDAvatarTests.Load(HDAvatarTests.PublishSample(_platform));
            string hello = Guid.NewGuid().ToString();
            _platform.Publish(hello, "hello.wav", Wav(0.25f));

            var mgr = Init();
            var seq = Add(mgr, "role", Vector3.zero);
            Adapter.objects["role"] = role.gameObject;
            mgr.Load();
            var track = (SequenceTrack_PlayRoleAudio)Track(seq, "SequenceTrack_PlayRoleAudio");
            bool ended = false;
            track.PlayAudio(hello, false, () => ended = true);

            var voice = role.GetComponent<AudioSource>();
            Assert.True(Wait(() => voice.isPlaying));
            Assert.Equal(0.25f, voice.clip.length, 2);
            Assert.Same(voice, role.AvatarRole.GetSkinModelByType("Head", 0).GetComponent<LipSynInterface>().Source);
            Assert.False(ended);
            Assert.True(Wait(() => { track.OnUpdate(Time.deltaTime); return ended; }));
            Assert.False(voice.isPlaying);
        }
    }
}