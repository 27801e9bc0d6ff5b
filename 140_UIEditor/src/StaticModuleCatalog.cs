/*
 * Builds the module catalog by reflection over every assembly loaded in the current AppDomain.
 * Each assembly contributes at most one module: the first loadable type marked with
 * ModuleAttribute. That module is registered by the attribute's module name and the type's
 * assembly-qualified name. The type's RegisterModuleEventAttribute and ModuleDependencyAttribute
 * marks become the module's event list and dependency names. OnDemand picks on-demand rather than
 * when-available initialization, and assemblies without a marked type are skipped.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tomato.Modularity;

#endregion

namespace UIEditor
{
    public class StaticModuleCatalog : ModuleCatalog
    {
        #region Methods

        protected override void InnerLoad()
        {
            // Only assemblies already loaded when the catalog loads are scanned; ones loaded later
            // are not seen.
            EnsureModulesDiscovered(AppDomain.CurrentDomain.GetAssemblies());
        }

        private void EnsureModulesDiscovered(Assembly[] assemblies)
        {
            foreach (Assembly assembly in assemblies)
            {
                ModuleAttribute moduleAttribute;
                Type type;
                bool ok = GetModuleAttribute(assembly, out moduleAttribute, out type);

                if (!ok)
                {
                    continue;
                }

                IList<string> dependentOn = GetDependencies(type);

                // Example: a type marked as module "Shop", with OnDemand true and dependency marks
                // for "Core" and "Net", yields module Shop, initialized on demand and depending on
                // Core and Net.
                var moduleInfo = new ModuleInfo(moduleAttribute.ModuleName, type.AssemblyQualifiedName)
                {
                    InitializationMode = moduleAttribute.OnDemand
                                             ? InitializationMode.OnDemand
                                             : InitializationMode.WhenAvailable
                };

                moduleInfo.ModuleEvents.AddRange(GetModuleEvents(type));
                moduleInfo.DependsOn.AddRange(dependentOn.ToArray());

                AddModule(moduleInfo);
            }
        }

        private IList<string> GetModuleEvents(Type type)
        {
            IList<string> list = new List<string>();

            // A type with no event marks yields an empty list.
            var runModueEvent = (RegisterModuleEventAttribute[])  Attribute.GetCustomAttributes(type, typeof (RegisterModuleEventAttribute));
            
            foreach (var item in runModueEvent)
            {
                // Each event is recorded as the text of its EventType value.
                list.Add(item.EventType.ToString());
            }

            return list;
            
        }

        private IList<string> GetDependencies(Type type)
        {
            IList<string> list = new List<string>();

            var runModueEvent = (ModuleDependencyAttribute[])Attribute.GetCustomAttributes(type, typeof (ModuleDependencyAttribute));

            foreach (ModuleDependencyAttribute item in runModueEvent)
            {
                list.Add(item.ModuleName);
            }
            return list;

        }

        private bool GetModuleAttribute(Assembly assembly, out ModuleAttribute moduleAttribute, out Type moduleType)
        {
            moduleAttribute = null;
            moduleType = null;

            try
            {
                foreach (Type type in GetLoadableTypes(assembly))
                {
                    // Stops at the first marked type, so any further module types in the same
                    // assembly are not registered.
                    if (Attribute.IsDefined(type, typeof (ModuleAttribute)))
                    {
                        moduleAttribute =
                            (ModuleAttribute) Attribute.GetCustomAttribute(type, typeof (ModuleAttribute));

                        moduleType = type;

                        return true;
                    }
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                throw new Exception(string.Format("load assembly Types error, assembly name : {0}", assembly.FullName));
            }

            return false;
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // When some types fail to load, the ones that did load are still searched; the
                // null slots for the failed types are dropped.
                return ex.Types.Where(t => t != null);
            }
        }

        #endregion

        #region IStaticModelCatalog Members

        /// <summary>
        ///   Gets or sets the configuration store used to read the configuration from.
        /// </summary>
        /// <value> The configuration store used to read  the configuration from.</value>
        public IConfigurationStore Store { get; set; }

        #endregion
    }
}
