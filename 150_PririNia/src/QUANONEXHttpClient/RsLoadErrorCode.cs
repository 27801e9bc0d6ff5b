namespace PririNia.QUANONEXHttpClient
{
    /// <summary>
    /// Codes fall into ranges: 0 to 2 are client-side, 100 to 102 come from RS, and the five-digit
    /// ones come from VR-CS.
    /// </summary>
    public enum RsLoadErrorCode
    {

        /// 无错误
        NoError = 0,
        /// 返回码 404
        Error = 1,
        /// 网络异常
        NetError = 2,

        /// RS400 错误码
        NoFind = 100,                // 终端下请求中未找到任何可用资源
        UnKnowResServre = 101,       // 未知资源类型
        FormatError = 102,           // 描述文件描述无效

        /// VR-CS 错误码
        NoParam = 40002,             // 缺少请求参数
        NoCheck = 50003,             // 检验 token 无效
        NoExist = 50004,             // 请求资源不存在
        NoPower = 50006,             // 无该资源的权限
    }
}
