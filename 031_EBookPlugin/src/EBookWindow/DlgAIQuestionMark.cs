using System.Collections.Generic;
using NDPluginsKit.UISystem;
using EBookPlugin.Scripts.AI;
using EBookPlugin.Scripts.BookController;
using EBookWindow.Scripts;
using UnityEngine;
using UnityEngine.UI;
using CameraType = EBookWindow.Scripts.CameraType;

namespace EBookWindow
{
    /// <summary>
    /// The hint that the character has questions for this book: a mark ("Bg") above the model. A click on its
    /// button ("Mark") lists the questions AIQuestionManager picks for the book and the shown character ("Questions", one
    /// AIQuestionText line each, those left over hidden); a click on a question has the character ask it and
    /// records it as asked.
    /// </summary>
    [UIResourceAttribute("EBook/AI/AIPrefabs", "DlgAIQuestionMark")]
    public class DlgAIQuestionMark : FrameworkBaseDlg
    {
        private RectTransform mBg;
        private GameObject mQuestions;
        private List<AIQuestionText> mQuestionTexts;

        public override void OnEnter()
        {
            base.OnEnter();
            var bind = new FrameworkUIBind(transform);
            var img = bind.GetComponent<Image>("Bg");
            mBg = img != null ? img.rectTransform : transform as RectTransform;
            var btn = bind.GetComponent<Button>("Mark");
            if (btn)
            {
                btn.onClick.AddListener(ShowQuestions);
            }
            mQuestions = bind.GetGameObject("Questions");
            mQuestionTexts = new List<AIQuestionText>(GetComponentsInChildren<AIQuestionText>(true));
        }

        public void SetBgPositionBesideModel()
        {
            AICharacterManager.Instance.SetUiFollowCenterTop(mBg, EBookCamera.Instance.Get(CameraType.AI),
                EBookCamera.Instance.Get(CameraType.UI), GetComponentInParent<Canvas>());
        }

        /// <summary>Lists the questions for the open book and the shown character; nothing when there are none.</summary>
        public void ShowQuestions()
        {
            var type = AICharacterManager.Instance.curSelectType;
            List<QuestionData> questions = AIQuestionManager.Instance.GetThreeQuestion(EBookController.GetInstance().Guid, type);
            if (mQuestions == null || questions == null)
            {
                return;
            }
            mQuestions.SetActive(true);
            for (int i = 0; i < mQuestionTexts.Count; i++)
            {
                var line = mQuestionTexts[i];
                line.gameObject.SetActive(i < questions.Count);
                if (i < questions.Count)
                {
                    line.RefreshText(questions[i]);
                    line.OnClickText = q => Ask(type, q);
                }
            }
        }

        private void Ask(CharacterType type, QuestionData question)
        {
            AIQuestionManager.Instance.AddAskedQuestion(type, question);
            AIUtil.Instance.Speak(question.TraditionalDescription);
            mQuestions.SetActive(false);
        }
    }
}
