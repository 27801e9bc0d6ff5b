/*
 * Drives a pull brush on voxel terrain. Init sets the Pull action type, a replace command and
 * material index 0. DoBrush wraps that index, the brush size, the shape and Strength times
 * Time.deltaTime in an ActionDataVoxel.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class PullVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetDefaultMesh();
            BrushManager.Instance.SetShape(BrushShape.Cube);
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Pull;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Material;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Replace;

            //刷的时候没选材质，默认使用第一个
            MaterialMgr.Instance.m_nCurTextureIndex = 0;
        }

        public override void DoBrush(Vector3i v3iPosFloor)
        {
            int blockID = MaterialMgr.Instance.m_nCurTextureIndex;
            // Init leaves the index at 0, so this guard only fires if something sets it to -1
            // afterwards.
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
