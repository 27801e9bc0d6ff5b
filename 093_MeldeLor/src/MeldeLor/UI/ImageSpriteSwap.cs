/*
 * Keeps one sprite per transition state and shows the current state's sprite on its object's
 * Image, redrawing whenever a sprite or the state is set. The skin suite looks up sprite names in
 * a skin set through SkinSuiteUtility.Load and hands each result to the matching setter, so a
 * loaded sprite appears at once if it belongs to the current state.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Holds one sprite per transition state and shows the one for TranstionStaus on the Image of
    /// its object; a state without a sprite shows the Normal one.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class ImageSpriteSwap : MonoBehaviour
    {
        [SerializeField] private Sprite _normal;
        [SerializeField] private Sprite _highLight;
        [SerializeField] private Sprite _pressed;
        [SerializeField] private Sprite _disabled;
        /// <summary>
        /// The swap starts in Normal. Serialized sprites do nothing until a setter runs Show.
        /// </summary>
        private TranstionStaus _transtionStaus = TranstionStaus.Normal;

        /// <summary>
        /// Setting a sprite for a state other than the current one only stores it. For example,
        /// setting Pressed while in Normal leaves the image unchanged.
        /// </summary>
        public Sprite Normal { get { return _normal; } set { _normal = value; Show(); } }
        public Sprite HighLight { get { return _highLight; } set { _highLight = value; Show(); } }
        public Sprite Pressed { get { return _pressed; } set { _pressed = value; Show(); } }
        public Sprite Disabled { get { return _disabled; } set { _disabled = value; Show(); } }

        public TranstionStaus TranstionStaus
        {
            get { return _transtionStaus; }
            set
            {
                _transtionStaus = value;
                Show();
            }
        }

        private void Show()
        {
            Sprite sprite;
            switch (_transtionStaus)
            {
                case TranstionStaus.HightLight: sprite = _highLight; break;
                case TranstionStaus.Pressed: sprite = _pressed; break;
                case TranstionStaus.Disabled: sprite = _disabled; break;
                default: sprite = _normal; break;
            }
            // A null state sprite falls back to _normal; with state Disabled and _disabled null,
            // _normal is shown. If _normal is null too, the Image's sprite becomes null.
            GetComponent<Image>().sprite = sprite != null ? sprite : _normal;
        }
    }

    /// <summary>
    /// Loads the four state sprites of an ImageSpriteSwap from a skin set.
    /// </summary>
    public class ImageSpriteSwapLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = string.Empty;
        public string Normal { get; set; } = string.Empty;
        public string Highlight { get; set; } = string.Empty;
        public string Pressed { get; set; } = string.Empty;
        public string Disable { get; set; } = string.Empty;

        public void Apply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            // The target must carry an ImageSpriteSwap. Without one, this throws
            // NotSupportedException before any sprite is loaded.
            var swap = target.GetComponent<ImageSpriteSwap>();
            if (swap == null)
            {
                throw new NotSupportedException("对象需要带有ImageSpriteSwap组件");
            }
            // An empty or null name skips its load and keeps the swap's current sprite for that
            // state. Every load uses the same DefaultIdentifier.
            if (!string.IsNullOrEmpty(Normal)) SkinSuiteUtility.Load(DefaultIdentifier, Normal, sp => swap.Normal = sp);
            if (!string.IsNullOrEmpty(Highlight)) SkinSuiteUtility.Load(DefaultIdentifier, Highlight, sp => swap.HighLight = sp);
            if (!string.IsNullOrEmpty(Pressed)) SkinSuiteUtility.Load(DefaultIdentifier, Pressed, sp => swap.Pressed = sp);
            if (!string.IsNullOrEmpty(Disable)) SkinSuiteUtility.Load(DefaultIdentifier, Disable, sp => swap.Disabled = sp);
        }
    }
}
