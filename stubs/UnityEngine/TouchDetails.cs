// Part of the Unity engine stand-in (stubs/UnityEngine): the pen and contact-size fields of a Touch, as 129 copies a
// touch into its own record. A simulated touch carries whatever the test sets (zero by default).
namespace UnityEngine
{
    public partial struct Touch
    {
        public float altitudeAngle { get; set; }
        public float azimuthAngle { get; set; }
        public float maximumPossiblePressure { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
    }
}
