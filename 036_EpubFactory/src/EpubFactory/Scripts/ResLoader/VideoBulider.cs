/*
 * Serves VIDEO requests: a downloaded or GUID-resolved file is reported by its local path instead
 * of being loaded, while content from inside the book is returned unchanged.
 */
using System;
using MeldeLor.UI;
using QCustom;
using GarreLor;

namespace EpubFactory.Scripts.ResLoader {
    [ResType(ResLoader.ResType.VIDEO)]
    public class VideoBulider : BaseBuilder
    {
        public override LoaderResType GetLoaderType()
        {
            return LoaderResType.Video;
        }

        public override object HandleData(object data)
        {
            return data;
        }
        public override void GetResByPath(string path, Action<object> finish)
        {
            if(finish!=null)
            {
                finish(path);
            }
        }
    }
}
