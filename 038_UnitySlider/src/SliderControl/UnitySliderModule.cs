/*
 * Registers the eagerly loaded UnitySlider module, whose initialization only writes a log message.
 */
using Tomato.Modularity;
using UnityEngine;
namespace SliderControl
{
    [ModuleAttribute(ModuleName = "UnitySlider", OnDemand = false)]
    class UnitySliderModule : IModule
    {
        public void Initialize(System.Object parameter)
        {
            Debug.Log("Module <UnitySlider> Initialize");
        }
    }
}
