/*
 * Drives a press brush on height-map terrain with a material-source replace command. Unlike most
 * brushes here, DoBrush does not apply the Builder's texture ID. It uses whatever material index
 * is current, which Init resets to 0.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class PressHeightMapBrush : Brush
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
            // The index stays 0 after Init unless other code changes it, and -1 still stops the
            // stroke. No raycast data is set on this action.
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
            action.Do(TerrainMap.GetInstance());
        }
    }
} //VoxTerrainLogic
