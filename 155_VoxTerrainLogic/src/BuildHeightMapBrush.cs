/*
 * Drives a build brush on height-map terrain with a cube shape. Init writes the mode, action type,
 * source and action into the shared Builder singleton. Each DoBrush call reads that state back,
 * along with the current material, brush size and raycast hits, to build one ActionDataHeightMap
 * and run it on the terrain map.
 */
using VoxelTerrainCore;
using UnityEngine;

namespace VoxTerrainLogic
{
    public class BuildHeightMapBrush : Brush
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
            if (blockID == -1) return;

            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();

            // The weight is Strength times Time.deltaTime, so Strength 3 with a 0.02 s frame gives
            // 0.06 for this call.
            ActionDataBase action = new ActionDataHeightMap (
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
