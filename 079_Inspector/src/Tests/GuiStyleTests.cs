/*
 * A context-menu check that logs the name, margin, padding, fixed sizes, stretch flags and
 * isHeightDependantOnWidth of a new UnityEngine GUIStyle to the console.
 */
using UnityEngine;
using Inspector;
using Inspector.Layout;

namespace Inspector.Tests
{
    public class GuiStyleTests : MonoBehaviour
    {

        [ContextMenu("Test")]
        void Test()
        {
            // Built with no arguments and no skin, so the logged values are GUIStyle's own
            // defaults.
            GUIStyle guiStyle = new GUIStyle();
            Debug.Log("name:" + guiStyle.name);
            Debug.Log("margin:" + guiStyle.margin);
            Debug.Log("padding:" + guiStyle.padding);
            Debug.Log("fixedWidth:" + guiStyle.fixedWidth);
            Debug.Log("fixedHeight:" + guiStyle.fixedHeight);
            Debug.Log("stretchWidth:" + guiStyle.stretchWidth);
            Debug.Log("stretchHeight:" + guiStyle.stretchHeight);
            Debug.Log("isHeightDependantOnWidth:" + guiStyle.isHeightDependantOnWidth);
        }

    }
}
