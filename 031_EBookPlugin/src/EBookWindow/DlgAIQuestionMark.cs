using NDPluginsKit.UISystem;
using EBookWindow.Scripts;
using UnityEngine;
using UnityEngine.UI;
using CameraType = EBookWindow.Scripts.CameraType;

namespace EBookWindow
{
    /// <summary>The hint that the character has questions for this book: a mark ("Bg") above the model.</summary>
    [UIResourceAttribute("EBook/AI/AIPrefabs", "DlgAIQuestionMark")]
    public class DlgAIQuestionMark : FrameworkBaseDlg
    {
        private RectTransform mBg;

        public override void OnEnter()
        {
            base.OnEnter();
            var img = new FrameworkUIBind(transform).GetComponent<Image>("Bg");
            mBg = img != null ? img.rectTransform : transform as RectTransform;
        }

        public void SetBgPositionBesideModel()
        {
            AICharacterManager.Instance.SetUiFollowCenterTop(mBg, EBookCamera.Instance.Get(CameraType.AI),
                EBookCamera.Instance.Get(CameraType.UI), GetComponentInParent<Canvas>());
        }
    }
}
