namespace PririNia.QUANONEXHttpClient.Upload
{
    /// <summary>
    /// 平台类型
    /// </summary>
    public enum PlatformType
    {
        /// <summary>
        /// PC SDK
        /// </summary>
        QUANONEX_SDK = 1
    }
}
