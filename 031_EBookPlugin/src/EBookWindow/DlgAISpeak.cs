/*
 * Speech bubble for the AI character: OnEnter caches the bubble's own Image and ContentSizeFitter,
 * the Content text and the parent canvas, which every later call depends on. SetContent sizes the
 * bubble to its text up to a width cap, and SetPosition places it above the 3D model or beside
 * DlgAIMinimum, depending on the shared DlgAIMenuWindow.minState. CloseDlg destroys the bubble's
 * GameObject after a one-second delay.
 */
using NDPluginsKit.UISystem;
using EBookWindow.Scripts;
using EBookPlugin.Scripts.AI;
using utils; // EBookUtils is 032's class in utils, not a namespace
using UnityEngine;
using UnityEngine.UI;
using CameraType = EBookWindow.Scripts.CameraType;

namespace EBookWindow
{
    [UIResourceAttribute("EBook/AI/AIPrefabs", "DlgAISpeak")]
    public class DlgAISpeak : FrameworkBaseDlg
    {
        private Image mImgBg;
        private Text mTxtContent;
        private Canvas mCanvas;
        private Vector3 offset = new Vector3(0f, 0.37f, 0f);
        /// <summary>
        /// Width cap for the bubble; text wider than this fixes the bubble at this width instead of
        /// following the text.
        /// </summary>
        private float maxWidth = 300;
        private ContentSizeFitter contentSizeFitter;

        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind mUIInfo = new FrameworkUIBind(this.transform);
            mImgBg = GetComponent<Image>();
            contentSizeFitter = GetComponent<ContentSizeFitter>();
            mTxtContent = mUIInfo.GetComponent<Text>("Content");
            mCanvas = this.GetComponentInParent<Canvas>();
        }

        /// <summary>
        /// Null or empty content, or a missing text or fitter, leaves the bubble untouched. The
        /// fitter is reset to PreferredSize first so a short message after a long one shrinks the
        /// bubble again. Example: preferredWidth 420 exceeds 300, so the fitter becomes
        /// Unconstrained and the width is set to 300 with the current height kept.
        /// </summary>
        public void SetContent(string content)
        {
            if (mTxtContent && !string.IsNullOrEmpty(content) && contentSizeFitter)
            {
                contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                mTxtContent.text = content;
                //避免出现文本溢出
                if (mTxtContent.preferredWidth > maxWidth)
                {
                    contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                    mImgBg.rectTransform.sizeDelta = new Vector2(maxWidth, mImgBg.rectTransform.rect.height);
                }
            }
        }

        public void SetCamera(Camera camera)
        {
            if (mCanvas)
            {
                mCanvas.worldCamera = camera;
            }
        }


        public void CloseDlg()
        {
            // Destroys the whole GameObject after 1 second instead of closing it through the UI
            // manager.
            Destroy(gameObject, 1f);
        }

        #region 位置调整
        /// <summary>
        /// 设置对话框位置相对模型靠上
        /// </summary>
        private void SetBgPositionBesideModel()
        {
            var uicamera = EBookCamera.Instance.Get(CameraType.UI);
            var aicamera = EBookCamera.Instance.Get(CameraType.AI);
            // A character must also be returned for CharacterType.None; if any check fails, the
            // bubble keeps its position.
            if (!mImgBg || !uicamera || !aicamera || AICharacterManager.Instance.GetCharacter(CharacterType.None) == null || mCanvas == null)
            {
                return;
            }
            AICharacterManager.Instance.SetUiFollowCenterTop(mImgBg.rectTransform, aicamera, uicamera, mCanvas);
        }
        /// <summary>
        /// 将对话框放在目标RectTransform的位置加上偏移
        /// </summary>
        private void SetBgPosition(RectTransform targetRect, Vector3 offset)
        {
            if (!targetRect)
            {
                return;
            }
            // The offset is added in anchored space, relative to the target's anchor frame.
            mImgBg.rectTransform.anchoredPosition3D = targetRect.anchoredPosition3D + offset;
        }

        /// <summary>
        /// 设置对话框的位置
        /// </summary>
        public void SetPosition()
        {
            if (!DlgAIMenuWindow.minState)
            {
                SetBgPositionBesideModel();
            }
            else
            {
                var mini = FrameworkUIManager.GetInstance().GetPDType<DlgAIMinimum>();
                if (mini != null)
                {
                    var targetRect = mini.GetImageRectTransform();
                    if (targetRect)
                    {
                        // Places the bubble 10 units right and 5 below the top half of the image:
                        // for a 100-unit tall image, y = 100/2 - 5 = 45.
                        var curOffset = new Vector3(10f, targetRect.rect.height / 2 - 5f, 0);
                        SetBgPosition(targetRect, curOffset);
                    }
                }
            }
        }
        #endregion

    }
}
