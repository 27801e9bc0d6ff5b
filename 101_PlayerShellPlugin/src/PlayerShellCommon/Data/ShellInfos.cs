using System;

namespace PlayerShellCommon.Data
{
    /// <summary>Extra settings of the media the host hands over.</summary>
    [Serializable]
    public class MediaExtInfo
    {
        /// <summary>The host environment's area (101's HostEnv: 0 Edu ... 4 AwsCA).</summary>
        public int area;
        /// <summary>The AES key of an encrypted video.</summary>
        public string vlckey;
        /// <summary>The folder of the VLC libraries.</summary>
        public string module_lib_dir;
        /// <summary>1 or more: the machine is below the media's recommended configuration (the warning bar says so).</summary>
        public int pcConfiguration;
        /// <summary>The panorama's progress bar cannot be dragged.</summary>
        public bool disabledrag;
    }

    /// <summary>
    /// The media the host asks the player to play (JSON): its type (MEDIA_TYPE), layout, 3DP format (VrFormat), local
    /// path or resource guid, title, the host's cloud folder (ndcloud: the resource cache goes below it) and extras.
    /// </summary>
    [Serializable]
    public class MediaInfo
    {
        public MEDIA_TYPE mediatype;
        public MEDIA_LAYOUT_TYPE medialayouttype;
        public string format;
        public string path;
        public string guid;
        public string title;
        public string ndcloud;
        public MediaExtInfo ext;

        /// <summary>No media: neither a type nor a path or guid.</summary>
        public bool IsNull()
        {
            return mediatype == MEDIA_TYPE.UNSUPPORT && string.IsNullOrEmpty(path) && string.IsNullOrEmpty(guid);
        }

        public bool GetEnableDrag()
        {
            return ext == null || !ext.disabledrag;
        }
    }

    /// <summary>How the player's window is shown.</summary>
    [Serializable]
    public class WindowInfo
    {
        public PlayerWindowState playerWindowState = PlayerWindowState.FullScreen;
    }

    /// <summary>The host product and display device.</summary>
    [Serializable]
    public class ConfigInfo
    {
        public PlatformType platform = PlatformType.PPT101;
        public VR_DEVICE devices = VR_DEVICE.Normal;
        /// <summary>"zh_cn" or "en_us".</summary>
        public string language = "zh_cn";
        public PlayerShellPlugin.EPlayDevice device = PlayerShellPlugin.EPlayDevice.Pc;
    }

    /// <summary>A WM_COPYDATA message from the host (JSON): its code, a value, and for Change the new media and window as JSON.</summary>
    [Serializable]
    public class CopyDataTransit
    {
        public CopyDataCode code;
        public string data;
        public string mediainfo;
        public string windowinfo;
        public string aiinfo;
    }

    /// <summary>An operation the host's assistant asks for.</summary>
    [Serializable]
    public class AiInfo
    {
        public OperaType operatetype;
        public string data;
    }

    /// <summary>A host message read: its code and what it carries.</summary>
    public class CopyDataInfo
    {
        public CopyDataCode code;
        public MediaInfo mediainfo;
        public WindowInfo windowinfo;
        public AiInfo aiinfo;
    }
}
