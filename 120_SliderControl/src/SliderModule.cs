/*
 * A module named "Slider", not loaded on demand, whose initialization only writes a log line.
 */
using Autofac;
using Tomato.Modularity;
using UnityEngine;

namespace SliderControl
{
    /// <summary>
    /// 它是一个滑动条
    /// </summary>
    [Module(ModuleName = "Slider", OnDemand = false)]
    class SliderModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <Slider> Initialize");
        }
    }
}
