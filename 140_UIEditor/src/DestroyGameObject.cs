/*
 * Debug MonoBehaviour that logs the frame number in Update, LateUpdate and OnDestroy, and offers a
 * context-menu command that destroys the GameObject held in Go.
 */
using UnityEngine;

namespace UIEditor
{
    public class DestroyGameObject : MonoBehaviour
    {  
        public GameObject Go;
        [ContextMenu("DestroyGo")]
        void DestroyGo()
        {
            Debug.Log("====================DestroyGameObject.DestroyGo" + Time.frameCount);
            if (Go != null)
                Destroy(Go);
            // Go is cleared even when it is already null, so repeating the command does nothing.
            Go = null;
        }

        void OnDestroy()
        {
            Debug.Log("DestroyGameObject.OnDestroy" + Time.frameCount);
        }

        void Update()
        {
            Debug.Log("DestroyGameObject.Update " + Time.frameCount);
        }
        void LateUpdate()
        {
            Debug.Log("DestroyGameObject.LateUpdate " + Time.frameCount);
        }
    }
}
