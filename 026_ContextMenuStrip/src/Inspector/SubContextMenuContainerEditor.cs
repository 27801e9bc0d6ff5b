/*
 * Inspector editor registered for SubContextMenuContainer targets. It opens the same panel
 * resource and title as the top-level menu editor. On each OnInspectorGui it adds a
 * ContextMenuStripInspector to the panel once and initialises it with the target and the injected
 * colour picker.
 */
using System;
using Common;
using UICommon.Editor;
using UnityEngine;
using Autofac;
using Common._3dpControl;

namespace ContextMenuStrip.Inspector
{
    [RegisterAttribute(typeof(IEditor), "SubContextMenuContainerEditor")]
    [ControlEditor(typeof(SubContextMenuContainer))]
    internal class SubContextMenuContainerEditor : Editor
    {
        private readonly IColorPicker _colorPicker;

        public override string BarTitle
        {
            get { return "上下文菜单"; }
        }

        public override string ResPath
        {
            get { return "contextmenustripinspector"; }
        }

        public SubContextMenuContainerEditor(IColorPicker colorPicker)
        {
            // The colour picker is required because every inspector section receives it.
            if (colorPicker == null)
                throw new ArgumentNullException("colorPicker");
            this._colorPicker = colorPicker;
        }
        public override void OnInspectorGui()
        {
            base.OnInspectorGui();
            // This cast succeeds for a SubContextMenuContainer because that class derives from
            // ContextMenuContainer.
            ContextMenuContainer strip = this.Target as ContextMenuContainer;
            if (strip == null)
                throw new NotSupportedException("strip");
            var contextMenuStripInspector = InspectorGameObject.GetComponent<ContextMenuStripInspector>();
            // AwakeInit runs only when the component is first added.
            if (contextMenuStripInspector == null)
            {
                contextMenuStripInspector = InspectorGameObject.AddComponent<ContextMenuStripInspector>();
                contextMenuStripInspector.AwakeInit(InspectorGameObject, strip, _colorPicker);
            }
        }
    }
}
