/*
 * Drives a horizontal flatten brush on voxel terrain. Init sets the Horizontal action type and an
 * alter command with a cube brush, and ShowBrush keeps the preview upright. DoBrush builds an
 * ActionDataVoxel that carries the current brush height besides the material, size, shape,
 * strength and hits.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class HorizontalFlattenVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetShape(BrushShape.Cube);
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Horizontal;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Horizontal;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Alter;
        }

        /// <summary>
        /// The incoming direction is dropped in favour of Vector3.up, which keeps the preview
        /// horizontal on slopes.
        /// </summary>
        public override void ShowBrush(Vector3 v3Point, Vector3 v3Direction)
        {
            BrushManager.Instance.ShowBrush(v3Point, Vector3.up);
        }

        public override void DoBrush(Vector3i v3iPosFloor)
        {
            MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
            int blockID = MaterialMgr.Instance.m_nCurTextureIndex;
            if (blockID == -1) return;

            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();
        

            ActionDataBase action = new ActionDataVoxel (
                WorldRecorder.Instance,
                v3iPosFloor,
                v3Brush,
                blockID,
                Builder.Instance.ActionType,
                Builder.Instance.brush3D.Shape,
                Builder.Instance.Strength * Time.deltaTime
            );
            action.m_firstRaycastHit = Builder.Instance.m_firstRaycastHit;
            action.m_hitPos = Builder.Instance.m_hitPos;
            // Set before Do so the action has the brush height when it runs.
            action.m_brushHeight = BrushManager.Instance.GetBrushHeight();
            action.Do(TerrainMap.GetInstance());
        }
    }
} //VoxTerrainLogic
