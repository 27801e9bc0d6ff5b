/*
 * Checks PlayerManager: a manager plays its sections in a given order, pauses, and reports the
 * frame it ends on. The tests also cover stopping, managers without frames, playing a single
 * sequence or section, and playing a whole scene's managers together. Each test drives engine
 * frames through PlayerLoopRunner and polls GetRunFrame, which reads -1 once a manager has
 * stopped.
 */
using System;
using System.Collections.Generic;
using NS_Sequence;
using SequencePlayer;
using UnityEngine;
using Xunit;
using static Tests.NSSequence.SequenceScene;

namespace Tests.SequencePlayer
{
    public class SequencePlayerTests
    {
        private static PlayerManager Player { get { return PlayerManager.singleton; } }

        // Engine frames until done (the player steps in FixedUpdate), at most max.
        private static void RunUntil(Func<bool> done, int max = 100)
        {
            for (int i = 0; i < max && !done(); i++)
                PlayerLoopRunner.RunFrame();
        }

        [Fact]
        public void ManagerPlaysItsSectionsInOrderPausesAndReportsTheEnd()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Cube(mgr);
            mgr.AddSection("a", 2, 4);
            mgr.AddSection("b", 8, 12);
            mgr.ArrangeSections();
            var played = new List<int>();
            SequenceTrackBase loc = seq.GetTrack("SequenceTrack_Location");
            // cb_PlayVirtualFrame receives each frame the location track plays, which records the
            // play order checked at the end.
            loc.cb_PlayVirtualFrame = played.Add;
            int overAt = -1;
            try
            {
                // Sections play b then a; the callback gets the manager and the frame it ended on.
                Player.PlaySequenceMgr(mgr, new List<string> { "b", "a" }, (m, f) => overAt = f);
                RunUntil(() => Player.GetRunFrame(mgr) == 11);
                Player.PauseSequenceMgr(mgr);
                Assert.True(Player.GetIsPause(mgr));
                PlayerLoopRunner.RunFrames(10);
                // While paused, the run frame stays at 11 and the object stays at (10,0,0), the
                // value of the last location key at frame 10.
                Assert.Equal(11, Player.GetRunFrame(mgr));
                Near(new Vector3(10, 0, 0), seq.gObj.transform.position);
                Player.PauseSequenceMgr(mgr, false);
                RunUntil(() => overAt >= 0);

                Assert.Equal(8, overAt);
                // After ArrangeSections, b plays 8 to 19 and a plays 2 to 7, each running up to
                // the start of the next section or the end of the 20 frames. The reported end, 8,
                // is one past the last frame played.
                Assert.Equal(new[] { 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 2, 3, 4, 5, 6, 7 }, played);
                Assert.Equal(-1, Player.GetRunFrame(mgr));
            }
            finally
            {
                Player.StopAll();
            }
        }

        [Fact]
        public void StoppedManagerCallsBackWithTheFrameReached()
        {
            SequenceMgr mgr = Init();
            Cube(mgr);
            int overAt = -1, calls = 0;
            // Stopping at run frame 6 calls the callback exactly once, with 6.
            Player.PlaySequenceMgr(mgr, null, (m, f) => { overAt = f; calls++; }, 3);
            RunUntil(() => Player.GetRunFrame(mgr) >= 6);
            Player.StopSequenceMgr(mgr);
            Assert.Equal(1, calls);
            Assert.Equal(6, overAt);
            Assert.Equal(-1, Player.GetRunFrame(mgr));
        }

        // A manager without frames ends inside the play call: both its sequences end at once and the caller hears it once.
        [Fact]
        public void ManagerWithoutFramesCallsBackOnce()
        {
            SequenceMgr mgr = Init();
            mgr.maxFrame = 0;
            Add(mgr, "a", Vector3.zero);
            Add(mgr, "b", Vector3.zero);
            mgr.Load();
            int calls = 0;
            try
            {
                // With no frames, the call ends both sequences before returning, yet the callback
                // runs once for the manager, not once per sequence.
                Player.PlaySequenceMgr(mgr, null, (m, f) => calls++);
                Assert.Equal(1, calls);
                Assert.Equal(-1, Player.GetRunFrame(mgr));
            }
            finally
            {
                Player.StopAll();
            }
        }

        [Fact]
        public void OneSequenceOrOneSectionPlaysOverItsFrames()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Cube(mgr);
            Section mid = mgr.AddSection("mid", 2, 6);
            int seqOver = -1, secOver = -1;
            try
            {
                // Playing frames 3 to 8 reports 8 and leaves the object at frame 7's position,
                // (7,0,0), so the last frame played is one before the end.
                Player.PlaySequence(seq, (s, f) => seqOver = f, 3, 8);
                RunUntil(() => seqOver >= 0);
                Assert.Equal(8, seqOver);
                Near(new Vector3(7, 0, 0), seq.gObj.transform.position);

                // The section from 2 to 6 likewise reports 6 and stops at frame 5's pose, (5,0,0),
                // with the object hidden.
                Player.PlaySection(mgr, mid, (s, f) => secOver = f);
                RunUntil(() => secOver >= 0);
                Assert.Equal(6, secOver);
                Near(new Vector3(5, 0, 0), seq.gObj.transform.position);
                Assert.False(seq.gObj.activeSelf);
            }
            finally
            {
                Player.StopAll();
            }
        }

        [Fact]
        public void SceneSequencesPlayTogetherAndStopOrPauseAllAtOnce()
        {
            SequenceMgr mgr = Init();
            Sequence cube = Cube(mgr);
            var second = new SequenceMgr { name = "second", maxFrame = 40 };
            SequenceControl.singleton.curEditScene.RefreshOneSequenceMgr(second);
            Sequence ball = Add(second, "ball", Vector3.zero);
            second.Load();
            SequenceTrackBase loc = Track(ball, "SequenceTrack_Location");
            Key(loc, 0, Vector3.zero);
            Key(loc, 40, new Vector3(0, 40, 0));

            Player.PlaySceneSequence(SequenceControl.singleton.curEditScene);
            // Both managers start in the same engine frame, so when the first reaches frame 5 the
            // second has reached it too.
            RunUntil(() => Player.GetRunFrame(mgr) == 5);
            Assert.Equal(5, Player.GetRunFrame(second));
            Player.PauseAll(true);
            PlayerLoopRunner.RunFrames(6);
            Assert.Equal(5, Player.GetRunFrame(second));
            Player.PauseAll(false);
            // The first manager, 20 frames long, ends with the cube at its last key, while the
            // 40-frame second one is still playing.
            RunUntil(() => Player.GetRunFrame(mgr) == -1);
            Near(new Vector3(10, 0, 0), cube.gObj.transform.position);
            Assert.True(Player.GetRunFrame(second) > 0);
            Player.StopAll();
            Assert.Equal(-1, Player.GetRunFrame(second));
            float y = ball.gObj.transform.position.y;
            // After StopAll, further engine frames no longer move the ball.
            PlayerLoopRunner.RunFrames(6);
            Assert.Equal(y, ball.gObj.transform.position.y);
        }
    }
}
