/*
 * Removes its game object about three seconds after its first frame.
 */
using UnityEngine;

class EffectDestory : MonoBehaviour
{
    private void Update()
    {
        Destroy(this.gameObject, 3);
    }
}
