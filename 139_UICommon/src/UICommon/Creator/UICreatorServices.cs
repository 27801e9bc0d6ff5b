using Autofac;
using MeldeLor.UI;
using UnityEngine;

namespace UICommon.Creator
{
    /// <summary>
    /// The ICreator the container hands to control factories: 093's UICreator.
    /// </summary>
    [Register(Singleton = true)]
    internal class UICreatorService : ICreator
    {
        public GameObject CreateUIObject(string name, GameObject parent)
        {
            return UICreator.CreateUIObject(name, parent);
        }
    }

    /// <summary>
    /// The IResources the container hands to control factories.
    /// </summary>
    [Register(Singleton = true)]
    internal class UIResources : IResources
    {
    }
}
