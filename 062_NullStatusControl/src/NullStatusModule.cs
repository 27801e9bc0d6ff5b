/*
 * Module registered as NullStatus and loaded eagerly rather than on demand; initializing it only
 * writes a log line.
 */
namespace NullStatusControl
{
    using Autofac;
    using Tomato.Modularity;
    using UnityEngine;

    [Module(ModuleName = "NullStatus", OnDemand = false)]
    public class NullStatusModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <NullStatus> Initialize");
        }
    }
}
