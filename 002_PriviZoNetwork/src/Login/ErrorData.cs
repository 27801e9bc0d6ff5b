using System;

namespace PriviZo.Network.Login
{
    /// <summary>The user centre's error answer.</summary>
    [Serializable]
    public class ErrorData
    {
        public string code;
        public string message;
    }
}
