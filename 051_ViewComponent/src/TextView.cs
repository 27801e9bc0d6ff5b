/*
 * Shows text in a Unity Text component, either as a plain string or built from a list of TextInfo
 * segments. After each text change the layout's minimum height is set from the text's preferred
 * height one frame later. Size changes are reported while shown. For segmented text, hovering
 * starts a per-frame poll that maps the mouse to a character and then to a segment. It fires that
 * segment's enter and exit callbacks and redraws it in hover form. A click calls the onClick of
 * the segment found by that poll.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace ViewComponent
{
    /// <summary>
    /// 纯文本
    /// </summary>
    public class TextView : ViewBase, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private RectTransform _rectTrans;
        private Text _text;
        private LayoutElement _layoutElement;
        private bool _isBold = false;
        /// <summary>
        /// The per-frame hover poll started in OnPointerEnter, kept so it can be disposed on exit
        /// or restart.
        /// </summary>
        private IDisposable _eventTask;

        /// <summary>
        /// Null when the text was set through ValueText; hover tracking runs only when this holds
        /// segments.
        /// </summary>
        private List<TextInfo> _textInfos;
        /// <summary>
        /// Segment under the mouse as last found by the hover poll; null when none.
        /// </summary>
        private TextInfo _currentAcitveText;

        #region 属性

        /// <summary>
        /// 是否是粗体
        /// </summary>
        public bool IsBold
        {
            get { return _isBold; }
            set
            {
                // Skips unchanged values so the font asset isn't loaded again.
                if (_isBold == value) return;
                _isBold = value;

                SetFontBold();
            }
        }

        /// <summary>
        /// 输出的值
        /// </summary>
        public string ValueText
        {
            get
            {
                return _text.text;
            }

            set
            {
                // Clearing segments turns off hover handling for plain text.
                _textInfos = null;
                _text.text = value;
                // The height is read one Update frame after the text changes; the null checks
                // cover the view being torn down before that frame.
                Observable.TimerFrame(1, FrameCountType.Update).Subscribe(_ =>
                {
                    if (_text != null && _layoutElement != null)
                    {
                        _layoutElement.minHeight = _text.preferredHeight;
                    }
                });
            }
        }

        public List<TextInfo> TextInfos
        {
            get { return _textInfos; }
            set
            {
                _textInfos = value;
                StringBuilder sb = new StringBuilder();
                // The displayed string is the concatenation of each segment's render text in list
                // order; GetActiveText relies on the same order and counts.
                for (int i = 0; i < _textInfos.Count; i++)
                {
                    sb.Append(_textInfos[i].ToRenderText());
                }
                var str = sb.ToString();
                _text.text = str;
                Observable.TimerFrame(1, FrameCountType.Update).Subscribe(_ =>
                {
                    if (_text != null && _layoutElement != null)
                    {
                        _layoutElement.minHeight = _text.preferredHeight;
                    }
                });
            }
        }
        
        #endregion

        #region 父类方法

        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();

            _rectTrans = transform as RectTransform;
            _text = GetComponent<Text>();
            _layoutElement = GetComponent<LayoutElement>();
            // Pointer enter, exit and click events need the text to take raycasts.
            _text.raycastTarget = true;

            // The size-change event is only passed on while the view is shown.
            ObserveExtensions.ObserveEveryValueChanged(this, x => x._rectTrans.rect.size).Subscribe(s =>
            {
                if(_isShow)
                {
                    EmitSizeChangeEvent();
                }
                
            }).AddTo(this);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 动态加载粗字体
        /// </summary>
        private void SetFontBold()
        {
            string fontResAssetName = "MSYH";
            if (_isBold)
            {
                fontResAssetName = "MSYHBD";
            }

            // The font loads asynchronously; if loading fails the error is logged and the current
            // font stays.
            ResourceComponent.ABManager.Instance.GetAssetFromAB<Font>(ViewManager.Instance.resABDir, ViewManager.Instance.resABName, fontResAssetName, delegate (Font font, string info)
            {
                if (font != null)
                {
                    _text.font = font;
                }
                else
                {
                    Debug.LogErrorFormat("## Uni Error ## Cls:SeniorExecutiveChatBubble Func:LoadMicrosoftYaheiFont Info:{0}", info);

                }
            });

        }

        /// <summary>
        /// 判断包含字符串
        /// </summary>
        /// <returns></returns>
        private TextInfo GetActiveText(PointerEventData eventData)
        {
            TextInfo activeText = null;
            // A negative index means the pointer is over no character, and the result stays null.
            int index = UIUtility.GetCharacterIndexFromPointer(_text, eventData);
            if (index >= 0)
            {
                int _count = 0;
                for (int i = 0; i < _textInfos.Count; i++)
                {
                    var _textCount = _textInfos[i].GetRenderTextCount();
                    // Finds the segment whose character range holds the index by summing counts.
                    // Example: counts 5, 3, 4 give ranges 0–4, 5–7, 8–11, so index 6 picks the
                    // second segment. An index of 12 or more matches none.
                    if (index >= _count && index < _count + _textCount)
                    {
                        activeText = _textInfos[i];
                        break;
                    }
                    _count += _textCount;
                }
            }
            return activeText;
        }

        #endregion

        #region 事件监听

        public void OnPointerClick(PointerEventData eventData)
        {
            // Uses the segment tracked by the hover poll, not the click position itself.
            if (_currentAcitveText != null && _currentAcitveText.onClick != null)
            {
                _currentAcitveText.onClick(this);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_textInfos != null && _textInfos.Count > 0)
            {
                // Disposes any earlier poll so only one runs at a time.
                if(_eventTask != null)
                {
                    _eventTask.Dispose();
                }

                _eventTask = Observable.EveryUpdate().Subscribe(_ =>
                {
                    // Reuses the enter event's data with the current mouse position, so the
                    // character lookup follows the pointer each frame.
                    eventData.position = Input.mousePosition;
                    TextInfo activeText = GetActiveText(eventData);
                    if (activeText != null)
                    {
                        // Callbacks and redraw run only on a change of segment, not every frame;
                        // the old segment's onExit comes before the new one's onEnter.
                        if(_currentAcitveText != activeText)
                        {
                            if(_currentAcitveText != null)
                            {
                                if(_currentAcitveText.onExit != null)
                                {
                                    _currentAcitveText.onExit(this);
                                }
                            }

                            _currentAcitveText = activeText;
                            if (_currentAcitveText.onEnter != null)
                            {
                                _currentAcitveText.onEnter(this);
                            }
                            RenderHoverText();
                        }
                       
                        
                    }
                    else
                    {
                        // Leaving all segments while still inside the text fires onExit and
                        // restores the plain rendering.
                        if(_currentAcitveText != null)
                        {
                            if (_currentAcitveText.onExit != null)
                            {
                                _currentAcitveText.onExit(this);
                            }
                            _currentAcitveText = null;
                            RenderHoverText();
                        }
                    }
                });
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_currentAcitveText != null)
            {
                if (_currentAcitveText.onExit != null)
                {
                    _currentAcitveText.onExit(this);
                }
                _currentAcitveText = null;
                RenderHoverText();
            }

            // Stops the per-frame poll; it starts again on the next pointer enter.
            if (_eventTask != null)
            {
                _eventTask.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds the whole string, drawing only the active segment with its hover text; a null
        /// active segment gives the normal render text.
        /// </summary>
        private void RenderHoverText()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _textInfos.Count; i++)
            {
                if (_textInfos[i] == _currentAcitveText)
                {
                    sb.Append(_textInfos[i].ToHoverText());
                }
                else
                {
                    sb.Append(_textInfos[i].ToRenderText());
                }
            }

            var str = sb.ToString();
            _text.text = str;
        }

        #endregion
    }
}
