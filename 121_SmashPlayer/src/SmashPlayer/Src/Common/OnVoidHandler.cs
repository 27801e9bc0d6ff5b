/*
 * Callback delegates returning nothing, taking either no argument or one of type T.
 */
namespace SmashPlayer.Src.Common
{
    public delegate void OnVoidHandler();

    public delegate void OnVoidHandler<T>(T arg);
}
