// Part of the Unity engine stand-in: as Unity's Graphic does after OnPopulateMesh, the populated vertices go to the
// object's CanvasRenderer (CanvasRenderer.GetMesh then holds what the graphic would draw). Nothing is drawn.
namespace UnityEngine.UI
{
    public abstract partial class Graphic
    {
        Mesh m_KeptMesh;

        void KeepMesh(VertexHelper vh)
        {
            var renderer = GetComponent<CanvasRenderer>();
            if (renderer == null) return;
            if (m_KeptMesh == null) m_KeptMesh = new Mesh();
            vh.FillMesh(m_KeptMesh);
            renderer.SetMesh(m_KeptMesh);
        }
    }
}
