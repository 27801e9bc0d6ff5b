/*
 * Moves decoration objects under a brush onto the nearest terrain surface along each decoration's
 * own raycast direction. While the left mouse button is held, Update gathers every decoration
 * inside the brush bounds into a set. About every 0.3 seconds of frame time, and on the frame the
 * button is released, the gathered batch is moved and the set is emptied. Each decoration gets one
 * RaycastAll against the terrain map layer, a hit chooses its new position, and TerrainMap applies
 * it. The points, hits and new positions of the last batch are kept only so DrawGizmos can draw
 * them.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    /// <summary>
    /// 装饰物刷子 修改器
    /// </summary>
    public class DecorationModifier
    {
        /// <summary>
        /// 需要被修改的装饰物
        /// </summary>
        private List<DecorationObject> needMotifiedDecorations;

        /// <summary>
        /// 收集到地刷范围内的装饰物
        /// </summary>
        private HashSet<DecorationObject> collectedDecorations;

        /// <summary>
        /// rayCast点
        /// </summary>
        private List<List<RaycastHit>> rayCastHits;

        /// <summary>
        /// 修改后的点
        /// </summary>
        private List<Vector3> modifiedPositions;

        /// <summary>
        /// RayCast射线起始点
        /// </summary>
        private List<Vector3> fromPoints;

        /// <summary>
        /// RayCast射线结束点
        /// </summary>
        private List<Vector3> toPoints;

        /// <summary>
        /// RayCast的方向
        /// </summary>
        private Vector3 rayCastDirection;

        /// <summary>
        /// RayCast点最大距离
        /// </summary>
        private float maxDistance;

        /// <summary>
        /// RayCast射线起始偏移量
        /// </summary>
        private float offset;

        /// <summary>
        /// 刷的类型
        /// </summary>
        private ActionDataType actionType;

        // 优化性能(减小射线检测频率)
        private float deltaModifyTime = 0;
        /// <summary>
        /// Seconds of accumulated frame time between two batch moves; NeedModify compares
        /// deltaModifyTime against this value.
        /// </summary>
        private float ModifySpanTime = 0.3f;

        public DecorationModifier()
        {
            fromPoints = new List<Vector3>();
            toPoints = new List<Vector3>();
            rayCastHits = new List<List<RaycastHit>>();
            modifiedPositions = new List<Vector3>();
            needMotifiedDecorations = new List<DecorationObject>();
            collectedDecorations = new HashSet<DecorationObject>();
            // Ray reach on the far side of the decoration is 10 units, and the 0.05 offset keeps
            // the decoration's own spot out of the ray, so each cast spans 9.95 units.
            maxDistance = 10;
            offset = 0.05f;
        }

        /// <summary>
        /// Called once per frame with the current brush bounds and brush type.
        /// </summary>
        public void Update(Bounds bound, ActionDataType type)
        {
            actionType = type;
            if (Input.GetMouseButton(0))
            {
                // The set ignores repeats, so a decoration that stays inside the brush over many
                // frames of a drag is moved only once per batch.
                Collect(bound);
            }

            // NeedModify is the left operand, so it runs every frame and the timer keeps
            // advancing; on the release frame the decorations still collected are moved even if
            // less than 0.3 seconds has passed.
            if (NeedModify() || Input.GetMouseButtonUp(0))
            {
                Modify(type);
            }
        }

        private bool NeedModify()
        {
            deltaModifyTime += Time.deltaTime;
            // Example: at 60 frames per second the sum passes 0.3 after about 19 frames, then
            // restarts from zero, so any time above 0.3 is dropped rather than carried over.
            if (deltaModifyTime > ModifySpanTime)
            {
                deltaModifyTime = 0;
                return true;
            }

            return false;
        }

        private void Collect(Bounds brushBounds)
        {
            DecorationObject[] insideDecorations = TerrainMap.GetInstance().GetInside(brushBounds);
            foreach (var item in insideDecorations)
            {
                collectedDecorations.Add(item);
            }
        }

        // 将装饰物往一侧平移
        private void Modify(ActionDataType type)
        {
            // Clearing first makes the gizmo lists describe only this batch.
            Clear();
            actionType = type;
            // ToArray copies the set before it is cleared on the next line.
            ModifyDecorations(collectedDecorations.ToArray());
            collectedDecorations.Clear();
        }

        private void Modify(Bounds brushBounds, ActionDataType type)
        {
            Clear();
            actionType = type;
            DecorationObject[] insideDecorations = TerrainMap.GetInstance().GetInside(brushBounds);
            ModifyDecorations(insideDecorations);
        }

        private void Modify(DecorationObject[] decorationObjects, ActionDataType type)
        {
            Clear();
            actionType = type;
            ModifyDecorations(decorationObjects);
        }

        private void Clear()
        {
            fromPoints.Clear();
            toPoints.Clear();
            rayCastHits.Clear();
            modifiedPositions.Clear();
            needMotifiedDecorations.Clear();
        }

        private void ModifyDecorations(DecorationObject[] insideDecorations)
        {
            // The Paint brush leaves positions unchanged, so nothing is cast or recorded.
            if (actionType == ActionDataType.Paint) // [替换刷] 在替换刷中不修改装饰物位置
                return;

            foreach (var item in insideDecorations)
            {
                var fromPoint = Vector3.zero;
                var toPoint = Vector3.zero;
                if (actionType == ActionDataType.MoveTowardPostive)
                {
                    // [正向平移刷]
                    rayCastDirection = item.PlaceInfo.RaycastDirection;
                    // Positive mode starts the ray 0.05 ahead of the decoration and ends it 10
                    // ahead; for example, position (0,0,0) with direction (0,-1,0) casts from
                    // (0,-0.05,0) to (0,-10,0).
                    fromPoint = item.PlaceInfo.Position + rayCastDirection * offset;
                    toPoint = item.PlaceInfo.Position + rayCastDirection * maxDistance;
                }
                else if (actionType == ActionDataType.MoveTowardNegative)
                {
                    // [负向平移刷]
                    rayCastDirection = item.PlaceInfo.RaycastDirection;
                    // Negative mode mirrors the segment behind the decoration, from 10 back to
                    // 0.05 back, and still casts along the same direction, so this ray also stops
                    // short of the decoration's position.
                    fromPoint = item.PlaceInfo.Position - rayCastDirection * maxDistance;
                    toPoint = item.PlaceInfo.Position - rayCastDirection * offset;
                }

                // From and to points are added in pairs for every decoration, so DrawGizmos can
                // index both lists with the same counter.
                fromPoints.Add(fromPoint);
                toPoints.Add(toPoint);

                // A length of maxDistance minus offset makes the ray end exactly at toPoint in
                // both modes.
                var hits = Physics.RaycastAll(new Ray(fromPoint, rayCastDirection), maxDistance - offset,
                    LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Map));
                rayCastHits.Add(new List<RaycastHit>(hits));

                // Only decorations whose ray hits terrain are moved; the others keep their
                // position, although their ray and its empty hit list are still recorded.
                if (hits != null && hits.Length != 0)
                {
                    needMotifiedDecorations.Add(item);
                    var pos = GetModifiedPos(hits, actionType);
                    modifiedPositions.Add(pos);
                    TerrainMap.GetInstance().ModifyDecorationPosition(item, pos);
                }
            }
        }

        /// <summary>
        /// Both choices pick the hit nearest the decoration. In positive mode the ray starts at the
        /// decoration, so the smallest distance wins; in negative mode the ray ends at the
        /// decoration, so the largest distance wins.
        /// </summary>
        private Vector3 GetModifiedPos(RaycastHit[] hits, ActionDataType actionType)
        {
            if (actionType == ActionDataType.MoveTowardPostive)
                return GetMinDistanceHitPos(hits);
            if (actionType == ActionDataType.MoveTowardNegative)
                return GetMaxDistanceHitPos(hits);

            // Any other brush type logs an error and yields Vector3.zero.
            Debug.LogError("GetModifiedPos Error !");
            return Vector3.zero;
        }

        /// <summary>
        /// 获得射线打中的，距离最小的点
        /// </summary>
        /// <param name="hits"></param>
        /// <returns></returns>
        private Vector3 GetMinDistanceHitPos(RaycastHit[] hits)
        {
            Vector3 needMinPos = Vector3.zero;
            // Starting at float.MaxValue lets the first hit win the first comparison; on equal
            // distances the earlier hit in the array is kept.
            float minDistance = float.MaxValue;

            foreach (var hit in hits)
            {
                if (hit.distance < minDistance)
                {
                    minDistance = hit.distance;
                    needMinPos = hit.point;
                }
            }

            return needMinPos;
        }

        /// <summary>
        /// 获得射线打中的，距离最大的点
        /// </summary>
        /// <param name="hits"></param>
        /// <returns></returns>
        private Vector3 GetMaxDistanceHitPos(RaycastHit[] hits)
        {
            Vector3 needMaxPos = Vector3.zero;
            // This local hides the maxDistance field and holds a distance along the ray; because
            // it starts at 0, a hit at distance exactly 0 never replaces the zero vector.
            float maxDistance = 0;

            foreach (var hit in hits)
            {
                if (hit.distance > maxDistance)
                {
                    maxDistance = hit.distance;
                    needMaxPos = hit.point;
                }
            }

            return needMaxPos;
        }

        /// <summary>
        /// Draws the last batch: green spheres at every hit, red cubes at the applied positions and
        /// blue lines for each cast segment. Gizmos calls take effect only inside Unity's gizmo
        /// drawing callbacks.
        /// </summary>
        public void DrawGizmos()
        {
            // ray cast hitpoints
            if (rayCastHits != null)
            {
                Gizmos.color = Color.green;
                foreach (var hits in rayCastHits)
                    foreach (var hit in hits)
                    {
                        Gizmos.DrawSphere(hit.point, 0.1f);
                    }
            }

            // modified positions
            if (modifiedPositions != null)
            {
                Gizmos.color = Color.red;
                foreach (var item in modifiedPositions)
                {
                    Gizmos.DrawCube(item, new Vector3(0.1f, 0.1f, 0.1f));
                }
            }

            // fromPoint and toPoint
            if (fromPoints != null)
            {
                Gizmos.color = Color.blue;
                for (int i = 0; i < fromPoints.Count; i++)
                {
                    Gizmos.DrawLine(fromPoints[i], toPoints[i]);
                }
            }
        }
    }
}
