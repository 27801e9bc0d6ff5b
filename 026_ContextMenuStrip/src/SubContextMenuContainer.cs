/*
 * Second-level menu container tied to one menu item. Setting ItemUpLevel records this container's
 * GameObject as that item's SubMenuStrip, and the enabled state and strip height are read and
 * written through that item. Destroying the container normally destroys the item as well, unless
 * DestroyContainer started the destruction. During application quit, destroy and disable handling
 * are skipped. Disabling the container resets each child entry and closes its submenu.
 */
using UnityEngine;
using UnityEngine.UI;
using Common._3dpControl;
using Common;

namespace ContextMenuStrip
{
    using Newtonsoft.Json;

    //二级菜单容器
    internal class SubContextMenuContainer : ContextMenuContainer
    {
        private ContextMenuItemStrip _itemUpLevel;
        /// <summary>
        /// 对应一个菜单条目
        /// </summary>
        public ContextMenuItemStrip ItemUpLevel
        {
            get { return _itemUpLevel; }
            set
            {
                _itemUpLevel = value;
                if (_itemUpLevel != null)
                {
                    _itemUpLevel.SubMenuStrip = this.gameObject;
                }
            }
        }
        [JsonIgnore]
        public override bool HasSubMenuStrip
        {
            // A null item makes the left side null, so the result is false.
            get { return _itemUpLevel?.SubMenuStrip != null; }
        }
        /// <summary>
        /// 同步与菜单条目启用
        /// </summary>
        public override bool IsEnable
        {
            get
            {
                if (_itemUpLevel != null)
                    return _itemUpLevel.IsEnable;
                // Without an item the container reports disabled, and the setter does nothing.
                return false;
            }
            set
            {
                if (_itemUpLevel != null)
                {
                    _itemUpLevel.IsEnable = value;
                }
            }
        }

        public override float ItemStripHeight
        {
            // Unlike IsEnable, this throws when ItemUpLevel is null.
            get { return ItemUpLevel.ItemStripHeight; }
            set { ItemUpLevel.ItemStripHeight = value; }
        }

        /// <summary>
        /// The container's own RectTransform is used as the strip rect.
        /// </summary>
        protected override RectTransform GetStripRecs()
        {
            return this.GetComponent<RectTransform>();
        }

        private void OnApplicationQuit()
        {
            // OnApplicationQuit sets this flag so OnDestroy and OnDisable skip their work during
            // shutdown.
            _bQuit = true;
        }

        private bool _destroyItemStrip = true;
        private bool _bQuit = false;
        protected override void OnDestroy()
        {
            // The quit check comes first, so base teardown and item destruction are both skipped
            // at shutdown.
            if (_bQuit) return;
            base.OnDestroy();
            if (_destroyItemStrip)
            {
                // The item is destroyed along with its submenu.
                GameObject.Destroy(ItemUpLevel.gameObject);
            }
        }
        private void OnDisable()
        {
            if (_bQuit) return;
            // Each child is reset and its submenu closed when this container is hidden.
            foreach (var child in Items)
            {
                child.OnReset();
                child.SetSubMenuStripActive(false, false);
            }
        }

        //这里事实上销毁了自己的容器
        public void DestroyContainer()
        {
            // The flag is cleared before Destroy so that OnDestroy leaves the item in place.
            _destroyItemStrip = false;
            GameObject.Destroy(this.gameObject);
        }

        public override void SetSubMenuStripActive(bool active, bool toEdit)
        {
            // The parent item is switched first, then every child entry gets the same state.
            ItemUpLevel?.SetSubMenuStripActive(active, toEdit);
            foreach (var item in Items)
            {
                item.SetSubMenuStripActive(active, toEdit);
            }
        }
    }
}
