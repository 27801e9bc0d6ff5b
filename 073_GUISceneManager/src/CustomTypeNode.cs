/*
 * Loads a node whose object comes from an ISceneNodeFactory chosen when the node is built: a
 * plug-in factory wrapped in PluginFactory, the container's factory for GUI nodes, or none. In
 * Default mode ProtectedLoad hands the stored buildParam to factory.Load, and the two callbacks
 * later set Progress, RealObject and IsSuccess. The BuildParam getter asks the factory to
 * re-derive the parameter from the live object, so saving and Unload capture its current state
 * rather than the one it was loaded from. In Memory mode the factory is not called, and the
 * existing RealObject only gets a RectTransform.
 */
using Autofac;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GUISceneManager
{
    //GUI类型的物体
    class CustomTypeNode : SceneNode
    {
        /// <summary>
        /// Stays null for a non-GUI type with no plug-in factory; such a node fails in
        /// ProtectedLoad with a warning.
        /// </summary>
        private ISceneNodeFactory factory = null;

        public override string BuildParam
        {
            get
            {
                // Only a successfully loaded Default-mode object is asked for its parameter; in
                // every other case the stored value is returned unchanged.
                if(factory!=null && mode==LoadMode.Default && RealObject!=null && IsSuccess)
                {
                    string param = factory.GetBuildParam(RealObject);
                    if(param!=null)
                    {
                        base.BuildParam = param;
                    }
                    else
                    {
                        // A null from the factory yields an empty string and leaves the stored
                        // value untouched, so the next read asks the factory again.
                        return "";
                    }
                }
                return base.BuildParam;
            }
            set
            {
                base.BuildParam = value;
            }
        }

        /// <summary>
        ///需要额外注册ISceneNodeFactory，autofac！
        /// </summary>
        public CustomTypeNode (SceneNodeType type) : base(type)
        {
            // A plug-in's custom-type factory named for this type in FactoryConfig.xml builds the node;
            // else a GUI node's is the container's ISceneNodeFactory (140's ControlNodeFactory); another type has none
            // and fails to load.
            var custom = CustomTypeLoader.FindFactory<CustomTypeInterface.ICustomTypeFactory>(type);
            factory = custom != null ? new PluginFactory(custom) : type == SceneNodeType.GUI ? DependencyInjection.Container.Resolve<ISceneNodeFactory>() : null;
        }

        /// <summary>A plug-in's ICustomTypeFactory in the place of the editor's factory (the same members).</summary>
        class PluginFactory : ISceneNodeFactory
        {
            /// <summary>
            /// The plug-in factory that every member below forwards to unchanged, so a plug-in can
            /// stand where an ISceneNodeFactory is expected.
            /// </summary>
            readonly CustomTypeInterface.ICustomTypeFactory custom;
            public PluginFactory(CustomTypeInterface.ICustomTypeFactory custom) { this.custom = custom; }
            public void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data = null) { custom.Load(buildParam, loadFinished, loadProgress, data); }
            public string GetBuildParam(GameObject controlObject) { return custom.GetBuildParam(controlObject); }
            public List<string> GetDependResourceIDs(GameObject go) { return custom.GetDependResourceIDs(go); }
        }

        public override List<string> GetDependResourceIDs()
        {
            if(factory!=null)
            {
                // The factory derives the IDs from the current object, not from the stored
                // buildParam.
                return factory.GetDependResourceIDs(RealObject);
            }

            return null;
        }

        public override void Unload()
        {
            if(mode!=LoadMode.Memory)
            {
                // Reading the property runs the getter above. In Default mode the field therefore
                // takes the parameter re-derived from the live object before base.Unload runs, and
                // the next ProtectedLoad passes that value to factory.Load.
                buildParam = BuildParam;
            }
            base.Unload();
        }

        protected override void ProtectedLoad(object data=null)
        {
            if (factory!=null)
            {
                if(mode==LoadMode.Default)
                {
                    factory.Load(buildParam, OnLoadCustomTypeFinished, OnCustomTypeProgressUpdated, data);
                }
                else
                {
                   // Memory mode never calls the factory. It reuses the RealObject already
                   // present, only makes sure it carries a RectTransform, and then succeeds at
                   // once.
                   if(RealObject.GetComponent<RectTransform>()==null)
                    {
                        RealObject.AddComponent<RectTransform>();
                    }
                    IsSuccess = true;
                }
            }
            else
            {
                Logger.LogWarning("Load Failed!" + string.Format(" Type: {0}, ResID: {1}", Type, BuildParam));
                IsSuccess = false;
            }
        }

        private void OnLoadCustomTypeFinished(bool isSuccess, GameObject obj)
        {
            if (isSuccess)
            {
                if(mode==LoadMode.Memory)
                {
                    // In Memory mode the node keeps its own object. It takes the loaded object's
                    // name, adds a RectTransform if the loaded one has one, and then destroys the
                    // loaded copy.
                    RealObject.name = obj.name;
                    if(obj.GetComponent<RectTransform>()!=null)
                    {
                        RealObject.AddComponent<RectTransform>();
                    }
                    GameObject.Destroy(obj);
                }
                else
                {
                    RealObject = obj;
                }
            }
            // On failure RealObject is left as it was, and only IsSuccess changes.
            IsSuccess = isSuccess;
        }

        private void OnCustomTypeProgressUpdated(float progress)
        {
            Progress = progress;
        }
    }
}
