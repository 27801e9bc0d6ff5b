/*
 * Message types an application sends to a device for window, playback and volume control. Each
 * member carries a fixed integer that must equal the native library's value, so none may be
 * changed or renumbered.
 */
namespace FFmpeg.AutoGen
{
    public enum AVAppToDevMessageType
    {
        AV_APP_TO_DEV_NONE = 1313820229,
        AV_APP_TO_DEV_WINDOW_SIZE = 1195724621,
        AV_APP_TO_DEV_WINDOW_REPAINT = 1380274241,
        AV_APP_TO_DEV_PAUSE = 1346458912,
        AV_APP_TO_DEV_PLAY = 1347174745,
        AV_APP_TO_DEV_TOGGLE_PAUSE = 1346458964,
        AV_APP_TO_DEV_SET_VOLUME = 1398165324,
        AV_APP_TO_DEV_MUTE = 541939028,
        AV_APP_TO_DEV_UNMUTE = 1431131476,
        AV_APP_TO_DEV_TOGGLE_MUTE = 1414354260,
        AV_APP_TO_DEV_GET_VOLUME = 1196838732,
        AV_APP_TO_DEV_GET_MUTE = 1196250452,
    }
}
