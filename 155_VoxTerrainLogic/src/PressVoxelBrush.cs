/*
 * Drives a press brush on voxel terrain. Init picks the default mesh and then the cube shape, sets
 * the press action type with a replace command, and sets the material index to 0.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class PressVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetDefaultMesh();
            BrushManager.Instance.SetShape(BrushShape.Cube);
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Press;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Material;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Replace;

            //刷的时候没选材质，默认使用第一个
            MaterialMgr.Instance.m_nCurTextureIndex = 0;
        }

        public override void DoBrush(Vector3i v3iPosFloor)
        {
            // DoBrush reads the material index directly, without ApplyTextureByID, and a -1 index
            // ends the call. It passes no raycast hits to the ActionDataVoxel it runs.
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
            action.Do(TerrainMap.GetInstance());
        }
    }
} //VoxTerrainLogic
