/*
 * Loads the first Material in an asset bundle, tagged as SkinMateria.
 */
using UnityEngine;
namespace GarreLor
{
    internal class MateriaABLoader : TABLoader<Material>
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.SkinMateria;
        }
    }
}
