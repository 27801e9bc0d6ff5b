/*
 * Drives a dig brush on height-map terrain, set up like the build brush but with the Dig action
 * type and a delete command. DoBrush depends on Init having run, because the action type it passes
 * is read back from the Builder singleton.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class DigHeightMapBrush : Brush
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
            int textureIndex = MaterialMgr.Instance.m_nCurTextureIndex;
            // Digging still requires a material index: -1 stops the call, and any other value is
            // handed to the action with the brush size and shape.
            if (textureIndex == -1) return;

            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();
           
            ActionDataBase action = new ActionDataHeightMap (
                WorldRecorder.Instance,
                v3iPosFloor,
                v3Brush,
                textureIndex,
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
