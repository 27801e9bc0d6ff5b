/*
 * Edit-mode component that logs its constructor and each lifecycle callback, so their order can be
 * seen in the editor and in play mode; Update and the DebugField menu entry do nothing.
 */
using UnityEngine;

namespace SmashPlayer.Src.UnityComponent
{
    [ExecuteInEditMode]
    public class TestUnityEditor : MonoBehaviour
    {
        public TestUnityEditor()
        {
            Debug.Log("Constructor");
        }

        void Awake()
        {
            Debug.Log("Awake");
        }
        void Start()
        {
            Debug.Log("Start");
        }

        void OnEnable()
        {
            Debug.Log("OnEnable");
        }
        void OnDisable()
        {
            Debug.Log("OnDisable");
        }
        void OnDestroy()
        {
            Debug.Log("OnDestroy");
        }
        void Update()
        {
            
        }

        [ContextMenu("DebugField")]
        void DebugField()
        {
            
        }
    }
}
