/*
 * Keeps the module list and fills it through InnerLoad only once. It rejects duplicate names and
 * orders requested modules after their dependencies with a depth-first walk that detects cycles
 * and missing names.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tomato.Modularity
{
    /// <summary>
    /// Holds the modules by name. Subclasses find them in InnerLoad, which runs once on the first Load.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();
        private bool _loaded;

        public IEnumerable<ModuleInfo> Modules
        {
            get { return _modules; }
        }

        public void Load()
        {
            if (_loaded)
            {
                return;
            }
            // The flag is set before InnerLoad runs, so a Load called from inside it returns at
            // once, and an InnerLoad that throws is not run again.
            _loaded = true;
            InnerLoad();
        }

        protected virtual void InnerLoad()
        {
        }

        public void AddModule(ModuleInfo moduleInfo)
        {
            if (_modules.Any(m => m.ModuleName == moduleInfo.ModuleName))
            {
                throw new DuplicateModuleException(moduleInfo.ModuleName);
            }
            _modules.Add(moduleInfo);
        }

        /// <summary>
        /// Example: if A depends on B and B on C, the input [A] gives [C, B, A]. Modules already
        /// placed are skipped, so shared dependencies and repeated inputs appear once.
        /// </summary>
        public IList<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modules)
        {
            var result = new List<ModuleInfo>();
            var visiting = new HashSet<string>();
            foreach (ModuleInfo module in modules)
            {
                Visit(module, result, visiting);
            }
            return result;
        }

        private void Visit(ModuleInfo module, List<ModuleInfo> result, HashSet<string> visiting)
        {
            // ModuleInfo defines no equality of its own, so this check compares references.
            if (result.Contains(module))
            {
                return;
            }
            // visiting holds the names on the current path; meeting one again means a cycle, e.g.
            // A to B to A throws for A.
            if (!visiting.Add(module.ModuleName))
            {
                throw new CyclicDependencyFoundException(module.ModuleName);
            }
            foreach (string name in module.DependsOn)
            {
                ModuleInfo dependency = _modules.FirstOrDefault(m => m.ModuleName == name);
                if (dependency == null)
                {
                    // This exception carries the missing module's name, not the dependent's.
                    throw new ModularityException(name,
                        string.Format("Module {0} depends on module {1}, which is not in the catalog.", module.ModuleName, name));
                }
                Visit(dependency, result, visiting);
            }
            visiting.Remove(module.ModuleName);
            result.Add(module);
        }
    }
}
