/*
 * Drives a surface flatten brush on voxel terrain, and ShowBrush orients the preview by mouse
 * state. DoBrush passes the material, brush size, shape, frame-scaled strength, both raycast
 * positions and the brush height to an ActionDataVoxel. It relies on Init having set the Surface
 * action type that the call reads back.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class SurfaceFlattenVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetShape(BrushShape.Cube);
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Surface;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Surface;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Alter;
        }

        public override void ShowBrush(Vector3 v3Point, Vector3 v3Direction)
        {
            // While the left mouse button is held, the preview aligns to the first raycast hit's
            // normal; otherwise it uses the direction passed in.
            if(Input.GetMouseButton(0))
            {
                BrushManager.Instance.ShowBrush(v3Point, Builder.Instance.m_firstRaycastHit.normal);
            }
            else
            {
                BrushManager.Instance.ShowBrush(v3Point, v3Direction);
            }
        }

        public override void DoBrush(Vector3i v3iPosFloor)
        {
            MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
            int textureIndex = MaterialMgr.Instance.m_nCurTextureIndex;
            if (textureIndex == -1) return;

            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();
    

            ActionDataBase action = new ActionDataVoxel (
                WorldRecorder.Instance,
                v3iPosFloor,
                v3Brush,
                textureIndex,
                Builder.Instance.ActionType,
                Builder.Instance.brush3D.Shape,
                Builder.Instance.Strength * Time.deltaTime
            );
            action.m_hitPos = Builder.Instance.m_hitPos;
            action.m_firstRaycastHit = Builder.Instance.m_firstRaycastHit;
            // The brush height is read fresh on each call before Do runs.
            action.m_brushHeight = BrushManager.Instance.GetBrushHeight();
            action.Do(TerrainMap.GetInstance());
        }
    }
} //VoxTerrainLogic
