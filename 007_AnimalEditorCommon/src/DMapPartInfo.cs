/*
 * A part carrying a single float range, MinValue to MaxValue.
 */
namespace AnimalEditor.Common
{
    public class DMapPartInfo : PartInfo
    {
        public float MinValue;
        public float MaxValue;
    }
}
