using UnityEngine;

namespace SmashPlayer.Src.Common
{
    public static class MethodExtensionForMonoBehaviourTransform
    {

        /// <summary>
        /// Gets or add a component. Usage example:
        /// BoxCollider boxCollider = transform.GetOrAddComponent<BoxCollider>();
        /// </summary>
        public static T GetOrAddComponent<T>(this Component child) where T : Component
        {
            T result = child.GetComponent<T>();
            // Adds a component only when none exists, so repeated calls return the same one.
            if (result == null)
            {
                result = child.gameObject.AddComponent<T>();
            }
            return result;
        }
    }
}
