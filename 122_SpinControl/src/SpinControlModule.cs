using Autofac;
using Tomato.Modularity;
using UnityEngine;


namespace SpinControl
{
    /// <summary>
    /// lazy load entry
    /// </summary>
    [Module(ModuleName = "SpinControl", OnDemand = false)]
    public class SpinControlModule : IModule
    {
        /// <summary>
        /// lazy load
        /// </summary>
        /// <param name="parameter"></param>
        public void Initialize(object parameter)
        {
            // Initialization only logs; registration is done through the attributes on the other
            // classes.
            Debug.Log("Module <SpinControl> Initialize");
        }
    }
}
