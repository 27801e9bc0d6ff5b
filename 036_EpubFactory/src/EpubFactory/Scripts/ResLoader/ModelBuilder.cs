/*
 * Serves MODEL requests by loading downloaded files with the scene loader type and returning book
 * content unchanged.
 */
using MeldeLor.UI;
using QCustom;
using GarreLor;

namespace EpubFactory.Scripts.ResLoader {
    [ResType(ResLoader.ResType.MODEL)]
    public class ModelBuilder : BaseBuilder
    {
        public override LoaderResType GetLoaderType()
        {
            return LoaderResType.Scene;
        }

        public override object HandleData(object data)
        {
            return data;
        }
    }
}
