using System;

namespace Tomato.Modularity
{
    /// <summary>
    /// Marks the module class of an assembly. ModuleName keys it in the catalogue; an OnDemand
    /// module waits for LoadModule, the others start when the modules are initialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }

        public bool OnDemand { get; set; }
    }

    /// <summary>The module named here is initialized before the marked module.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(string moduleName)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }

    /// <summary>Names an event the module is registered for; the catalogue keeps it as a string.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RegisterModuleEventAttribute : Attribute
    {
        public RegisterModuleEventAttribute(object eventType)
        {
            EventType = eventType;
        }

        public object EventType { get; private set; }
    }
}
