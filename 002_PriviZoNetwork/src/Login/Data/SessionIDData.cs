using System;

namespace PriviZo.Network.Login.Data
{
    /// <summary>A user-centre session: its id and the key that ciphers the personal fields sent in it.</summary>
    [Serializable]
    public class SessionIDData
    {
        public string session_id;
        public string session_key;
    }
}
