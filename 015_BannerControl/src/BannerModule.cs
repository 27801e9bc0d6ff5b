/*
 * Registers a module named Banner, loaded without waiting for demand. Its initialization only
 * writes a log line.
 */
using Tomato.Modularity;
using UnityEngine;

namespace BannerControl
{
    [Module(ModuleName = "Banner", OnDemand = false)]
    public class BannerModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <Banner> Initialize");
        }
    }
}
