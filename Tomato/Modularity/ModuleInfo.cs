/*
 * Describes one module for the catalogue. The dependency and event name lists start empty and can
 * only be changed in place, never replaced. The mode and state start at their enums' default
 * values.
 */
using System.Collections.Generic;

namespace Tomato.Modularity
{
    /// <summary>One catalogue entry: the module's name, its assembly-qualified type, mode and dependencies.</summary>
    public class ModuleInfo
    {
        public ModuleInfo(string name, string type)
        {
            ModuleName = name;
            ModuleType = type;
            DependsOn = new List<string>();
            ModuleEvents = new List<string>();
        }

        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public InitializationMode InitializationMode { get; set; }

        public List<string> DependsOn { get; private set; }

        public List<string> ModuleEvents { get; private set; }

        public ModuleState State { get; set; }
    }
}
