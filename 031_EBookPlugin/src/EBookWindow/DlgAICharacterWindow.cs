/*
 * Binds three character-choice buttons, a close button, next and previous buttons and a background
 * panel from the prefab, and wires each character button to ChangeModel. ChangeModel routes the
 * choice through AICharacterManager: before the character module is initialised it only records a
 * default type, and afterwards it sets the current selection and either swaps the minimized
 * dialog's sprite or shows the model. Next and previous turn the three button images like a
 * carousel, tweening each image to its neighbour's position and scale over one second. OnEnter
 * must run before the carousel handlers, since it builds listImages and reads bigScale.
 */
using UnityEngine;
using System.Collections.Generic;
using NDPluginsKit.UISystem;
using UnityEngine.UI;
using DG.Tweening;
using System;
using EBookPlugin.Scripts.AI.Dlg;
using EBookPlugin.Scripts.AI;

namespace EBookWindow
{
    [UIResourceAttribute("EBook/AI/AIPrefabs", "DlgAICharacterWindow")]
    public class DlgAICharacterWindow : FrameworkBaseDlg
    {
        private Button mBtn1;
        private Button mBtn2;
        private Button mBtn3;
        private Button mCloseBtn;
        private Button nextBtn;
        private Button preBtn;
        /// <summary>
        /// Background panel, moved to the first sibling slot in OnEnter so it draws behind the
        /// carousel images.
        /// </summary>
        private Image emptyPanel;
        /// <summary>
        /// Images of the three character buttons in button order; it stays null unless all three
        /// buttons were found, and then both carousel handlers return at once.
        /// </summary>
        private List<Image> listImages;
        /// <summary>
        /// Horizontal scale of the second button when the dialog opens, taken as the scale of the
        /// enlarged front slot; an image smaller than this counts as a back slot.
        /// </summary>
        private float bigScale;
        /// <summary>
        /// Only the tweens of the last image moved in a carousel step are kept; the handlers check
        /// them to ignore clicks during a rotation.
        /// </summary>
        private Tween postionTween;
        private Tween scaleTween;
        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind mUIInfo = new FrameworkUIBind(this.transform);
            mBtn1 = mUIInfo.GetComponent<Button>("Button1");
            mBtn2 = mUIInfo.GetComponent<Button>("Button2");
            mBtn3 = mUIInfo.GetComponent<Button>("Button3");
            mCloseBtn = mUIInfo.GetComponent<Button>("CloseButton");
            nextBtn = mUIInfo.GetComponent<Button>("NextBtn");
            preBtn = mUIInfo.GetComponent<Button>("PreBtn");
            emptyPanel = mUIInfo.GetComponent<Image>("EmptyPanel");
            // Each button is optional; a missing one simply gets no listener.
            if (mBtn1)
            {
                mBtn1.onClick.AddListener(() =>
                {
                    ChangeModel(CharacterType.QiPaoNv);
                });
            }

            if (mBtn2)
            {
                mBtn2.onClick.AddListener(() =>
                {
                    ChangeModel(CharacterType.MaoZeDong);
                });
            }

            if (mBtn3)
            {
                mBtn3.onClick.AddListener(() =>
                {
                    ChangeModel(CharacterType.JiangJieShi);
                });
            }

            if (mCloseBtn) { mCloseBtn.onClick.AddListener(OnClickCloseButton); }
            if (nextBtn) { nextBtn.onClick.AddListener(OnClickNextBtn); }
            if (preBtn) { preBtn.onClick.AddListener(OnClickPreBtn); }
            if (emptyPanel)
            {
                // Index 0 makes the panel render first, behind every sibling.
                emptyPanel.transform.SetAsFirstSibling();
            }

            if (mBtn1 && mBtn2 && mBtn3)
            {
                listImages = new List<Image>();
                listImages.Add(mBtn1.GetComponent<Image>());
                listImages.Add(mBtn2.GetComponent<Image>());
                listImages.Add(mBtn3.GetComponent<Image>());
                // Reading the middle button relies on it starting in the enlarged centre slot.
                bigScale = mBtn2.GetComponent<RectTransform>().localScale.x;
            }
        }
        
