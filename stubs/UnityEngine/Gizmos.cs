// Part of the Unity engine stand-in: Gizmos, the editor's scene-view drawing. There is no scene view: calls keep the colour and
// matrix and draw nothing.
namespace UnityEngine
{
    public sealed partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
