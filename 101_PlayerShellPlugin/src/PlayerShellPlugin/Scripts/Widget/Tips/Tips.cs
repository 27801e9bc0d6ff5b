/*
 * Dialog for the tips resource that exposes its TipsItemPrefab child as a hidden template; OnEnter
 * binds the [TransformSearch] field before reading it, and TipsControl clones that template for
 * each message.
 */
using NDPluginsKit;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerShellPlugin.Scripts.Widget.Tips
{
    [UIResource("PlayerShellPlugin/tips")]
    internal class Tips: FrameworkBaseDlg
    {
        public GameObject TipsGo { get; private set; }
        public Transform TipsTrans { get; private set; }

        [TransformSearch("TipsItemPrefab")]
        private Transform _itemTrans;

        public override void OnEnter()
        {
            base.OnEnter();
            UiBind.AutoSetField(this, transform);
            TipsTrans = _itemTrans;
            TipsGo = _itemTrans.gameObject;
            TipsGo.SetActive(false);
        }
    }
}
