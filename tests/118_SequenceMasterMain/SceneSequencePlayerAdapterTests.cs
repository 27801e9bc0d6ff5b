using NS_Sequence;
using SequenceMasterMain;
using SequencePlayer;
using UnityEngine;
using Xunit;
using static Tests.NSSequence.SequenceScene;

namespace Tests.SequenceMasterMainTests
{
    public class SceneSequencePlayerAdapterTests
    {
        [Fact]
        public void HostControlsPauseResumeAndStopTheScenesSequences()
        {
            SequenceMgr mgr = Init();
            Cube(mgr);
            var player = PlayerManager.singleton;
            var host = new SceneSequencePlayerAdapter();
            try
            {
                player.PlaySceneSequence(SequenceControl.singleton.curEditScene);
                for (int i = 0; i < 50 && player.GetRunFrame(mgr) < 3; i++) PlayerLoopRunner.RunFrame();
                host.Pause();
                Assert.True(player.GetIsPause(mgr));
                int frame = player.GetRunFrame(mgr);
                PlayerLoopRunner.RunFrames(5);
                Assert.Equal(frame, player.GetRunFrame(mgr));
                host.Resume();
                Assert.False(player.GetIsPause(mgr));
                host.Stop();
                Assert.Equal(-1, player.GetRunFrame(mgr));
            }
            finally
            {
                player.StopAll();
            }
        }
    }
}
