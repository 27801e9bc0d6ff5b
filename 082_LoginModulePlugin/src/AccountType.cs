namespace LoginModulePlugin
{
    /// <summary>
    /// String identifiers for each sign-in provider. The values are compared as plain strings, so
    /// the misspelled "Acccount" values must stay exactly as written or stored or exchanged account
    /// types will stop matching.
    /// </summary>
    public class AccountType
    {
        /// <summary>
        /// 英豪账号
        /// </summary>
        public const string Lannerex = "Lannerex";
        /// <summary>
        ///  微课账号
        /// </summary>
        public const string Edmodo = "Edmodo";
        /// <summary>
        /// 99U账号
        /// </summary>
        public const string Acccount99U = "Acccount99U";
        /// <summary>
        /// 业务平台账号登录
        /// </summary>
        public const string Acccount101PPT = "Acccount101PPT";
        /// <summary>
        /// Account types with no descriptive comment; only the string value is defined here.
        /// </summary>
        public const string Acccount101Lms = "Acccount101Lms";
        public const string Frt = "Frt";
        public const string Wjt = "Wjt";
        public const string Hwt = "Hwt";
        /// <summary>
        ///  QQ账号
        /// </summary>
        public const string QQ = "QQ";
        /// <summary>
        /// 微信账号
        /// </summary>
        public const string Weixin = "Weixin";
        /// <summary>
        /// 微博账号
        /// </summary>
        public const string Weibo = "Weibo";
        public const string Facebook = "Facebook";
        public const string Google = "Google";
        public const string Twitter = "Twitter";
        /// <summary>
        ///  游客账号
        /// </summary>
        public const string Guest = "Guest"; 
    }
}
