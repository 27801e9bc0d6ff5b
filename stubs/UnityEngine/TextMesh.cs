// Part of the Unity engine stand-in: TextMesh (3D text) keeps the text it would draw and its z offset.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; }
        public float offsetZ { get; set; }
    }
}
