using System;
using System.IO;
using System.Linq;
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
    /// <summary>117's tracks on a role 075 loaded (the role's object is the sequence's object).</summary>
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

        // 117's tracks as the host's player runs them (119, as `Examples.exe 115` plays a sequence): a body clip, a face clip
        // and the voice keyed on a role's sequence. Job 2: the face clip goes to the hidden copy of the role that the face
        // track samples (far along x); the body clip to the role's animator; job 3: the voice plays to its end on the role's
        // voice source, through the lip sync of the head, whose mesh is named head, as the face track looks it up.
        [Fact]
        public void ARolesBodyFaceAndVoicePlayInItsSequence()
        {
            var role = HDAvatarTests.Load(HDAvatarTests.PublishSample(_platform, "head"));
            string walk = Guid.NewGuid().ToString(), smile = Guid.NewGuid().ToString(), hello = Guid.NewGuid().ToString();
            _platform.Publish(walk, "walk.assetbundle", ResFactoryTests.Bundle("walk.anim", "length: 0.5"));
            _platform.Publish(smile, "smile.assetbundle", ResFactoryTests.Bundle("smile.anim", "length: 0.3"));
            _platform.Publish(hello, "hello.wav", Wav(0.25f));

            var mgr = Init();
            var seq = Add(mgr, "role", Vector3.zero);
            Adapter.objects["role"] = role.gameObject;
            mgr.Load();
            Key<Track_KeyFrame_PlayRoleAnimation>(seq, "SequenceTrack_PlayRoleAnim", 2, k => k.guid = walk);
            Key<Track_KeyFrame_PlayMorphAnim>(seq, "SequenceTrack_PlayMorphAnim", 3, k => k.guid = smile);
            Key<Track_KeyFrame_PlayRoleAudio>(seq, "SequenceTrack_PlayRoleAudio", 4, k => k.guid = hello);
            var body = (AnimatorOverrideController)role.GetComponent<Animator>().runtimeAnimatorController;
            var copy = UnityEngine.Object.FindObjectsOfType<Animator>().Single(a => a.name == role.name + "(Clone)");
            var face = (AnimatorOverrideController)copy.runtimeAnimatorController;
            var voice = role.GetComponent<AudioSource>();

            bool over = false;
            PlayerManager.singleton.PlaySequenceMgr(mgr, null, (m, f) => over = true);
            Assert.True(Wait(() => voice.isPlaying));
            Assert.True(Wait(() => body["baseTposAnim"].name == "walk" && face["baseFaceAnim"].name == "smile"));
            Assert.Equal(float.MaxValue, copy.transform.position.x);
            Assert.Equal(0.25f, voice.clip.length, 2);
            Assert.Same(voice, role.AvatarRole.GetSkinModelByType("Head", 0).GetComponent<LipSynInterface>().Source);
            Assert.True(Wait(() => !voice.isPlaying));
            Assert.True(Wait(() => over));
        }

        // A key of the track on the sequence, loaded (its clip fetched by id) as the sequence loads its keys.
        static void Key<T>(Sequence seq, string track, int frame, Action<T> set) where T : Track_KeyFrame
        {
            var t = Track(seq, track);
            var key = (T)t.CreateKeyFrame();
            key.keyframe = frame;
            set(key);
            t.AddKeyFrame(key);
            bool loaded = false;
            key.CB_LoadFinish = k => loaded = true;
            key.Load();
            Assert.True(Wait(() => loaded));
        }
    }
}