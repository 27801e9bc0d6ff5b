using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace PanoramaFactory
{
    /// <summary>
    /// The panorama player object that PanoramaFactory.Load makes: reads the media from the build parameter, builds
    /// the projection (InitCtrl: the 360° sphere, or the plane of the "playeruiroot" UI) and shows on it a picture
    /// (decoded by DevIL through ImageLoader) or a video (VideoPlayer over libVLC, started as soon as its media is
    /// ready; a KTV song with the lyrics of its .lrc file as captions; the first video of a video list's folder). Through the info pipe (ConnectPipe) it takes play (State 1), pause (State 2), seek (Precent), volume and
    /// track, and reports the state (0 stopped, 1 playing, 2 paused, 3 ready, 4 at the end, 5 error), the progress and
    /// the length.
    /// </summary>
    public class MediaCenter : BaseCtrl
    {
        public const int PIPE_STOP = 0, PIPE_PLAY = 1, PIPE_PAUSE = 2, PIPE_READY = 3, PIPE_COMPLETE = 4, PIPE_ERROR = 5;

        Action<bool, GameObject> m_LoadFinished;
        Action<float> m_LoadProgress;
        VideoPlayer m_Video;
        Texture2D m_Texture;
        Lrc m_Lrc;

        public MediaInfo Info { get { return m_info; } }
        public VideoPlayer Video { get { return m_Video; } }
        public Texture2D Texture { get { return m_Texture; } }

        public void SetMediaInfo(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress)
        {
            m_LoadFinished = loadFinished;
            m_LoadProgress = loadProgress;
            var info = MediaInfo.Parse(buildParam);
            if (info == null)
            {
                Debug.LogWarning("PanoramaPlayer: not a media description: " + buildParam);
                Finish(false);
                return;
            }
            GlobalValues.TargetPath = info.path;
            if (!string.IsNullOrEmpty(info.vlcLib))
            {
                GlobalValues.DllPath = info.vlcLib;
            }
            Progress(0.1f);
            InitCtrl(info);
            PlayMedia(info);
        }

        public override void PlayMedia(MediaInfo info)
        {
            base.PlayMedia(info);
            switch (info.mediaType)
            {
                case MEDIA_TYPE.PICTURE:
                    ShowPicture(info);
                    break;
                case MEDIA_TYPE.VIDEO:
                case MEDIA_TYPE.KTV:
                    PlayVideo(info);
                    break;
                case MEDIA_TYPE.VIDEO_LIST:
                    // A list's path is the folder of its videos (the .mp4 files 101 reads the marks of): the first plays.
                    var videos = Directory.Exists(info.path) ? Directory.GetFiles(info.path, "*.mp4") : new string[0];
                    Array.Sort(videos, StringComparer.Ordinal);
                    if (videos.Length == 0)
                    {
                        Debug.LogWarning("PanoramaPlayer: no video in " + info.path);
                        Finish(false);
                        break;
                    }
                    info.path = videos[0];
                    PlayVideo(info);
                    break;
                default:
                    Debug.LogWarning("PanoramaPlayer: unsupported media type " + info.mediaType);
                    Finish(false);
                    break;
            }
        }

        void ShowPicture(MediaInfo info)
        {
            if (!File.Exists(info.path))
            {
                Debug.LogWarning("PanoramaPlayer: no picture at " + info.path);
                Finish(false);
                return;
            }
            var texture = ImageLoader.Instance.LoadImageFromData(File.ReadAllBytes(info.path), TextureFormat.RGBA32, false);
            if (texture == null)
            {
                Finish(false);
                return;
            }
            texture.name = Path.GetFileName(info.path);
            ShowTexture(texture);
            Finish(true);
        }

        void PlayVideo(MediaInfo info)
        {
            m_Video = gameObject.AddComponent<VideoPlayer>();
            m_Video.textureCallback = ShowTexture;
            m_Video.stateCallback = OnVideoState;
            m_Video.progressCallback = percent => { if (infoPipe != null) infoPipe.Precent = percent; };
            // A KTV song's lyrics are the .lrc file beside it, shown by the caption of the UI root.
            string lrcPath = Path.ChangeExtension(info.path, ".lrc");
            if (info.mediaType == MEDIA_TYPE.KTV && caption != null && File.Exists(lrcPath))
            {
                m_Lrc = Lrc.LoadLrc(lrcPath);
                caption.Open(m_Lrc);
            }
            Uri uri;
            if (Uri.TryCreate(info.path, UriKind.Absolute, out uri) && !uri.IsFile)
            {
                m_Video.LoadOnlineVideo(info.path);
            }
            else
            {
                m_Video.LoadLocalVideo(info.path, info.key);
            }
            Progress(0.5f);
        }

        void Update()
        {
            if (m_Lrc != null && m_Video != null && m_Video.PlayerState == VideoPlayer.VLCSTATE.Play)
            {
                caption.Process(m_Video.Time);
            }
        }

        void OnVideoState(VideoPlayer.VLCSTATE state)
        {
            switch (state)
            {
                case VideoPlayer.VLCSTATE.Ready:
                    SendState(PIPE_READY);
                    m_Video.Play();
                    break;
                case VideoPlayer.VLCSTATE.Play:
                    if (infoPipe != null) infoPipe.Length = m_Video.Length;
                    SendState(PIPE_PLAY);
                    Finish(true);
                    break;
                case VideoPlayer.VLCSTATE.Pause: SendState(PIPE_PAUSE); break;
                case VideoPlayer.VLCSTATE.Reached: SendState(PIPE_COMPLETE); break;
                case VideoPlayer.VLCSTATE.Stop: SendState(PIPE_STOP); break;
                case VideoPlayer.VLCSTATE.OnError:
                    SendState(PIPE_ERROR);
                    Finish(false);
                    break;
            }
        }

        void SendState(int state)
        {
            if (infoPipe != null) infoPipe.State = state;
        }

        void ShowTexture(Texture2D texture)
        {
            m_Texture = texture;
            if (Projectee != null)
            {
                Projectee.UpdateTex(texture);
            }
            else if (imageProjectee != null)
            {
                imageProjectee.texture = texture;
            }
        }

        void Progress(float value)
        {
            if (m_LoadProgress != null) m_LoadProgress(value);
        }

        void Finish(bool success)
        {
            if (m_LoadFinished == null) return;
            Progress(1f);
            var finished = m_LoadFinished;
            m_LoadFinished = null;
            finished(success, gameObject);
        }

        #region the pipe's commands
        public override int State
        {
            set
            {
                if (m_Video == null) return;
                if (value == PIPE_PLAY) m_Video.Play();
                else if (value == PIPE_PAUSE) m_Video.Pause();
                else if (value == PIPE_STOP) m_Video.Stop();
            }
        }

        public override float Precent { set { if (m_Video != null) m_Video.SeekTo(value); } }
        public override int Volume { set { if (m_Video != null) m_Video.Volume = value; } }
        public override int Track { set { if (m_Video != null) m_Video.SetTrack(value); } }
        #endregion
    }
}
