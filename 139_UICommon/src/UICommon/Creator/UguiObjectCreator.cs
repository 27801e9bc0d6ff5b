/*
 * Registers MeldeLor's UICreator as the single ICreator, forwarding root and child UI object
 * creation unchanged so callers depend only on the interface.
 */
using Autofac;
using MeldeLor.UI;
using UnityEngine;

namespace UICommon.Creator
{
    /// <summary>
    /// The container's ICreator: MeldeLor's UICreator objects.
    /// </summary>
    [Register(ServiceType = typeof(ICreator), Singleton = true)]
    internal class UguiObjectCreator : ICreator
    {
        public GameObject CreateUIElementRoot(string name, Vector2 size)
        {
            return UICreator.CreateUIElementRoot(name, size);
        }

        public GameObject CreateUIObject(string name, GameObject parent)
        {
            return UICreator.CreateUIObject(name, parent);
        }
    }
}
