/*
 * Drives a roughen brush on height-map terrain, and Init also sets CloseBuilder to false. DoBrush
 * builds a HeightMapTerrainRoughenBrushImpl from the position, the brush size and BrushManager's
 * roughen texture, then runs it on the height-map terrain.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class RoughenHeightMapBrush : Brush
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
            if (MaterialMgr.Instance.m_nCurTextureIndex == -1) return;

            Texture2D tex = BrushManager.Instance.GetRoughenTexture() as Texture2D;
            Vector3 v3Brush = BrushManager.Instance.GetCurBrushSize();
            // This weight is not scaled by Time.deltaTime, so each call gets the same amount for a
            // given strength: Strength 2 gives 0.1 whatever the frame time.
            float weight = Builder.Instance.Strength * 0.05f;

            HeightMapTerrainBrushImpl brush = new HeightMapTerrainRoughenBrushImpl(
                    v3iPosFloor,
                    v3Brush,
                    tex
                );

            brush.DoBrush(
                TerrainMap.GetInstance<HeightMapTerrain>(),
                WorldRecorder.Instance,
                weight
            );
        }
    }
} //VoxTerrainLogic
