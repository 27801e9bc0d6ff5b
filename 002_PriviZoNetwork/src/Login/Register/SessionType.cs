namespace PriviZo.Network.Login.Register
{
    /// <summary>What a user-centre session is opened for.</summary>
    public enum SessionType
    {
        Register = 0,
        SmsFindPwd = 1,
        EmailFindPwd = 2,
    }
}
