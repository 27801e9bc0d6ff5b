/*
 * Popup editor for a single hyperlink string, built from an InputField and a remove Button found
 * among its children. Awake adds a Canvas with override sorting at order 1 and a GraphicRaycaster,
 * so the popup draws and receives clicks on its own layer. It then routes value changes to
 * OnHyperlinkChanged and finished edits to OnHyperlinkEndEdit. EndEdit fires the end callback
 * once, clears both callbacks and hides the popup, so a caller must assign them again for each
 * edit.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI.TextEditor {
    public class HyperlinkBehaviour : MonoBehaviour  {
        private InputField _inputField;
        private Button _removeBtn;
        public string Text {
            get { return _inputField.text; }
            set { _inputField.text = value; }
        }

        public UnityAction<string> OnHyperlinkEndEdit { get; set; }
        public UnityAction<string> OnHyperlinkChanged { get; set; }

        private void Awake() {
            var c = gameObject.AddComponent<Canvas>();
            c.overrideSorting = true;
            c.sortingOrder = 1;
            gameObject.AddComponent<GraphicRaycaster>();
            _inputField = GetComponentInChildren<InputField>();
            // The first Button found among the children is taken to be the remove button.
            _removeBtn = GetComponentInChildren<Button>();

            _inputField.onValueChanged.AddListener(ValueChanged);
            _inputField.onEndEdit.AddListener(hyperlink => {
                // A press on the remove button takes the focus first; its click ends the edit instead.
                if (Input.GetMouseButton(0) && RectTransformUtility.RectangleContainsScreenPoint(
                        (RectTransform)_removeBtn.transform, Input.mousePosition,
                        GetComponent<GraphicRaycaster>().eventCamera)) {
                    return;
                }
                EndEdit(hyperlink);
            });
            _removeBtn.onClick.AddListener(() => {
                // Clearing the field through text also raises onValueChanged, so
                // OnHyperlinkChanged receives "" just before the end callback receives "".
                _inputField.text = string.Empty;
                EndEdit(string.Empty);
            });

            gameObject.AddComponent<AutoHide>();
        }

        private void EndEdit(string hyperlink) {
            OnHyperlinkEndEdit?.Invoke(hyperlink);
            // Dropping both callbacks keeps one edit's handlers from firing during the next time
            // the popup is used.
            OnHyperlinkEndEdit = null;
            OnHyperlinkChanged = null;
            gameObject.SetActive(false);
        }

        private void ValueChanged(string hyperlink) {
            OnHyperlinkChanged?.Invoke(hyperlink);
        }
    }
}
