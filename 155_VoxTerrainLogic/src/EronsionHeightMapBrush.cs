/*
 * Drives an erosion brush on height-map terrain using the default brush mesh. DoBrush moves the
 * brush position to the height of the first raycast hit. It then passes the Builder's raycast
 * hits, angle and texture into an ActionDataHeightMap, along with the usual size, shape and
 * frame-scaled strength.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class EronsionHeightMapBrush : Brush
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
            // Keeps x and z from the given position but takes y from the first hit. Given (5, 9,
            // 7) and a first hit mapped to block y 3, the action starts at (5, 3, 7).
            Vector3i floor = new Vector3i(v3iPosFloor.x, posY.y, v3iPosFloor.z);

            Texture2D tex = Builder.Instance.tex as Texture2D;
            ActionDataBase action = new ActionDataHeightMap (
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
