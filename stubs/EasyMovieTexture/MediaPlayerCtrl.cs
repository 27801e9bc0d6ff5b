// Stand-in for Easy Movie Texture's MediaPlayerCtrl (a third-party video plug-in no registry serves), with the members
// 094's EasyMoviePlayerProxy calls, written from that caller. It decodes nothing: it keeps the video on the engine
// stand-in's Video.VideoPlayer (added beside it), whose header reading gives the duration and whose clock moves the
// position with the frames; the target objects' RawImages get a texture of the video's size.
using System;
using UnityEngine;
using UnityEngine.UI;
using EngineVideoPlayer = UnityEngine.Video.VideoPlayer;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }
    public enum MEDIAPLAYER_ERROR { MEDIA_ERROR_UNKNOWN = 1, MEDIA_ERROR_IO = -1004, MEDIA_ERROR_UNSUPPORTED = -1010 }

    public delegate void VideoReady();
    public delegate void VideoEnd();
    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);
    public delegate void VideoFirstFrameReady();

    public VideoReady OnReady;
    public VideoEnd OnEnd;
    public VideoError OnVideoError;
    public VideoFirstFrameReady OnVideoFirstFrameReady;

    /// <summary>The objects the frames are drawn on (their RawImage or Renderer).</summary>
    public GameObject[] m_TargetMaterial;
    public bool m_bLoop;
    public bool m_bAutoPlay = true;

    MEDIAPLAYER_STATE m_State = MEDIAPLAYER_STATE.NOT_READY;
    EngineVideoPlayer m_Video;
    bool m_FirstFrame;

    EngineVideoPlayer Video
    {
        get
        {
            if (m_Video == null)
            {
                m_Video = gameObject.AddComponent<EngineVideoPlayer>();
                m_Video.playOnAwake = false;
                m_Video.prepareCompleted += v => Ready();
                m_Video.errorReceived += (v, message) =>
                {
                    m_State = MEDIAPLAYER_STATE.ERROR;
                    if (OnVideoError != null) OnVideoError(MEDIAPLAYER_ERROR.MEDIA_ERROR_IO, MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN);
                };
                m_Video.loopPointReached += v =>
                {
                    // the video player wraps round or stops after this, as m_bLoop says now
                    v.isLooping = m_bLoop;
                    if (m_bLoop) return;
                    m_State = MEDIAPLAYER_STATE.END;
                    if (OnEnd != null) OnEnd();
                };
            }
            return m_Video;
        }
    }

    public void Load(string strFileName)
    {
        UnLoad();
        Video.url = strFileName;
        Video.Prepare();
    }

    void Ready()
    {
        m_State = MEDIAPLAYER_STATE.READY;
        var frame = new RenderTexture((int)Video.width, (int)Video.height, 0);
        if (m_TargetMaterial != null)
            foreach (var target in m_TargetMaterial)
            {
                var image = target != null ? target.GetComponent<RawImage>() : null;
                if (image != null) image.texture = frame;
            }
        if (OnReady != null) OnReady();
        if (m_bAutoPlay) Play();
    }

    public void Play()
    {
        if (m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR) return;
        // a finished video starts again from its beginning
        if (m_State == MEDIAPLAYER_STATE.END) Video.time = 0;
        Video.Play();
        m_State = MEDIAPLAYER_STATE.PLAYING;
        if (!m_FirstFrame)
        {
            m_FirstFrame = true;
            if (OnVideoFirstFrameReady != null) OnVideoFirstFrameReady();
        }
    }

    public void Pause()
    {
        if (m_State != MEDIAPLAYER_STATE.PLAYING) return;
        Video.Pause();
        m_State = MEDIAPLAYER_STATE.PAUSED;
    }

    public void Stop()
    {
        if (m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR) return;
        Video.Pause();
        Video.time = 0;
        m_State = MEDIAPLAYER_STATE.STOPPED;
    }

    public void UnLoad()
    {
        if (m_Video != null) m_Video.Stop();
        m_State = MEDIAPLAYER_STATE.NOT_READY;
        m_FirstFrame = false;
    }

    public void SeekTo(int iSeek) { if (m_State != MEDIAPLAYER_STATE.NOT_READY) Video.time = iSeek / 1000.0; }

    public void SetVolume(float fVolume) { Video.SetDirectAudioVolume(0, fVolume); }

    /// <summary>The position in milliseconds.</summary>
    public int GetSeekPosition() { return m_Video == null ? 0 : (int)(m_Video.time * 1000); }

    /// <summary>The length in milliseconds, 0 until the video is ready.</summary>
    public int GetDuration() { return m_Video == null ? 0 : (int)(m_Video.length * 1000); }

    public MEDIAPLAYER_STATE GetCurrentState() { return m_State; }
}
