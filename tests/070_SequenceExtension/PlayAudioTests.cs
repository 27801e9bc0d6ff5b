/*
 * Exercises the audio of sequence tracks: a key frame loading its clip, the track playing it on
 * the object's AudioSource when the sequence plays or the key's frame is sampled, the end callback
 * of a direct play, and timed volume fades on one source and on the listener. Each test gets a
 * fresh manager with one object, whose audio track holds one key at frame 3 for a short WAV served
 * offline. Dispose stops every player and clears the scene, so no sound or object carries over
 * into the next test.
 */
using System;
using NS_Sequence;
using SequenceExtension;
using SequencePlayer;
using UnityEngine;
using Xunit;
using static Tests.NSSequence.SequenceScene;

namespace Tests.PlayAudio
{
    [Collection("GarreLor")]
    public class PlayAudioTests : IDisposable
    {
        private SequenceMgr mgr;
        private Sequence seq;
        private SequenceTrack_PlayAudio track;
        private Track_KeyFrame_PlayAudio key;

        // An object with an audio track keyed at frame 3 on resource "beep-id", a 0.25 s WAV served by the factory.
        public PlayAudioTests()
        {
            // Registers the WAV under the id that the key and the direct plays below use, before
            // the manager is created and loaded.
            OfflineResources("beep-id", TempFile("beep.wav", Wav(0.25f)));
            mgr = Init();
            seq = Add(mgr, "speaker", Vector3.zero);
            mgr.Load();
            track = (SequenceTrack_PlayAudio)Track(seq, "SequenceTrack_PlayAudio");
            key = (Track_KeyFrame_PlayAudio)track.CreateKeyFrame();
            key.keyframe = 3;
            key.guid = "beep-id";
            track.AddKeyFrame(key);
        }

        public void Dispose()
        {
            PlayerManager.singleton.StopAll();
            PlayerLoopRunner.ClearScene();
        }

        [Fact]
        public void KeyOfADroppedResourceLoadsItsClip()
        {
            bool loaded = false;
            key.CB_LoadFinish = k => loaded = true;
            key.Load();
            // Loading finishes asynchronously, so the test waits for the callback before reading
            // the key. The name is the file's name without its extension, and the length is the
            // clip's 0.25 s, compared to three decimals.
            Assert.True(Wait(() => loaded));
            Assert.True(key.isMedia);
            Assert.Equal("beep", key.name);
            Assert.Equal(0.25f, key.length, 3);
        }

        [Fact]
        public void KeyPlaysItsClipOnTheObjectsAudioSourceAndStopStopsIt()
        {
            // The object already has an AudioSource before anything plays.
            AudioSource source = seq.gObj.GetComponent<AudioSource>();
            Assert.NotNull(source);
            PlayerManager.singleton.PlaySequence(seq, null, 0, 60);
            Assert.True(Wait(() => source.isPlaying));
            Assert.Equal("beep", source.clip.name);
            seq.Stop();
            // Stop silences the source at once, with no frame run in between.
            Assert.False(source.isPlaying);

            // Sampling frame 2, one before the key, must not start the clip even after ten more
            // frames; sampling frame 3 lands on the key and starts it.
            mgr.SampleFrame(2);
            Frames(() => false, 10);
            Assert.False(source.isPlaying);
            mgr.SampleFrame(3);
            Assert.True(Wait(() => source.isPlaying));
        }

        [Fact]
        public void PlayedAudioCallsBackAtItsEnd()
        {
            int ended = 0;
            track.PlayAudio("beep-id", false, () => ended++);
            AudioSource source = seq.gObj.GetComponent<AudioSource>();
            Assert.True(Wait(() => source.isPlaying));
            Assert.Equal(0, ended);
            Assert.True(Frames(() => ended > 0, 30));
            Assert.False(source.isPlaying);
            // Five extra frames after the end show that the end callback comes only once.
            Frames(() => false, 5);
            Assert.Equal(1, ended);

            // Stopped while its clip loads: the clip does not play, and the call back still comes once.
            bool played = false;
            track.PlayAudio("beep-id", false, () => ended++);
            // Stop is called while the clip is still loading. The wait records whether the source
            // ever played, until the callback count reaches two.
            track.Stop();
            Assert.True(Wait(() => { played |= source.isPlaying; return ended == 2; }));
            Assert.False(played);
        }

        [Fact]
        public void VolumeFadesOverTimeAndANewFadeEndsTheOld()
        {
            AudioSource source = seq.gObj.GetComponent<AudioSource>();
            source.volume = 1f;
            int first = 0, second = 0;
            // This fades from 1 to 0 over one second; after 30 frames the volume is expected
            // roughly halfway, between 0.4 and 0.6.
            PlayAudioAction.SetVolume(source, 0f, 1f, () => first++);
            Frames(() => false, 30);
            Assert.InRange(source.volume, 0.4f, 0.6f);
            // Starting a second fade on the same source ends the first at once: the first callback
            // has already run when this call returns, and it never runs again.
            PlayAudioAction.SetVolume(source, 0.2f, 0.25f, () => second++);
            Assert.Equal(1, first);
            Assert.True(Frames(() => second > 0, 30));
            Assert.Equal(0.2f, source.volume);
            Assert.Equal(1, first);

            // A zero duration sets the volume straight away and calls back within the same call,
            // which raises the count to two.
            PlayAudioAction.SetVolume(source, 0.7f, 0f, () => second++);
            Assert.Equal(0.7f, source.volume);
            Assert.Equal(2, second);

            int global = 0;
            PlayAudioAction.SetGlobalVolume(0.5f, 0.2f, () => global++);
            Assert.True(Frames(() => global > 0, 30));
            Assert.Equal(0.5f, AudioListener.volume);
            // Resets the listener to full volume with no callback, so later tests do not start at
            // half volume.
            PlayAudioAction.SetGlobalVolume(1f, 0f, null);
        }
    }
}
