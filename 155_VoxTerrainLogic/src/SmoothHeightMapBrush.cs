/*
 * Drives a smooth brush on height-map terrain. DoBrush builds a HeightMapTerrainSmoothBrushImpl
 * from the position and brush size. It applies it to the height-map terrain with the world
 * recorder, using Strength times Time.deltaTime as the weight.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class SmoothHeightMapBrush : Brush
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
            // The index only decides whether to go on: -1 stops the call, and the smoothing itself
            // receives no material.
            if (MaterialMgr.Instance.m_nCurTextureIndex == -1) return;

            float weight = Builder.Instance.Strength * Time.deltaTime;
            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();
            HeightMapTerrainBrushImpl brush = new HeightMapTerrainSmoothBrushImpl(
                                                        v3iPosFloor,
                                                        v3Brush
                                                        );
            brush.DoBrush(
                TerrainMap.GetInstance<HeightMapTerrain>(),
                WorldRecorder.Instance,
                weight
            );
        }
    }
} //VoxTerrainLogic
