using UnityEngine;

namespace NDPluginsKit.UISystem
{
    /// <summary>
    /// A dialog FrameworkUIManager opens from its [UIResource] prefab: OnEnter runs when it opens,
    /// OnExit when it closes.
    /// </summary>
    public class FrameworkBaseDlg : MonoBehaviour
    {
        /// <summary>Whether opening the dialog again brings it to the front (031's drawers and reader window keep their place).</summary>
        public bool IsSetTop = true;

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void Update()
        {
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        /// <summary>Whether a screen point is over the dialog (its whole object); dialogs narrow it to a panel.</summary>
        public virtual bool IsPointerOverDlg(Vector2 screenPos, Camera camera)
        {
            return IsPointerOverUINode(transform, screenPos, camera, true, true);
        }

        /// <summary>
        /// Whether a screen point is in node's rect, or with includeChildren in the rect of one of its
        /// active children; with activeOnly an inactive node is never under the point.
        /// </summary>
        public static bool IsPointerOverUINode(Transform node, Vector2 screenPos, Camera camera, bool includeChildren = true, bool activeOnly = true)
        {
            if (node == null || (activeOnly && !node.gameObject.activeInHierarchy))
            {
                return false;
            }
            RectTransform rect = node as RectTransform;
            if (rect != null && RectTransformUtility.RectangleContainsScreenPoint(rect, screenPos, camera))
            {
                return true;
            }
            if (includeChildren)
            {
                for (int i = 0; i < node.childCount; i++)
                {
                    Transform child = node.GetChild(i);
                    if (child.gameObject.activeInHierarchy && IsPointerOverUINode(child, screenPos, camera, true, activeOnly))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
