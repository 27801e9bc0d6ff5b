/*
 * Internal click-detection contract on an ISRPerformance: timing and tolerance settings, begin,
 * active and end hooks (begin takes event data), and settable single- and double-click handlers.
 */
using MinoLix.VLEventSystems;
using SRInputPerformanceLib;

namespace SRInputInteractiveLib
{
    internal interface ISRBaseClickComponent : ISRPerformance
    {
        bool RaiseOnFinalClick { get; set; }
        float MaxDelayBetweenClick { get; set; }
        float MaxDuration { get; set; }
        float ClickTolerance { get; set; }

        void OnClickBegin(SRVLCustomEventData eventData);

        void OnActive();

        void OnClickEnd();

        OnClickHandle OnClick { get; set; }
        OnDoubleClickHandle OnDoubleClick { get; set; }
    }
}
