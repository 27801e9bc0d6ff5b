/*
 * Loads the first Font found in an asset bundle, tagged as Font.
 */
using UnityEngine;
namespace GarreLor
{
    internal class FontABLoader : TABLoader<Font>
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.Font;
        }
    }
}
