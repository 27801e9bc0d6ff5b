using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.UnityComponent;

namespace SmashPlayer
{
    /// <summary>
    /// Plays a media file's audio and video together: master (audio) and slave (video) are attached to this
    /// controller's group player (CompositePlayer), which loads, plays, pauses and seeks both, drives the picture by the
    /// audio's clock and reports one initialized and one end event for the pair.
    /// </summary>
    public class SmashPlayController : SmashMediaPlayer
    {
        public SmashAudioPlayer master;
        public SmashVideoPlayer slave;

        protected override void OnCreatePlayer()
        {
            player = new CompositePlayer();
        }

        /// <summary>Attaches the master and slave present (once) before the settings are applied and loadOnAwake loads.</summary>
        protected override void OnEnable()
        {
            if (master != null && master.playerAttached != this)
                master.Attach(this);
            if (slave != null && slave.playerAttached != this)
                slave.Attach(this);
            base.OnEnable();
        }
    }
}
