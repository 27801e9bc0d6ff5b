/*
 * Undo command for a single terrain edit. It holds before and after snapshots: chunk records for
 * voxel terrain; height-map records, control-map records and texture ID lists for height-map
 * terrain; and decoration changes, which are randomly generated objects added or removed, objects
 * whose position the area changed, and objects deleted outright. Execute applies the "new" side
 * and UnExecute the "old" side, choosing a branch by TerrainMap.terrainType. Each then refreshes
 * area water (voxel only), GPU-instanced decorations and roads. Whenever random decorations are
 * recreated, the list holding them is replaced with the objects returned by AddDecorationById, so
 * the next removal by ID acts on the current objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;
using VoxelTerrainCore.Script.Road;

namespace VoxTerrainLogic
{
    class UndoRedoAction : ICommand
    {
        /// <summary>
        /// Old and new chunk lists are sorted by position in SetChunkRecords. Execute pairs them by
        /// index, so the pairs line up only when both lists cover the same chunks.
        /// </summary>
        private List<ChunkRecord> oldChunkRecords;
        private List<ChunkRecord> newChunkRecords;
        private List<HeightMapRecord> oldHeightMapRecords;
        private List<HeightMapRecord> newHeightMapRecords;
        private List<ContorlMapRecord> oldContorlMapRecords;
        private List<ContorlMapRecord> newContorlMapRecords;
        private List<int> oldTextureIdList;
        private List<int> newTextureIdList;

        //添加删除随机分布的装饰物数据及效果区域影响的装饰物
        private List<DecorationObject> m_lRandomDecoObjs = null;
        private List<DecorationObject> m_lRandomDeleteDecoObjs = null;
        /// <summary>
        /// Starts as an empty dictionary, not null, so both directions can check Count without a
        /// null test. The other decoration fields start as null.
        /// </summary>
        private Dictionary<int, newOrold_DecorationInfo> m_DicEffectedDecoObjs = new Dictionary<int, newOrold_DecorationInfo>();
        //删除装饰物的数据内
        private List<DecorationActionData> m_lDeleteDecorations = null;

        public UndoRedoAction()
        {

        }

        public void SetChunkRecords(List<ChunkRecord> oldChunkRecords, List<ChunkRecord> newChunkRecords)
        {
            this.oldChunkRecords = oldChunkRecords;
            this.newChunkRecords = newChunkRecords;
            // The lists are sorted in place, so the caller's lists are reordered too. The order is
            // by x, then y, then z: for (1,0,5) and (1,2,0), x ties and the y difference is -2, so
            // the first record sorts first.
            oldChunkRecords.Sort((ChunkRecord chunkA, ChunkRecord chunkB) =>
            {
                Vector3i temp = chunkA.pos - chunkB.pos;
                if (temp.x != 0)
                {
                    return Math.Sign(temp.x);
                }
                if (temp.y != 0)
                {
                    return Math.Sign(temp.y);
                }
                if (temp.z != 0)
                {
                    return Math.Sign(temp.z);
                }
                return 0;
            });
            newChunkRecords.Sort((ChunkRecord chunkA, ChunkRecord chunkB) =>
            {
                Vector3i temp = chunkA.pos - chunkB.pos;
                if (temp.x != 0)
                {
                    return Math.Sign(temp.x);
                }
                if (temp.y != 0)
                {
                    return Math.Sign(temp.y);
                }
                if (temp.z != 0)
                {
                    return Math.Sign(temp.z);
                }
                return 0;
            });
        }

        public void SetHeightMapRecord(List<HeightMapRecord> oldHeightMapRecord, List<HeightMapRecord> newHeightMapRecord)
        {
            oldHeightMapRecords = oldHeightMapRecord;
            newHeightMapRecords = newHeightMapRecord;
        }

        public void SetControlMapRecord(List<ContorlMapRecord> oldContorlMapRecord, List<int> oldTetureList,
            List<ContorlMapRecord> newContorlMapRecord, List<int> newTetureList)
        {
            oldContorlMapRecords = oldContorlMapRecord;
            oldTextureIdList = oldTetureList;
            newContorlMapRecords = newContorlMapRecord;
            newTextureIdList = newTetureList;
        }

        public void SetRandomDecoration(List<DecorationObject> RandomDecoObjs)
        {
            // Copies the list, so later adds or removes on the caller's list do not affect it. The
            // DecorationObject elements themselves are shared.
            m_lRandomDecoObjs = new List<DecorationObject>(RandomDecoObjs);
        }

        /// <summary>
        /// Rebuilds the list without any entry whose ID matches and returns the remaining count, or
        /// 0 if the list was never set. For example, IDs [3,7,3] with Id 3 leave [7] and return 1.
        /// </summary>
        public int RemoveRandomDecorationById(int Id)
        {
            if (m_lRandomDecoObjs != null && m_lRandomDecoObjs.Count > 0)
            {
                List<DecorationObject> tempList = new List<DecorationObject>();
                for (int i = 0, iMax = m_lRandomDecoObjs.Count; i < iMax; i++)
                {
                    if (m_lRandomDecoObjs[i].ID != Id)
                    {
                        tempList.Add(m_lRandomDecoObjs[i]);
                    }
                }
                m_lRandomDecoObjs.Clear();
                m_lRandomDecoObjs.AddRange(tempList);
            }

            return m_lRandomDecoObjs != null ? m_lRandomDecoObjs.Count : 0;
        }

        public void SetRandomDeleteDecoration(List<DecorationObject> RandomDecoObjs)
        {
            m_lRandomDeleteDecoObjs = new List<DecorationObject>(RandomDecoObjs);
        }

        public void SetEffectedDeoObjs(Dictionary<int, newOrold_DecorationInfo> DicEffectedDecoObjs)
        {
            // Replaces the initial empty dictionary with a copy of the caller's entries.
            m_DicEffectedDecoObjs = new Dictionary<int, newOrold_DecorationInfo>(DicEffectedDecoObjs);
        }

        public void SetDeleteDecorationInfo(List<DecorationActionData> actionData)
        {
            m_lDeleteDecorations = new List<DecorationActionData>(actionData);
        }

        public override void Execute()
        {
            if (TerrainMap.GetInstance<TerrainMap>().terrainType == TerrainType.Voxel_Terrain)
            {
                Vector3i blockData = Vector3i.zero;
                List<Vector3i> createObjList = new List<Vector3i>();
                List<Vector3> areaWaterObjList = new List<Vector3>();
                for (int i = 0; i < newChunkRecords.Count; i++)
                {
                    // The block origin comes from the old record at index i and the block data
                    // from the new record at i. This relies on the sorted lists holding the same
                    // chunks, and the old list must have at least as many entries as the new one.
                    Vector3i blockStartPos = VoxelMap.ChunkPosToBlockPos(oldChunkRecords[i].pos);
                    areaWaterObjList.Add(VoxelMap.ChunkPosToWorldPos(newChunkRecords[i].pos));
                    // Visits every block of the chunk. createObjList gains N³ global block
                    // positions per chunk, where N is BlockNumPerAxisInAChunk, and these positions
                    // are the area checked for water.
                    for (int x = 0; x < VoxelMap.BlockNumPerAxisInAChunk; x++)
                    {
                        for (int y = 0; y < VoxelMap.BlockNumPerAxisInAChunk; y++)
                        {
                            for (int z = 0; z < VoxelMap.BlockNumPerAxisInAChunk; z++)
                            {
                                blockData.Set(x, y, z);
                                // blockData is reused and overwritten by Set. The sum added to the
                                // list is a separate value each time.
                                createObjList.Add(blockStartPos + blockData);
                                TerrainMap.GetInstance<VoxelTerrain>().SetBlockData(newChunkRecords[i].pos, blockData,
                                    newChunkRecords[i].blocks[x][y][z]);
                            }
                        }
                    }
                }

                // In the voxel branch, random decorations are redone before the chunk update and
                // decoration edits after it.
                RedoRandomDecorations();

                //方块地形强制更新Chunk列表
                TerrainMap.GetInstance<VoxelTerrain>().UpdateVoxelMap(false, false);

                RedoDecorationEdits();

                //撤销重做的AreaWater更新 此种更新不重新检测方块AreaWater
                if (AreaWaterManager._Instance != null)
                {
                    // The flag is raised before either path below, so the controller handles this
                    // as an undo/redo refresh.
                    AreaWaterController._Instance.recoverAreaWaterForUnRedo = true;

                    // When area waters exist, water is refreshed over the rewritten blocks, or
                    // queued if the controller is mid-update. With none, RecoverAreaForReUndo runs
                    // instead.
                    if (AreaWaterManager._Instance._AreaWaters.Count != 0)
                    {
                        if (AreaWaterController._Instance.IsUpdating == false)
                        {
                            AreaWaterController._Instance.UpdateAreaWater(createObjList);
                        }
                        else
                        {
                            AreaWaterController._Instance.AddAreaWaterToUpdateList(createObjList); //把异步更新加入列表
                        }
                    }
                    else
                    {
                        AreaWaterController._Instance.RecoverAreaForReUndo();
                    }
                }

                //根据差异性刷新装饰物
                ((MonoBehaviour)GPUInstancer.GPUInstancerDecManager.GetInstance()).StartCoroutine(GPUInstancer.GPUInstancerDecManager.GetInstance().ModifyDecorationInCoroutine(areaWaterObjList));
            }
            else
            {
                // Collects the world position of every rewritten height sample so that decorations
                // there can be refreshed.
                List<Vector3> tempList = new List<Vector3>();
                if (newHeightMapRecords != null)
                {
                    for (int i = 0; i < newHeightMapRecords.Count; i++)
                    {
                        HeightMapRecord data = newHeightMapRecords[i];
                        // heightMapData carries the grid x in x, the grid z in z and the height in
                        // y. x and z are cast to int, which truncates them.
                        TerrainMap.GetInstance<HeightMapTerrain>().SetHeightMapValue((int)data.heightMapData.x, (int)data.heightMapData.z,
                            data.heightMapData.y);
                        Vector3 worldPos = TerrainMap.GetInstance<HeightMapTerrain>().TransHeightMapDataToWorldPos(data.heightMapData);
                        tempList.Add(worldPos);
                    }
                }
                // Control-map data is applied only when both the records and the texture ID list
                // are present. Each record also rewrites its height value.
                if (newContorlMapRecords != null && newTextureIdList != null)
                {
                    List<Vector3> hData = new List<Vector3>();
                    List<List<Color>> cData = new List<List<Color>>();
                    for (int i = 0; i < newContorlMapRecords.Count; i++)
                    {
                        ContorlMapRecord data = newContorlMapRecords[i];
                        hData.Add(data.heightMapData);
                        cData.Add(data.controlMapValue);
                        TerrainMap.GetInstance<HeightMapTerrain>().SetHeightMapValue((int)data.heightMapData.x, (int)data.heightMapData.z,
                            data.heightMapData.y);
                        Vector3 worldPos = TerrainMap.GetInstance<HeightMapTerrain>().TransHeightMapDataToWorldPos(data.heightMapData);
                        tempList.Add(worldPos);
                    }
                    // hData and cData are parallel lists: entry i of each comes from the same
                    // record.
                    TerrainMap.GetInstance<HeightMapTerrain>().SetPartControlMapData(hData, cData, newTextureIdList);
                }
                // The terrain is processed after all writes and before decorations are refreshed
                // at the collected positions. The refresh here is synchronous, while the voxel
                // branch uses a coroutine.
                TerrainMap.GetInstance<HeightMapTerrain>().ProcessImmediately(false,false);
                GPUInstancer.GPUInstancerDecManager.GetInstance().ModifyDecoration(tempList);

                // For height-map terrain, random decorations are redone only after the terrain is
                // processed and decorations refreshed.
                RedoRandomDecorations();

                RedoDecorationEdits();
            }
            // The road update runs only when a RoadManager instance exists.
            RoadManager.GetInstance()?.UpdateRoad();
        }

        /// <summary>
        /// Redo step shared by both terrain types: removes the deleted random decorations, then
        /// recreates the generated ones.
        /// </summary>
        private void RedoRandomDecorations()
        {
            //删除去掉的生成的装饰物
            if (m_lRandomDeleteDecoObjs != null && m_lRandomDeleteDecoObjs.Count > 0)
            {
                for (int i = 0, iMax = m_lRandomDeleteDecoObjs.Count; i < iMax; i++)
                {
                    TerrainMap.GetInstance().RemoveDecoration(m_lRandomDeleteDecoObjs[i].ID);
                }
            }

            //重新生成去掉的装饰物
            if (m_lRandomDecoObjs != null && m_lRandomDecoObjs.Count > 0)
            {
                List<DecorationObject> tempList = new List<DecorationObject>();
                for (int i = 0, iMax = m_lRandomDecoObjs.Count; i < iMax; ++i)
                {
                    // Each object is rebuilt with its stored placement, Guid and ID, and its
                    // template is looked up by Guid.
                    DecorationObject decoObject = TerrainMap.GetInstance().AddDecorationById(m_lRandomDecoObjs[i].PlaceInfo, m_lRandomDecoObjs[i].Guid, DecorationTemplateMgr.GetInstance().GetTemplate(m_lRandomDecoObjs[i].Guid), m_lRandomDecoObjs[i].ID);
                    tempList.Add(decoObject);
                }

                // The list now holds the new objects, so UnExecute removes the current ones.
                m_lRandomDecoObjs.Clear();
                m_lRandomDecoObjs.AddRange(tempList);
            }
        }

        /// <summary>
        /// Redo step shared by both terrain types: moves the decorations the area affected, then
        /// removes the deleted decorations.
        /// </summary>
        private void RedoDecorationEdits()
        {
            //修改区域影响的装饰物
            if (m_DicEffectedDecoObjs.Count > 0)
            {
                foreach (KeyValuePair<int, newOrold_DecorationInfo> kp in m_DicEffectedDecoObjs)
                {
                    // Redo moves each affected decoration to its new position. UnExecute moves it
                    // back to the old one.
                    TerrainMap.GetInstance().ModifyDecorationPositionByID(kp.Key, kp.Value.newInfo.Position);
                }
            }

            if (m_lDeleteDecorations != null)
            {
                foreach (DecorationActionData actionData in m_lDeleteDecorations)
                {
                    // Redo removes the deleted decorations again. UnExecute re-adds them with
                    // their saved IDs.
                    TerrainMap.GetInstance().RemoveDecoration(actionData.id);
                }
            }
        }

        public override void UnExecute()
        {
            // Shared by both branches. In the voxel branch it gathers chunk world positions for
            // the decoration coroutine below.
            List<Vector3> tempList = new List<Vector3>();

            if (TerrainMap.GetInstance<TerrainMap>().terrainType == TerrainType.Voxel_Terrain)
            {
                Vector3i blockData = Vector3i.zero;
                List<Vector3i> createObjList = new List<Vector3i>();
                // Only the old records are read here, so no pairing by index with the new list is
                // needed.
                for (int i = 0; i < oldChunkRecords.Count; i++)
                {
                    Vector3i blockStartPos = VoxelMap.ChunkPosToBlockPos(oldChunkRecords[i].pos);
                    tempList.Add(VoxelMap.ChunkPosToWorldPos(oldChunkRecords[i].pos));
                    for (int x = 0; x < VoxelMap.BlockNumPerAxisInAChunk; x++)
                    {
                        for (int y = 0; y < VoxelMap.BlockNumPerAxisInAChunk; y++)
                        {
                            for (int z = 0; z < VoxelMap.BlockNumPerAxisInAChunk; z++)
                            {
                                blockData.Set(x, y, z);
                                createObjList.Add(blockStartPos + blockData);
                                TerrainMap.GetInstance<VoxelTerrain>().SetBlockData(oldChunkRecords[i].pos, blockData,
                                    oldChunkRecords[i].blocks[x][y][z]);
                            }
                        }
                    }
                }
                //撤销重做的AreaWater更新
                if (AreaWaterManager._Instance != null)
                {
                    // Same area-water handling as Execute, applied to the restored blocks.
                    AreaWaterController._Instance.recoverAreaWaterForUnRedo = true;

                    if (AreaWaterManager._Instance._AreaWaters.Count != 0)
                    {
                        if (AreaWaterController._Instance.IsUpdating == false)
                        {
                            AreaWaterController._Instance.UpdateAreaWater(createObjList);

                        }
                        else
                        {
                            AreaWaterController._Instance.AddAreaWaterToUpdateList(createObjList); //把异步更新加入列表
                        }
                    }
                    else
                    {
                        AreaWaterController._Instance.RecoverAreaForReUndo();
                    }
                }


            }
            else
            {
                // Restores the old height samples and collects their world positions for the
                // decoration refresh.
                if (oldHeightMapRecords != null)
                {
                    for (int i = 0; i < oldHeightMapRecords.Count; i++)
                    {
                        HeightMapRecord data = oldHeightMapRecords[i];
                        TerrainMap.GetInstance<HeightMapTerrain>().SetHeightMapValue((int)data.heightMapData.x, (int)data.heightMapData.z,
                            data.heightMapData.y);
                        Vector3 worldPos = TerrainMap.GetInstance<HeightMapTerrain>().TransHeightMapDataToWorldPos(data.heightMapData);
                        tempList.Add(worldPos);
                    }
                }
                if (oldContorlMapRecords != null && oldTextureIdList != null)
                {
                    List<Vector3> hData = new List<Vector3>();
                    List<List<Color>> cData = new List<List<Color>>();
                    for (int i = 0; i < oldContorlMapRecords.Count; i++)
                    {
                        ContorlMapRecord data = oldContorlMapRecords[i];
                        hData.Add(data.heightMapData);
                        cData.Add(data.controlMapValue);
                        TerrainMap.GetInstance<HeightMapTerrain>().SetHeightMapValue((int)data.heightMapData.x, (int)data.heightMapData.z,
                            data.heightMapData.y);
                        Vector3 worldPos = TerrainMap.GetInstance<HeightMapTerrain>().TransHeightMapDataToWorldPos(data.heightMapData);
                        tempList.Add(worldPos);
                    }
                    TerrainMap.GetInstance<HeightMapTerrain>().SetPartControlMapData(hData, cData, oldTextureIdList);
                }
                // Processes the restored terrain before decorations are refreshed at the collected
                // positions.
                TerrainMap.GetInstance<HeightMapTerrain>().ProcessImmediately(false,false);
                GPUInstancer.GPUInstancerDecManager.GetInstance().ModifyDecoration(tempList);
            }

            //撤销随机布置的装饰物
            if (m_lRandomDecoObjs != null && m_lRandomDecoObjs.Count > 0)
            {
                // Reverses Execute by removing the random decorations it generated.
                for (int i = 0, iMax = m_lRandomDecoObjs.Count; i < iMax; i++)
                {
                    TerrainMap.GetInstance().RemoveDecoration(m_lRandomDecoObjs[i].ID);
                }
            }

            //重做随机布置的装饰物
            if (m_lRandomDeleteDecoObjs != null && m_lRandomDeleteDecoObjs.Count > 0)
            {
                // Re-adds the random decorations that Execute removed and keeps the returned
                // objects, so the next Execute removes those same objects.
                List<DecorationObject> tempObjs = new List<DecorationObject>();
                foreach (DecorationObject data in m_lRandomDeleteDecoObjs)
                {
                    DecorationObject decoObject = TerrainMap.GetInstance().AddDecorationById(data.PlaceInfo, data.Guid, DecorationTemplateMgr.GetInstance().GetTemplate(data.Guid), data.ID);
                    tempObjs.Add(decoObject);
                }
                m_lRandomDeleteDecoObjs.Clear();
                m_lRandomDeleteDecoObjs.AddRange(tempObjs);
            }


            // For voxel terrain, the chunk update and decoration coroutine run after the random
            // decorations are restored and before deleted decorations come back.
            if (TerrainMap.GetInstance<TerrainMap>().terrainType == TerrainType.Voxel_Terrain)
            {
                //方块地形强制更新Chunk列表
                TerrainMap.GetInstance<VoxelTerrain>().UpdateVoxelMap(false, false);
                //改变具体的装饰物
                ((MonoBehaviour)GPUInstancer.GPUInstancerDecManager.GetInstance()).StartCoroutine(GPUInstancer.GPUInstancerDecManager.GetInstance().ModifyDecorationInCoroutine(tempList));
            }

            //删除装饰物记录的保存
            if (m_lDeleteDecorations != null)
            {
                foreach (DecorationActionData actionData in m_lDeleteDecorations)
                {
                    // The objects returned here are not stored. Redo removes them by the saved ID.
                    TerrainMap.GetInstance().AddDecorationById(actionData.placeInfo, actionData.guid, DecorationTemplateMgr.GetInstance().GetTemplate(actionData.guid), actionData.id);
                }
            }

            //修改区域影响的装饰物
            if (m_DicEffectedDecoObjs.Count > 0)
            {
                foreach (KeyValuePair<int, newOrold_DecorationInfo> kp in m_DicEffectedDecoObjs)
                {
                    // Puts each affected decoration back at its old position.
                    TerrainMap.GetInstance().ModifyDecorationPositionByID(kp.Key, kp.Value.oldInfo.Position);
                }
            }

            // The road update runs only when a RoadManager instance exists.
            RoadManager.GetInstance()?.UpdateRoad();
        }
    }
}
