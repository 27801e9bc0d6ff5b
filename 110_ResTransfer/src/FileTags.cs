/*
 * String constants for file and logo tags: FileInfoData.GetFileTag starts from SOURCE, PACKAGE and
 * CONFIG, and LogoInfoItem.GetLogoTag uses PNG.
 */
namespace ResTransfer
{
    public class FileTags
    {
        //文件Tag
        public const string PC = "pc";

        /// <summary>
        /// Has the same form GetFileTag builds for a platform file: the platform, an underscore,
        /// then the lod string.
        /// </summary>
        public const string PC_LOD0 = "pc_LOD0";

        public const string IOS = "ios";

        public const string ANDROID = "android";

        public const string PACKAGE = "package";

        public const string WEB = "web";

        public const string CONFIG = "config";

        public const string SOURCE = "source";

        //logo Tag
        public const string HREF = "href";

        public const string PNG = "png";

        public const string COVER = "cover";           

    }
}
