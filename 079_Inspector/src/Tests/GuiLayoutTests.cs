/*
 * A scene component whose Layout context-menu entry runs a method with no body.
 */
using UnityEngine;
using Inspector;
using Inspector.Layout;

namespace Inspector.Tests
{
    public class GuiLayoutTests : MonoBehaviour
    {

        [ContextMenu("Layout")]
        void Test()
        {

        }

    }
}
