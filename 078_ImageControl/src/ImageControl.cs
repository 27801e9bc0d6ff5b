/*
 * Wraps a UI Image and its companion ImageExtend component as a configurable control. Most
 * properties forward straight to ImageExtend, while Color writes the Image itself. Three
 * asset-source properties, for a sprite, a gif and a sprite sequence, each register a callback on
 * their asset. Once the asset is applied, that callback copies the result into ImageExtend through
 * StaticImg, GifPath or SquenceList. OnAwake must run first to cache both components. OnStart then
 * gives every asset source a non-null value and subscribes to runtime-mode changes, which
 * OnDestroy removes again.
 */
using System.Collections;
using System.Collections.Generic;
using Autofac;
using Common;
using Common._3dpControl;
using Newtonsoft.Json;
using NAssetsDatabase;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace ImageControl
{
    public interface IImageControl : IControl
    {
        ImageType ImageType { get; set; }
        FrameAnimFpsType Fps { get; set; }
        FrameAnimPlayType PlayMode { get; set; }
        Sprite StaticImg { get; set; }
        string GifPath { get; set; }
        List<Sprite> SquenceList { get; set; }
        FilledType FillType { get; set; }
        Image GetImage();

        Color Color { get; set; }
    }


    public class ImageControl: Control, IImageControl
    {
        /// <summary>
        /// Both fields are cached in OnAwake from this GameObject, and the forwarding properties
        /// below dereference them, so those properties fail if used before Awake or when either
        /// component is missing.
        /// </summary>
        private ImageExtend _imageExtend;
        private Image _image;
        public ImageType ImageType
        {
            get { return _imageExtend.ImageType; }
            set { _imageExtend.ImageType = value; }
        }
        public FrameAnimFpsType Fps
        {
            get { return _imageExtend.FpsType; }
            set
            {
                _imageExtend.FpsType = value;
            }
        }
        public float FillAmount
        {
            get
            {
               return _imageExtend.FillAmount;
            }
            set
            {
                _imageExtend.FillAmount = value;
            }
        }
        public FrameAnimPlayType PlayMode
        {
            get
            {
               return _imageExtend.AnimPlayType;
            }
            set
            {
                _imageExtend.AnimPlayType = value;
            }
        }

        [JsonIgnore]
        public Sprite StaticImg
        {
            get{
              return  _imageExtend.SourceImage;
            }
            set{_imageExtend.SourceImage = value;}
        }
        public string GifPath
        {
            get{return _imageExtend.GifSourceImagePath;}
            set{_imageExtend.GifSourceImagePath = value;}
        }
        [JsonIgnore]
        public List<Sprite> SquenceList
        {
            get
            {
                return _imageExtend.FrameAnimSpritesList;
            }
            set
            {
                _imageExtend.FrameAnimSpritesList = value;
            }
        }
        public FilledType FillType
        {
            get{return _imageExtend.FillType;}
            set{_imageExtend.FillType = value;}
        }

        /// <summary>
        /// Looks the Image up on each call instead of using the cached _image, but both point to
        /// the Image on this GameObject.
        /// </summary>
        public Image GetImage()
        {
             return transform.GetComponent<Image>();
        }
        /// <summary>
        /// only clear the gif path
        /// </summary>
        internal void ClearGif()
        {
            _imageExtend.ClearGif();
        }
        /// <summary>
        /// clear the current displayed image
        /// </summary>
        internal void ClearDisplayFrame()
        {
            // Writes the Image directly rather than going through ImageExtend.
            GetImage().sprite = null;
        }

        public Color Color
        {
            get     { return _image.color; }
            set     { SetProperty(Color, value, color => { _image.color = color; }); }
        }

        public Image.FillMethod FillMethod
        {
            get { return _imageExtend.FillMethod; }
            set { _imageExtend.FillMethod = value; }
        }
        public Image.OriginHorizontal OriginHorizontal
        {
            get
            {
                return _imageExtend.OriginHorizontal;
            }
            set{
                // Each origin setter ignores the value unless FillMethod matches its axis, so set
                // FillMethod first. For example, with FillMethod set to Radial90, assigning
                // OriginHorizontal does nothing.
                if (FillMethod != Image.FillMethod.Horizontal)return;
                _imageExtend.OriginHorizontal = value;
            }
        }
        public Image.OriginVertical OriginVertical
        {
            get
            {
                return  _imageExtend.Originvertical;
            }
            set{
                if (FillMethod != Image.FillMethod.Vertical)return;
                _imageExtend.Originvertical = value;
            }
        }
        public Image.Origin90 Origin90
        {
            get
            {
                return _imageExtend.Origin90;
            }
            set{
                if (FillMethod != Image.FillMethod.Radial90)return;
                _imageExtend.Origin90 = value;
            }
        }
        public Image.Origin180 Origin180
        {
            get
            {
                return _imageExtend.Origin180;
            }
            set{
                if (FillMethod != Image.FillMethod.Radial180)return;
                _imageExtend.Origin180 = value;
            }
        }
        public Image.Origin360 Origin360
        {
            get
            {
               return _imageExtend.Origin360;
            }
            set{
                if (FillMethod != Image.FillMethod.Radial360)return;
                _imageExtend.Origin360 = value;
            }
        }

        private AssetSprite _imageSource;
        public AssetSprite ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                _imageSource = value;
                // A null or invalid source registers nothing and leaves StaticImg as it was, so
                // SourceImage clears StaticImg itself when it gets an empty value.
                if (_imageSource != null && _imageSource.IsValid)
                {
                    _imageSource.SetApplyCallback(gameObject, () =>
                    {
                        // IsValid is checked again when the callback runs, so a source that is no
                        // longer valid then clears the sprite instead of reading its Sprite.
                        StaticImg = _imageSource.IsValid ? _imageSource.Sprite : null;
                    }, () =>
                    {

                    });
                    _imageSource.Apply();
                }
            }
        }

        /// <summary>
        /// The image's sprite by the identifier of its pack (ImageSource's); empty clears the sprite.
        /// </summary>
        [JsonIgnore]
        public string SourceImage
        {
            // Reads the identifier from the current ImageSource, giving an empty string when there
            // is no source.
            get { return _imageSource?.PackIdentifier ?? string.Empty; }
            set
            {
                if (string.IsNullOrEmpty(value)) StaticImg = null;
                // A non-empty identifier builds a fresh AssetSprite in the Images category and
                // passes it through the ImageSource setter, which registers the callback and calls
                // Apply.
                ImageSource = string.IsNullOrEmpty(value) ? null : new AssetSprite { PackIdentifier = value, Category = Category.Images };
            }
        }

        private AssetGif _gifSource;
        public AssetGif GifSource
        {
            get
            {
                return _gifSource;
            }
            set
            {
                _gifSource = value;
                // Unlike ImageSource, there is no IsValid check here. Any non-null asset gets a
                // callback that copies its LocalPath into GifPath, and a null asset is only
                // stored.
                _gifSource?.SetApplyCallback(gameObject, () => { GifPath = _gifSource.LocalPath; }, () => { });
                _gifSource?.Apply();
            }
        }

        private AssetGroupSprite _squenceSprites;
        public AssetGroupSprite SquenceSprites
        {
            get
            {
                return _squenceSprites;
            }
            set
            {
                _squenceSprites = value;
                // Same pattern as GifSource: once the group is applied, its Sprites list becomes
                // the sequence frames.
                _squenceSprites?.SetApplyCallback(gameObject, () => { SquenceList = _squenceSprites.Sprites; },()=> { });
                 _squenceSprites?.Apply();
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            _imageExtend = GetComponent<ImageExtend>();
            _image =GetComponent<Image>();

            // Every image control starts with sliced drawing, whatever type the template's Image
            // had.
            _image.type = Image.Type.Sliced;
        }
        protected override void OnStart()
        {
            base.OnStart();

            // Running each setter again gives every source, whether a default or one already
            // assigned, an apply callback and an Apply call.
            ImageSource = ImageSource ?? new AssetSprite();
            GifSource = GifSource ?? new AssetGif();
            SquenceSprites = SquenceSprites ?? new AssetGroupSprite();

            // The handler is removed in OnDestroy, and IRuntime must be resolvable from the
            // container at this point.
            DependencyInjection.Container.Resolve<IRuntime>().RuntimeContextChangedEvent += OnRuntimeModeChage;
        }
        private void OnRuntimeModeChage(RuntimeMode Mode)
        {
            switch (Mode)
            {
                case RuntimeMode.Play:

                    // Only Play mode acts, and only for a sequence-frame image set to AutoPlay;
                    // other modes and image types are ignored.
                    if(_imageExtend != null && _imageExtend.ImageType == ImageType.SequenceFrame &&_imageExtend.AnimPlayType == FrameAnimPlayType.AutoPlay)
                        {
                        StartCoroutine(WaitFrameToPlay());
                    }
                    break;
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            DependencyInjection.Container.Resolve<IRuntime>().RuntimeContextChangedEvent -= OnRuntimeModeChage;
        }
        IEnumerator WaitFrameToPlay()
        {
           // Defers the replay to the end of the current frame instead of running it inside the
           // mode-change callback.
           yield return new WaitForEndOfFrame();
            _imageExtend.ReplayAnimOnece(); 
        }
        private bool _preserveAspect = true;
        /// <summary>
        /// This event object is shared with the ImageClickHandler that the factory attaches, so
        /// listeners added here fire on left clicks.
        /// </summary>
        public ImageClickedEvent OnClick { get; } = new ImageClickedEvent();

    }

}
