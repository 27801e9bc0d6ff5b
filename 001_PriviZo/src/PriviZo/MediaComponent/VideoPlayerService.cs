/*
 * Wraps one MediaPlayerController so callers can build a video player from an ItemVideo and then
 * drive it through plain methods and int or bool properties. CreateMediaPlayer must run first,
 * because the properties and Release use the controller without a null check. The other methods do
 * nothing, or return null or a zero size, when no controller exists. Control-panel calls go
 * through the controller's MediaPlayerView.PlayerPanel.
 */
using Common;
using DataProvider;
using UnityEngine;
using UnityEngine.UI;
using ND.PPT.MediaPlayer;
using UnityEngine.Events;

namespace PriviZo.MediaComponent
{
public class VideoPlayerService
{

    private MediaPlayerController _mpctrl;

    
    /// <summary>
    /// Creates a new controller on every call, replacing the stored one, and returns the Transform
    /// built under parent; the three optional paths pass through unchanged.
    /// </summary>
    public Transform CreateMediaPlayer(ItemVideo item, Transform parent, string prefviewpath="", string prefcontrollerpath="", string prefplayerpath="")
    {
        _mpctrl = new MediaPlayerController();
        return _mpctrl.Create(item.ItemVideoData, item,prefviewpath,prefcontrollerpath, prefplayerpath, parent);

    }

    /// <summary>
    /// Needs a prior CreateMediaPlayer; afterwards the guarded methods do nothing until the next
    /// create.
    /// </summary>
    public void Release()
    {
        _mpctrl.Release();
        _mpctrl = null;
    }

    public void Play()
    {
        if (_mpctrl != null)
        {
            _mpctrl.DoMediaControl(MediaPlayStates.ST_PLAY);
        }
    }

    public void Stop()
    {
        if (_mpctrl != null)
        {
            _mpctrl.DoMediaControl(MediaPlayStates.ST_STOP);
        }
    }

    public void Pause()
    {
        if (_mpctrl != null)
        {
            _mpctrl.DoMediaControl(MediaPlayStates.ST_PAUSE);
        }
    }

    /// <summary>
    /// Casts straight to MEDIA_MODE, so an int with no matching enum member is stored as it is; the
    /// same holds for iStartSetting with PLAYING_SETTING.
    /// </summary>
    public int iMediaMode 
    { 
        get {
            return (int) _mpctrl.MediaMode;
        } 
        set
        {
            _mpctrl.MediaMode = (MEDIA_MODE) value;
        }
    }

    public void AddWindowBtnClickEvent(UnityAction OnSwitchWindowBtnClickEvent)
    {
        if (_mpctrl != null)
        {
            _mpctrl.MediaPlayerView.AddWindowBtnClickEvent(OnSwitchWindowBtnClickEvent);
        }
    }

    public void AddFullScreenBtnClickEvent(UnityAction OnSwitchFullScreenBtnClickEvent)
    {
        if (_mpctrl != null)
        {
            _mpctrl.MediaPlayerView.AddFullScreenBtnClickEvent(OnSwitchFullScreenBtnClickEvent);
        }
    }

    public void SetCtlPanelTag(string tag)
    {
        if (_mpctrl != null)
        {
            _mpctrl.MediaPlayerView.PlayerPanel.SetCtlPanelTag(tag);
        }
    }

    public void SetCtrlPanelLayer(int layer)
    {
        if (_mpctrl != null)
        {
            _mpctrl.MediaPlayerView.PlayerPanel.SetCtlPanelLayer(layer);
        }
    }


    public void SetCtlPanelVisible(bool visible)
    {
        if(_mpctrl != null)
        {
            _mpctrl.MediaPlayerView.PlayerPanel.SetVisible(visible);
        }
    }

    /// <summary>
    /// Returns null when no player exists, so callers must check before using the graphic.
    /// </summary>
    public Graphic GetPlayScreen()
    {
        if (_mpctrl != null)
        {
            return _mpctrl.MediaPlayerView.PlayerScreenProxy;                  
        }
        return null;
    }

    public void SwitchToWindows()
    {
        if (_mpctrl != null)
        {
             
            // Passes the view's own GameObject as the object to switch; SwitchToScreen does the
            // same for full screen.
            _mpctrl.MediaPlayerView.SwitchWindow(_mpctrl.MediaPlayerView.gameObject);
            
        }
    }


    public void SwitchToScreen()
    {
        if (_mpctrl != null)
        {
            _mpctrl.MediaPlayerView.SwitchFullScreen(_mpctrl.MediaPlayerView.gameObject) ;
         
        }
    }

    
    public int iStartSetting
    {
        get
        {
            return (int)_mpctrl.StartSetting;
        }
        set
        {
            _mpctrl.StartSetting = (PLAYING_SETTING)value;
        }
    }

    /// <summary>
    /// 控制条是否隐藏
    /// </summary>
    public bool bCtrlsHide 
    {
        get
        {
            return _mpctrl.bCtrlsHide;
        }
        set
        {
            _mpctrl.bCtrlsHide = value;
        }
    }

    /// <summary>
    ///  是否循环
    /// </summary>
    public bool bLoop
    {
        get
        {
            return _mpctrl.bLoop;
        }
        set
        {
            _mpctrl.bLoop = value;
        }
    }

    public bool bSwitchEffect
    {
        get
        {
            return _mpctrl.IsSwitchEffect;
        }
        set
        {
            _mpctrl.IsSwitchEffect = value;
        }
    }

    public int iFullScreenMode 
    {
        get
        {
            return _mpctrl.FullScreenMode;
        }
        set
        {
            _mpctrl.FullScreenMode = value;
        }
    }

    public bool bRewindAfterEnding {
        get
        {
            return _mpctrl.RewindAfterEnding;
        }
        set
        {
            _mpctrl.RewindAfterEnding = value;
        }
    }
    public void EnterEditMode()
    {
        if (_mpctrl != null)
        {
            _mpctrl.EnterEditMode();
        }
    }

    public void LeaveEditMode()
    {
        if (_mpctrl != null)
        {
            _mpctrl.LeaveEditMode();
        }
    }

    public void SetVolumn(float val)
    {
        if (_mpctrl != null)
        {
            _mpctrl.SetVolWithoutEvent(val);
        }
    }

    public void Reset()
    {
        if (_mpctrl != null)
        {
            _mpctrl.Reset();
        }
    }

    public void PrePlay()
    {
        if (_mpctrl != null)
        {
            _mpctrl.PrePlay();
        }
    }

    internal void AddMoviePlayEndEvent(UnityEngine.Events.UnityAction onMoviePlayEnd)
    {
        if (_mpctrl != null)
        {
            _mpctrl.AddMoviePlayEndEvent(onMoviePlayEnd);
        }
    }


    /// <summary>
    /// Returns Vector2.zero when no player has been created.
    /// </summary>
    public Vector2 GetVideoSize()
    {
        Vector2 size = Vector2.zero;
        if(_mpctrl != null)
        {
            size = _mpctrl.GetVideoPixelSize();
        }
        return size;
    }
}
}
