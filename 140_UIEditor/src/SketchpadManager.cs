/*
 * Tracks the open sketchpads and which one is active, and raises events when one becomes active,
 * is deactivated or is removed. Create only builds a sketchpad under a canvas and hands it to a
 * callback; putting it in the list needs Add. NewSketchpadEvent is raised only when a caller
 * invokes InvokeNewSketchpadEvent. Switching the runtime to Game mode clears the active sketchpad
 * without raising DeactiveSketchpadEvent.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Common;
using Common._3dpControl;
using Common.Sketchpads;
using GUISceneManager;
using UIEditor.Sketchapd;
using UnityEngine;

namespace UIEditor
{
    [Register(Singleton = true)]
    public class SketchpadManager : ISketchpadManager
    {
        private ISketchpad _activeSketchpad;
        private readonly IList<ISketchpad> _sketchpads;
        private readonly ISceneManager _sceneManager;
        public event Action<ISketchpad> NewSketchpadEvent;
        public event Action<ISketchpad> ActiveSketchpadEvent;
        public event Action<ISketchpad> DeactiveSketchpadEvent;
        public event Action<ISketchpad> RemoveSketchpadEvent;

        /// <summary>
        /// serializeCenter is only null-checked and not kept; a null runtime throws on the
        /// subscription below.
        /// </summary>
        public SketchpadManager(ISerializeCenter serializeCenter,ISceneManager sceneManager, IRuntime runtime)
        {
            if (serializeCenter == null)
                throw new ArgumentNullException("serializeCenter");
            _sceneManager = sceneManager;
            _sketchpads = new List<ISketchpad>();
            runtime.RuntimeContextChangedEvent += m =>
            {
                
                if (m ==RuntimeMode.Game){

                _activeSketchpad = null;
                }
                
            };
        }

        public ISketchpad ActiveSketchpad
        {
            get { return _activeSketchpad; }
        }

        public IList<ISketchpad> Sketchpads
        {
            get { return _sketchpads; }
        }

        public void SetActive(ISketchpad value)
        {
            // Reselecting the sketchpad that is already active raises no events.
            if (_activeSketchpad == value) 
                return;
                
            // The new sketchpad's scene becomes the default before the old one is deactivated; a
            // null value skips this and only deactivates.
            if (value != null)
                SetDefaultScene(value);
            DeActive();

            _activeSketchpad = value;

            if (_activeSketchpad != null)
                {
                     if (ActiveSketchpadEvent != null)
                     {
                        ActiveSketchpadEvent(_activeSketchpad);
                     }

                }

        }

        private static void SetDefaultScene(ISketchpad sketchpad)
        {

              // Uses the static SceneManager instance rather than the injected scene manager.
              var sceneNodeDescriptor= SceneManager.Instance.FindSceneNode(sketchpad.Transform.gameObject);
              SceneManager.Instance.DefaultScene = sceneNodeDescriptor.Scene;
        }

        public void DeActive()
        {
            if (_activeSketchpad != null)
            {
                if (DeactiveSketchpadEvent != null)
                    DeactiveSketchpadEvent(_activeSketchpad);

                _activeSketchpad = null;
            }
        }

        public void Create(string name, int width, int height, GameObject objCanvas, Action<ISketchpad> handler)
        {
            var container = DependencyInjection.Container;
            var controlFactory = container.Resolve<Common.IControlFactory>();

            // The callback gets the created object, which must carry a Sketchpad 3dp control;
            // otherwise a NullReferenceException is thrown before the handler runs.
            controlFactory.CreateControl("Sketchpad", (objskpad, id2) =>
            {
                var skpad = (objskpad.Get3DpControl<IControl>()) as Sketchpad;

                if (skpad == null)
                    throw new NullReferenceException("不能从controlObject中获得Sketchpad实例");

                objskpad.gameObject.name = name;
                objskpad.transform.SetParent(objCanvas.transform);
                // Registers the canvas-to-sketchpad link with the scene manager's hierarchy.
                _sceneManager.SetHierarchy(objCanvas, objskpad, true);
                // Sizes the sketchpad to width by height before the handler sees it.
                objskpad.GetComponent<Sketchpad>().CreateInitialize(new Vector2(width, height));
                 
                

                if (handler != null)
                    handler(skpad);
                
            });
        }

        public void Add(ISketchpad sketchpad)
        {
            if (sketchpad == null)
                throw new ArgumentNullException("sketchpad");

            _sketchpads.Add(sketchpad);
        }
        
        public void InvokeNewSketchpadEvent(ISketchpad skpad){
            if(NewSketchpadEvent!=null)
            NewSketchpadEvent(skpad);
        }

        public void Remove(ISketchpad sketchpad)
        {
            if (sketchpad == null)
                throw new ArgumentNullException("sketchpad");

            foreach (ISketchpad skpad in _sketchpads)
            {
                if (sketchpad == skpad)
                {
                    // Removing the active sketchpad clears it directly, so only
                    // RemoveSketchpadEvent is raised, not DeactiveSketchpadEvent.
                    if (sketchpad == _activeSketchpad)
                        _activeSketchpad = null;

                    _sketchpads.Remove(skpad);

                    if (RemoveSketchpadEvent != null)
                        RemoveSketchpadEvent(sketchpad);

                    // Returning straight after the removal keeps the foreach from going on over
                    // the modified list; a sketchpad not in the list is ignored.
                    return;
                }
            }
        }

        public ISketchpad Find(GameObject gameObject)
        {
            if (gameObject == null)
                throw new ArgumentNullException("gameObject");

            foreach (ISketchpad sketchpad in _sketchpads)
            {
                // Matches the sketchpad's root object or any 3dp control found inside it; the
                // first match in list order is returned.
                if (sketchpad.Transform.gameObject == gameObject || sketchpad.Find3DpControl(gameObject) != null)
                {
                    return sketchpad;
                }
            }

            return null;
        }
    }
}
