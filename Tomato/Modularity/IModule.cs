namespace Tomato.Modularity
{
    /// <summary>A plug-in module: Initialize runs once when the module manager loads it.</summary>
    public interface IModule
    {
        void Initialize(object parameter);
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    public enum ModuleState
    {
        NotStarted,
        Initializing,
        Initialized
    }

    public interface IModuleCatalog
    {
        System.Collections.Generic.IEnumerable<ModuleInfo> Modules { get; }

        void Load();

        void AddModule(ModuleInfo moduleInfo);

        /// <summary>The given modules preceded by everything they depend on, each once, in initialization order.</summary>
        System.Collections.Generic.IList<ModuleInfo> CompleteListWithDependencies(System.Collections.Generic.IEnumerable<ModuleInfo> modules);
    }

    public interface IModuleManager
    {
        /// <summary>Initializes every module that is not on demand.</summary>
        void Run();

        /// <summary>Initializes the named module after its dependencies.</summary>
        void LoadModule(string moduleName);
    }

    public interface IModuleInitializer
    {
        void Initialize(ModuleInfo moduleInfo);
    }

    /// <summary>Where a catalogue reads its configuration from.</summary>
    public interface IConfigurationStore
    {
    }
}
