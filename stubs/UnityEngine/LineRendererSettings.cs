// Part of the Unity engine stand-in (stubs/UnityEngine): LineRenderer's width, colour and space settings, as 131's
// guide line sets them. Kept as data; nothing is drawn.
namespace UnityEngine
{
    public partial class LineRenderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;
        public bool useWorldSpace = true;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }
}
