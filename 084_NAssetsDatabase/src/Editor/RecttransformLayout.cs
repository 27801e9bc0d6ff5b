/*
 * Editor debugging helper whose context-menu entries log the pivot, anchors, offsets and anchored
 * position of Target, and separately log Unity's four unit direction vectors.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NAssetsDatabase.Editor
{
    public class RecttransformLayout : MonoBehaviour
    {
        public RectTransform Target;   
        
        [ContextMenu("GetLayout")]
        public void GetLayout()
        {
            // Target is already a RectTransform, so this returns the RectTransform on Target's own
            // object; Target must be assigned in the inspector or this throws.
            var rect = Target.GetComponent<RectTransform>();
            Debug.Log("Pivot: " + rect.pivot);
            Debug.Log("AnchorMin: " + rect.anchorMin);
            Debug.Log("AnchorMax: " + rect.anchorMax);
            Debug.Log("OffsetMin: " + rect.offsetMin);
            Debug.Log("OffsetMax: " + rect.offsetMax);
            Debug.Log("AnchorPosition: " + rect.anchoredPosition);
        }

        [ContextMenu("PrintVector2S")]
        public void PrintVector2S()
        {
            Debug.Log("Vector2.left" + Vector2.left);
            Debug.Log("Vector2.up" + Vector2.up);
            Debug.Log("Vector2.right" + Vector2.right);
            Debug.Log("Vector2.down" + Vector2.down);
        }
    }
}
