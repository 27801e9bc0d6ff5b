/*
 * Turns the generator's draw batches into CanvasRenderer output. PuppetRoot creates a stretched
 * "Puppets" child with a PuppetManager on first use. Display walks the batches and reuses pooled
 * puppet and mesh pairs by position, creating a new pair only when the pool runs out. It fills
 * each mesh with scaled quads and gives the puppet a material from manager.GetModifiedMaterial.
 * Puppets past the number used are cleared and deactivated, not destroyed, so later calls reuse
 * them. The meshes belong to this component and are destroyed in OnDestroy.
 */
using System.Collections.Generic;
using RichText.Core.Generator;
using RichText.Core.Rendering;
using UnityEngine;

namespace RichText.Core.Display
{
    /// <summary>
    /// The child a rich text draws through: under its puppet root, one puppet (a CanvasRenderer) per draw batch, each
    /// given a mesh of that batch's quads in local units, its material and texture. Puppets not needed are switched off.
    /// With Clip, each puppet clips to the display's rect.
    /// </summary>
    public class TextDisplay : MonoBehaviour
    {
        private RectTransform _puppetRoot;
        /// <summary>
        /// _puppets and _meshes are parallel lists: index i pairs a renderer with its mesh. Both
        /// only grow.
        /// </summary>
        private readonly List<CanvasRenderer> _puppets = new List<CanvasRenderer>();
        private readonly List<Mesh> _meshes = new List<Mesh>();

        public bool Clip { get; set; }

        public RectTransform rectTransform => transform as RectTransform;

        public RectTransform PuppetRoot
        {
            get
            {
                if (_puppetRoot != null) return _puppetRoot;
                var go = new GameObject("Puppets", typeof(RectTransform), typeof(PuppetManager));
                _puppetRoot = go.GetComponent<RectTransform>();
                _puppetRoot.SetParent(transform, false);
                // Stretch anchors with zero offsets make the root fill the display's rect.
                _puppetRoot.anchorMin = Vector2.zero;
                _puppetRoot.anchorMax = Vector2.one;
                _puppetRoot.offsetMin = Vector2.zero;
                _puppetRoot.offsetMax = Vector2.zero;
                return _puppetRoot;
            }
        }

        public static TextDisplay Create()
        {
            var go = new GameObject("TextDisplay", typeof(RectTransform));
            return go.AddComponent<TextDisplay>();
        }

        /// <summary>Shows the batches; vertex positions are pixels, divided by pixelsPerUnit into local units.</summary>
        public void Display(List<UIVertexs> verts, float pixelsPerUnit)
        {
            var root = PuppetRoot;
            var manager = root.GetComponent<PuppetManager>();
            // With pixelsPerUnit 2, a position of (100, 40) becomes (50, 20). Zero or negative
            // values keep positions as they are.
            var scale = pixelsPerUnit > 0 ? 1f / pixelsPerUnit : 1f;
            var shown = 0;
            for (var b = 0; b < verts.Count; b++)
            {
                var batch = verts[b];
                // Empty batches take no puppet, so puppet indices count only the batches actually
                // shown.
                if (batch.Vertexs.Count == 0) continue;
                if (shown == _puppets.Count)
                {
                    var go = new GameObject("Puppet" + shown, typeof(RectTransform), typeof(CanvasRenderer));
                    go.transform.SetParent(root, false);
                    _puppets.Add(go.GetComponent<CanvasRenderer>());
                    _meshes.Add(new Mesh());
                }
                var puppet = _puppets[shown];
                var mesh = _meshes[shown];
                FillMesh(mesh, batch.Vertexs, scale);
                puppet.gameObject.SetActive(true);
                puppet.SetMesh(mesh);
                // A batch with no material falls back to Graphic.defaultGraphicMaterial.
                puppet.SetMaterial(manager.GetModifiedMaterial(batch.Mat != null ? batch.Mat : UnityEngine.UI.Graphic.defaultGraphicMaterial), batch.MainTexture);
                // The clip rect is the display's rect at this call, so a resize needs another
                // Display to move the clip.
                if (Clip) puppet.EnableRectClipping(rectTransform.rect);
                else puppet.DisableRectClipping();
                shown++;
            }
            for (var i = shown; i < _puppets.Count; i++)
            {
                // Clear removes the mesh and material from the renderer before it is hidden for
                // reuse.
                _puppets[i].Clear();
                _puppets[i].gameObject.SetActive(false);
            }
        }

        private static void FillMesh(Mesh mesh, List<UIVertex> vertexs, float scale)
        {
            var positions = new List<Vector3>(vertexs.Count);
            var colors = new List<Color32>(vertexs.Count);
            var uvs = new List<Vector2>(vertexs.Count);
            var triangles = new List<int>(vertexs.Count / 4 * 6);
            for (var i = 0; i < vertexs.Count; i++)
            {
                positions.Add(vertexs[i].position * scale);
                colors.Add(vertexs[i].color);
                uvs.Add(vertexs[i].uv0);
            }
            // Each full group of four vertices becomes two triangles, (q, q+1, q+2) and (q+2, q+3,
            // q). With 10 vertices, quads start at 0 and 4, and vertices 8 and 9 get no triangles.
            for (var q = 0; q + 3 < vertexs.Count; q += 4)
            {
                triangles.Add(q); triangles.Add(q + 1); triangles.Add(q + 2);
                triangles.Add(q + 2); triangles.Add(q + 3); triangles.Add(q);
            }
            // Clearing first drops the old triangles, which could index past a smaller new vertex
            // list.
            mesh.Clear();
            mesh.SetVertices(positions);
            mesh.SetColors(colors);
            mesh.SetUVs(0, uvs);
            mesh.SetTriangles(triangles, 0);
        }

        private void OnDestroy()
        {
            // Meshes made with new Mesh are not freed with the GameObject, so they are destroyed
            // here.
            for (var i = 0; i < _meshes.Count; i++) Destroy(_meshes[i]);
        }
    }
}
