using UnityEngine;

namespace EBookPlugin.Scripts.Utils
{
    [ExecuteInEditMode] // this makes it work from edit mode
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        // Their own static and non-static methods that need to be handled can be directly written into this internal class, but you must inherit his UnitySingleton
        // Such as directly writing ***.Log / ***.RemoveAllListenner / ***.ClearEvent and other commonly used methods, and these methods are most likely to be used in the scene.

        // Lock synchronization lock (thread safety, the video said.)
        private static readonly object _lock = new object();

        //Static variables of the singleton of this class
        private static T _instance;

        //Returns the instance of this singleton.

        public static T Instance
        {
            get
            {

                //If the game is closed, return this error
                if (Application.isPlaying && _applicationIsQuitting)
                {
                    Debug.LogWarning("[Singleton] Instance '" + typeof(T) +
                        "' already destroyed on application quit." +
                        " Won't create again - returning null.");
                    return null;
                }

                // The lock serialises lookup and creation. Unity objects should still only be
                // touched from the main thread.
                lock (_lock)
                {

                    // Return directly
                    if (_instance != null)
                        return _instance;

                    // Find from the scene
                    _instance = (T)FindObjectOfType(typeof(T));

                    // output warning
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        Debug.LogError("[Singleton] Something went really wrong " +
                            " - there should never be more than 1 singleton!" +
                            " Reopening the scene might fix it.");
                        return _instance;
                    }

                    // Create if not found
                    if (_instance == null)
                    {
                        GameObject go = new GameObject();
                        _instance = go.AddComponent<T>();

                        // Set as global singleton
                        go.name = "(singleton) " + typeof(T).ToString();
                        // Hidden and not saved, so an object created in edit mode is not written
                        // into the scene.
                        go.hideFlags = HideFlags.HideAndDontSave;

                        // DontDestroyOnLoad is only valid in play mode, hence the check under
                        // ExecuteInEditMode.
                        if (Application.isPlaying)
                            // Set as global object
                            DontDestroyOnLoad(go);
                    }
                    else
                    {
                        Debug.Log("[Singleton] Using instance already created: " +
                            _instance.gameObject.name);
                    }


                    return _instance;
                }
            }
        }

        // State of application quit
        private static bool _applicationIsQuitting = false;

        /// <summary>
        /// When the Unity quits, it destroys objects in a random order.
        /// In principle, a Singleton is only destroyed when application quits.
        /// If any script calls Instance after it have been destroyed, 
        ///   it will create a buggy ghost object that will stay on the Editor scene
        ///   even after stopping playing the Application. Really bad!
        /// So, this was made to be sure we're not creating that buggy ghost object.
        /// </summary>
        protected virtual void Awake()
        {
        }

        //This function is called when the component is enabled, the script file is startup, generally before Start
        protected virtual void Start() { }

        //The function is called when the object is activated, such as a GameObject / gameobject.setactive(true) set to Active
        protected virtual void OnEnable()
        {
        }

        //This function is called when the object is destroyed, such as that configuration --- gameObject.SetActive (false) Inactive when we click the stop button
        protected virtual void OnDisable() { }

        //This function is called when the script is stopped, such as when the scene is switched
        protected virtual void OnDestroy()
        {
            // Edit mode destruction leaves the instance as it is.
            if (!Application.isPlaying)
            {
                return;
            }
            if (_instance == this)
                _instance = null;
        }

        //This function is called when the application really quits, before objects are destroyed
        protected virtual void OnApplicationQuit()
        {
            _applicationIsQuitting = true;
        }
    }
}
