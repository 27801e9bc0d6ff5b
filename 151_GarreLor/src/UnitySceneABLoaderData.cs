/*
 * Result holder for UnitySceneLoader; both Get and Assset return the stored go.
 */
using UnityEngine;
namespace GarreLor
{
    internal class UnitySceneABLoaderData : ABLoaderData
    {
        public GameObject Assset { get { return go; } }

        public GameObject go;

        public override object Get()
        {
            return go;
        }
    }
}
