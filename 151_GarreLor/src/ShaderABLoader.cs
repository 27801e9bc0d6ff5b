/*
 * Loads the first Shader in an asset bundle, tagged as Shader.
 */
using UnityEngine;
namespace GarreLor
{
    internal class ShaderABLoader : TABLoader<Shader>
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.Shader;
        }
    }
}
