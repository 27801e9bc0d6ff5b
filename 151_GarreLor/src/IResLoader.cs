/*
 * Loader contract: report the loader's LoaderResType and load a path, answering through a
 * DelegateLoadFinished callback.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

namespace GarreLor
{
    internal interface IResLoader
    {
        LoaderResType GetResType();
        void LoadResource(string path, DelegateLoadFinished dgLoadFinished);

    }
}
