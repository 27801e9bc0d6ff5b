namespace PriviZo.Network
{
    /// <summary>The paths of the user centre's calls (after its version; the bearer token's with it) and the third platforms' addresses.</summary>
    public static class UrlManager
    {
        public enum UriType
        {
            Login,
            BearToken,
            Session,
            ThirdToken,
            ChangePassword,
            MobileResetPassword,
            EmailSendResetPwdCode,
            Smses,
            IdentifyCode,
        }

        public enum ThirdPlatUrl
        {
            WeChatAccessToken,
            FacebookUser,
            FacebookUserPicture,
        }

        public static string GetUrl(UriType type)
        {
            switch (type)
            {
                case UriType.Login: return "/tokens";
                // with its version: BearerLogin adds none and records its sign-in as version 0
                case UriType.BearToken: return "/" + Login.LoginModule.UCHostVersion.v1 + "/bearer_tokens";
                case UriType.Session: return "/session";
                case UriType.ThirdToken: return "/third_tokens";
                case UriType.ChangePassword: return "/users/{0}/password";
                case UriType.MobileResetPassword: return "/users/password/actions/reset";
                case UriType.EmailSendResetPwdCode: return "/users/password/actions/send_email_code?lang={0}";
                case UriType.Smses: return "/smses";
                case UriType.IdentifyCode: return "/session/{0}/identify_code";
            }
            return "";
        }

        /// <summary>Whole addresses with placeholders: WeChat's {0} app id, {1} secret, {2} code; Facebook's {0} token or user id.</summary>
        public static string GetThirdPlat(ThirdPlatUrl type)
        {
            switch (type)
            {
                case ThirdPlatUrl.WeChatAccessToken: return "https://wechat.example/sns/oauth2/access_token?appid={0}&secret={1}&code={2}&grant_type=authorization_code";
                case ThirdPlatUrl.FacebookUser: return "https://facebook.example/me?access_token={0}";
                case ThirdPlatUrl.FacebookUserPicture: return "https://facebook.example/{0}/picture";
            }
            return "";
        }
    }
}
