/*
 * Shows one question as clickable UI text with a hover underline, and passes the question's data
 * to a subscriber when clicked. RefreshText stores the QuestionData, shows its
 * TraditionalDescription and builds a hidden underline child sized to the text. Hover turns the
 * text and underline blue and switches the cursor, exit restores both, and a click raises
 * OnClickText. While AICharacterManager reports the 3D model under the mouse, hover and click are
 * ignored and Update keeps the text in its normal state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using EBookWindow;
using EBookPlugin.Scripts.Utils;

namespace EBookPlugin.Scripts.AI
{
    public class AIQuestionText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Invoked with the QuestionData stored by RefreshText, so before any RefreshText call it
        /// receives null.
        /// </summary>
        public Action<QuestionData> OnClickText;

        private Color highlightColor = Color.blue;
        private Color originColor;
        private Text mtext;
        QuestionData mQuestionData;

        private void Awake()
        {
            mtext = GetComponent<Text>();
            originColor = mtext.color;
        }

        /// <summary>
        /// Resets each frame while the model is under the mouse, so a highlight set before the
        /// model moved under the pointer does not persist.
        /// </summary>
        private void Update()
        {
            // 判断是否3d模型在鼠标位置
            if (AICharacterManager.Instance.IsOverModel())
            {
                NormalizeText();
            }
        }

        /// <summary>
        /// 鼠标进入
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // 判断是否3d模型在鼠标位置
            if (AICharacterManager.Instance.IsOverModel())
            {
                return;
            }
            HightlightText();
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            NormalizeText();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // 判断是否3d模型在鼠标位置
            if (AICharacterManager.Instance.IsOverModel())
            {
                return;
            }
            
            if (OnClickText != null)
                OnClickText.Invoke(mQuestionData);
        }

        /// <summary>
        /// Needs Awake to have run first, because mtext is assigned there.
        /// </summary>
        public void RefreshText(QuestionData questionData)
        {
            mQuestionData = questionData;
            mtext.text = mQuestionData.TraditionalDescription;
            RefreshUnderLine(mtext);
        }

        private void RefreshUnderLine(Text text, bool isShow = false)
        {
            if (text == null)
                return;
            Text underLineTxt;
            // The first call clones the text as a child named "Underline", stretched over its
            // parent by anchors 0 to 1 with zero offsets; later calls find and reuse that child.
            if (text.transform.Find("Underline") == null)
            {
                underLineTxt = Instantiate<Text>(text);
                underLineTxt.name = "Underline";
                // Keeps the clone from catching the pointer events meant for this text.
                underLineTxt.raycastTarget = false;
                underLineTxt.transform.SetParent(text.transform);
                RectTransform rectTransform = underLineTxt.rectTransform;
                rectTransform.localScale = Vector3.one;
                rectTransform.anchoredPosition3D = Vector3.zero;
                rectTransform.offsetMax = Vector2.zero;
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.anchorMin = Vector2.zero;
            }
            else
            {
                underLineTxt = text.transform.Find("Underline")
                    .GetComponent<Text>();
            }

            underLineTxt.text = "_";
            float lineWidth = underLineTxt.preferredWidth;
            // For example, with a text width of 100 and an underscore width of 7, 100/7 is about
            // 14.3 and rounds to 14, so the loop adds 13 underscores to the first one.
            int count = (int)Mathf.Round(text.preferredWidth / lineWidth);
            for (int i = 1; i < count; ++i)
            {
                underLineTxt.text += "_";
            }

            // Called from RefreshText with the default false, so the underline stays hidden until
            // HightlightText shows it.
            underLineTxt.gameObject.SetActive(isShow);

        }

        void HightlightText()
        {
            mtext.color = highlightColor;
            var underLine = transform.Find("Underline");
            if (underLine != null)
            {
                underLine.gameObject.SetActive(true);
                underLine.GetComponent<Text>().color = highlightColor;
            }
            CurcorManager.Instance.SwitchToNewCurcor();
        }

        void NormalizeText()
        {
            mtext.color = originColor;
            var underLine = transform.Find("Underline");
            if (underLine != null)
            {
                underLine.gameObject.SetActive(false);
                underLine.GetComponent<Text>().color = originColor;
            }
            CurcorManager.Instance.SwitchToDefaultCurcor();
        }

        /// <summary>
        /// Only the main text is emptied; the underline child keeps its underscores.
        /// </summary>
        public void ClearText()
        {
            mtext.text = "";
        }
    }

}
