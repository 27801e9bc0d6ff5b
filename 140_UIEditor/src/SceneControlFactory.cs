using System;
using Autofac;
using GUISceneManager;
using UnityEngine;

namespace UIEditor
{
    /// <summary>
    /// The control maker SketchpadManager resolves (Common.IControlFactory): the control is made as a GUI node of 073's
    /// default scene, whose node factory (ControlNodeFactory) makes it from its type key, and handed over with
    /// the node's GUID.
    /// </summary>
    [Register(ServiceType = typeof(Common.IControlFactory), Singleton = true)]
    internal class SceneControlFactory : Common.IControlFactory
    {
        public void CreateControl(string controlType, Action<GameObject, string> createCallback)
        {
            var node = SceneManager.Instance.DefaultScene.CreateSceneNode(controlType, SceneNodeType.GUI);
            if (createCallback != null)
                createCallback(node.RealObject, node.Guid);
        }
    }
}
