using System;
using Autofac;

namespace Tomato.Modularity
{
    /// <summary>
    /// Creates a module from its catalogue type through the container, so its constructor gets
    /// the registered services, and calls Initialize(null) on it.
    /// </summary>
    public class StaticLoadModuleInitializer : IModuleInitializer
    {
        private readonly IContainer _container;

        public StaticLoadModuleInitializer(IContainer container)
        {
            _container = container;
        }

        public void Initialize(ModuleInfo moduleInfo)
        {
            try
            {
                Type type = Type.GetType(moduleInfo.ModuleType, true);
                // The scope lives as long as the module, which keeps the services it was given.
                ILifetimeScope scope = _container.BeginLifetimeScope(b => b.RegisterType(type).ExternallyOwned());
                var module = (IModule)scope.Resolve(type);
                module.Initialize(null);
            }
            catch (Exception ex)
            {
                throw new ModuleInitializeException(moduleInfo.ModuleName, ex);
            }
        }
    }
}
