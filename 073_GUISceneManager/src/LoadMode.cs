using System;

namespace GUISceneManager
{
     /// <summary>
     /// Enum values follow declaration order starting at zero, so reordering changes stored or
     /// compared numbers.
     /// </summary>
     public enum LoadMode
    {
        Default,//资源默认释放
        Memory,//定制内存卸载
        NotLoad,//始终不加载
        // The 3DP framework's name (101's 3DP wrapper) for a scene loaded on its own: the default release.
        Single = Default,
        // 030's name for a book's scene file loaded into the book's own new scene: the default release too.
        Merge = Default,
    }
}
