/*
 * Material painting brush for voxel terrain. Init switches the Builder into brush mode with a
 * paint and replace material command. DoBrush applies the Builder's current terrain texture at a
 * cell in one of three ways, plain painting, scattering random decorations or clearing them,
 * chosen by flags set through SetRandomDecAble and SetIsClear. Decorations placed by the core
 * brush are reported back by guid and registered on the TerrainMap.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{

    public class MaterialVoxelBrush : Brush
    {
        private bool isRandomDec = false;   //默认不随机分布
        private bool isClearRandomDec = false;  //默认不清除随机分布
        public override void Init()
        {
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Paint;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Material;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Replace;
            MaterialMgr.Instance.m_nCurTextureIndex = 0;
        }
        public override void DoBrush(Vector3i v3iPosFloor)
        {
            MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);

            int nTextureIndex = MaterialMgr.Instance.m_nCurTextureIndex;
            if (nTextureIndex == -1) // 纹理ID不合法
            {
                return;
            }

            // 模块块数目检查 提前检测并且退出（节约后续循环）
            System.Collections.Generic.List<int> matList = TerrainMap.GetInstance().GetAllTexList();
            // The material cap applies only to a texture not yet on the map; repainting with a
            // texture already in use is always allowed.
            if (!matList.Contains(nTextureIndex))
            {
                int limitCount = BrushData.Instance.MatLimitCount;
                // Blocks when the map already holds limitCount distinct textures and MatCountLimit
                // is false; e.g. a limit of 8 with 8 textures in use rejects a ninth.
                if (matList.Count >= limitCount && !BrushData.Instance.MatCountLimit)
                {
                    NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_ExceedMaterialCount);
                    WorldRecorder.Instance.CancelDragAction();       //做一次取消不然会造成action有但是没有在笔刷过程中绘制上
                    return;
                }
            }
            // Size comes from the preview; for an axis cylinder its Y is the brush height instead
            // of the size.
            Vector3 bscale = BrushManager.Instance.GetCurBrushSize();
            if (!isRandomDec)
            {
                var brush = new VoxelTerrainMaterialBrushImpl(v3iPosFloor, bscale, BrushManager.Instance.GetBrushShape());
                // Plain painting passes true as the last DoBrush argument, while both decoration
                // paths pass false.
                brush.DoBrush(TerrainMap.GetInstance<VoxelTerrain>(), WorldRecorder.Instance, nTextureIndex, true);
            }
            else
            {
                //反向包围盒
                Bounds bounds = BrushManager.Instance.Brush3D.brushRenderer.bounds;
                // Widens the preview's bounds by one unit per side on each axis, e.g. extents (2,
                // 0.1, 2) become (3, 1.1, 3), before the decoration brush gets them.
                bounds.extents = new Vector3(bounds.extents.x + 1, bounds.extents.y + 1, bounds.extents.z + 1);
                if (!isClearRandomDec)
                {
                    // The command action is set per stroke: Replace when scattering, Delete when
                    // clearing.
                    Builder.Instance.CurAction = EM_CommandAction.eCA_Replace;
                    var brush = new VoxelTerrainMaterialRaDecorateImpl(v3iPosFloor, bscale, BrushManager.Instance.GetBrushShape(),
                        Builder.Instance.m_hitPos, Builder.Instance.m_firstRaycastHit, Builder.Instance.RandomPlaceDecoration.GetPlaceInfos(), bounds);
                    brush._OnPlaceRandomDecorationCallBack += (string guid) =>
                    {
                        MaterialDecorateCallback(guid);
                    };

                    brush.DoBrush(TerrainMap.GetInstance<VoxelTerrain>(), WorldRecorder.Instance, nTextureIndex, false);
                }
                else
                {
                    Builder.Instance.CurAction = EM_CommandAction.eCA_Delete;
                    var brush = new VoxelTerrainMaterialClearDecorateImpl(v3iPosFloor, bscale, BrushManager.Instance.GetBrushShape(),
                        Builder.Instance.m_hitPos, Builder.Instance.m_firstRaycastHit, Builder.Instance.RandomPlaceDecoration.GetPlaceInfos(), bounds);
                    brush._OnPlaceRandomDecorationCallBack += (string guid) =>
                    {
                        MaterialDecorateCallback(guid);
                    };

                    brush.DoBrush(TerrainMap.GetInstance<VoxelTerrain>(), WorldRecorder.Instance, nTextureIndex, false);
                }

            }

        }
        /// <summary>
        /// Looks for the Builder's random-decoration entry with this guid; if the map has not used
        /// that guid yet it registers it and returns, otherwise it stops at the first matching
        /// entry for which StickUsedDecorationByGuid returns true.
        /// </summary>
        private void MaterialDecorateCallback(string guid)
        {
            foreach (var d in Builder.Instance.GetRandomDecDatas())
            {
                if (guid == d.guid)
                {
                    if (!TerrainMap.GetInstance().IsAllreadyInUsed(d.guid))
                    {
                        TerrainMap.GetInstance().AddUsedDecoration(d.guid, d.jsonGuid, d.name, d.type, false);
                        return;
                    }
                    if (TerrainMap.GetInstance().StickUsedDecorationByGuid(d.guid))
                    {
                        break;
                    }
                }
            }
        }

      
        public void SetRandomDecAble(bool able)
        {
            isRandomDec = able;
            // Also passes the state to the Builder, while SetIsClear only sets the local flag.
            Builder.Instance.SetRandomDecState(able);
        }

        /// <summary>
        /// 设置是否清除随机分布
        /// </summary>
        /// <param name="able"></param>
        public void SetIsClear(bool able)
        {
            isClearRandomDec = able;
        }
    }
}
