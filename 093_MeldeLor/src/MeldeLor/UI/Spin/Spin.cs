/*
 * Switches a loading indicator between its child objects named "Image" and "Text". Awake finds
 * both children. The Style setter and Show turn them on per style: MixText shows both, PureImage
 * shows only the image. Hide turns both off. Setting Style before Awake has run reaches unassigned
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.Spin {
    public class Spin : MonoBehaviour {
        /// <summary>
        /// The default is MixText. Assigning Style applies the visibility at once, not just on the
        /// next Show.
        /// </summary>
        private SpinStyle _style = SpinStyle.MixText;
        public SpinStyle Style {
            get { return _style; }
            set {
                _style = value;
                switch (_style) {
                    case SpinStyle.MixText:
                        SetMixTextMode();
                        break;
                    case SpinStyle.PureImage:
                        SetPureImageMode();
                        break;
                }
            }
        }

        private Image _spinImage;
        private Text _spinText;

        private void Awake() {
            _spinImage = transform.Find("Image").GetComponent<Image>();
            _spinText = transform.Find("Text").GetComponent<Text>();
        }

        private void SetMixTextMode() {
            ModeChange(true, true);
        }

        private void SetPureImageMode() {
            ModeChange(false, true);
        }

        /// <summary>
        /// The first argument sets whether the text child is active and the second the image child.
        /// </summary>
        private void ModeChange(bool text, bool image) {
            _spinText.gameObject.SetActive(text);
            _spinImage.gameObject.SetActive(image);
        }

        /// <summary>
        /// 显示指示器
        /// </summary>
        public void Show() {
            // Show re-applies the current style, so after Hide the indicator returns with the same
            // children visible as before.
            switch (Style) {
                case SpinStyle.PureImage:
                    SetPureImageMode();
                    break;
                case SpinStyle.MixText:
                    SetMixTextMode();
                    break;
            }
        }

        /// <summary>
        /// 隐藏指示器
        /// </summary>
        public void Hide() {
            ModeChange(false, false);
        }
    }
}
