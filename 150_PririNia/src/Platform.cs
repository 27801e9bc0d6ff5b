/*
 * Terminal platforms; NONE is 0, the default for an unset value.
 */
namespace PririNia
{
    //终端平台类型
    enum Platform
    {
        NONE,
        WINDOWS,
        ANDROID,
        IOS,
        WEB,
        CROSS,
    }
}
