/*
 * Downloads a file as raw bytes through ResLoader's default path, tagged as PPT.
 */
namespace GarreLor
{
    internal class PPTLoader : ResLoader
    {
        public override LoaderResType GetResType()
        {
            return LoaderResType.PPT;
        }
    }
    
}
