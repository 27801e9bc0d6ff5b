using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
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
        // 078's name for a frame animation
        SequenceFrame = Animation,
    }

    /// <summary>
    /// Extends the Image on its object: a source sprite, or a list of frames played by an
    /// ImageExtendAnimPlayer (added when the image turns to Animation) at the FpsType rate; an AutoPlay
    /// animation waits for ReplayAnimOnece. Fill type, amount, method and origins are the Image's own.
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
        private FrameAnimFpsType _fpsType = FrameAnimFpsType.TwentyFour;
        private string _gifSourceImagePath = string.Empty;
        private static readonly float[] FpsValues = { 8, 16, 24, 30, 60, 100 };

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

        public FrameAnimFpsType FpsType
        {
            get { return _fpsType; }
            set
            {
                _fpsType = value;
                var player = GetComponent<ImageExtendAnimPlayer>();
                if (player != null) player.Framerate = FpsValues[(int)value];
            }
        }

        /// <summary>
        /// PreserveAdpect is a Simple image keeping its aspect; the others are the Image types of their names.
        /// </summary>
        public FilledType FillType
        {
            get
            {
                switch (Image.type)
                {
                    case Image.Type.Tiled: return FilledType.Tiled;
                    case Image.Type.Filled: return FilledType.Filled;
                    case Image.Type.Sliced: return FilledType.Sliced;
                    default: return FilledType.PreserveAdpect;
                }
            }
            set
            {
                Image.type = value == FilledType.Tiled ? Image.Type.Tiled : value == FilledType.Filled ? Image.Type.Filled
                    : value == FilledType.Sliced ? Image.Type.Sliced : Image.Type.Simple;
                Image.preserveAspect = value == FilledType.PreserveAdpect;
            }
        }

        public float FillAmount { get { return Image.fillAmount; } set { Image.fillAmount = value; } }
        public Image.FillMethod FillMethod { get { return Image.fillMethod; } set { Image.fillMethod = value; } }
        public Image.OriginHorizontal OriginHorizontal { get { return (Image.OriginHorizontal)Image.fillOrigin; } set { Image.fillOrigin = (int)value; } }
        public Image.OriginVertical Originvertical { get { return (Image.OriginVertical)Image.fillOrigin; } set { Image.fillOrigin = (int)value; } }
        public Image.Origin90 Origin90 { get { return (Image.Origin90)Image.fillOrigin; } set { Image.fillOrigin = (int)value; } }
        public Image.Origin180 Origin180 { get { return (Image.Origin180)Image.fillOrigin; } set { Image.fillOrigin = (int)value; } }
        public Image.Origin360 Origin360 { get { return (Image.Origin360)Image.fillOrigin; } set { Image.fillOrigin = (int)value; } }

        /// <summary>
        /// A gif file shown on the image: its frames are played by the ImageExtendAnimPlayer at the gif's own
        /// delay (else the FpsType rate), as a frame animation is. A missing file, or one that is not a gif, shows nothing new.
        /// </summary>
        public string GifSourceImagePath
        {
            get { return _gifSourceImagePath; }
            set
            {
                _gifSourceImagePath = value ?? string.Empty;
                float framerate;
                var frames = DecodeGif(_gifSourceImagePath, out framerate);
                if (frames == null) return;
                var player = GetComponent<ImageExtendAnimPlayer>();
                if (player == null) player = gameObject.AddComponent<ImageExtendAnimPlayer>();
                player.Loop = _animPlayType == FrameAnimPlayType.Loop;
                player.Framerate = framerate > 0 ? framerate : FpsValues[(int)_fpsType];
                Image.sprite = frames[0];
                player.RefreshData(frames);
            }
        }

        /// <summary>The gif's frames (System.Drawing decodes them) as sprites named after the file and frame, and its first frame's rate; null for a missing or non-gif file.</summary>
        private static List<Sprite> DecodeGif(string path, out float framerate)
        {
            framerate = 0;
            if (!File.Exists(path)) return null;
            try
            {
                using (var gif = System.Drawing.Image.FromFile(path))
                {
                    if (!gif.RawFormat.Equals(ImageFormat.Gif)) throw new ArgumentException("not a gif");
                    var frames = new List<Sprite>();
                    for (int i = 0; i < gif.GetFrameCount(FrameDimension.Time); i++)
                    {
                        gif.SelectActiveFrame(FrameDimension.Time, i);
                        using (var frame = new System.Drawing.Bitmap(gif))
                        using (var png = new MemoryStream())
                        {
                            frame.Save(png, ImageFormat.Png);
                            var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(path) + "_" + i };
                            texture.LoadImage(png.ToArray());
                            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                            sprite.name = texture.name;
                            frames.Add(sprite);
                        }
                    }
                    // PropertyTagFrameDelay (0x5100): each frame's delay in hundredths of a second.
                    int delay = Array.IndexOf(gif.PropertyIdList, 0x5100) < 0 ? 0 : BitConverter.ToInt32(gif.GetPropertyItem(0x5100).Value, 0);
                    framerate = delay > 0 ? 100f / delay : 0;
                    return frames;
                }
            }
            catch (System.Exception e) when (e is ArgumentException || e is OutOfMemoryException || e is System.Runtime.InteropServices.ExternalException)
            {
                Debug.LogError("Gif " + path + " is not loaded: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Forgets the gif path; the shown sprite stays.
        /// </summary>
        public void ClearGif()
        {
            _gifSourceImagePath = string.Empty;
        }

        /// <summary>
        /// Plays the frame animation once from its first frame.
        /// </summary>
        public void ReplayAnimOnece()
        {
            var player = GetComponent<ImageExtendAnimPlayer>();
            if (player == null) return;
            player.Loop = false;
            player.RePlay();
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
            player.Framerate = FpsValues[(int)_fpsType];
            if (_frameAnimSpritesList.Count > 0)
            {
                Image.sprite = _frameAnimSpritesList[0];
                player.RefreshData(_frameAnimSpritesList);
                if (_animPlayType == FrameAnimPlayType.AutoPlay) player.Stop();
            }
        }
    }
}
