/*
 * Drives a pull brush on height-map terrain, configured like the press brush but with the Pull
 * action type. Init sets the material index to 0, and DoBrush reads that index as is without
 * applying the Builder's texture ID.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class PullHeightMapBrush : Brush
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
            if (blockID == -1) return;

            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();
            
            // Only position, size, material, action type, shape and a frame-scaled strength reach
            // this action; no raycast hit is attached before Do.
            ActionDataBase action = new ActionDataHeightMap (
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
