/*
 * Shows a short hint that closes itself. OnEnter binds the Text and schedules its own close
 * through DelayInvoke with a delay argument of 700. SetContent fills that Text with the language
 * entry for a key; when the key or the entry is empty, the old text stays.
 */
using UnityEngine.UI;
using NDPluginsKit.UISystem;
using UnityEngine;
using EBookPlugin.Scripts.Language;
using EBookWindow;

namespace EBookPlugin
{
    [UIResourceAttribute("EBook/Home/HomePrefabs/DlgHint")]
    public class DlgHint : FrameworkBaseDlg
    {
        Text mText;

        FrameworkUIBind mBind;
        public override void OnEnter()
        {
            base.OnEnter();

            mBind = new FrameworkUIBind(this.transform);
            mText = mBind.GetComponent<Text>("Text");
            DelayInvoke.inst.InvokeDelayTime(700, () =>
            {
                FrameworkUIManager.GetInstance().CloseWnd<DlgHint>();
            });
        }

        public void SetContent(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            if (mText == null)
            {
                return;
            }

            string content = EBookLanguageManager.GetInstance().Get(key);
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            mText.text = content;

        }
    }
}
