/*
 * Defines the module system's exceptions. A base class records the name of the module concerned,
 * and subclasses fill in the message for a duplicate name, a dependency cycle, a name missing from
 * the catalogue, and a failed initialisation.
 */
using System;

namespace Tomato.Modularity
{
    public class ModularityException : Exception
    {
        public ModularityException(string moduleName, string message, Exception innerException = null)
            : base(message, innerException)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }

    public class DuplicateModuleException : ModularityException
    {
        public DuplicateModuleException(string moduleName)
            : base(moduleName, string.Format("A module named {0} is already in the catalog.", moduleName))
        {
        }
    }

    public class CyclicDependencyFoundException : ModularityException
    {
        public CyclicDependencyFoundException(string moduleName)
            : base(moduleName, string.Format("Module {0} depends on itself through its dependencies.", moduleName))
        {
        }
    }

    public class ModuleNotFoundException : ModularityException
    {
        public ModuleNotFoundException(string moduleName)
            : base(moduleName, string.Format("Module {0} is not in the catalog.", moduleName))
        {
        }
    }

    public class ModuleInitializeException : ModularityException
    {
        /// <summary>
        /// innerException must be non-null, since its Message is read while the text is built; it
        /// is also kept as InnerException.
        /// </summary>
        public ModuleInitializeException(string moduleName, Exception innerException)
            : base(moduleName, string.Format("Module {0} failed to initialize: {1}", moduleName, innerException.Message), innerException)
        {
        }
    }
}
