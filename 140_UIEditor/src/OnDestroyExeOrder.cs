/*
 * Debug MonoBehaviour that logs the frame number in Update, LateUpdate and OnDestroy, to show the
 * order Unity calls them in.
 */
using UnityEngine;

namespace UIEditor
{
    public class OnDestroyExeOrder : MonoBehaviour
    {  
        void OnDestroy()
        {
            Debug.Log("OnDestroyExeOrder.OnDestroy" + Time.frameCount);
        }

        void Update()
        {
            Debug.Log("OnDestroyExeOrder.Update " + Time.frameCount);
        }
        void LateUpdate()
        {
            Debug.Log("OnDestroyExeOrder.LateUpdate " + Time.frameCount);
        }
    }
}
