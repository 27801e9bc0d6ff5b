/*
 * Declares the Image module with OnDemand set to false; its Initialize only writes a log line.
 */
using Common;
using Autofac;
using UnityEngine;
using Tomato.Modularity;

namespace ImageControl.Module
{
    [Module(ModuleName = "Image", OnDemand = false)]
    class ImageModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <Image> Initialize");
        }
    }
}
