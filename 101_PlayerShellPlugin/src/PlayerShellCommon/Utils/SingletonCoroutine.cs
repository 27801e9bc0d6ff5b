using UnityEngine;

namespace PlayerShellCommon.Utils
{
    /// <summary>The one T of the program, on a hidden object of its own that lives across scenes (made on first use).</summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    go.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<T>();
                }
                return s_Instance;
            }
        }
    }

    /// <summary>Runs the player's coroutines (the wrappers' loads) on an object no scene change removes.</summary>
    public class SingletonCoroutine : SingletonMonoBehaviour<SingletonCoroutine>
    {
    }
}
