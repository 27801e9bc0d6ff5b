/*
 * Declares the ContextMenuStrip module as not loaded on demand; its initialisation only writes a
 * log line.
 */
using Tomato.Modularity;
using UnityEngine;

namespace ContextMenuStrip.Module
{
    [ModuleAttribute(ModuleName = "ContextMenuStrip", OnDemand = false)]
    class ContextMenuStripModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <ContextMenuStrip> Initialize");
        }
    }
}
