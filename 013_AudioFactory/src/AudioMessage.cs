/*
 * Collects fixed message strings as named compile-time constants; NullAudioSource matches the text
 * the player classes log and throw.
 */
namespace AudioFactory
{
    internal class AudioMessage
    {
        public const string LoadFaile = "音频控件已销毁或者路径不正确";
        public const string LoadAbort = "终止加载";
        public const string NullOrEmptyUrl = "非法路径";
        public const string NullAudioSource = "Audio Source Is Null";
    }
}
