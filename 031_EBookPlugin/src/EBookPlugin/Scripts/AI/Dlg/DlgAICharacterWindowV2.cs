using NDPluginsKit.UISystem;
using UnityEngine;
using VL_CommonUITools.Scripts.UITextDot;

namespace EBookPlugin.Scripts.AI.Dlg
{
    /// <summary>
    /// The AI mentor's window opened from the reader's AI toggle: the character choice of
    /// DlgAICharacterWindow (whose close button closes this window); a click outside its panel closes it
    /// (091's ClickOutsideClose), which the toggle suspends while the pointer is over it.
    /// </summary>
    [UIResourceAttribute("EBook/AI/AIPrefabs", "DlgAICharacterWindowV2")]
    public class DlgAICharacterWindowV2 : EBookWindow.DlgAICharacterWindow
    {
        private ClickOutsideClose mClickOutside;

        public override void OnEnter()
        {
            base.OnEnter();
            mClickOutside = GetComponent<ClickOutsideClose>();
            if (mClickOutside == null)
            {
                mClickOutside = gameObject.AddComponent<ClickOutsideClose>();
                mClickOutside.Init(transform as RectTransform, true, true);
            }
        }

        public void SetClickOutsideEnable(bool enable)
        {
            if (mClickOutside != null)
            {
                mClickOutside.enabled = enable;
            }
        }
    }
}
