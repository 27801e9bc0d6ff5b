/*
 * Inspector editor registered for ContextMenuContainer targets, with a fixed title and the
 * "contextmenustripinspector" panel resource. On each OnInspectorGui it adds a
 * ContextMenuStripInspector to the panel object once and initialises it with the target and the
 * injected colour picker. Later calls find that component and do nothing more.
 */
using System;
using Common;
using UICommon.Editor;
using UnityEngine;
using Autofac;
using Common._3dpControl;

namespace ContextMenuStrip.Inspector
{
    [RegisterAttribute(typeof(IEditor), "ContextMenuStripEditor")]
    [ControlEditor(typeof(ContextMenuContainer))]
    internal class ContextMenuStripEditor : Editor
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

        public ContextMenuStripEditor(IColorPicker colorPicker)
        {
            // The colour picker is required because every inspector section receives it.
            if (colorPicker == null)
                throw new ArgumentNullException("colorPicker");
            this._colorPicker = colorPicker;
        }
        public override void OnInspectorGui()
        {
            base.OnInspectorGui();
            ContextMenuContainer strip = this.Target as ContextMenuContainer;
            // A target that is not a ContextMenuContainer is rejected.
            if (strip == null)
                throw new NotSupportedException("strip");
            var contextMenuStripInspector = InspectorGameObject.GetComponent<ContextMenuStripInspector>();
            // AwakeInit runs only when the component is first added, so listeners are bound once
            // per panel object.
            if (contextMenuStripInspector == null)
            {
                contextMenuStripInspector = InspectorGameObject.AddComponent<ContextMenuStripInspector>();
                contextMenuStripInspector.AwakeInit(InspectorGameObject, strip, _colorPicker);
            }
        }
    }
}
