using UnityEngine;

namespace SequenceExtension
{
    public class AnimationPlayer : MonoBehaviour
    {
        public AnimationClip clip;

        UnityEngine.Playables.PlayableGraph playableGraph;

        //循环播放(只是参考，只是给Animator单方面动画播放，不会对这个过程作出响应, t_pose等表现不会立刻回去)
        public void Play(AnimationClip In_clip)
        {
            clip = In_clip;
            // Plays the clip on this object's Animator through a new PlayableGraph; a second Play
            // destroys the previous graph before creating a new one.
            Stop();
            UnityEngine.Playables.AnimationPlayableUtilities.PlayClip(GetComponent<Animator>(), In_clip, out playableGraph);
        }

        //停止
        public void Stop()
        {
            if (!playableGraph.IsValid()) return;
            playableGraph.Destroy();
        }

        void OnDestroy()
        {
            Stop();
        }

        //暂停
        public void Pause()
        {
            if (!playableGraph.IsValid()) return;
            // Stopping the graph halts evaluation but keeps it valid, so a later Stop can still
            // destroy it.
            playableGraph.Stop();

        }
    }
}
