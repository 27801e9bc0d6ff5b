/*
 * Gives each subclass T one shared component. inst returns the stored instance; failing that it
 * finds one in the loaded scenes, and failing that it creates a GameObject named after T with the
 * component added.
 */
using UnityEngine;

namespace EBookWindow
{
    public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
    {
        private static T instance = null;

        private static object @lock = new object();


        public static T inst
        {
            get
            {
                if (instance == null)
                {
                    lock (@lock)
                    {
                        instance = GameObject.FindObjectOfType<T>();
                        if (instance == null)
                        {
                            Debug.Log("Create " + typeof(T).Name + " Singleton");
                            instance = (new GameObject(typeof(T).Name)).AddComponent<T>();
                        }
                    }
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = this as T;
            }
            else if (instance != this)
            {
                // A second copy removes only its own component; its GameObject stays.
                Destroy(this);
                return;
            }

            // For MonoSingletonRoot, inst returns this same object, so the move is skipped. Other
            // singletons become its children and survive scene loads with it, since only a
            // top-level object reaches DontDestroyOnLoad.
            if (transform != MonoSingletonRoot.inst.transform && transform.parent != MonoSingletonRoot.inst.transform)
                transform.parent = MonoSingletonRoot.inst.transform;

            if (transform.root == transform)
                DontDestroyOnLoad(gameObject);
        }
    }
}
