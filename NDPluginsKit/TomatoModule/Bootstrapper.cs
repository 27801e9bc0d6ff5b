using System;
using Autofac;
using Tomato.Modularity;
using UnityEngine;

namespace NDPluginsKit.TomatoModule
{
    /// <summary>
    /// Plug-ins load on-demand modules through this entry point once the application's bootstrapper
    /// has run; it uses the IModuleManager registered in DependencyInjection.Container.
    /// </summary>
    public class Bootstrapper
    {
        private static readonly Bootstrapper _instance = new Bootstrapper();

        public static Bootstrapper Instance
        {
            get { return _instance; }
        }

        /// <summary>Initializes the named module after its dependencies; false if it is unknown or fails.</summary>
        public bool LoadModule(string moduleName)
        {
            try
            {
                DependencyInjection.Container.Resolve<IModuleManager>().LoadModule(moduleName);
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(string.Format("LoadModule {0} failed: {1}", moduleName, ex));
                return false;
            }
        }
    }
}
