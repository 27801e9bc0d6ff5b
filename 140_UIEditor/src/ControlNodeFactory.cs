using System;
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using GUISceneManager;
using UnityEngine;

namespace UIEditor
{
    /// <summary>
    /// The GUI scene-node factory 073 asks for every GUI node (the reader's, the designer's and the examples'): a node's
    /// build parameter is the control's saved dump (SerializeCenter) or, for a new node, its factory key, made through
    /// 139's control factories.
    /// </summary>
    [Register(ServiceType = typeof(ISceneNodeFactory), Singleton = true)]
    internal class ControlNodeFactory : ISceneNodeFactory
    {
        public void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data = null)
        {
            IControl control;
            try
            {
                control = buildParam.TrimStart().StartsWith("{")
                    ? DependencyInjection.Container.Resolve<ISerializeCenter>().DeserializeControl(buildParam, null)
                    : Common._3dpControl.Control.Create(buildParam);
                // The node's control, where its object holds several (a button over its image), as a loaded one is.
                ((Common._3dpControl.Control)control).Is3dpControl = true;
            }
            catch (Exception e)
            {
                Debug.LogError("cannot make " + buildParam + ": " + e.Message);
                loadFinished(false, null);
                return;
            }
            loadProgress?.Invoke(1f);
            loadFinished(true, control.gameObject);
        }

        public string GetBuildParam(GameObject controlObject)
        {
            var control = controlObject.Get3DpControl<IControl>();
            return control == null ? controlObject.name : DependencyInjection.Container.Resolve<ISerializeCenter>().SerializeControl(control);
        }

        public List<string> GetDependResourceIDs(GameObject go)
        {
            return new List<string>();
        }
    }
}
