/*
 * Context-menu entries that each build one control through the Factory helper and parent it under
 * this component's transform, so the generated UI can be checked by eye.
 */
using UnityEngine;
using Inspector;
using Inspector.UI;

namespace Inspector.Tests
{
    public class LayoutControlsTests : MonoBehaviour
    {

        [ContextMenu("CreatePanel")]
        void CreatePanel()
        {
            GameObject gameObject = Factory.CreatePanel();
            // Passing false keeps the new object's local position, rotation and scale rather than
            // adjusting them to keep its world placement under the new parent.
            gameObject.transform.SetParent(transform, false);
        }

        [ContextMenu("CreateInputField")]
        void CreateInputField()
        {
            GameObject gameObject = Factory.CreateInputField();
            gameObject.transform.SetParent(transform, false);
        }

        [ContextMenu("CreateDropdownInputNumberField")]
        void CreateDropdownInputField()
        {
            GameObject gameObject = Factory.CreateDropdownInputNumberField();
            gameObject.transform.SetParent(transform, false);
        }

    }
}
