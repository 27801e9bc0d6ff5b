using UnityEngine;

namespace TempAPPCommon
{
    /// <summary>
    /// A MonoBehaviour of which the program has one: Instance is the one in the scene, else a new object named after
    /// the type holding it (kept across scene loads).
    /// </summary>
    public class MonoSingletonBase<T> : MonoBehaviour where T : MonoSingletonBase<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        _instance = go.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}
