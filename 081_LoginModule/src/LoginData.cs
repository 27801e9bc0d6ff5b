namespace LoginModule
{
    public class LoginData
    {
        /// <summary>
        /// Set when the login comes straight from registration.
        /// </summary>
        public bool IsFromRegister; //true 代表首次注册 false 代表不是首次注册
        public string LanguageType; //语言类型
        public string AreaType; //区域类型
        public string AreaName; //区域名称
        public string AccountType; //账户类型
        public string OrgName; //机构名称
        /// <summary>
        /// Minimum age, inclusive: a value of 12 lets a 12-year-old in.
        /// </summary>
        public int AgeLimit; //年龄限制，必须大于等于该年龄才能够进入游戏
        public UcUserInfo UserInfo;
    }
}
