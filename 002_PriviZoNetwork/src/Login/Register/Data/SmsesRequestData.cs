using System;

namespace PriviZo.Network.Login.Register.Data
{
    /// <summary>What a text-message code is sent for.</summary>
    public enum SmsSype
    {
        Register = 0,
        FindPassword = 1,
    }

    /// <summary>
    /// A text-message code request (POST {version}/smses). identify_code and session_id go with it only once the user
    /// centre has asked for a picture code: session_id names the session the picture was drawn for.
    /// </summary>
    [Serializable]
    public class SmsesRequestData
    {
        public string mobile;
        public SmsSype opType;
        public string org_name;
        public string country_code;
        public string identify_code;
        public string session_id;
    }
}
