/*
 * Declares path handling rooted at a path given to Initialize, which IsInitialize reports on. It
 * creates per-component directories and exposes the component, resource and root directories.
 */
using System.IO;
using Autofac;
using UIEditor.File;
using UnityEngine;

namespace UIEditor.File
{
    /// <summary>
    /// 路径管理器
    /// </summary>
    public interface IPathManager
    {
        void Initialize(string rootPath);
        bool IsInitialize();
        string CreateComponentDirectory(string componentName);
        string GetResourcePath();

        string ComponentDirectory { get; set; }
        string ComponentRootDirectory { get; }
        string ResourceRootDirectory { get; set; }

        string RootPath { get; set; }
    }
}
