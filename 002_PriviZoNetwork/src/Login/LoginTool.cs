using BestHTTP;

namespace PriviZo.Network.Login
{
    /// <summary>What the sign-in calls share.</summary>
    public static class LoginTool
    {
        /// <summary>A password goes to the user centre only as the lower-case hex MD5 of its UTF-8 text.</summary>
        public static string EncryptPassword(string password)
        {
            return MathMethods.MD5Hex(password);
        }

        /// <summary>The headers of an unsigned user-centre call.</summary>
        public static void AddHeaders(NetworkRequest request)
        {
            request.Headers["Content-Type"] = "application/json";
        }

        /// <summary>args[index] as a T, or T's default when there is none or it is of another type.</summary>
        public static T GetArg<T>(object[] args, int index)
        {
            if (args != null && index >= 0 && index < args.Length && args[index] is T) return (T)args[index];
            return default(T);
        }

        /// <summary>Copies the sign-in answer into loginData.</summary>
        public static void ParseLoginInfo(LoginResponseData response, LoginData loginData)
        {
            loginData.loginResponseData = response;
            if (response == null) return;
            loginData.user_id = response.user_id;
            loginData.auth_id = response.auth_id;
            loginData.auth_items = response.auth_items;
            loginData.access_token = response.access_token;
            loginData.refresh_token = response.refresh_token;
            loginData.mac_key = response.mac_key;
            loginData.mac_algorithm = response.mac_algorithm;
            loginData.expires_at = response.expires_at;
            loginData.server_time = response.server_time;
        }
    }
}
