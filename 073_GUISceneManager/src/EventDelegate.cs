/*
 * Declares the callback signatures for progress, completion, creation and deletion of packages,
 * scenes and scene nodes, plus unzip completion, with completion handlers receiving a success
 * flag.
 */
namespace GUISceneManager
{
    //某个包加载进度的事件代理
    public delegate void PackageProgressEvent(float progress);

    //加载包完成后的事件代理
    public delegate void LoadSavePackageEvent(bool isSuccess);


    //加载场景进度的事件代理
    public delegate void LoadSceneProgressEvent(Scene scene);
    //加载/保存场景完成后的事件委托
    public delegate void LoadSaveSceneEvent(Scene scene,bool isSuccess);

    
    //3DP及其子场景节点删除后发出的通知
    public delegate void SceneNodeDeleteEvent(string guid);
    //3DP及其子场景节点创建时的事件代理
    public delegate void SceneNodeCreateEvent(SceneNodeDescriptor sceneNode);
    //节点加载资源过程中的事件代理
    public delegate void SceneNodeProgressEvent(SceneNodeDescriptor sceneNode);
    //加载/保存节点完成后的事件代理
    public delegate void SceneNodeLoadSaveEvent(SceneNodeDescriptor sceneNode,bool isSuccess);
    //删除节点时出发的事件代理（开始删除)
    public delegate void SceneNodeBeginDeleteEvent(SceneNodeDescriptor sceneNode);

    //解压缩文件时发出的事件委托
    public delegate void UnZipFinishEvent(bool isSuccess);

    /// <summary>
    /// Internal, so only code in this assembly can declare or subscribe handlers of this type; it
    /// takes no arguments and returns nothing.
    /// </summary>
    internal delegate void InternalUnloadEvent();
    /// <summary>
    /// Carries the ScenePackage itself and, unlike the completion delegates above, no success flag.
    /// </summary>
    public delegate void PackageCreated(ScenePackage package);
}
