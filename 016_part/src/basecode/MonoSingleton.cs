using UnityEngine;

namespace basecode
{
    /// <summary>
    /// The base code's MonoBehaviour singleton, written from its callers: Instance is the one in the
    /// scene, or a new object holding one that lives across scene loads.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                    if (_instance == null)
                    {
                        GameObject go = new GameObject("(singleton) " + typeof(T));
                        _instance = go.AddComponent<T>();
                        DontDestroyOnLoad(go);
                    }
                }
                return _instance;
            }
        }
    }
}
