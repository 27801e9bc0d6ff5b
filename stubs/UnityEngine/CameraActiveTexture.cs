// Part of the Unity engine stand-in: Camera.activeTexture, the texture the camera renders into (its target
// texture; nothing is drawn).
namespace UnityEngine
{
    public partial class Camera
    {
        public RenderTexture activeTexture { get { return targetTexture; } }
    }
}
