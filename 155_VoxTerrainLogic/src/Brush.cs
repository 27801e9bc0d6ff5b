/*
 * Base for terrain brushes: Init prepares editor state, DoBrush applies an edit at a voxel cell,
 * and ShowBrush places and orients the shared Brush3D preview.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public  abstract class Brush 
    {
        public abstract void Init();
        public abstract void DoBrush(Vector3i v3iPosFloor);
        public virtual void ShowBrush(Vector3 v3Point, Vector3 v3Direction)
        {
            BrushManager.Instance.Brush3D.Show(v3Point);
            BrushManager.Instance.Brush3D.SetBrushUp(v3Direction);
        }
    }
}
