/*
 * Describes one logo image to upload and turns its type, camera position and size into a tag
 * string. The constructor stores each enum as its name, but stores NONE for camera and size as an
 * empty string, and gives every item a fresh GUID as its upload id. GetLogoTag then reads those
 * stored strings back rather than the enums.
 */
namespace ResTransfer
{
    public class LogoInfoItem
    {
        /// <summary>
        /// A new GUID per instance, so two items built from the same file still get distinct ids.
        /// </summary>
        public string strUploadID;
        public string strFilePath;
        public string strLogoType;
        public string strCamPosition;
        public string strLogoLodType;

        public LogoInfoItem(string filePath ,LogoType logoType , CamPosition cam , LogoSize lod)
        {
            strUploadID = System.Guid.NewGuid().ToString();
            strFilePath = filePath;
            strLogoType = logoType.ToString();
            if (cam == CamPosition.NONE)
                strCamPosition = "";
            else
                strCamPosition = cam.ToString();
            if (lod == LogoSize.NONE)
                strLogoLodType = "";
            else
                strLogoLodType = lod.ToString();
        }

        //文件标识
        public string GetLogoTag()
        {
            string strResult = "";
            string strSplit = "_";
            // Returns an empty string for any logo type not matched below. Parts are joined with
            // underscores: a Preview with camera and size set gives Preview_<camera>_<size>, and
            // KEY_FRAME items share the Thumb prefix, so they get the same tag as a thumb of the
            // same size.
            if (strLogoType == LogoType.PartResPreview.ToString())
            {
                strResult = FileTags.PNG;
            }
            else if (strLogoType == LogoType.Thumb.ToString() || strLogoType == LogoType.KEY_FRAME.ToString())
            {
                strResult = LogoType.Thumb.ToString();
                if (string.IsNullOrEmpty(strLogoLodType) == false && strLogoLodType != LogoSize.NONE.ToString())
                {
                    strResult = strResult + strSplit + strLogoLodType;
                }
            }
            else if (strLogoType == LogoType.Preview.ToString())
            {
                strResult = LogoType.Preview.ToString();
                if (string.IsNullOrEmpty(strCamPosition) == false && strCamPosition != CamPosition.NONE.ToString())
                {
                    strResult = strResult + strSplit + strCamPosition;
                }
                if (string.IsNullOrEmpty(strLogoLodType) == false && strLogoLodType != LogoSize.NONE.ToString())
                {
                    strResult = strResult + strSplit + strLogoLodType;
                }
            }
            else if (strLogoType == LogoType.GIF.ToString())
            {
                strResult = LogoType.GIF.ToString();
            }
            return strResult;
        }
    }
}
