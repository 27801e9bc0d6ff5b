/*
 * Computes world-space bounds of a transform hierarchy from its colliders, and selects which
 * renderers count toward render bounds. The single-argument overloads forward to versions that
 * take an ignore list, passing null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalvoRo {
    public static partial class BoundsHelper {
        public static Bounds GetRenderBounds(Transform root) {
            return GetRenderBounds(root, null);
        }

        public static float GetRenderSphereBounds(Transform root) {
            return GetRenderSphereBounds(root, null);
        }

        /// <summary>
        /// Collects every Collider under root, inactive ones included, and drops those whose own
        /// transform is in ignoreList. A null root gives an empty-size Bounds at the origin.
        /// </summary>
        public static Bounds GetColliderBounds(Transform root, List<Transform> ignoreList) {
            //计算模型的包围盒，bounds必须包含至少一个包围物
            if (null == root) {
                U3DUtil.LogAppInfo("[BoundsHelper] GetColliderBounds object is null.");
                return new Bounds();
            }

            Vector3 center = Vector3.zero;
            Collider[] colliders = root.GetComponentsInChildren<Collider>();
            int count = colliders.Length;

            if (null != ignoreList && ignoreList.Count > 0) {
                // count is recomputed as the number of non-ignored colliders; without an ignore
                // list it stays the total collider count.
                count = 0;
                for (int i = 0; i < colliders.Length; i++) {
                    if (ignoreList.Contains(colliders[i].transform)) {
                        // Nulling the entry marks it as ignored for both loops below.
                        colliders[i] = null;
                    }
                    else {
                        count++;
                    }
                }
            }

            foreach (var collider in colliders) {
                if (null != collider && collider.gameObject.activeSelf) {
                    center += collider.bounds.center;
                }
            }

            // Guards the division when no colliders remain, which leaves the centre at the origin.
            if (count > 0) {
                center /= count;
            }

            // Starting from a zero-size box at the averaged centre means the result also contains
            // that point; Encapsulate then grows it to cover each active collider's bounds.
            Bounds bounds = new Bounds(center, Vector3.zero);
            foreach (var collider in colliders) {
                if (null != collider && collider.gameObject.activeSelf) {
                    bounds.Encapsulate(collider.bounds);
                }
            }

            return bounds;
        }

        public static Bounds GetColliderBounds(Transform root) {
            return BoundsHelper.GetColliderBounds(root, null);
        }

        /// <summary>
        /// Keeps only renderers that have non-zero bounds, no ParticleSystem on the same object,
        /// are not billboard renderers, sit on an active object and have no ancestor, or self,
        /// named EleLine.
        /// </summary>
        public static Renderer[] GetBoundRenderers(Transform root) {
            Renderer[] renderers = root.GetComponentsInChildren<Renderer>();

            List<Renderer> renderList = new List<Renderer>();
            for (int index = 0; index < renderers.Length; index++) {
                if (renderers[index].bounds.size != Vector3.zero &&
                    null == renderers[index].GetComponent<ParticleSystem>() &&
                    !(renderers[index] is BillboardRenderer) &&
                    renderers[index].gameObject.activeSelf &&
                    !FileterLine(renderers[index].gameObject)) {
                    renderList.Add(renderers[index]);
                }
            }

            renderers = renderList.ToArray();
            return renderers;
        }

        /// <summary>
        /// 过滤掉Line的渲染器，Line还是比较消耗性能
        /// </summary>
        private static bool FileterLine(GameObject go) {
            while (go != null) {
                if (go.name == "EleLine") {
                    return true;
                }

                go = go.transform.parent != null ? go.transform.parent.gameObject : null;
            }

            return false;
        }
    }
}
