// Part of the Unity engine stand-in (stubs/UnityEngine): Light, as 046_ResFactoryDemoPlugin adds one. Nothing is lit;
// the light keeps its settings as data.
namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public partial class Light : Behaviour
    {
        public LightType type { get; set; }
        public Color color { get; set; }
    }
}
