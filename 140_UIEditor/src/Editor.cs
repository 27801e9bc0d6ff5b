/*
 * Minimal IEditor. Initialize resolves the runtime and relays the scene manager's hierarchy
 * changes through OnHeriarchyChangeEvent, and StartPlay and StartEdit switch the runtime between
 * Game and Editor mode. Load and Save report success at once without doing any work. The remaining
 * members are empty, and the Vector3 positions passed to Initialize are ignored.
 */
using System;
using Autofac;
using Common;
using Common._3dpControl;
using GUISceneManager;
using UICommon;
using UnityEngine;

namespace UIEditor
{
    public class Editor : IEditor
    {
        protected IRuntime Runtime;
        public event HierarchyChangedEventHandle OnHeriarchyChangeEvent;
        

        public virtual void Initialize(Vector3 attributeInspectorPosition, Vector3 toolbarPosition,
            Vector3 controlPanelPosition)
        {
            Runtime = DependencyInjection.Container.Resolve<IRuntime>();

            var sceneManager = DependencyInjection.Container.Resolve<ISceneManager>();
            // Until Initialize has run, OnHeriarchyChangeEvent is never raised.
            sceneManager.HierarchyChangedEvent += OnHeriarchyChangeEventHandler;
        }

        public void SetCamera(Camera camera)
        {
        }

        public void SetRootGameObject(GameObject rootGameObject)
        {
        }

        public virtual void Create()
        {
        }

        public virtual void Load(string resourceId, bool editable, Action<string> success, Action<string> fail)
        {
           // The fail callback is never used, and a null success callback throws
           // NullReferenceException here.
           success(resourceId);
        }
        public virtual void Save(string resourceId, Action<string> success, Action<string> fail){
            success(resourceId);
        }

        public void StartPlay(Action<string> fail)
        {
            Debug.Log("UIEditor StartPlay()");
            var runtime = DependencyInjection.Container.Resolve<IRuntime>();
            runtime.Mode = RuntimeMode.Game;
        }

        public void EndPlay()
        {
            Debug.Log("UIEditor EndPlay()");
        }

        public virtual void StartEdit()
        {
            Debug.Log("UIEditor StartEdit()");
            var runtime = DependencyInjection.Container.Resolve<IRuntime>();
            runtime.Mode = RuntimeMode.Editor;
        }

        /// <summary>Editing a window starts edit mode, as StartEdit() does.</summary>
        public virtual void StartEdit(string resourceId)
        {
            StartEdit();
        }

        public virtual void Unload()
        {
        }

        public virtual void Unload(string resourceId)
        {
        }

        private void OnHeriarchyChangeEventHandler(GameObject children, GameObject parent)
        {
            // Passes the child and parent objects on unchanged; with no subscribers the change is
            // dropped.
            if (OnHeriarchyChangeEvent != null)
                OnHeriarchyChangeEvent(children, parent);
        }

    }

}
