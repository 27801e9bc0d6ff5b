using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EBookPlugin.Scripts
{
    /// <summary>Older helpers the reader's click handlers still call.</summary>
    public static class ObsoleteFunc
    {
        /// <summary>The topmost UI object under a screen point (the event system's raycast), or null.</summary>
        public static GameObject GetUIGO(Vector3 mousePosition)
        {
            if (EventSystem.current == null)
                return null;
            var data = new PointerEventData(EventSystem.current);
            data.position = new Vector2(mousePosition.x, mousePosition.y);
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, results);
            return results.Count == 0 ? null : results[0].gameObject;
        }
    }
}
