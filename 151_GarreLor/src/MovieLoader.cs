/*
 * The guid overload records the path and fires the callback at once without reading anything, so
 * the result holds only the path, tagged as Movie; the two-argument LoadResource still downloads
 * bytes through ResLoader.
 */
using UnityEngine;

namespace GarreLor
{
    internal class MovieLoader : ResLoader
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.Movie;
        }

        public virtual void LoadResource(string guid, string path, DelegateLoadFinished dgLoadFinished)
        {
            SetDelegate(path, dgLoadFinished);
            ExecuteDelegate();
        }
    }

}
