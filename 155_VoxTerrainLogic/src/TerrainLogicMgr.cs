/*
 * Groups terrain-editor helpers on a singleton. Map size and the top chunk Y index come from the
 * TerrainMap instance, and world positions are floored to block coordinates by VoxelMap. Two
 * static pickers each cast a ray from the main camera through the current mouse position against a
 * single layer mask.
 */
using System;
using VoxelTerrainCore;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VoxTerrainLogic
{
    public enum EditMode
    {
        BrushMode,
        DecorateMode,
        LightMode,
        RoadMode,
        PickMode, // 取样纹理
        None      // 无
    }

    public class TerrainLogicMgr : Singleton<TerrainLogicMgr> {

        // 高亮效果类型
        public Type HighlightEffectType { get; set; } = typeof(DefaultHighlightEffect);


        public Vector3 GetMapWorldSize()
        {
            return TerrainMap.GetInstance().MapWorldSize;
        }

        public static Vector3i WorldPosToBlockPosFloor(Vector3 pos)
        {
            return VoxelMap.WorldPosToBlockPosFloor(pos);
        }

        /// <summary>
        /// 获取最大块Cy
        /// </summary>
        /// <returns></returns>
        public int GetMaxCY()
        {
            return TerrainMap.GetInstance().GetMaxCY();
        }

        // 清除连通区域
        public void ClearConnectedArea()
        {
            // Empties only the shared block list on the ConnectedArea instance; nothing else on
            // that instance is reset here.
            ConnectedArea._Instance._currentBlocks.Clear();
        }

        public static BaseLight GetLightDataByRay()
        {
            Ray ray = Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
            RaycastHit hit;

            // Only colliders on the light layer within 1000 units count, and a hit object with no
            // registered light data still yields null.
            if (UnityEngine.Physics.Raycast(ray.origin, ray.direction, out hit, 1000f, LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Light)))
            {
                GameObject go = hit.transform.gameObject;
                if (go != null && LightManager.Instance.TryGetLightDataByGameObject(go, out BaseLight baseLight))
                {
                    return baseLight;
                }
            }
            return null;
        }

        // 获取遮罩体数据
        public static GameObject GetMountainDataByRay()
        {
            Ray ray = Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
            RaycastHit hit;

            if (UnityEngine.Physics.Raycast(ray.origin, ray.direction, out hit, 1000f, LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_EditMountain)))
            {
                GameObject go = hit.transform.gameObject;
                if (go != null)
                {
                    GameObject data = null;
                    GameObject parentGo = go.transform.parent.gameObject;
                    // Climbs from the hit object's parent to the first object whose own parent is
                    // off the mountain layer, and returns it. Example: collider C under B under A
                    // under R, with A on the layer and R not: B's parent A is on it, so step to A;
                    // A's parent R is not, so A is returned.
                    while (data == null)
                    {
                        if (parentGo && parentGo.transform.parent.gameObject.layer != (int)LayerManager.Instance.GetLayer(TerrainLayer.VoxelTerrain_EditMountain))
                        {
                            data = parentGo.gameObject;
                        }
                        else
                        {
                            parentGo = parentGo.transform.parent.gameObject;
                        }
                    }
                    return data;
                }
            }
            return null;
        }
    }
}
