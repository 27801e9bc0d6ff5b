// Part of the Unity engine stand-in: UnityEngine.GUIStyle, the immediate-mode GUI's style, holding its layout values
// with Unity's defaults. Nothing is drawn.
namespace UnityEngine
{
    public sealed partial class GUIStyle
    {
        public string name { get; set; } = "";
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }
        public bool isHeightDependantOnWidth { get { return fixedHeight == 0 && stretchWidth; } }
    }
}
