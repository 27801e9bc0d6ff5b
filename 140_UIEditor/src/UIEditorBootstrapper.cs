/*
 * Bootstraps the editor with a static module catalog and a static-load module manager.
 * ConfigureModuleCatalog builds the manager, and InitializeModules registers it as IModuleManager
 * before base initialization, so it relies on ConfigureModuleCatalog having run first.
 */
using Tomato;
using Tomato.Modularity;

namespace UIEditor
{
    public class UIEditorBootstrapper : AutofacBootstrapper
    {
        private IModuleManager _moduleManager;

        protected override IModuleCatalog CreateModuleCatalog()
        {
            return new StaticModuleCatalog();
        }

        protected override void ConfigureModuleCatalog()
        {
            var moduleInitializer = new StaticLoadModuleInitializer(Container);

            _moduleManager = new StaticLoadModuleManager(moduleInitializer, ModuleCatalog);
        }

        protected override void InitializeModules()
        {
            RegisterInstance(_moduleManager, typeof(IModuleManager));
            base.InitializeModules();
        }
    }
}
