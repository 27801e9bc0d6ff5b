using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Common
{
    /// <summary>
    /// UI lookups of the AI-assistant parts (022, 051): a component by its object's name under a root, a click listener
    /// on a named child button, the character of a Text under the pointer.
    /// </summary>
    public static class UIUtility
    {
        /// <summary>The T on the first object named name under parent (parent itself included, depth first), or null.</summary>
        public static T FindComponent<T>(string name, GameObject parent) where T : Component
        {
            if (parent == null) return null;
            Transform found = Find(parent.transform, name);
            return found == null ? null : found.GetComponent<T>();
        }

        /// <summary>Adds action to the click of the Button on the child named childName (removing its listeners first with removeAll).</summary>
        public static void AddChildBtnListener(Transform parent, string childName, UnityAction action, bool removeAll = false)
        {
            Button btn = parent == null ? null : FindComponent<Button>(childName, parent.gameObject);
            if (btn == null) return;
            if (removeAll) btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(action);
        }

        /// <summary>The index of the rendered character of text under the pointer, or -1.</summary>
        public static int GetCharacterIndexFromPointer(Text text, PointerEventData eventData)
        {
            if (text == null || eventData == null) return -1;
            Vector2 local;
            RectTransform rt = text.rectTransform;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local))
                return -1;
            Rect rect = rt.rect;
            TextGenerator gen = text.cachedTextGenerator;
            gen.Populate(text.text, text.GetGenerationSettings(rect.size));
            float x = (local.x - rect.xMin) * text.pixelsPerUnit;
            float y = (local.y - rect.yMax) * text.pixelsPerUnit;
            var lines = gen.lines;
            for (int l = 0; l < lines.Count; l++)
            {
                if (y > lines[l].topY || y < lines[l].topY - lines[l].height) continue;
                int end = l + 1 < lines.Count ? lines[l + 1].startCharIdx : gen.characterCount;
                for (int i = lines[l].startCharIdx; i < end && i < gen.characterCount; i++)
                {
                    UICharInfo ch = gen.characters[i];
                    if (x >= ch.cursorPos.x && x < ch.cursorPos.x + ch.charWidth) return i;
                }
            }
            return -1;
        }

        static Transform Find(Transform t, string name)
        {
            if (t.name == name) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform found = Find(t.GetChild(i), name);
                if (found != null) return found;
            }
            return null;
        }
    }
}
