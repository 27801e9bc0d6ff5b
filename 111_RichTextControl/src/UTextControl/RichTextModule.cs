/*
 * Registers a module named RichText that is not loaded on demand; on initialization it only logs a
 * line.
 */
namespace UTextControl
{
    using Tomato.Modularity;
    using UnityEngine;

    [Module(ModuleName = "RichText", OnDemand = false)]
    class RichTextModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <RichText> Initialize");
        }
    }
}
