// Part of the Unity engine stand-in (stubs/UnityEngine): Light, as 046_ResFactoryDemoPlugin adds one. Nothing is lit;
// the light keeps its settings as data.
namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public partial class Light : Behaviour
    {
        // Serialized fields, so that Instantiate copies a light prefab's type and colour (as the engine does).
        [SerializeField] private LightType m_Type;
        [SerializeField] private Color m_Color;
        public LightType type { get { return m_Type; } set { m_Type = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
