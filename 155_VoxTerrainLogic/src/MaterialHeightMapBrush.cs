/*
 * Terrain material brush for a height map terrain. Each DoBrush paints the current texture index
 * into the brushed area, or, when random decoration is on, places or clears random decorations
 * together with the paint. Init puts the shared Builder into brush mode with a material replace
 * action and resets the texture index. Before painting, a texture that the terrain does not use
 * yet is refused once the used texture count reaches the configured limit, unless the limit flag
 * is set. Placement reports each placed guid through a callback, which registers the decoration in
 * the terrain's used list or sticks it there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class MaterialHeightMapBrush : Brush
    {
        private bool isRandomDec;
        private bool isClearRandomDec;

        public override void Init()
        {
            Builder.Instance.EditModeType = EditMode.BrushMode;
            Builder.Instance.ActionType = ActionDataType.Paint;
            Builder.Instance.CurSource = EM_CommandSource.eCS_Material;
            Builder.Instance.CurAction = EM_CommandAction.eCA_Replace;
            MaterialMgr.Instance.m_nCurTextureIndex = 0;    // 新加对地表贴图的支持
        }

        /// <summary>
        /// Receives the floored voxel position under the brush.
        /// </summary>
        public override void DoBrush(Vector3i v3iPosFloor)
        {
            // The index is read after ApplyTextureByID; a value of -1 ends the stroke with nothing
            // painted.
            MaterialMgr.Instance.ApplyTextureByID(Builder.Instance.CurrTerraTextureID);
            int nCurIndex = MaterialMgr.Instance.m_nCurTextureIndex;
            
			if( nCurIndex == -1)    // 如果贴图有问题，直接返回
			{
				return;
			}

            // 地表纹理贴图数量提示
            List<int> nlstMatTextureIndexs = TerrainMap.GetInstance().GetAllTexList();

            // Textures already on the terrain are always allowed, and only a new index counts
            // against the limit. Example: with a limit of 4 and 4 textures in use, a fifth texture
            // is blocked while MatCountLimit is false.
            if (!nlstMatTextureIndexs.Contains(nCurIndex))
            {
                int limitCount = BrushData.Instance.MatLimitCount;
                // 上限
                if (nlstMatTextureIndexs.Count >= limitCount && !BrushData.Instance.MatCountLimit)
                {
                    NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_ExceedMaterialCount);
                    // 取消导致无法绘制的笔刷动作
                    WorldRecorder.Instance.CancelDragAction();
                    return ;
                }
            }

            Vector3 size = BrushManager.Instance.GetCurBrushSize();

            if (!isRandomDec)
            {
                HeightMapTerrainMaterialBrushImpl impl = new HeightMapTerrainMaterialBrushImpl(v3iPosFloor, size,BrushManager.Instance.GetBrushShape());
                impl.DoBrush(TerrainMap.GetInstance<HeightMapTerrain>(), WorldRecorder.Instance, nCurIndex);
            }
            else
            {
                Bounds bound = BrushManager.Instance.Brush3D.brushRenderer.bounds;
                // The renderer bounds grow by 1 on each side, so the box is 2 units wider, taller
                // and deeper than the brush mesh; for example, extents (2,1,2) become (3,2,3).
                bound.extents = new Vector3(bound.extents.x + 1, bound.extents.y + 1, bound.extents.z + 1);
                if (!isClearRandomDec)
                {
                    // The Builder action is set to Replace for placing and to Delete for clearing
                    // before the impl runs.
                    Builder.Instance.CurAction = EM_CommandAction.eCA_Replace;
                    HeightMapTerrainMaterialRaDecorateImpl impl = new HeightMapTerrainMaterialRaDecorateImpl(v3iPosFloor, size,
                        BrushManager.Instance.GetBrushShape(),Builder.Instance.m_hitPos, Builder.Instance.m_firstRaycastHit,
                        Builder.Instance.RandomPlaceDecoration.GetPlaceInfos(),bound);
                    // Each call builds a new impl and subscribes to that impl, so handlers do not
                    // pile up across strokes.
                    impl._OnPlaceRandomDecorationCallBack += (guid) =>
                    {
                        MaterialDecorateCallback(guid);
                    };

                    impl.DoBrush(TerrainMap.GetInstance<HeightMapTerrain>(), WorldRecorder.Instance, nCurIndex);
                }
                else
                {
                    Builder.Instance.CurAction = EM_CommandAction.eCA_Delete;
                    HeightMapTerrainMaterialClearDecorateImpl impl = new HeightMapTerrainMaterialClearDecorateImpl(v3iPosFloor, size,
                        BrushManager.Instance.GetBrushShape(),Builder.Instance.m_hitPos, Builder.Instance.m_firstRaycastHit,
                        Builder.Instance.RandomPlaceDecoration.GetPlaceInfos(),bound);
                    impl._OnPlaceRandomDecorationCallBack += (guid) =>
                    {
                        MaterialDecorateCallback(guid);
                    };

                    impl.DoBrush(TerrainMap.GetInstance<HeightMapTerrain>(), WorldRecorder.Instance, nCurIndex);
                }
            }
        }

        /// <summary>
        /// Looks up the placed guid among Builder's random decoration data. On first use the entry
        /// is added to the terrain's used list and the method returns. An entry already in use is
        /// passed to StickUsedDecorationByGuid: the loop stops when that call returns true and
        /// otherwise goes on to later entries with the same guid.
        /// </summary>
        private void MaterialDecorateCallback(string guid)
        {
            foreach (var decDatas in Builder.Instance.GetRandomDecDatas())
            {
                if (guid == decDatas.guid)
                {
                    if (!TerrainMap.GetInstance().IsAllreadyInUsed(decDatas.guid))
                    {
                        TerrainMap.GetInstance().AddUsedDecoration(decDatas.guid,decDatas.jsonGuid,decDatas.name,decDatas.type);
                        return;
                    }
                    else
                    {
                        if (TerrainMap.GetInstance().StickUsedDecorationByGuid(decDatas.guid))
                        {
                            break;
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Keeps Builder's random decoration state in step with this brush's flag.
        /// </summary>
        public void SetRandomDecAble(bool able)
        {
            isRandomDec = able;
            Builder.Instance.SetRandomDecState(able);
        }

        /// <summary>
        /// Chooses only between placing and clearing; it matters only while random decoration is
        /// on.
        /// </summary>
        public void SetIsClear(bool able)
        {
            isClearRandomDec = able;
        }
    }
}
