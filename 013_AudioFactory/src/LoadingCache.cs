/*
 * A creatable asset holding an array of sprites assigned in the Unity inspector.
 */
using UnityEngine;

namespace AudioFactory
{
    [CreateAssetMenu]
    public class LoadingCache : ScriptableObject
    {
        [SerializeField]
        public Sprite[] Sprites;
    }
}
