/*
 * Gives one bone a capsule collider sized from its SpineColliderData and reports ray hits on it
 * through the callback passed to Init.
 */
using System;
using UnityEngine;

namespace SpineTouchComponent
{
    public class SpineCollider : MonoBehaviour
    {
        CapsuleCollider capsuleCollider;
        [SerializeField]
        public SpineColliderData spineData;
        Action<SpineColliderData> onClickAction;

        public void Init(SpineColliderData data, Action<SpineColliderData> onTouchAction)
        {
            spineData = data;
            onClickAction = onTouchAction;
            Reset();
        }

        /// <summary>
        /// Creates the capsule only once, so a second call just reapplies the stored dimensions.
        /// spineData must be set before this runs.
        /// </summary>
        void Reset()
        {
            if (capsuleCollider == null)
                capsuleCollider = this.gameObject.AddComponent<CapsuleCollider>();

            capsuleCollider.center = spineData.colliderCenter;
            capsuleCollider.radius = spineData.colliderRadius;
            capsuleCollider.height = spineData.colliderHeight;
            capsuleCollider.direction = spineData.colliderDirection;
        }

        public bool OnTouchEvent(Ray ray)
        {
            if (capsuleCollider != null)
            {
                RaycastHit cast;
                // Collider.Raycast tests only this capsule, so other colliders in the scene do not
                // block the hit.
                if (capsuleCollider.Raycast(ray, out cast, float.MaxValue))
                {
                    if (onClickAction != null)
                        onClickAction(this.spineData);
                    return true;
                }
                else
                    return false;
            }

            return false;
        }
    }

}
