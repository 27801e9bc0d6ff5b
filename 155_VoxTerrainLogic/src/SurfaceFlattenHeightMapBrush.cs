/*
 * Brush that edits the terrain surface with a height-map action while painting the currently
 * selected terrain texture. Init puts the shared Builder into brush mode with a sphere shape and
 * surface/alter command settings. ShowBrush places the preview, and DoBrush applies one stroke
 * step at a voxel position.
 */
using UnityEngine;

namespace VoxTerrainLogic
{
    public class SurfaceFlattenHeightMapBrush : Brush
    {
        public override void Init()
        {
            BrushManager.Instance.SetShape(VoxelTerrainCore.BrushShape.Sphere);
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = VoxelTerrainCore.ActionDataType.Surface;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Surface;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Alter;
        }

        /// <summary>
        /// While the left button is held, the preview is oriented to the normal of the first
        /// raycast hit instead of the current direction, so its orientation stays fixed for the
        /// whole stroke.
        /// </summary>
        public override void ShowBrush(Vector3 v3Point, Vector3 v3Direction)
        {
            // 鼠标左键按下的情况下
            if (Input.GetMouseButton(0))
            {
                // 初始化和显示预览模型位置，大小，朝向
                BrushManager.Instance.ShowBrush(v3Point, Builder.Instance.m_firstRaycastHit.normal);
                return;
            }
            // 初始化和显示预览模型位置，大小，朝向
            BrushManager.Instance.ShowBrush(v3Point, v3Direction);
        }

        /// <summary>
        /// The texture ID has to be applied first, because the material index read next comes from
        /// MaterialMgr's current texture; an index of -1 means nothing is selected, so no action is
        /// built.
        /// </summary>
        public override void DoBrush(VoxelTerrainCore.Vector3i v3iPosFloor)
        {
            // 刷材质临时处理
           VoxelTerrainCore.MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
           
            // 是否刷材质
            int nMaterialIndex = VoxelTerrainCore.MaterialMgr.Instance.m_nCurTextureIndex;
            
            // 选择材质为空
            if (nMaterialIndex == -1)
            {
                return;
            }
            
            Vector3 v3BrushSize = BrushManager.Instance.GetCurBrushSize();
            
            // Strength is scaled by Time.deltaTime so that calls made each frame change the
            // terrain at a rate per second rather than per frame.
            VoxelTerrainCore.ActionDataBase action = new VoxelTerrainCore.ActionDataHeightMap(WorldRecorder.Instance, v3iPosFloor, v3BrushSize, nMaterialIndex, Builder.Instance.ActionType,
                Builder.Instance.brush3D.Shape, Builder.Instance.Strength * Time.deltaTime);
            action.m_hitPos = Builder.Instance.m_hitPos;
            action.m_firstRaycastHit = Builder.Instance.m_firstRaycastHit;
            action.m_brushHeight = BrushManager.Instance.GetBrushHeight();
            action.Do(VoxelTerrainCore.TerrainMap.GetInstance());       
        }


    }
}
