/*
 * Abstract base for context menu entries. It holds a settable strip height and an enabled flag.
 * Its submenu and reset hooks do nothing unless a subclass overrides them, and HasSubMenuStrip
 * reports false and is left out of JSON.
 */
using Common._3dpControl;
using Common;
using UnityEngine;

namespace ContextMenuStrip
{
    using Newtonsoft.Json;

    //菜单条目基础类型
    internal abstract class ContextMenuComponent : Common._3dpControl.Control
    {
        public virtual float ItemStripHeight
        {
            get; set;
        }
        //获取一个值 表示该菜单条目启用或不启用
        public virtual bool IsEnable
        {
            get; set;
        }
        // 获取表示该菜单条目是否拥有子菜单
        [JsonIgnore]
        public virtual bool HasSubMenuStrip
        {
            get { return false; }
        }
        public virtual void SetSubMenuStripActive(bool active, bool toEdit)
        {
        }
        public virtual void OnReset()
        {
        }
    }
}
