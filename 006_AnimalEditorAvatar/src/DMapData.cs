using UnityEngine;

namespace AnimalEditor.Avatar
{
    /// <summary>
    /// A D-map: per-vertex offsets from a skin's base mesh to its fat (or thin) shape, with the
    /// normals' and tangents' offsets where the mesh has them (DmapUtility makes them, DmapMesh
    /// blends them in).
    /// </summary>
    public class DMapData : ScriptableObject
    {
        public Vector3[] vertexOffsetArray;
        public Vector3[] normalOffsetArray;
        public Vector3[] tangentOffsetArray;
    }

    /// <summary>A decal to draw into a texture: its image, its place and size in UV space (x, y, w, h) and its angle.</summary>
    public class TextureCombineInfo
    {
        public Texture texture;
        public Vector4 offset;
        public float angle;
    }
}
