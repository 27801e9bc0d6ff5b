/*
 * Keeps a reference to a ToolbarControl, set through Bind, which rejects null with
 * ArgumentNullException.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ToolbarControl
{
    internal class ToolbarInspector : MonoBehaviour
    {
        private ToolbarControl _menuProxy;

        public void Bind(ToolbarControl menuProxy)
        {
            if (menuProxy == null) throw new ArgumentNullException(nameof(menuProxy));

            _menuProxy = menuProxy;
        }
    }
}
