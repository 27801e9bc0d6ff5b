// Part of the Unity engine stand-in: GL, immediate-mode drawing. Nothing is drawn: the calls keep the matrix stack depth
// and whether a primitive is open, so unbalanced use shows as an error as it would in Unity.
namespace UnityEngine
{
    public sealed class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1, LINE_STRIP = 2;

        static int s_Depth;
        static bool s_Open;

        public static void PushMatrix() { s_Depth++; }
        public static void PopMatrix()
        {
            if (s_Depth == 0) Debug.LogError("GL.PopMatrix: matrix stack empty");
            else s_Depth--;
        }
        public static void LoadOrtho() { }
        public static void Begin(int mode)
        {
            if (s_Open) Debug.LogError("GL.Begin: already inside Begin/End");
            s_Open = true;
        }
        public static void End()
        {
            if (!s_Open) Debug.LogError("GL.End: without Begin");
            s_Open = false;
        }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }
}
