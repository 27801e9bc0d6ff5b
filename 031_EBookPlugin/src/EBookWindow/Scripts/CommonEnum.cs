/*
 * Camera, character and animation kinds; in CameraType, Main is -1, so Book is 0, UI 2, AI 4, and
 * Model 10.
 */
namespace EBookWindow.Scripts
{
    public enum CameraType
    {
        Main = -1,
        Book,
        WebPlayer,
        UI,
        Paint,
        AI,
        Model = 10
    }
}

namespace EBookWindow
{
    public enum CharacterType
    {
        None,
        MaoZeDong,
        JiangJieShi,
        QiPaoNv
    }

    public enum AnimType
    {
        Idle,
        Enter,
        Speak,
        Exit
    }
}
