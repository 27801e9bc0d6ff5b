using GarreLor;
using UnityEngine;

namespace EpubFactory.Scripts.ResLoader
{
    /// <summary>
    /// Images (IMG, IMAGE, inline quads) load as textures: an id or URL through ResFactory, a path
    /// in the book from the book's bytes.
    /// </summary>
    [ResType(ResLoader.ResType.IMAGE)]
    public class ImageBuilder : BaseBuilder
    {
        public override LoaderResType GetLoaderType()
        {
            return LoaderResType.Texture2D;
        }

        public override object HandleData(object data)
        {
            byte[] bytes = data as byte[];
            if (bytes == null)
            {
                return null;
            }
            Texture2D texture = new Texture2D(2, 2);
            return texture.LoadImage(bytes) ? texture : null;
        }
    }
}
