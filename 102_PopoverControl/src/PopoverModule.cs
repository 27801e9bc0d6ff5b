/*
 * Module entry for Popover, marked as not loaded on demand; its initialization only writes a log
 * line.
 */
using Tomato.Modularity;
using Autofac;
using UnityEngine;
using Common;
using UnityEngine.EventSystems;
using Common._3dpControl;
using UICommon._3dpControl;

namespace PopoverControl
{
    [Module(ModuleName = "Popover", OnDemand = false)]
    public class PopoverModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <Popover> Initialize");
        }
    }
}
