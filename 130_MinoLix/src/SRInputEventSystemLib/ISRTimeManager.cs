/*
 * Time source contract. It provides delta, fixed delta, fixed and current time, time since
 * startup, rendered and plain frame counts, and a settable time scale, with an IsUseTimeOfUnscale
 * switch.
 */
namespace SRInputEventSystemLib
{
    public interface ISRTimeManager
    {
        float GetCurTypeDeletaTime();
        float GetCurTypeFixedDeletaTime();
        float GetCurTypeFixedTime();
        float GetCurTypeTime();
        float GetRealtimeSinceStartup();
        int GetRenderedFrameCount();
        int GetFrameCount();
        float GetTimeScale();
        void SetTimeScale(float scale);
        bool IsUseTimeOfUnscale { get; set; }
    }
}
