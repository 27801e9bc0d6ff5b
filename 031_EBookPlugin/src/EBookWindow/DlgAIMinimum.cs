using NDPluginsKit.UISystem;
using EBookWindow.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace EBookWindow
{
    /// <summary>The minimised AI mentor: an icon ("Image") showing the selected character's sprite.</summary>
    [UIResourceAttribute("EBook/AI/AIPrefabs", "DlgAIMinimum")]
    public class DlgAIMinimum : FrameworkBaseDlg
    {
        private Image mImage;

        public override void OnEnter()
        {
            base.OnEnter();
            mImage = new FrameworkUIBind(transform).GetComponent<Image>("Image") ?? GetComponent<Image>();
        }

        /// <summary>Shows the icon of type, the sprite EBook/AI/AIAssets/Minimum_TYPE.</summary>
        public void ChangeSprite(CharacterType type)
        {
            if (mImage != null)
            {
                mImage.sprite = Resources.Load<Sprite>("EBook/AI/AIAssets/Minimum_" + type);
            }
        }

        public RectTransform GetImageRectTransform()
        {
            return mImage != null ? mImage.rectTransform : null;
        }
    }
}
