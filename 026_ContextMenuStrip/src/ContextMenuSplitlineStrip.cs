/*
 * Base menu row holding a single image, used on its own as a divider line and extended by
 * clickable rows. Awake caches the ContextItemStrip on the same object and then calls the
 * overridable OnAwakeInitControls to find child controls. Row height and the image's colour and
 * sprite are passed straight through to those components.
 */
using ContextMenuStrip;
using ImageControl;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ContextMenuStrip
{
    /// <summary>
    /// 弹出菜单分割线
    /// </summary>
    internal class ContextMenuSplitlineStrip : ContextMenuComponent
    {
    
        public ImageControl.ImageControl ImageSprite;

        protected MeldeLor.UI.ContextItemStrip ItemStrip;

        /// <summary>
        /// 唤醒
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            // ItemStrip is set here, before subclasses attach handlers to it after calling this
            // method.
            ItemStrip = this.GetComponent<MeldeLor.UI.ContextItemStrip>();

            this.OnAwakeInitControls();
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        protected virtual void OnAwakeInitControls()
        {
            // Expects a child named Splitline that carries an ImageControl.
            ImageSprite = this.transform.Find("Splitline").GetComponent<ImageControl.ImageControl>();
        }

        /// <summary>
        /// 条目高
        /// </summary>
        public override float ItemStripHeight
        {
            get { return ItemStrip.Height; }
            set { ItemStrip.SetHeight(value); }
        }

        /// <summary>
        /// 设置分割线颜色
        /// </summary>
        /// <param name="color"></param>
        public void SetSpriteColor(Color color)
        {
            ImageSprite.Color = color;
        }

        /// <summary>
        /// 设置分割线资源
        /// </summary>
        /// <param name="sprite"></param>
        public void SetSpriteSource(string sprite)
        {
            ImageSprite.SourceImage = sprite;
        }

        /// <summary>
        /// 使用舞台编辑器
        /// </summary>
        public override bool UseStageEditor { get; set; } = false;

    }
}
