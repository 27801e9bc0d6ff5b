/*
 * Lazily creates one shared T per closed generic type using double-checked locking: a lock-free
 * null check first, then a second check under a shared lock before calling new T(). If the
 * constructor throws, the error is logged and null is returned, leaving instance null so the next
 * access tries again.
 */
using UnityEngine;

namespace SmashPlayer.Src.Common
{
    public class Singleton<T> where T : class, new()
    {
        private static object locker = new object();
        protected static T instance = null;

        protected Singleton()
        {

        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            try
                            {
                                instance = new T();
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogError("[Singleton] New Instance exception:" + e.Message);
                                return (T)null;
                            }

                        }
                    }
                }
                return instance;
            }
        }
    }
}
