/*
 * Plain data for one touch area: a label, the bone to match, its body region, and the capsule's
 * center, height, radius and axis.
 */
using UnityEngine;

namespace SpineTouchComponent
{
    public class SpineColliderData
    {
        public string name;

        /// <summary>
        /// Matched against bone names exactly first, then as a substring.
        /// </summary>
        public string spineName;
        public SpineType spineType;

        public Vector3 colliderCenter;
        /// <summary>
        /// same as capsule's height
        /// </summary>
        public float colliderHeight;
        /// <summary>
        /// same as capsule's radius
        /// </summary>
        public float colliderRadius;
        /// <summary>
        /// 0:x 1:y 2:z
        /// </summary>
        public int colliderDirection;

        /// <summary>
        /// Height comes before radius in this parameter list.
        /// </summary>
        public SpineColliderData(string name, string spineName, SpineType spineType,
            Vector3 center, float height, float radius, int direct)
        {
            this.name = name;
            this.spineName = spineName;
            this.spineType = spineType;

            this.colliderCenter = center;
            this.colliderHeight = height;
            this.colliderRadius = radius;
            this.colliderDirection = direct;
        }
    }
}
