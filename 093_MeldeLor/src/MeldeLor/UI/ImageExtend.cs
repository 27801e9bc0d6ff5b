using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// What an extended image shows: one sprite, or a frame animation.
    /// </summary>
    public enum ImageType
    {
        Static = 0,
        Animation = 1,
    }

    /// <summary>
    /// Extends the Image on its object: a source sprite, or a list of frames played by an
    /// ImageExtendAnimPlayer (added when the image turns to Animation).
    /// </summary>
    [RequireComponent(typeof(Image))]
    [DisallowMultipleComponent]
    public class ImageExtend : MonoBehaviour
    {
        [SerializeField]
        private Sprite _sourceImage;
        [SerializeField]
        private ImageType _imageType = ImageType.Static;
        [SerializeField]
        private FrameAnimPlayType _animPlayType = FrameAnimPlayType.Loop;
        private List<Sprite> _frameAnimSpritesList = new List<Sprite>();

        private Image Image { get { return GetComponent<Image>(); } }

        public Color Color
        {
            get { return Image.color; }
            set { Image.color = value; }
        }

        /// <summary>
        /// Shown at once while the image is Static.
        /// </summary>
        public Sprite SourceImage
        {
            get { return _sourceImage; }
            set
            {
                _sourceImage = value;
                if (_imageType == ImageType.Static) Image.sprite = value;
            }
        }

        public ImageType ImageType
        {
            get { return _imageType; }
            set
            {
                _imageType = value;
                Refresh();
            }
        }

        public FrameAnimPlayType AnimPlayType
        {
            get { return _animPlayType; }
            set
            {
                _animPlayType = value;
                var player = GetComponent<ImageExtendAnimPlayer>();
                if (player != null) player.Loop = value == FrameAnimPlayType.Loop;
            }
        }

        /// <summary>
        /// The frames played while the image is Animation.
        /// </summary>
        public List<Sprite> FrameAnimSpritesList
        {
            get { return _frameAnimSpritesList; }
            set
            {
                _frameAnimSpritesList = value ?? new List<Sprite>();
                Refresh();
            }
        }

        private void Refresh()
        {
            var player = GetComponent<ImageExtendAnimPlayer>();
            if (_imageType == ImageType.Static)
            {
                if (player != null) player.Stop();
                Image.sprite = _sourceImage;
                return;
            }
            if (player == null) player = gameObject.AddComponent<ImageExtendAnimPlayer>();
            player.Loop = _animPlayType == FrameAnimPlayType.Loop;
            if (_frameAnimSpritesList.Count > 0)
            {
                Image.sprite = _frameAnimSpritesList[0];
                player.RefreshData(_frameAnimSpritesList);
            }
        }
    }
}
