namespace MessageCommunication
{
    /// <summary>
    /// The channel to the Android side; its messages arrive through UnitySendMessage at UniReciever.RecieveAndroidMessage.
    /// Nothing in the tree calls a member of it.
    /// </summary>
    public class AndroidCommunicator
    {
    }
}
