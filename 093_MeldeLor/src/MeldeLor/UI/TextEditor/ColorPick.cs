/*
 * Drives a colour picker panel. Awake wires every Button under three grid paths to report its
 * colour, and a no-fill button to report Color.clear. Each choice raises OnColorValueChange and
 * then hides the picker. AutoHide is added as well, so a click outside closes the picker without
 * raising any event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI.TextEditor {
    public class UnityEventColor : UnityEvent<Color> {}

    public class ColorPickerBehavior : MonoBehaviour {
        [SerializeField]
        private UnityEventColor _onColorValueChange = new UnityEventColor();

        public UnityEventColor OnColorValueChange {
            get { return _onColorValueChange; }
            set { _onColorValueChange = value; }
        }

        private void Awake() {
            RegisterButtonsListener("Panel/ThemeColorGrid");
            RegisterButtonsListener("Panel/ThemeColorDetGrid");
            RegisterButtonsListener("Panel/StandardColor");
            RegisterNoFillColorListener();

            gameObject.AddComponent<AutoHide>();
        }

        private void RegisterButtonsListener(string path) {
            var btns = transform.Find(path).GetComponentsInChildren<Button>();
            foreach (var button in btns) {
                button.onClick.AddListener(()=> {
                    // GetComponentInChildren checks the button's own object first, so the button's
                    // own Image colour is reported if it has one; otherwise the first child
                    // Image's colour is used.
                    var img = button.gameObject.GetComponentInChildren<Image>();
                    OnColorValueChange?.Invoke(img.color);
                    gameObject.SetActive(false);
                });
            }
        }

        private void RegisterNoFillColorListener() {
            var btn = transform.Find("Panel/BtnNoFillColor").GetComponent<Button>();
            btn.onClick.AddListener(() => {
                // Color.clear has alpha 0, which lets listeners treat "no fill" as a fully
                // transparent colour.
                OnColorValueChange?.Invoke(Color.clear);
                gameObject.SetActive(false);
            });
        }
    }
}
