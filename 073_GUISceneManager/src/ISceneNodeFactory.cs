/*
 * Declares the contracts and callback shapes that the scene manager shares with node factories,
 * file handlers and listeners. CustomTypeNode drives ISceneNodeFactory to build a custom node,
 * save it and list its dependencies. IFile describes a loadable, savable scene document. The
 * delegates carry scene events: public ones in terms of SceneNodeDescriptor, internal ones in
 * terms of SceneNode.
 */
using ActionSystemShell;
using GUIScene;
using ResTransfer;
using System;
using System.Collections.Generic;
using UnityEngine;
using GarreLor;

namespace GUISceneManager
{
    /// <summary>
    /// Obsolete with false only raises a compile-time warning, so existing users still build.
    /// </summary>
    [Obsolete("临时开放的序列化开始事件", false)]
    public delegate void BeforeSerialzationEvent();

    [Obsolete("临时开放的反序列化完成事件", false)]
    public delegate void AfterDeserializationEvent();

    /// <summary>
    /// Load must report through loadFinished with the success flag and the built object, which
    /// CustomTypeNode takes as its RealObject, and may report progress through loadProgress.
    /// GetBuildParam may return null, which that node turns into an empty parameter.
    /// </summary>
    public interface ISceneNodeFactory
    {
        /// <summary>
        ///  所有控件通过统一的入口加载
        ///  首选通过id解析为正确资源路径，再调用AgentActorManager进行加载,显示进度时会依赖AgentActorManager计算进度，控件也可以实现自己的计算进度逻辑
        /// </summary>
        void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data = null);

        /// <summary>
        /// 当物体保存的时候将资源地址通过此方法取得
        /// </summary>
        string GetBuildParam(GameObject controlObject);

        /// <summary>
        /// 当SceneNode在通过默认流程加载的时候，如果自身资源加载不成功，将会加载依赖资源或者替代资源
        /// </summary>
        List<string> GetDependResourceIDs(GameObject go);
    }

    public interface IFile
    {
        // 资源ID
        string ResourceID { get; }

        void Save(Action<bool, string> saveFinished, ResourceInfoData resData = null);

        void SaveAs(Action<bool, string> saveFinished, ResourceInfoData resData = null);

        void Load(string resourceId, Action<bool, string> loadFinished);

        void LocalLoad(string filePath, Action<bool, string> loadFinished);

        void Create();

        void Close();

        void LoadFromMemory();

        void SaveToMemory();
    }
    public delegate void DefaultSceneEvent();
    public delegate void ChildEvent(SceneNodeDescriptor parent, SceneNodeDescriptor child);
    public delegate void CreateDeleteSceneEvent(string guid);
    public delegate void DownloadAssetProgressUpdated(float progress);
    public delegate void DownloadAssetFinished(bool isSuccess);
    public delegate void ActorCreateProgress(float progress);
    public delegate void ActorCreated(UnityEngine.GameObject obj, bool isSuccess);
    public delegate void CompressFinishEvent(bool isSuccess);
    /// <summary>
    /// Names a module's type and its runtime and editor paths as plain strings.
    /// </summary>
    public struct AssemblyInfo
    {
        public string Type;
        public string ModuleName;
        public string RuntimePath;
        public string EditorPath;
    }
    internal delegate void InternalCreateEvent(SceneNode sceneNode);
    internal delegate void InternalDeleteEvent(SceneNode sceneNode);
    internal delegate void InternalProgressEvent(SceneNode sceneNode);
    internal delegate void InternalLoadSaveEvent(SceneNode sceneNode, bool isSuccess);
    internal delegate void InternalChildEvent(SceneNode parent, SceneNode child);
}
