using Tomato.Modularity;
using UnityEngine;

namespace TextControl.Module
{
    /// <summary>
    /// OnDemand is false, so the start initializes it; the control itself comes in through its registrations.
    /// </summary>
    [Module(ModuleName = "TextControl", OnDemand = false)]
    class TextControlModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <TextControl> Initialize");
        }
    }
}
