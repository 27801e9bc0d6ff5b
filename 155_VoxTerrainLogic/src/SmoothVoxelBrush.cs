/*
 * Drives a smooth brush on voxel terrain by calling a VoxelTerrainSmoothBrushImpl. That object is
 * built from the position, the Builder's hit position and the brush size, and is passed the
 * material index and a reduced weight.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class SmoothVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetShape(BrushShape.Cube);
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Dig;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Smooth;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Alter;
        }

        public override void DoBrush(Vector3i v3iPosFloor)
        {
            MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
            int textureIndex = MaterialMgr.Instance.m_nCurTextureIndex;
            if (textureIndex == -1) return;

            // m_hitPos is read at call time, so the brush uses the Builder's latest hit.
            VoxelTerrainBrushImpl brush = new VoxelTerrainSmoothBrushImpl(
                                                      v3iPosFloor,
                                                      Builder.Instance.m_hitPos,
                                                      BrushManager.Instance.GetCurBrushSize()
                                                      );

            // The weight is the frame-scaled strength divided by 10: Strength 5 with a 0.02 s
            // frame gives 0.01.
            brush.DoBrush(
                TerrainMap.GetInstance<VoxelTerrain>(),
                WorldRecorder.Instance,
                Builder.Instance.Strength * Time.deltaTime / 10.0f,
                textureIndex
            );
        }
    }
} //VoxTerrainLogic
