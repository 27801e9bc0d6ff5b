using System;
using System.Collections.Generic;
using System.IO;
using CustomTypeInterface;
using UnityEngine;

namespace GUISceneManager
{
    /// <summary>
    /// The custom-type factories of the scene nodes: the factory config
    /// (StreamingAssets/GUISceneManager/FactoryConfig.xml, a FactoryConfig of AssemblyInfo entries) names for each
    /// scene-node type (AssemblyInfo.Type, e.g. "GUI") the plug-in assembly that holds its factory, by a path
    /// relative to the folder of the script assemblies (RuntimePath; EditorPath in the editor). The first call
    /// loads each named assembly through DynamicLoader and keeps one instance of its ICustomTypeFactory.
    /// </summary>
    internal static class CustomTypeLoader
    {
        internal static readonly string ConfigFile = "GUISceneManager/FactoryConfig.xml";

        private static Dictionary<string, ICustomTypeFactory> factories;

        public static void CheckFactoryAssembly()
        {
            if (factories != null)
            {
                return;
            }
            factories = new Dictionary<string, ICustomTypeFactory>();
            string configPath = Path.Combine(Application.streamingAssetsPath, ConfigFile);
            if (!File.Exists(configPath))
            {
                Logger.LogWarning(string.Format("No factory config at {0}", configPath));
                return;
            }
            FactoryConfig config = Xmlserializer.Deserialize<FactoryConfig>(configPath);
            if (config == null || config.Assemblies == null)
            {
                return;
            }
            string assemblyFolder = Path.GetDirectoryName(typeof(CustomTypeLoader).Assembly.Location);
            foreach (var info in config.Assemblies)
            {
                string relativePath = Application.isEditor ? info.EditorPath : info.RuntimePath;
                if (string.IsNullOrEmpty(info.Type) || string.IsNullOrEmpty(relativePath))
                {
                    continue;
                }
                Type factoryType = DynamicLoader.Instance.LoadAndFilter(Path.Combine(assemblyFolder, relativePath), typeof(ICustomTypeFactory));
                var factory = ReflectionCaller.CreateInstance(factoryType) as ICustomTypeFactory;
                if (factory == null)
                {
                    Logger.LogWarning(string.Format("No factory of {0} ({1}) in {2}", info.Type, info.ModuleName, relativePath));
                    continue;
                }
                factories[info.Type] = factory;
            }
        }

        /// <summary>The factory configured for the scene-node type, or null.</summary>
        public static T FindFactory<T>(SceneNodeType type) where T : class
        {
            CheckFactoryAssembly();
            ICustomTypeFactory factory;
            return factories.TryGetValue(type.ToString(), out factory) ? factory as T : null;
        }
    }
}
