/*
 * Joins the action and event contracts with settable playback options and read-only playing state,
 * frame count and frame rate.
 */
namespace MeldeLor.UI
{
    public interface IPlayerProxy : IPlayerAction, IPlayerEvent
    {
        string FilePath { get; set; }
        bool IsLoop { get; set; }
        bool IsAutoPlay { get; set; }
        bool IsPlaying { get; }
        int Volume { get; set; }
        float Progress { get; set; }
        long FrameCount { get; }
        int FrameRate { get; }
    }
}
