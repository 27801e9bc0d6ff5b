/*
 * Drives a rigidity brush on height-map terrain without the action-data path. DoBrush builds a
 * HeightMapTerrainRigidityBrushImpl from the position and brush size. It then calls that object's
 * DoBrush on the height-map terrain with the world recorder and a frame-scaled weight.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class RigidityHeightMapBrush : Brush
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
            // The material index only gates the stroke; the rigidity call itself takes no
            // material.
            if (textureIndex == -1) return;

            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();

            // Strength 2 with a 0.016 s frame gives a weight of 0.032.
            float weight = Builder.Instance.Strength * Time.deltaTime;

            HeightMapTerrainBrushImpl brush = new HeightMapTerrainRigidityBrushImpl(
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
