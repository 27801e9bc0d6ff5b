/*
 * Drives a roughen brush on voxel terrain. Init sets the roughen source with an alter command and
 * sets CloseBuilder to false. DoBrush runs a VoxelTerrainRoughenBrushImpl over the brush-sized
 * area at the given position.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class RoughenVoxelBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetShape(BrushShape.Cube);
            BrushManager.Instance.SetDefaultMesh();
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Roughen;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Roughen;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Alter;
            Builder.Instance.CloseBuilder = false;
        }

        public override void DoBrush(Vector3i v3iPosFloor)
        {
            MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
            int textureIndex = MaterialMgr.Instance.m_nCurTextureIndex;
            if (textureIndex == -1) return;

            VoxelTerrainBrushImpl brush = new VoxelTerrainRoughenBrushImpl(
                    v3iPosFloor,
                    BrushManager.Instance.GetCurBrushSize()
                );

            // Unlike the height-map roughen brush, this weight is scaled by Time.deltaTime, and
            // the material index is passed through.
            brush.DoBrush(
                TerrainMap.GetInstance<VoxelTerrain>(),
                WorldRecorder.Instance,
                Builder.Instance.Strength * Time.deltaTime,
                textureIndex
            );
        }
    }
} //VoxTerrainLogic
