/*
 * A dialog that, once entered, looks up its ConfirmBtn button through a FrameworkUIBind and closes
 * itself through FrameworkUIManager when that button is clicked.
 */
using NDPluginsKit.UISystem;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.PediaSearch
{
    [UIResource("EBook/PediaSearch/PediaSearchPrefabs", "DlgNetworkTip")]
    public class DlgNetworkTip : FrameworkBaseDlg
    {
        public override void OnEnter()
        {
            base.OnEnter();
            var bind = new FrameworkUIBind(transform);

            Button btn = bind.GetComponent<Button>("ConfirmBtn");

            // If ConfirmBtn is missing, the dialog gets no close handler from here.
            if (null != btn)
                btn.onClick.AddListener(OnClickConfirmBtn);
        }

        void OnClickConfirmBtn()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgNetworkTip>();
        }
    }
}
