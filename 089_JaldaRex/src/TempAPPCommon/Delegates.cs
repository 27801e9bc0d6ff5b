/*
 * Shared delegate signatures for callbacks taking nothing, an int, a string or an object.
 */
namespace TempAPPCommon
{
    public delegate void DelegateVoid();
    public delegate void DelegateInt(int value);
    public delegate void DelegateString(string value);
    public delegate void DelegateObject(object obj);
}
