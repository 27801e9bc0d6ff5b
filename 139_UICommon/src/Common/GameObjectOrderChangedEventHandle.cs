using UnityEngine;

namespace Common
{
    /// <summary>
    ///     层级排序改变通知
    /// </summary>
    /// <param name="go"></param>
    /// <param name="index"></param>
    public delegate void GameObjectOrderChangedEventHandle(GameObject go, int index);
}
