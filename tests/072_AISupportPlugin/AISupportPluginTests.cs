/*
 * Tests the speech assistant against a local speech server in two ways: recognising a recorded
 * sample into intent and slot semantics, and speaking text through the TTS service into an
 * AudioSource with begin, finish and error callbacks. A shared class fixture holds the server, and
 * each test clears the scene and points the TTS URL at the server's text-to-audio path. Hear
 * registers a message listener, plays a sample to the assistant and waits for the semantics. It
 * then runs extra frames to show that the semantics arrive exactly once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AISupport;
using AISupportPlugin;
using Context;
using Tests.VoiceComponentTests;
using UnityEngine;
using Xunit;

namespace Tests.AISupportPluginTests
{
    [Collection("NativeStandIns")]
    public class AISupportPluginTests : IClassFixture<SpeechSetup>
    {
        private readonly SpeechSetup _setup;

        public AISupportPluginTests(SpeechSetup setup)
        {
            _setup = setup;
            PlayerLoopRunner.ClearScene();
            // This is reset for every test because the failure test points the URL at a path the
            // server does not answer.
            _setup.SetTtsUrl(_setup.Server.Url + "tts/text2audio");
        }

        private static List<AISemantic> Hear(SpeechSetup setup, string sample)
        {
            List<AISemantic> heard = null;
            int events = 0;
            // The listener counts calls as well as keeping the last list, so a repeated delivery
            // would show up as more than one event.
            Action<List<AISemantic>> listener = s => { heard = s; events++; };
            AIAssistant.Instance.RegisterMessageListener(listener);
            setup.Speak(sample);
            Assert.True(ObservableWait.Frames(() => heard != null));
            // The helper's Volume and Voice messages reach no listener; only the semantics do, once.
            PlayerLoopRunner.RunFrames(30);
            // Removed before returning so that later messages do not keep writing into this
            // closure.
            AIAssistant.Instance.RemoveMessageListener(listener);
            Assert.Equal(1, events);
            return heard;
        }

        /// <summary>
        /// The module starts the assistant with the signed-in user; a recorded question comes back as semantics, and the
        /// answer is spoken: a clip of the TTS service on the AudioSource, finished half a second after its end.
        /// </summary>
        [Fact]
        public void AssistantHearsASampleAndSpeaksTheAnswer()
        {
            // Both bundle values are put in before Initialize, which starts the assistant with the
            // signed-in user.
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserName", "ann");
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.AccessToken", "token");
            new AISupportModule().Initialize(null);
            try
            {
                List<AISemantic> semantics = Hear(_setup, "open math book.wav");
                Assert.Equal("open", semantics.Single().intent);
                // The slots' normalised values come back in spoken order.
                Assert.Equal(new[] { "math", "book" }, semantics.Single().slots.Select(s => s.normValue));

                var source = new GameObject("Speaker").AddComponent<AudioSource>();
                string begun = null, error = null;
                float finishedAt = -1;
                AIAssistant.Instance.Speak(source, "math book", 1, c => begun = c, () => finishedAt = Time.time, e => error = e);
                // The begin callback has received the text by the time Speak returns, before any
                // audio arrives.
                Assert.Equal("math book", begun);
                // Waits for either playing or an error, so a failed request ends the wait early
                // instead of running to the limit.
                Assert.True(ObservableWait.Frames(() => source.isPlaying || error != null));
                Assert.Null(error);
                float startedAt = Time.time;
                Assert.Equal(1.8f, source.clip.length, 3); // 0.2 s a character
                Assert.True(ObservableWait.Frames(() => finishedAt >= 0));
                // Traced: "math book" is 9 characters at 0.2 s each, a 1.8 s clip, and finish
                // comes half a second after its end. That is 2.3 s after play began, with 0.05 s
                // of slack either way.
                Assert.InRange(finishedAt - startedAt, 2.25f, 2.35f);
                Assert.False(source.isPlaying);
            }
            finally
            {
                // Destroyed in finally so that a failed assert does not leave this test's
                // assistant alive for the next test.
                UnityEngine.Object.DestroyImmediate(AIAssistant.Instance.gameObject);
            }
        }

        /// <summary>A side file beside the sample on the speech service gives the recognised text.</summary>
        [Fact]
        public void SideFileOfTheSampleGivesTheText()
        {
            // The side file takes the sample's name with a .txt extension, in the server's speech
            // folder, so sample q1.wav is recognised as this text.
            Directory.CreateDirectory(Path.Combine(_setup.Server.Data, "speech"));
            File.WriteAllText(Path.Combine(_setup.Server.Data, "speech", "q1.txt"), "play music jazz");
            AIAssistant.Instance.Init(new AISetting("app", ApiEnv.release), null, null);
            try
            {
                AISemantic semantic = Hear(_setup, "q1.wav").Single();
                Assert.Equal("play", semantic.intent);
                Assert.Equal(new[] { "music", "jazz" }, semantic.slots.Select(s => s.normValue));
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(AIAssistant.Instance.gameObject);
            }
        }

        /// <summary>Nothing to speak, or nowhere: no request, no callback. A failed TTS request reaches only the error callback.</summary>
        [Fact]
        public void SpeakWithoutTextOrAnswerCallsNoFinish()
        {
            var source = new GameObject("Speaker").AddComponent<AudioSource>();
            bool called = false;
            // Empty text and a null source each return 0 at once and call none of the three
            // callbacks.
            Assert.Equal(0f, AIAssistant.Instance.Speak(source, "", 0, c => called = true, () => called = true, e => called = true));
            Assert.Equal(0f, AIAssistant.Instance.Speak(null, "hi", 0, c => called = true, () => called = true, e => called = true));
            Assert.False(called);

            _setup.SetTtsUrl(_setup.Server.Url + "tts/none");
            string error = null;
            bool finished = false;
            AIAssistant.Instance.Speak(source, "hi", 0, null, () => finished = true, e => error = e);
            Assert.True(ObservableWait.Frames(() => error != null));
            // Sixty more frames after the error show that finish never follows a failed request
            // and no clip is set on the source.
            PlayerLoopRunner.RunFrames(60);
            Assert.False(finished);
            Assert.Null(source.clip);
        }
    }
}
