/*
 * Base class for factories that turn a file into a world-space UI control. A subclass supplies the
 * accepted extensions and builds the control. Handle then shrinks and turns the control, wraps it
 * in its own Canvas and raycaster, and passes it to the caller.
 */
using System;
using System.Collections.Generic;
using Common._3dpControl;
using UnityEngine;
using UnityEngine.UI;

namespace UIEditor.QuanonexResourceFactory
{
    public abstract class QuanonexControlFactory : IQuanonexResourceFactory
    {
        protected abstract List<string> GetExtensionList();
        public bool CanHandle(string extension)
        {
            var ext = GetExtensionList();
            // The extension must match a list entry exactly, including the leading dot and letter
            // case.
            return ext.Contains(extension);
        }

        public void Handle(string filePath, Action<bool, GameObject> loadFinished)
        {
            var control = InitializeControl(filePath);

            var go = control.gameObject;

            // A scale of 0.01 maps canvas pixels to world units, so 100 pixels become 1 unit. The
            // 180° turn about Y points the control's forward axis along -Z.
            go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            go.transform.rotation = Quaternion.Euler(0f, 180f, 0.0f);
            var canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.worldCamera = Camera.main;

            var raycaster = go.AddComponent<GraphicRaycaster>();
            raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.All;

            // Success is reported as soon as the control exists. Content that loads
            // asynchronously, as in QuanonexImageFactory, may arrive later.
            if (loadFinished != null)
                loadFinished(true, go);
        }

        protected abstract IControl InitializeControl(string filePath);
    }
}
