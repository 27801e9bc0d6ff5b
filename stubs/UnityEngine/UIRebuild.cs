// Part of the Unity engine stand-in: the canvas's graphic rebuild. A graphic whose vertices or material are dirtied (and any
// element registered for a graphic rebuild) is rebuilt once at the end of the frame, after layout: Rebuild(PreRender) then
// Rebuild(LatePreRender), as Unity's canvas update does; a dirty graphic repopulates its mesh (OnPopulateMesh). The dirty
// callbacks run when a graphic is dirtied. CanvasRenderer keeps the mesh, material and texture it is given; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public partial class CanvasUpdateRegistry
    {
        static readonly List<ICanvasElement> s_GraphicQueue = new List<ICanvasElement>();
        static bool s_RebuildingGraphics;

        static bool QueueGraphic(ICanvasElement element)
        {
            if (element == null || s_GraphicQueue.Contains(element)) return false;
            s_GraphicQueue.Add(element);
            return true;
        }

        /// <summary>Rebuilds the queued elements (registrations made meanwhile wait for the next frame).</summary>
        internal static void PerformGraphicUpdate()
        {
            if (s_GraphicQueue.Count == 0) return;
            var elements = s_GraphicQueue.ToArray();
            s_GraphicQueue.Clear();
            s_RebuildingGraphics = true;
            try
            {
                foreach (var update in new[] { CanvasUpdate.PreRender, CanvasUpdate.LatePreRender })
                    foreach (var e in elements)
                    {
                        if (e == null || e.IsDestroyed()) continue;
                        try { e.Rebuild(update); } catch (Exception ex) { Debug.LogException(ex); }
                    }
                foreach (var e in elements)
                    if (e != null && !e.IsDestroyed()) e.GraphicUpdateComplete();
            }
            finally { s_RebuildingGraphics = false; }
        }
    }

    public abstract partial class Graphic
    {
        bool m_VertsDirty, m_MaterialDirty;
        Action m_OnDirtyVertsCallback, m_OnDirtyMaterialCallback;

        public void RegisterDirtyVerticesCallback(Action action) { m_OnDirtyVertsCallback += action; }
        public void UnregisterDirtyVerticesCallback(Action action) { m_OnDirtyVertsCallback -= action; }
        public void RegisterDirtyMaterialCallback(Action action) { m_OnDirtyMaterialCallback += action; }
        public void UnregisterDirtyMaterialCallback(Action action) { m_OnDirtyMaterialCallback -= action; }

        void MarkVerticesDirty()
        {
            if (!IsActive()) return;
            m_VertsDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            if (m_OnDirtyVertsCallback != null) m_OnDirtyVertsCallback();
        }
        void MarkMaterialDirty()
        {
            if (!IsActive()) return;
            m_MaterialDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            if (m_OnDirtyMaterialCallback != null) m_OnDirtyMaterialCallback();
        }
        void RebuildDirty(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty) { m_VertsDirty = false; UpdateGeometry(); }
            if (m_MaterialDirty) { m_MaterialDirty = false; UpdateMaterial(); }
        }
    }

    public partial class VertexHelper
    {
        /// <summary>Puts the collected vertices and triangles into the mesh.</summary>
        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            var positions = new Vector3[m_Verts.Count];
            var colors = new Color32[m_Verts.Count];
            var uvs = new Vector2[m_Verts.Count];
            for (int i = 0; i < m_Verts.Count; i++) { positions[i] = m_Verts[i].position; colors[i] = m_Verts[i].color; uvs[i] = m_Verts[i].uv0; }
            mesh.vertices = positions;
            mesh.colors32 = colors;
            mesh.uv = uvs;
            mesh.triangles = m_Indices.ToArray();
        }
    }
}

namespace UnityEngine
{
    public sealed partial class CanvasRenderer
    {
        Mesh m_Mesh;
        Material m_Material;
        Texture m_Texture;
        public void SetMesh(Mesh mesh) { m_Mesh = mesh; }
        public Mesh GetMesh() { return m_Mesh; }
        public void SetMaterial(Material material, Texture texture) { m_Material = material; m_Texture = texture; }
        public Material GetMaterial() { return m_Material; }
    }
}
