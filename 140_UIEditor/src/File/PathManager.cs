/*
 * Builds the editor's folder layout on disk and remembers the paths. Initialize must run first: it
 * sets RootPath to the given root plus "UIEditor" and creates the "Components" folder inside it.
 * CreateComponentDirectory then makes one component folder under that with an "Assets" subfolder,
 * and keeps both paths for later reads through ComponentDirectory and GetResourcePath.
 */
using System;
using Autofac;
using UIEditor.Exceptions;

namespace UIEditor.File
{
    [Register(Singleton = true)]
    public class PathManager : IPathManager
    {
        private const string UiEditorDirectory = "UIEditor";
        private const string ComponentsDirectory = "Components";
        private const string AssetsDirectory = "Assets";

        public string RootPath { get; set; }
        public string ComponentDirectory { get; set; }
        public string ComponentRootDirectory { get; private set; }
        public string ResourceRootDirectory { get; set; }

        public void Initialize(string rootPath)
        {
            // A null or empty root is rejected, so IsInitialize stays false.
            if (string.IsNullOrEmpty(rootPath))
                throw new ArgumentNullException("rootPath");

            RootPath = System.IO.Path.Combine(rootPath, UiEditorDirectory);

            ComponentRootDirectory = System.IO.Path.Combine(RootPath, ComponentsDirectory);
            EnsureDirectoryExist(ComponentRootDirectory);
        }

        public bool IsInitialize()
        {
            // Initialization is judged only by RootPath, which has a public setter, so assigning
            // it directly also counts.
            return !string.IsNullOrEmpty(RootPath);
        }

        public string CreateComponentDirectory(string directoryName)
        {
            if (string.IsNullOrEmpty(directoryName))
                throw new ArgumentNullException("directoryName");

            // For root "R" and name "Foo" this gives "R/UIEditor/Components/Foo", with the
            // platform's separator. GeneratePath throws NotInitializeException if RootPath is
            // still empty.
            ComponentDirectory = GeneratePath(ComponentsDirectory, directoryName);
            if (!System.IO.Directory.Exists(ComponentDirectory))
                System.IO.Directory.CreateDirectory(ComponentDirectory);

            // Each call overwrites ComponentDirectory and ResourceRootDirectory, so both always
            // describe the most recently created component folder.
            ResourceRootDirectory = System.IO.Path.Combine(ComponentDirectory, AssetsDirectory);
            EnsureDirectoryExist(ResourceRootDirectory);
            return ComponentDirectory;
        }

        public string GetResourcePath()
        {
            // Stays null until CreateComponentDirectory has been called.
            return ResourceRootDirectory;
        }

        private void EnsureDirectoryExist(string path)
        {
            if (!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);
        }

        private string GeneratePath(string directory, string path)
        {
            if (string.IsNullOrEmpty(RootPath))
                throw new NotInitializeException("please call Initialize() first");

            var directoryPath = System.IO.Path.Combine(RootPath, directory);
            return System.IO.Path.Combine(directoryPath, path);
        }
    }
}
