/*
 * Initializes modules through IModuleInitializer in dependency order. Run takes every
 * WhenAvailable module and LoadModule takes one named module. Both load the catalogue first and
 * then use the catalogue's dependency completion.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tomato.Modularity
{
    /// <summary>
    /// Loads the catalogue on first use and initializes modules after their dependencies, each once.
    /// </summary>
    public class StaticLoadModuleManager : IModuleManager
    {
        private readonly IModuleInitializer _initializer;
        private readonly IModuleCatalog _catalog;

        public StaticLoadModuleManager(IModuleInitializer initializer, IModuleCatalog catalog)
        {
            _initializer = initializer;
            _catalog = catalog;
        }

        public void Run()
        {
            _catalog.Load();
            Initialize(_catalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable));
        }

        public void LoadModule(string moduleName)
        {
            _catalog.Load();
            ModuleInfo module = _catalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            if (module == null)
            {
                throw new ModuleNotFoundException(moduleName);
            }
            Initialize(new[] { module });
        }

        private void Initialize(IEnumerable<ModuleInfo> modules)
        {
            // The completed list can pull in dependencies of any mode, and each one comes before
            // its dependents.
            foreach (ModuleInfo module in _catalog.CompleteListWithDependencies(modules.ToList()))
            {
                // Only NotStarted modules run, so a module shared by several requests, or already
                // loaded, is initialized once. If the initializer throws, the module stays
                // Initializing and is never retried, and later modules in the list are not
                // reached.
                if (module.State != ModuleState.NotStarted)
                {
                    continue;
                }
                module.State = ModuleState.Initializing;
                _initializer.Initialize(module);
                module.State = ModuleState.Initialized;
            }
        }
    }
}
