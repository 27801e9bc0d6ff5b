using PririNia.QUANONEXHttpClient.Util;

namespace PririNia.QUANONEXHttpClient.Bean
{
    /// <summary>
    /// Local upload form. It has no JSON mapping, so it is not sent as is.
    /// </summary>
    public class ResUpLoadInfo
    {
        /// <summary>
        /// 上传者
        /// </summary>
        public string orgName;
        /// <summary>
        /// 上传者Id
        /// </summary>
        public string orgId;
        /// <summary>
        /// 资源文件的全路径
        /// </summary>
        public string resFilePath;
        /// <summary>
        /// 资源名称
        /// </summary>
        public string resName;
        /// <summary>
        /// 资源描述
        /// </summary>
        public string resDes;
        /// <summary>
        /// 资源标签
        /// </summary>
        public string resLabel;
        /// <summary>
        /// 资源类别
        /// </summary>
        public string resCategoryId;
        /// <summary>
        /// 资源类型
        /// </summary>
        public string formatType;
        /// <summary>
        /// 用户id
        /// </summary>
        public string userId;
        /// <summary>
        /// A new GUID is made for every instance, so each upload form gets its own id.
        /// </summary>
        public string id = CommonUtil.GetGUID();
        public int desLengthLimit = 50;
        public int labelLengthLimit = 20;

        /// <summary>
        /// Throws if resDes or resLabel is null. True when the description is over 50 characters or
        /// the label is over 20; exactly 50 or 20 still passes.
        /// </summary>
        public bool IsBeyondLimit()
        {
            return resDes.Length > desLengthLimit || resLabel.Length > labelLengthLimit;
        }
    }
}
