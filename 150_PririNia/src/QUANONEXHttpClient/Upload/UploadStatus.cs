namespace PririNia.QUANONEXHttpClient.Upload
{
    /// <summary>
    ///上传状态
    /// </summary>
    public enum UploadStatus
    {
        /// <summary>
        /// 无状态
        /// </summary>
        STATUS_NONE,

        /// <summary>
        /// 排队中
        /// </summary>
        STATUS_WAITING,

        /// <summary>
        /// 等待上传
        /// </summary>
        STATUS_WAITING_UPLOAD,

        /// <summary>
        /// 上传中
        /// </summary>
        STATUS_UPLOADING,

        /// <summary>
        /// 失败
        /// </summary>
        STATUS_ERROR,

        /// <summary>
        /// 失败后的状态
        /// </summary>
        STATUS_AFTER_ERROR,

        /// <summary>
        /// 已上传
        /// </summary>
        STATUS_UPLOADED,
    }

}
