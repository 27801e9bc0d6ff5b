using System;
using System.Collections.Generic;
using UnityEngine;

namespace UICommon.ResourcesLoader
{
    /// <summary>
    /// 编辑器加载资源接口
    /// </summary>
    public interface IEditorResourceLoader
    {
        /// <summary>
        /// 同步加载对应资源
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        /// <param name="path">路径</param>
        /// <param name="asset">资源名称</param>
        /// <param name="callback">加载结果</param>
        /// <param name="relactive">是否相对Resource/路径，默认是相对路径方式</param>
        void LoadSync<T>(string path, string asset, Action<T> callback, bool relactive = true) where T : UnityEngine.Object;

        /// <summary>
        /// 同步加载对应资源
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        /// <param name="relactivepath">相对路径path方法</param>
        /// <param name="asset">资源名称</param>
        /// <param name="callback">加载结果</param>
        void LoadSync<T>(string relactivepath, string[] asset, Action<List<T>> callback) where T : UnityEngine.Object;

        /// <summary>
        /// 异步加载对应资源
        /// </summary>
        /// <typeparam name="T">资源类型，目前支持Texture，AudioClip，其他类型可扩展</typeparam>
        /// <param name="relactivepath">路径，相对路径方式</param>
        /// <param name="asset">资源名称</param>
        /// <param name="callback">加载结果</param>
        void LoadAsync<T>(string relactivepath, string asset, Action<T> callback) where T : UnityEngine.Object;
    }
}
