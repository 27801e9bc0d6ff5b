/*
 * Exposes a MeldeLor.UI.Banner component, found on the same GameObject during OnAwake, as an
 * editable control by forwarding each property and paging call to it. Setting WindowType also
 * flags the child controls under the thumbview and pagination objects as internal or not.
 * ListSprites holds a sprite group whose apply callback pushes its sprites into the banner.
 * OnDeserialized runs that setter again, so the callback is bound and fired after loading. OnAwake
 * must run before any property is touched, and BannerFactory must assign PaginationControl and
 * ThumbviewControl before WindowType is set.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;
using NAssetsDatabase;
using Autofac;
using PaginationControl;

namespace BannerControl
{
    [RegisterAttribute(typeof(IControl), "BannerControl")]
    public class BannerControl : global::Common._3dpControl.Control, IDynamicControlSetter
    {
        /// <summary>
        /// Null until OnAwake; every forwarding member dereferences it, so using them earlier
        /// throws NullReferenceException.
        /// </summary>
        private MeldeLor.UI.Banner _banner;
        // Made with the control, so a loaded design's map has a group to fill in place.
        private AssetGroupSprite _sprites = new AssetGroupSprite();
        /// <summary>
        /// Assigned by BannerFactory.Mount after the component is added; the WindowType setter
        /// dereferences both fields.
        /// </summary>
        public PaginationControl.PaginationControl PaginationControl;
        public ThumbviewControl ThumbviewControl;

        public MeldeLor.UI.Banner.BannerMultilPageType BannerMultilPageType
        {
            get { return _banner.MultilPageType; }
            set { _banner.MultilPageType = value; }
        }

        public MeldeLor.UI.Banner.BannerWindowType WindowType
        {
            get { return _banner.WindowType; }
            set
            {
                _banner.WindowType = value;
                // Reads the value back through the getter. Single and Multil both flag the
                // thumbview's controls as internal and the pagination's as not, while PagedMultil
                // does the reverse. Any other value leaves both flags as they were.
                switch (WindowType)
                {
                    case MeldeLor.UI.Banner.BannerWindowType.Single:
                        SetInternal(ThumbviewControl.gameObject, true);
                        SetInternal(PaginationControl.gameObject, false);
                        break;
                    case MeldeLor.UI.Banner.BannerWindowType.Multil:
                        SetInternal(ThumbviewControl.gameObject, true);
                        SetInternal(PaginationControl.gameObject, false);
                        break;
                    case MeldeLor.UI.Banner.BannerWindowType.PagedMultil:
                        SetInternal(ThumbviewControl.gameObject, false);
                        SetInternal(PaginationControl.gameObject, true);
                        break;
                }
            }
        }

        public AxisType AxisType
        {
            get { return _banner.AxisType; }
            set { _banner.AxisType = value; }
        }

        public bool LoopBanner
        {
            get { return _banner.LoopPlay; }
            set { _banner.LoopPlay = value; }
        }

        /// <summary>
        /// 图片数据
        /// </summary>
        [JsonIgnore]
        public List<Sprite> SpritesData
        {
            // Kept out of JSON; the sprites are carried through ListSprites and copied here when
            // the group applies.
            get { return _banner.Sprites; }
            set { _banner.Sprites = value; }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public void NextPage()
        {
            _banner.NextPage();
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public void PrePage()
        {
            _banner.PrePage();
        }

        /// <summary>
        /// 跳转到指定页
        /// </summary>
        /// <param name="index"></param>
        public void JumpToPage(int index)
        {
            // The index is passed through unchanged, so its range is handled by the banner.
            _banner.JumpToPage(index);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            // GetComponent returns null when no Banner sits on this object, and every forwarding
            // member would then throw.
            _banner = this.GetComponent<MeldeLor.UI.Banner>();
        }

        public AssetGroupSprite ListSprites
        {
            get { return _sprites; }
            // Binds the new group to this GameObject so that applying it copies its Sprites into
            // the banner, with an empty second callback. Apply then fires that copy at once. A
            // null value skips both calls and leaves _sprites null until OnStart.
            set
            {
                _sprites = value;
                _sprites?.SetApplyCallback(gameObject, () =>
                {
                    SpritesData = _sprites.Sprites;
                }, () => { });
                _sprites?.Apply();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Swaps a null group for an empty one, but that new group has no apply callback bound.
            _sprites = _sprites ?? new AssetGroupSprite();
        }

        public override void OnDeserialized()
        {
            // Base deserialization runs first, so the group is fully loaded before it is rebound.
            base.OnDeserialized();
            // The map fills the group in place, past the setter that binds and applies it.
            ListSprites = ListSprites;
        }

        /// <summary>
        /// 设置子空间内部状态
        /// </summary>
        /// <param name="objControl"></param>
        /// <param name="iinternal"></param>
        public void SetInternal(GameObject objControl, bool iinternal)
        {
            // Checked before any child is touched.
            if (objControl == null) throw new ArgumentNullException("objControl");
            // Passing true includes inactive children. Unity's GetComponentsInChildren also
            // returns controls on objControl itself.
            var controls = objControl.GetComponentsInChildren<Common._3dpControl.Control>(true);
            foreach (var control in controls)
            {
                control.IsInternalControl = iinternal;
            }
        }
    }
}
