/*
 * Declares plain data classes for character entries and a component that reacts to the AI model.
 * Each frame, the component checks whether the pointer is over a collider tagged AIUtil.AI_TAG, as
 * seen through the AI camera. A right-button release over the model opens the AI menu window, and
 * an open pedia search result dialog is made non-interactive while the pointer is over the model.
 * Other public methods open a question-mark dialog beside the model when a question exists for the
 * current book, or speak a random tip.
 */
using DG.Tweening;
using EBookPlugin.Scripts;
using EBookPlugin.Scripts.AI;
using EBookPlugin.Scripts.BookController;
using EBookWindow.Scripts;
using Newtonsoft.Json;
using NDPluginsKit.UISystem;
using PediaSearch.PediaSearch;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CameraType = EBookWindow.Scripts.CameraType;

namespace EBookWindow
{
    public class CharacterData
    {
        public string Guid { get; set; }
        public string Type { get; set; }
        public int VoiceType { get; set; }
        public string IdleGuid { get; set; }
        public string EnterGuid { get; set; }
        public string SpeakGuid { get; set; }
        public string ExitGuid { get; set; }
    }

    public class CharactersData
    {
        /// <summary>
        /// Initialised here, so a newly constructed instance starts with an empty list rather than
        /// null.
        /// </summary>
        public List<CharacterData> Characters = new List<CharacterData>();
    }

    public class AIEvent : MonoBehaviour
    {

        #region obj
        Camera mAICamera;
        #endregion
        #region m_type
        public CharacterType type;
        #endregion
        #region func
        void Awake()
        {
            // Cached once; WhetherValidClick fetches the camera again if it is still null at that
            // point.
            mAICamera = EBookCamera.Instance.Get(CameraType.AI);
        }

        public void OpenAIQuestionMark()
        {
            if (AIQuestionManager.Instance.hasInit)
            {
                // The question lookup is keyed by the current book's Guid, this component's
                // character type and the constant 1, and is only attempted once the manager
                // reports it has initialised.
                if (AIQuestionManager.Instance.IsExistQuestion(EBookController.GetInstance().Guid, type, 1))
                {
                    var dlgQuestionMark = FrameworkUIManager.GetInstance().OpenWnd<DlgAIQuestionMark>() as DlgAIQuestionMark;
                    // The window is cast with "as", so a failed open or an unexpected window type
                    // leaves null and positioning is skipped.
                    if (dlgQuestionMark)
                    {
                        dlgQuestionMark.SetBgPositionBesideModel();
                    }
                }
            }
        }

        void Update()
        {
            // Button 1 is the right mouse button, and GetMouseButtonUp is true only in the frame
            // it is released.
            if (Input.GetMouseButtonUp(1))
            {
                if (WhetherValidClick())
                {
                    OpenAiMenuWindow();
                }
            }

            DlgPediaSearchReuslt dlg = FrameworkUIManager.GetInstance().GetPDType<DlgPediaSearchReuslt>();
            if (dlg != null)
            {
                // The interactivity is the inverse of the hover test, so the dialog stops taking
                // input while the pointer is over the model.
                dlg.SetInteractable(!WhetherValidClick());
            }
        }

        private List<string> mLstAITips = new List<string>() { "哪里不会点哪里", "选中文字可以标注了", "可以整段框选文字", "可以写笔记记录下心得体会" };
        public void AiSpeakSomething()
        {
            System.Random nRandom = new System.Random();
            // The upper bound of Next is exclusive, so with four tips the index is 0 to 3.
            int nIndex = nRandom.Next(0, mLstAITips.Count);
            AIUtil.Instance.Speak(mLstAITips[nIndex]);
        }

        public void OpenAiMenuWindow()
        {
            DlgAIMenuWindow menuWindow = FrameworkUIManager.GetInstance().OpenWnd<DlgAIMenuWindow>() as DlgAIMenuWindow;
            if (menuWindow == null)
            {
                return;
            }
            menuWindow.SetWindowPositionAtAIModel();
        }

        public bool WhetherValidClick()
        {
            if (mAICamera == null)
            {
                mAICamera = EBookCamera.Instance.Get(CameraType.AI);
            }
            if (mAICamera == null)
            {
                return false;
            }
            RaycastHit hit;
            // Only the nearest hit along the ray from the AI camera through the mouse counts, so a
            // different collider in front of the model makes this return false.
            if (Physics.Raycast(mAICamera.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider == null)
                {
                    return false;
                }

                if (hit.collider.gameObject.tag == AIUtil.AI_TAG)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
