/*
 * Maps each ImageSize value to a "&size=N" suffix string. These are the suffixes that
 * DownloadBody.PreviewItem.GetCover appends to a cover URL and that DownloadInfo.FullName cuts off
 * when "&size=" is present.
 */
namespace GarreLor
{
    public class ImageSizeModel
    {
        public const string IMAGE_SIZE_80 = "&size=80";
        public const string IMAGE_SIZE_120 = "&size=120";
        public const string IMAGE_SIZE_160 = "&size=160";
        public const string IMAGE_SIZE_240 = "&size=240";
        public const string IMAGE_SIZE_320 = "&size=320";
        public const string IMAGE_SIZE_480 = "&size=480";
        public const string IMAGE_SIZE_640 = "&size=640";
        public const string IMAGE_SIZE_960 = "&size=960";
        public const string IMAGE_SIZE_1080 = "&size=1080";
        public const string IMAGE_SIZE_1200 = "&size=1200";

        /// <summary>
        /// Example: ImageSize.Size240 returns "&amp;size=240".
        /// </summary>
        public static string GetImageSize(ImageSize size)
        {
            switch(size)
            {
                case ImageSize.Size80: return IMAGE_SIZE_80;
                case ImageSize.Size120: return IMAGE_SIZE_120;
                case ImageSize.Size160: return IMAGE_SIZE_160;
                case ImageSize.Size240: return IMAGE_SIZE_240;
                case ImageSize.Size320: return IMAGE_SIZE_320;
                case ImageSize.Size480: return IMAGE_SIZE_480;
                case ImageSize.Size640: return IMAGE_SIZE_640;
                case ImageSize.Size960: return IMAGE_SIZE_960;
                case ImageSize.Size1080: return IMAGE_SIZE_1080;
                case ImageSize.Size1200: return IMAGE_SIZE_1200;
                // Any other value returns an empty string, so appending it leaves a URL unchanged.
                default: return "";
            }
        }
    }

}
