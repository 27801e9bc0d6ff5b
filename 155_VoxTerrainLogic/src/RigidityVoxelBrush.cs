/*
 * Drives a rigidity brush on voxel terrain by calling a VoxelTerrainRigidityBrushImpl directly.
 * That object is built from the position, the Builder's hit position, the brush size and the
 * normal of the current raycast hit.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class RigidityVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetMeshByName(BrushShape.Cube);
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Dig;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Rigidity;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Alter;
        }

        public override void DoBrush(Vector3i v3iPosFloor)
        {
            MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
            int textureIndex = MaterialMgr.Instance.m_nCurTextureIndex;
            if (textureIndex == -1) return;

            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();

            VoxelTerrainBrushImpl brush = new VoxelTerrainRigidityBrushImpl(
                                                        v3iPosFloor,
                                                        Builder.Instance.m_hitPos,
                                                        v3Brush,
                                                        Builder.Instance.m_raycastHit.normal);

            // The weight is a tenth of the frame-scaled strength: Strength 2 with a 0.02 s frame
            // gives 2 × 0.02 / 10 = 0.004. The material index goes in as the last argument.
            brush.DoBrush(
                TerrainMap.GetInstance<VoxelTerrain>(),
                WorldRecorder.Instance,
                Builder.Instance.Strength * Time.deltaTime / 10.0f,
                textureIndex
            );
        }
    }
} //VoxTerrainLogic
