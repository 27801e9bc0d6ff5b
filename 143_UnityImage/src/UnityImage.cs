/*
 * Wraps a UGUI Image as an editor control whose inspector properties read and write straight
 * through to that Image. OnAwake caches the Image and sets it to sliced filling, and the
 * properties rely on that cached Image. Setting ImageSource to a valid asset registers a callback
 * on this game object and then applies the asset. The callback puts the loaded sprite on the Image
 * and raises OnSpritefinishLoad. OnStart assigns an empty AssetSprite when no source was set.
 */
using Newtonsoft.Json;
using NAssetsDatabase;
using System;
using Common._3dpControl;
using UnityEngine;	// 使用Unity3D
using UI = UnityEngine.UI;
using UICommon.Inspector;
using UICommon._3dpControl;

namespace UnityImage
{
	/// <summary>
	///  Unity图片
	/// </summary>
    public class UnityImage : Control
    {
        /// <summary>
        /// Set in OnAwake; the property accessors use it without a null check.
        /// </summary>
        UI.Image _image;

		[JsonIgnore]
        public Action<Sprite> OnSpritefinishLoad;
		
		/// <summary>
		/// 静态图片
		/// </summary>
		[JsonIgnore]
		public Sprite StaticImg
		{
			get
			{
				return _image.sprite;
			}
			set
			{
				_image.sprite = value;
			}
		}
		/// <summary>
		/// 填充类型
		/// </summary>
		[InspectorLabel("填充类型")]
		public UI.Image.Type FillType
		{
			get
			{
				return _image.type;
			}
			set
			{
				_image.type = value;
			}
		}

        public UnityEngine.UI.Image GetImage()
        {
            // Looks the component up each time instead of using the cached field.
            return transform.GetComponent<UnityEngine.UI.Image>();
        }

        internal void ClearDisplayFrame()
        {
            GetImage().sprite = null;
        }

        /// <summary>
        ///  图片颜色
        /// </summary>
        [InspectorLabel("图片颜色")]
        public Color Color
        {
            get
            {
                return _image.color;
            }
            set
            {
                _image.color = value;
            }

        }

        /// <summary>
        /// 原比例存储变量
        /// </summary>
		bool _preserveAspect = true;
		
		/// <summary>
		/// 原比例
		/// </summary>
		[InspectorLabel("原比例")]
		public bool PreserveAspect
		{
			get
			{
				return _image.preserveAspect;
			}
			set
			{
				_preserveAspect = value;
				// The getter reads the Image and not this field, so the field only mirrors the
				// last value set.
				_image.preserveAspect = _preserveAspect;
			}
		}

		/// <summary>
		///  图片资源
		/// </summary>
		AssetSprite _imageSource = null;
        /// <summary>
        /// 图片资源
        /// </summary>
		[InspectorLabel("图片资源")]
		public AssetSprite ImageSource
        {
            get
            {
				return _imageSource;
            }
            set
            {
				_imageSource = value;
				// A null or invalid source is still stored, but nothing is applied and the current
				// sprite stays.
				if (_imageSource != null && _imageSource.IsValid)
				{
					_imageSource.SetApplyCallback(gameObject, () =>
					{
						StaticImg = _imageSource.Sprite;
                        OnSpritefinishLoad?.Invoke(StaticImg);
					}, () =>
					{
					});
                    _imageSource.Apply();
				}
            }
        }


        /// <summary>
        /// 激活时调用这个方法
        /// </summary>
        protected override void OnAwake()
	    {
		    base.OnAwake();

		    _image = GetComponent<UI.Image>();
			_image.type = UI.Image.Type.Sliced;
		}

        /// <summary>
        /// 当启动的时候调用
        /// </summary>
		protected override void OnStart()
		{
			base.OnStart();

			// Going through the property runs the setter again, so a source that is already set is
			// applied a second time.
			ImageSource = ImageSource ?? new AssetSprite();
		}
	}
}
