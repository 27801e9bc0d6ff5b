/*
 * Module entry point that the attribute marks as not on demand. Initialize only writes a log line
 * and sets nothing up.
 */
using Autofac;
using Common;
using Tomato.Exceptions;
using Tomato.Modularity;
using UnityEngine;
using MeldeLor.UI;
using Control = Common._3dpControl.Control;

namespace ToolbarControl.Module
{
    [Tomato.Modularity.ModuleAttribute(ModuleName = "ToolbarControl", OnDemand = false)]
    class ToolbarControlModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <MenuControl> Initialize");
        }
    }
}
