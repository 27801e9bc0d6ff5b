/*
 * Drives a build brush on voxel terrain. Init puts the shared Builder into brush mode with a
 * build/add action and a cube shape. DoBrush turns the current material, brush size, shape,
 * raycast hits and a frame-scaled strength into an ActionDataVoxel, which it applies to the
 * terrain map.
 */
using VoxelTerrainCore;
using UnityEngine;

namespace VoxTerrainLogic
{
    public class BuildVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetShape(BrushShape.Cube);
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Build;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Planar;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Add;
        }

        public override void DoBrush(Vector3i v3iPosFloor)
        {
            MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
            int blockID = MaterialMgr.Instance.m_nCurTextureIndex;
            // A material index of -1 after applying the Builder's texture ID ends the stroke
            // before any action is made.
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
            action.Do(TerrainMap.GetInstance());
        }
    }
} //VoxTerrainLogic
