/*
 * Wraps results already held in memory as ResLoaderData: one type returns a stored object from
 * Get, the other a stored Scene from GetScene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

namespace GarreLor
{
    class CacheResLoaderData : ResLoaderData
    {
        public object data;
        public override object Get()
        {
            return data;
        }

    }

    class CacheSceneLoaderData : ResLoaderData
    {
        public Scene data;
        public override Scene GetScene()
        {
            return data;
        }

    }


}
