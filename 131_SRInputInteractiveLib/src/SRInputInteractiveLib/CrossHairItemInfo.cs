/*
 * Carries one gaze enter or exit from a crosshair item to its callback.
 */
namespace SRInputInteractiveLib
{
    using MinoLix.VLEventSystems;

    class CrossHairItemInfo
    {
        public CrossHairEnterType type;
        public SRCrossHairItem item;
        public SRVLCustomEventData data;
        public CrossHoverData crossHoverData;
    }
}
