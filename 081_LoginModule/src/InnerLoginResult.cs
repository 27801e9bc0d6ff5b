/*
 * Holds the outcome of one login attempt. The string constructor builds a Failed result with no
 * user, and the UcUser constructor builds a Success result with an empty error message.
 */
namespace LoginModule
{
    public class InnerLoginResult
    {
        public LoginStatus Status;

        public string ErrorMsg;

        public UcUser UserInfo;

        public InnerLoginResult(string errorMsg)
        {
            Status = LoginStatus.Failed;
            ErrorMsg = errorMsg;
            UserInfo = null;
        }

        public InnerLoginResult(UcUser userInfo)
        {
            Status = LoginStatus.Success;
            ErrorMsg = "";
            UserInfo = userInfo;
        }
    }
}
