/*
 * Drives a dig brush on voxel terrain. Init sets the Builder's Dig action type and delete command
 * with a cube brush. Every DoBrush call wraps the current material, brush size, shape and raycast
 * hits in an ActionDataVoxel that runs on the terrain map.
 */
using VoxelTerrainCore;
using UnityEngine;

namespace VoxTerrainLogic
{
    public class DigVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetShape(BrushShape.Cube);
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Dig;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Planar;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Delete;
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
            // The hit data is set on the action after construction and before Do, so Do sees the
            // Builder's current raycast results.
            action.m_firstRaycastHit = Builder.Instance.m_firstRaycastHit;
            action.m_hitPos = Builder.Instance.m_hitPos;
            action.Do(TerrainMap.GetInstance());
        }
    }
} //VoxTerrainLogic
