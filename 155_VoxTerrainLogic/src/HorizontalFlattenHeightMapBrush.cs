/*
 * Drives a horizontal flatten brush on height-map terrain. The preview is always drawn facing up.
 * DoBrush adds the brush height from BrushManager to the usual material, size, shape, strength and
 * raycast data in an ActionDataHeightMap, then runs it on the terrain map.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class HorizontalFlattenHeightMapBrush : Brush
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
        /// Ignores v3Direction and shows the brush with Vector3.up, so the preview stays level
        /// whatever the surface normal under the cursor.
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
            // The brush height is read on every call, so a change during a stroke takes effect on
            // the next call.
            action.m_brushHeight = BrushManager.Instance.GetBrushHeight();
            action.Do(TerrainMap.GetInstance());
        }
    }
} //VoxTerrainLogic
