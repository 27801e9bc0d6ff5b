using UnityEngine;

namespace UIFramework
{
    /// <summary>
    /// The layout files name a control's parts (a scroll rect's content, a toggle's graphic...) by their path under the
    /// UI's root: GetPathByRoot writes that path, FindTarget reads it back.
    /// </summary>
    public static class Tools
    {
        /// <summary>The T on the object at path under root (root itself for an empty path), or null.</summary>
        public static T FindTarget<T>(string path, Transform root) where T : Component
        {
            if (root == null || path == null) return null;
            Transform t = path.Length == 0 ? root : root.Find(path);
            return t == null ? null : t.GetComponent<T>();
        }

        /// <summary>Sets path to target's path under root ("A/B"; empty for root itself), when target is under root.</summary>
        public static void GetPathByRoot(Transform target, Transform root, ref string path)
        {
            string result = string.Empty;
            for (Transform t = target; t != null; t = t.parent)
            {
                if (t == root)
                {
                    path = result;
                    return;
                }
                result = result.Length == 0 ? t.name : t.name + "/" + result;
            }
        }
    }
}
