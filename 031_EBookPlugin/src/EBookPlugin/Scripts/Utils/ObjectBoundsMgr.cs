/*
 * Measures a model by taking the eight corners of each renderer's world bounds into the root's
 * local space, scaled back by its local scale, and growing one box around them all. A root without
 * renderers gives an empty box at the origin.
 */
using UnityEngine;

namespace EBookPlugin.Scripts.Utils
{
    /// <summary>Bounds of a model: every renderer under it, in the model's own space (its scale applied).</summary>
    public class ObjectBoundsMgr
    {
        private static ObjectBoundsMgr _instance;
        public static ObjectBoundsMgr Instance()
        {
            return _instance ?? (_instance = new ObjectBoundsMgr());
        }

        public Bounds GetBounds(Transform root)
        {
            var renderers = root.GetComponentsInChildren<Renderer>();
            bool any = false;
            var bounds = new Bounds(Vector3.zero, Vector3.zero);
            foreach (var renderer in renderers)
            {
                Bounds world = renderer.bounds;
                Vector3 min = world.min, max = world.max;
                // Bits 0, 1 and 2 of i choose max over min for x, y and z. For example, i = 5
                // gives (max.x, min.y, max.z).
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    Vector3 local = Vector3.Scale(root.InverseTransformPoint(corner), root.localScale);
                    if (!any) { bounds = new Bounds(local, Vector3.zero); any = true; }
                    else bounds.Encapsulate(local);
                }
            }
            return bounds;
        }
    }
}
