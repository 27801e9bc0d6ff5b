/*
 * Binds a proxy and a view in both directions. The proxy's status, path and progress events go to
 * the view's handlers, and the view's play, pause, stop, seek and volume actions go to the proxy.
 * Setting View unhooks the old view from the current Proxy before hooking the new one. Proxy must
 * therefore be set before any non-null view is assigned.
 */
using System;

namespace AudioFactory
{
    /// <summary>
    /// 播放器代理 ---- 负责 播放器代理 和 播放器视图 的绑定
    /// </summary>
    internal class AudioPlayerPresenter : IAudioPlayerPresenter, IRelease
    {
        public IAudioPlayerView View
        {
            get { return _view; }
            set
            {
                // Unhooking uses the current Proxy. If Proxy was replaced after the view was
                // hooked, the subscriptions on the old proxy stay in place.
                BeforeViewChanged(_view);
                _view = value;
                AfterViewChanged(_view);
            }
        }

        
        private IAudioPlayerView _view;
        public IAudioPlayerProxy Proxy { get; set; }

        /// <summary>
        /// The view is released and detached before the proxy is cleared, so the unhooking in
        /// BeforeViewChanged still has a proxy to use.
        /// </summary>
        public void Release()
        {
            View?.Release();
            View = null;
            Proxy?.Release();
            Proxy = null;
        }

        private void BeforeViewChanged(IAudioPlayerView view)
        {
            if (view == null)
            {
                return;
            }
            Proxy.PlayStausChangedEvent -= view.OnPlayStausChanged;
            Proxy.FilePathChangedEvent -= view.OnFilePathChanged;
            Proxy.ProgressChangedEvent -= view.OnProgressChanged;
            
            view.PlayEvent -= Proxy.Play;
            view.PauseEvent -= Proxy.Pause;
            view.StopEvent -= Proxy.Stop;
            view.ProgressChangedEvent -= SetProgress;
            view.VolumeChangedEvent -= SetVolume;
        }

        private void AfterViewChanged(IAudioPlayerView view)
        {
            if (view == null)
            {
                return;
            }

            // Setting the view's presenter runs its PresenterChanged, which redraws from the
            // proxy's current status before the events are hooked.
            view.Presenter = this;
            Proxy.PlayStausChangedEvent += view.OnPlayStausChanged;
            Proxy.FilePathChangedEvent += view.OnFilePathChanged;
            Proxy.ProgressChangedEvent += view.OnProgressChanged;

            view.PlayEvent += Proxy.Play;
            view.PauseEvent += Proxy.Pause;
            view.StopEvent += Proxy.Stop;
            view.ProgressChangedEvent += SetProgress;
            view.VolumeChangedEvent += SetVolume;
        }

        private void SetProgress(float progress)
        {
            Proxy.Progress = progress;
        }

        private void SetVolume(float volume)
        {
            Proxy.Volume = volume;
        }
    }
}
