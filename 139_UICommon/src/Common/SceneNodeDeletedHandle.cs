namespace Common
{
    /// <summary>
    /// 场景节点对象删除事件
    /// </summary>
    /// <param name="guid"></param>
    public delegate void SceneNodeDeletedEventHandle(string guid);
}
