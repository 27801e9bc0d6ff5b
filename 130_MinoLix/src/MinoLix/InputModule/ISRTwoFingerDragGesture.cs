/*
 * Contract for a two-finger drag gesture. It adds a MinDOT value and four settable
 * SRDragGestureRecognizer callbacks, one per drag phase, to the distance and delay bounds it
 * inherits from ISRUnitedGesture.
 */
namespace MinoLix.InputModule
{
    public interface ISRTwoFingerDragGesture : ISRUnitedGesture, ISRGesture
    {
        float MinDOT { get; set; }

        EventDelegate<SRDragGestureRecognizer> OnDragBegin { get; set; }

        EventDelegate<SRDragGestureRecognizer> OnDragMove { get; set; }

        EventDelegate<SRDragGestureRecognizer> OnDragEnd { get; set; }

        EventDelegate<SRDragGestureRecognizer> OnDragStationary { get; set; }
    }
}