        /// <summary>
        /// Before initialisation the type is only stored as defaultCreateCharacterType. Once
        /// initialised, curSelectType is set; in minimized state an open DlgAIMinimum just gets the
        /// new sprite, while if none is open minState is cleared and the full model is shown
        /// instead.
        /// </summary>
        private void ChangeModel(CharacterType type)
        {
            if (!AICharacterManager.Instance.hasInitCharacterModule)
            {
                AICharacterManager.Instance.defaultCreateCharacterType = type;
                return;
            }
            AICharacterManager.Instance.curSelectType = type;
            if (DlgAIMenuWindow.minState)
            {
                DlgAIMinimum pdType = FrameworkUIManager.GetInstance().GetPDType<DlgAIMinimum>();
                if (pdType != null)
                {
                    pdType.ChangeSprite(type);
                }
                else
                {
                    DlgAIMenuWindow.minState = false;
                    AICharacterManager.Instance.HideAndShowModel(type, true);
                }
            }
            else
            {
                AICharacterManager.Instance.HideAndShowModel(type, true);
            }
        }



        private void OnClickCloseButton()
        {
            // Closes this dialog by its runtime type through the UI manager.
            FrameworkUIManager.GetInstance().CloseWnd(GetType());
        }

        /// <summary>
        /// Moves image i into the slot of image i+1, wrapping 2 to 0: image 0 goes to image 1's
        /// position and scale, 1 to 2, and 2 to 0. Each target is read as a value when its tween is
        /// created, so moves started earlier in the loop do not change later targets.
        /// </summary>
        private void OnClickNextBtn()
        {
            if (listImages == null || listImages.Count < 3)
            {
                return;
            }
            // The && binds tighter than ||, so the check reads: position tween still playing, or
            // scale tween running backwards.
            if (postionTween != null && postionTween.IsPlaying() || (scaleTween != null && scaleTween.isBackwards))
            {
                return;
            }
            for (int i = 0; i < 3; i++)
            {
                int nextIndex = i + 1;
                if (nextIndex > 2)
                {
                    nextIndex = 0;
                }

                // When both this image and its destination are back slots, the image is set to
                // sibling index 1, just above the background panel, so it passes behind the front
                // image. Example: scales 0.8, 1, 0.8 with bigScale 1 put image 2 (going to image
                // 0's slot) at index 1.
                if (listImages[i].rectTransform.localScale.x < bigScale && listImages[nextIndex].rectTransform.localScale.x < bigScale)
                {
                    listImages[i].transform.SetSiblingIndex(1);
                }
                // Position and scale both animate over 1 second.
                postionTween = listImages[i].rectTransform.DOMove(listImages[nextIndex].rectTransform.position, 1f);
                scaleTween = listImages[i].rectTransform.DOScale(listImages[nextIndex].rectTransform.localScale, 1f);
            }
        }

        /// <summary>
        /// Mirror of OnClickNextBtn: image i moves into the slot of image i-1, with 0 wrapping to
        /// 2, so the carousel turns the other way.
        /// </summary>
        private void OnClickPreBtn()
        {
            if (listImages == null || listImages.Count < 3)
            {
                return;
            }
            if (postionTween != null && postionTween.IsPlaying() || (scaleTween != null && scaleTween.isBackwards))
            {
                return;
            }
            for (int i = 0; i < 3; i++)
            {
                int nextIndex = i - 1;
                if (nextIndex < 0)
                {
                    nextIndex = 2;
                }

                if (listImages[i].rectTransform.localScale.x < bigScale && listImages[nextIndex].rectTransform.localScale.x < bigScale)
                {
                    listImages[i].transform.SetSiblingIndex(1);
                }
                postionTween = listImages[i].rectTransform.DOMove(listImages[nextIndex].rectTransform.position, 1f);
                scaleTween = listImages[i].rectTransform.DOScale(listImages[nextIndex].rectTransform.localScale, 1f);
            }
        }




    }
}
