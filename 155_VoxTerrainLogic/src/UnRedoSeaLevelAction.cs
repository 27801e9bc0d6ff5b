/*
 * Undoes and redoes a sea-level change. Both directions go through Do, which broadcasts the level.
 * While the ocean is shown, Do also moves the Ceto ocean, hides area waters that are now under the
 * waves, and brings back hidden ones that are now above the highest sampled wave. AreaWaterManager
 * tracks hidden waters as under-ocean positions. Recover restores them one at a time, each one
 * started from the previous one's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;
using VoxelTerrainCore.Ceto;

namespace VoxTerrainLogic
{
    class UnRedoSeaLevelAction : ICommand
    {
        private float blevel;
        private float alevel;
        public UnRedoSeaLevelAction(float before, float after)
        {
            blevel = before;
            alevel = after;
        }
        public override void Execute()
        {
            Do(alevel);
        }
        public override void UnExecute()
        {
            Do(blevel);
        }
        private void Do(float level)
        {
            NotifyCenter.Instance().Notify(EM_NotifyMessage.eNM_UpdataSeaLevel, level);
            // The notification above is sent in every case; the ocean and area-water steps run
            // only while the ocean is displayed.
            if (TerrainMap.GetInstance()._IsShowOcean)
            {
                CetoWaterMannager.Instance.oceanInstance.ChangeOceanLevel(level);
                UpdateAreaWater();
                float maxHeight = GetWaveMaxHeight();
                RecoverAreaWater(maxHeight);
            }
        }
        /// <summary>
        /// 根据海平面调整，刷新所有水域的显示状态
        /// </summary>
        private void UpdateAreaWater()
        {
            if (AreaWaterManager._Instance != null)
            {
                if (AreaWaterManager._Instance._AreaWaters.Count != 0)
                {
                    // Waters to delete are gathered first and deleted after the loop, because
                    // changing a Dictionary while enumerating it throws.
                    List<AreaWater> removeWaters = new List<AreaWater>();
                    foreach (AreaWater areaWater in AreaWaterManager._Instance._AreaWaters.Values)
                    {
                        Vector3 worldPos = VoxelMap.BlockPosToWorldPos(areaWater._createPos);
                        float height = CetoWaterMannager.Instance.oceanInstance.QueryWaves(worldPos.x, worldPos.z);
                        // A water whose level is at or below the wave height at its creation point
                        // is recorded as under-ocean, together with its object, before it is
                        // deleted.
                        if (areaWater.WaterLevel <= height)
                        {
                            removeWaters.Add(areaWater);
                            AreaWaterManager._Instance.AddUnderOceanPos(areaWater._createPos, areaWater);
                        }
                    }
                    for (int i = 0; i < removeWaters.Count; i++)
                    {
                        AreaWaterController._Instance.DeleteAreaWaterByObj(removeWaters[i]._obj);
                    }
                }
            }
        }
        /// <summary>
        /// 恢复显示的水域
        /// </summary>
        private void RecoverAreaWater(float oceanHeight)
        {
            if (AreaWaterManager._Instance != null)
            {
                List<Vector3i> pos = AreaWaterManager._Instance.GetUnderOceanPos();
                List<Vector3i> hidePos = new List<Vector3i>();
                for (int i = 0; i < pos.Count; i++)
                {
                    Vector3 worldPos = VoxelMap.BlockPosToWorldPos(pos[i]);
                    // Only positions whose world height is strictly above the maximum wave height
                    // are restored; the rest stay recorded.
                    if (worldPos.y > oceanHeight)
                        hidePos.Add(pos[i]);
                }
                if (hidePos.Count != 0)
                    Recover(hidePos, 0);
            }
        }

        /// <summary>
        /// 递归加载，回调
        /// </summary>
        private void Recover(List<Vector3i> hideWaterPos, int index)
        {
            // The next position is requested only from inside this callback, so the restores run
            // one after another; the caller ensures the list is not empty.
            AreaWaterController._Instance.RecoverAreaWater(hideWaterPos[index], param =>
            {
                foreach (AreaWater areaWater in AreaWaterManager._Instance._AreaWaters.Values)
                {
                    if (areaWater._createPos == hideWaterPos[index])
                    {
                        // Reapplies the parameters stored when the water was hidden, if there are
                        // any, to the recreated water at that position.
                        AreaWaterParam waterParam = AreaWaterManager._Instance.GetUnderOceanWaterParam(hideWaterPos[index]);
                        if (waterParam != null)
                            areaWater.SetAreaWaterParam(waterParam);
                    }
                }
                AreaWaterManager._Instance.RemoveUnderOceanPos(hideWaterPos[index]);

                //index用完再回调
                if (++index < hideWaterPos.Count)
                    Recover(hideWaterPos, index);
            });
        }

        /// <summary>
        /// 波形最大值
        /// </summary>
        private float GetWaveMaxHeight()
        {
            // Samples the wave height at x = 0 to 999 along z = 0 and keeps the highest value; if
            // every sample is below the starting value, the starting value is returned.
            float maxHeight = -32;
            for (int i = 0; i < 1000; i++)
            {
                float h = CetoWaterMannager.Instance.oceanInstance.QueryWaves(i, 0);
                if (h > maxHeight)
                    maxHeight = h;
            }
            return maxHeight;
        }
    }
}
