// Part of the Unity engine stand-in (stubs/UnityEngine): Renderer.material, the renderer's own material (made on first
// use), as 121_SmashPlayer puts video frames on a render target's mainTexture. Nothing is drawn.
namespace UnityEngine
{
    public partial class Renderer
    {
        Material m_Material;

        public Material material
        {
            get { return m_Material ?? (m_Material = new Material(Shader.Find("Standard"))); }
            set { m_Material = value; }
        }
    }
}
