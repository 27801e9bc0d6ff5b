/*
 * Lazily creates one shared GameObject and returns it on every later access, making a new one only
 * when the previous one is null or destroyed.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GarreLor
{
    internal class DontDestroyMgr
    {

        public static GameObject GetDontDestroyGameObject
        {
            get
            {
                if (DontDestroyGameObject == null)
                {
                    DontDestroyGameObject = new GameObject("ResFactoryDontDestroy");
                }
                return DontDestroyGameObject;
            }
        }

        private static GameObject DontDestroyGameObject;
    }
}
