/*
 * Drives an erosion brush on voxel terrain; Init selects the default mesh and the erosion source
 * with an alter command. Each DoBrush pins the vertical position to the first raycast hit. It then
 * builds an ActionDataVoxel that also carries the current hit, angle and texture taken from the
 * Builder.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class EronsionVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetDefaultMesh();
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Erosion;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Erosion;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Alter;
        }

        public override void DoBrush(Vector3i v3iPosFloor)
        {
            MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
            int blockID = MaterialMgr.Instance.m_nCurTextureIndex;
            if (blockID == -1) return;

            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();
      
            Vector3i posY = VoxelMap.WorldPosToBlockPosFloor(Builder.Instance.m_firstRaycastHit.point);
            // Only y comes from the first hit; x and z stay those of v3iPosFloor.
            Vector3i floor = new Vector3i(v3iPosFloor.x, posY.y, v3iPosFloor.z);

            // The as-cast gives null rather than an exception when Builder.Instance.tex is not a
            // Texture2D, and the action then receives that null.
            Texture2D tex = Builder.Instance.tex as Texture2D;
            ActionDataBase action = new ActionDataVoxel (
                WorldRecorder.Instance,
                floor,
                v3Brush,
                blockID,
                Builder.Instance.ActionType,
                Builder.Instance.brush3D.Shape, 
                Builder.Instance.Strength * Time.deltaTime
            )
            {
                m_hitPos = Builder.Instance.m_hitPos,
                m_firstRaycastHit = Builder.Instance.m_firstRaycastHit,
                m_raycastHit = Builder.Instance.m_raycastHit,
                angle = Builder.Instance.angle,
                texture = tex,
            };
            action.Do(TerrainMap.GetInstance());
        }
    }
} //VoxTerrainLogic
