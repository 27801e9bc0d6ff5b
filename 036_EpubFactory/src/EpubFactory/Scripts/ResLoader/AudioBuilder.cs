using GarreLor;

namespace EpubFactory.Scripts.ResLoader {
    /// <summary>
    /// Audio a page plays (AUDIO) is passed on as the book's bytes; the element writes them to a cached file for its player.
    /// </summary>
    [ResType(ResLoader.ResType.AUDIO)]
    public class AudioBuilder : BaseBuilder
    {
        public override LoaderResType GetLoaderType()
        {
            return LoaderResType.Buffer;
        }

        public override object HandleData(object data)
        {
            return data;
        }
    }
}
