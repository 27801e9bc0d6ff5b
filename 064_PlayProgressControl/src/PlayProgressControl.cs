/*
 * Wraps a PlayProgress component and builds a mounted play progress control from a slider
 * template. PlayProgressControl forwards its cache, range and value properties and its cache event
 * to the PlayProgress found in OnAwake, so those members only work after Awake has run. The
 * factory either creates a template through PlayProgressCreator or takes one given to it. It then
 * mounts the slider on the template root and an image on the "Fill Area/CacheFill" child, using
 * factories resolved from the container, and adds the control component holding both. On Start the
 * control hides the slider's Direction, MaxValue, MinValue and Value inspector entries.
 */
using System;
using Common;
using Common._3dpControl;
using UICommon._3dpControl;
using UnityEngine;
using Autofac;
using Tomato.Exceptions;
using UnityImage;
using UnitySlider;
using MeldeLor.UI;

namespace PlayProgressControl
{
	[RegisterAttribute(typeof(IControl), "PlayProgressControl")]
	public class PlayProgressControl : Control
	{
		/// <summary>
		/// control creater depend on.
		/// </summary>
		private PlayProgress _playProgress;

		/// <summary>
		/// Set by the factory's Mount to the slider mounted on the template root, and read by the
		/// skin and by HideSubControlInspector.
		/// </summary>
		public UnitySlider.UnitySlider UnitySlider;
		/// <summary>
		/// Set by Mount to the image mounted on the "Fill Area/CacheFill" child; the skin reads its
		/// gameObject to apply the cache image.
		/// </summary>
		public UnityImage.UnityImage CacheControl;

		/// <summary>
		/// 获取或设置缓冲进度值
		/// </summary>
		public float CacheValue
		{
			// Every property here reads and writes PlayProgress directly, so each throws if
			// _playProgress is still null.
			get { return _playProgress.CacheValue; }
			set { _playProgress.CacheValue = value; }
		}
		
		/// <summary>
		/// 获取或设置最大值.
		/// </summary>
		public float MaxValue
		{
			get { return _playProgress.MaxValue; }
			set { _playProgress.MaxValue = value;}
		}

		/// <summary>
		/// 获取或设置最小值.
		/// </summary>
		public float MinValue
		{
			get { return _playProgress.MinValue; }
			set { _playProgress.MinValue = value;}
		}

		/// <summary>
		/// 获取或设置播放进度值
		/// </summary>
		public float Value
		{
			get { return _playProgress.Value; }
			set { _playProgress.Value = value;}
		}

		#region public event

		/// <summary>
		/// 缓冲进度值小于当前进度值时对外发出缓冲需求
		/// </summary>
		public CacheEvent OnRapidCacheRequired
		{
			// Event handlers are stored on PlayProgress, so assigning here replaces whatever
			// handler it held.
			get { return _playProgress.OnRapidCacheRequired;}
			set { _playProgress.OnRapidCacheRequired = value; }
		}  
		#endregion
		
		protected override void OnAwake()
		{
			base.OnAwake();

			// Unity's GetComponent returns null when the GameObject has no PlayProgress, and every
			// forwarded member then fails.
			_playProgress = GetComponent<PlayProgress>();
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Runs at Start, after Mount has assigned UnitySlider, so the slider reference is set
			// by the time it is used.
			HideSubControlInspector();
		}

		private void HideSubControlInspector()
		{
			UnitySlider.HideInspectorProperty("Direction");
			UnitySlider.HideInspectorProperty("MaxValue");
			UnitySlider.HideInspectorProperty("MinValue");
			UnitySlider.HideInspectorProperty("Value");
		} 
	}

    [RegisterAttribute(typeof(IControlFactory), PlayProgressControlInfo.ControlType)]
    public class PlayProgressControlFactory : IControlFactory
    {
        /// <summary>
        ///  resource
        /// </summary>
        private readonly IResources _resources;

        public PlayProgressControlFactory(IResources resources)
        {
            if (null == resources)
            {
                throw new ArgumentException("resources");
            }

            //load
            _resources = resources;
        }

        public IControl Create()
        {
            // Create only builds the template; all wiring is shared with Mount.
            var create = new PlayProgressCreator();
            var controlTemplate = create.Create();

            return Mount(controlTemplate);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (null == controlTemplate)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            // The slider is mounted on the template root, so the control's GameObject is also the
            // slider's.
            var unityUnitySliderCreater = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnitySlider");

            if (null == unityUnitySliderCreater)
            {
                throw new NotFoundComponentException("controlFactory");
            }
             
            var sliderControl = unityUnitySliderCreater.Mount(controlTemplate);

            // Path is relative to the template root; the cache image sits inside "Fill Area"
            // beside the "Fill" child that the skin styles.
            var fillArea = controlTemplate.transform.Find("Fill Area/CacheFill");

            var cacheControl = MountImage(fillArea.gameObject);

            //add controller component.
            var helper = controlTemplate.AddComponentAndInitialize<PlayProgressControl>();
            // The as casts yield null if a factory returns another IControl type, leaving the
            // field unset.
            helper.CacheControl = cacheControl as UnityImage.UnityImage;
            helper.UnitySlider = sliderControl as UnitySlider.UnitySlider;
            
            return helper;
        }

        private IControl MountImage(GameObject controlTemplate)
        {
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage");

            if (null == controlFactory)
            {
                throw new NotFoundComponentException("controlFactory");
            }

            return controlFactory.Mount(controlTemplate);
        }
    }
}
