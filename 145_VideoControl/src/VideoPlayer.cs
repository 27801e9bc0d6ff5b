/*
 * Gives the SmashPlayController-based player its audio master and video slave. OnEnable adds each
 * one only if it is missing, then runs the base enable logic.
 */
using UnityEngine;
using UnityEngine.UI;
using SmashPlayer;
using SmashPlayer.Src.UnityComponent;

namespace VideoControl
{
    public class VideoPlayer : SmashPlayController
    {
        protected override void OnEnable()
        {
            if (master == null)
                master = gameObject.AddComponent<SmashAudioPlayer>();
            if (slave == null)
                slave = gameObject.AddComponent<SmashVideoPlayer>();
            base.OnEnable();
        }
    }
}
