using System;
using VLAuthorization;

namespace ResTransfer.UserCenter
{
    /// <summary>
    /// The signed-in user's MAC token for the user centre (UC), as the sign-in answer gives it: access token, the
    /// server's time at sign-in, MAC key and user id.
    /// </summary>
    public class UcMacToken
    {
        public UcMacToken(string accessToken, DateTime serverTime, string macKey, string userId)
        {
            AccessToken = accessToken;
            ServerTime = serverTime;
            MacKey = macKey;
            UserId = userId;
        }

        public string AccessToken { get; private set; }
        public DateTime ServerTime { get; private set; }
        public string MacKey { get; private set; }
        public string UserId { get; private set; }
    }

    /// <summary>
    /// Holds the user's token for the resource services (set through ResTransferCompontent.SetMacToken, which the
    /// host calls after its own sign-in) and the user centre's host. Setting a token also sets the process-wide
    /// signer (VLAuthorization) that Authentication signs requests with. Nothing is fetched: the sign-in is the host's.
    /// </summary>
    public class UCManager
    {
        private static readonly UCManager s_Instance = new UCManager();
        public static UCManager Instance { get { return s_Instance; } }

        private UcMacToken m_Token;

        /// <summary>The user centre's address (ResTransferCompontent.SetUCHost / Init).</summary>
        public string Host { get; set; }

        public void SetMacToken(UcMacToken token)
        {
            m_Token = token;
            if (token != null)
                Authorization.Instance.Init(token.AccessToken, token.MacKey, token.ServerTime, DateTime.Now);
        }

        /// <summary>
        /// The token, else the signed-in user's of the application's context (as the sign-in writes it); with
        /// onlySigned, null unless it can sign a request (access token and MAC key both set), which is how the
        /// request code asks whether to add the Authorization header.
        /// </summary>
        public UcMacToken GetMacToken(bool onlySigned)
        {
            var token = m_Token ?? SignedInToken();
            if (onlySigned && (token == null || string.IsNullOrEmpty(token.AccessToken) || string.IsNullOrEmpty(token.MacKey)))
                return null;
            return token;
        }

        private static UcMacToken SignedInToken()
        {
            var bundle = Context.ApplicationContext.Instance.GetBundle();
            string userId = bundle == null ? null : bundle.GetValue<string>("UserInfo.UserId");
            if (string.IsNullOrEmpty(userId)) return null;
            return new UcMacToken(bundle.GetValue<string>("UserInfo.AccessToken"), bundle.GetValue<DateTime>("UserInfo.ServerTime"),
                bundle.GetValue<string>("UserInfo.MacKey"), userId);
        }
    }
}
