using UnityEngine;

namespace Common.Look
{
    /// <summary>A control's look: its alpha is its object's CanvasGroup alpha (1 without one).</summary>
    public static class ControlLook
    {
        public static float GetAlpha(GameObject target)
        {
            var group = target.GetComponent<CanvasGroup>();
            return group == null ? 1f : group.alpha;
        }

        public static void SetAlpha(GameObject target, float alpha)
        {
            var group = target.GetComponent<CanvasGroup>() ?? target.AddComponent<CanvasGroup>();
            group.alpha = Mathf.Clamp01(alpha);
        }
    }
}
