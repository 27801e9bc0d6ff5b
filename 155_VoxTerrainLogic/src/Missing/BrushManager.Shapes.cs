using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    // The brush shape and outline mesh choices the brushes make in Init, and the cursor placing in ShowBrush.
    public partial class BrushManager
    {
        /// <summary>The outline mesh of each shape: the sphere's, the cube's, and the free (default) one.</summary>
        private static string MeshNameOf(BrushShape shape)
        {
            return shape == BrushShape.Cube ? "brush02" : shape == BrushShape.Sphere ? "brush01" : "brush14";
        }

        /// <summary>Sets the cursor's shape and shows its outline mesh.</summary>
        public void SetShape(BrushShape shape)
        {
            if (_brush3D != null) _brush3D.Shape = shape;
            SetMeshByName(shape);
        }

        public void SetMeshByName(BrushShape shape)
        {
            Mesh mesh;
            if (meshDic.TryGetValue(MeshNameOf(shape), out mesh)) CurBrushMesh = mesh;
            ShowChangeBrush();
        }

        /// <summary>The free brush's outline (brush14), whatever the shape.</summary>
        public void SetDefaultMesh()
        {
            Mesh mesh;
            if (meshDic.TryGetValue("brush14", out mesh)) CurBrushMesh = mesh;
            ShowChangeBrush();
        }

        public void ShowBrush(Vector3 point, Vector3 up)
        {
            if (_brush3D == null) return;
            _brush3D.Show(point);
            _brush3D.SetBrushUp(up);
        }

        public Texture GetRoughenTexture()
        {
            return BrushHelper.GetRoughenTexture();
        }
    }

    // The erosion stamp and its turn that the erosion brushes hand to the terrain.
    public partial class Builder
    {
        public Texture tex;
        public float angle;
    }
}
