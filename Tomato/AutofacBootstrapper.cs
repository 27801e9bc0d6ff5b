using System;
using Autofac;
using Tomato.Modularity;

namespace Tomato
{
    /// <summary>
    /// Starts the application: creates the module catalogue, builds the Autofac container from every
    /// [Register] class of the loaded assemblies (it becomes DependencyInjection.Container), lets the
    /// subclass configure the catalogue, then initializes the modules through the registered
    /// IModuleManager.
    /// </summary>
    public abstract class AutofacBootstrapper
    {
        protected IContainer Container { get; private set; }

        protected IModuleCatalog ModuleCatalog { get; private set; }

        public void Run()
        {
            ModuleCatalog = CreateModuleCatalog();
            Container = DependencyInjection.Build(builder => builder.RegisterInstance(ModuleCatalog).As<IModuleCatalog>());
            ConfigureModuleCatalog();
            InitializeModules();
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        /// <summary>Adds an existing instance to the built container as the given service.</summary>
        protected void RegisterInstance(object instance, Type serviceType)
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(instance).As(serviceType);
            builder.Update(Container);
        }

        protected virtual void InitializeModules()
        {
            Container.Resolve<IModuleManager>().Run();
        }
    }
}
