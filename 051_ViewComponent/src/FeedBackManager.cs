/*
 * Turns feedback links in rich text into an inline feedback flow. Clicking a registered link
 * cancels other open panels, replaces the link in its TextModel with cancel and submit buttons,
 * and opens a FeedbackModel panel just after the text view. Cancel restores the link and disposes
 * the panel. Submit greys the buttons, sends the intent, the text and the selected options through
 * feedbackFunc, and its callback replaces the buttons with a result line. Open panels are tracked
 * in _feedbacks so they can be counted and closed together.
 */
using System;
using System.Collections.Generic;

namespace ViewComponent
{
    public class FeedBackManager
    {
        /// <summary>
        /// Stores, for each open panel, what CloseAllFeedbacks needs: the text view hosting the
        /// buttons and the cancel button whose handler undoes the panel.
        /// </summary>
        public struct FeedbackData
        {
            public TextView parentView;
            public TextInfo cancelText;
        }

        private static FeedBackManager _instance;
        private static object _locker = new object();

        /// <summary>
        /// Created on first access; the second null check inside the lock stops two threads that
        /// both passed the first check from each making an instance.
        /// </summary>
        public static FeedBackManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new FeedBackManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Receives the intent, the text and the JSON from FeedbackModel.GetFeedList, plus a
        /// callback that takes the success flag; its int result is not read here.
        /// </summary>
        public Func<string[], Action<bool>, int> feedbackFunc;
        /// <summary>
        /// 反馈完成后触发回调
        /// </summary>
        public Action<bool> onFeedbackSuccess;

        private Dictionary<FeedbackModel, FeedbackData> _feedbacks = new Dictionary<FeedbackModel, FeedbackData>();
        private FeedBackManager() { }

        /// <summary>
        /// The click handler captures this TextInfo and the source, which holds the intent and the
        /// text joined by #feedback#, as RichPanelUtil.AddFeedbackNode builds it.
        /// </summary>
        public void RegisterFeedback(TextInfo textInfo,string source)
        {
            textInfo.fontSize = 12;
            textInfo.fontColor = "#999999";
            textInfo.hoverColor = "#282828";

            textInfo.onClick += parentView =>
            {
                OnFeedBackClick(textInfo, parentView, source);
            };
        }

        public int GetOpenedFeedbackCount()
        {
            FilterValidFeedbacks();
            return _feedbacks.Count;
        }

        /// <summary>
        /// Only handlers that are still set are invoked; submitting clears them, so a panel waiting
        /// on a submit result stays open.
        /// </summary>
        public void CloseAllFeedbacks()
        {
            FilterValidFeedbacks();
            foreach (var item in _feedbacks)
            {
                if (item.Value.cancelText != null && item.Value.cancelText.onClick != null)
                {
                    item.Value.cancelText.onClick(item.Value.parentView);
                }
            }
        }

        private void OnFeedBackClick(TextInfo textInfo, TextView view, string feedbackSource)
        {
            // Other open panels are cancelled first, except those already submitting, whose
            // buttons no longer have handlers.
            CloseAllFeedbacks();
            var model = view.Model as TextModel;
            if (model != null)
            {
                var textInfos = model.TextInfos;
                if (textInfos.Contains(textInfo))
                {
                    textInfos.Remove(textInfo);
                }

                var cancelText = GenerateButtonTextInfo("　取消");
                var confirmText = GenerateButtonTextInfo("　提交");

                var feedbackModel = GenerateFeedbackPanel(view);

                if (!_feedbacks.ContainsKey(feedbackModel))
                {
                    var data = new FeedbackData();
                    data.parentView = view;
                    data.cancelText = cancelText; 
                    _feedbacks.Add(feedbackModel, data);
                }

                // The handlers capture the original link, both buttons and the panel, so cancel
                // can put the link back and either path can dispose the panel.
                cancelText.onClick += parentView => OnCancelTextClick(parentView, textInfo, cancelText, confirmText, feedbackModel);
                confirmText.onClick += parentView => OnConfirmTextClick(parentView, cancelText, confirmText, feedbackSource, feedbackModel);
             
                textInfos.Add(cancelText);
                textInfos.Add(confirmText);

                model.TextInfos = textInfos;
            }
        }

        /// <summary>
        /// Removes both buttons, appends the original link at the end of the list and disposes the
        /// panel; the _feedbacks entry is dropped later by FilterValidFeedbacks once the panel
        /// model is no longer set up.
        /// </summary>
        private void OnCancelTextClick(TextView view, TextInfo feedText, TextInfo cancelText, TextInfo confirmText, FeedbackModel feedbackModel)
        {
            var model = view.Model as TextModel;
            if (model != null)
            {
                var textInfos = model.TextInfos;
                if (textInfos.Contains(cancelText))
                {
                    textInfos.Remove(cancelText);
                }
                if (textInfos.Contains(confirmText))
                {
                    textInfos.Remove(confirmText);
                }
                textInfos.Add(feedText);
                model.TextInfos = textInfos;
                ViewManager.Instance.Dispose(feedbackModel);
            }
        }

        private void OnConfirmTextClick(TextView view, TextInfo cancelText, TextInfo confirmText, string feedbackSource, FeedbackModel feedbackModel)
        {
            var model = view.Model as TextModel;
            if (model != null)
            {
                var textInfos = model.TextInfos;
                confirmText.valueText = "　正在提交";
                confirmText.fontColor = "#cccccc";
                confirmText.hoverColor = "";
                // The handlers are cleared so neither button reacts during the submit and
                // CloseAllFeedbacks skips this panel.
                confirmText.onClick = null;

                cancelText.fontColor = "#cccccc";
                cancelText.hoverColor = "";
                cancelText.onClick = null;

                if(feedbackFunc != null)
                {
                    // A source of "weather#feedback#what is it" gives ["weather", "what is it"].
                    // Empty parts are dropped, so an empty intent leaves one part, nothing is
                    // sent, and the buttons stay grey.
                    var sources = feedbackSource.Split(new[] { "#feedback#" }, StringSplitOptions.RemoveEmptyEntries);
                    if (sources.Length >= 2)
                    {
                        if(feedbackFunc != null)
                        {
                            feedbackFunc(new[] { sources[0], sources[1], feedbackModel.GetFeedList() }, success =>
                            {
                                var resultText = "问题已反馈";
                                if (!success)
                                {
                                    resultText = "反馈失败";
                                }
                                if (textInfos.Contains(cancelText))
                                {
                                    textInfos.Remove(cancelText);
                                }
                                if (textInfos.Contains(confirmText))
                                {
                                    textInfos.Remove(confirmText);
                                }
                                textInfos.Add(GenerateConfirmedText(resultText));
                                model.TextInfos = textInfos;

                                ViewManager.Instance.Dispose(feedbackModel);
                                if (onFeedbackSuccess != null)
                                {
                                    onFeedbackSuccess(success);
                                }
                            });
                        }
                    }
                }

                model.TextInfos = textInfos;
            }
        }

        private TextInfo GenerateButtonTextInfo(string content)
        {
            var cancelText = new TextInfo();
            cancelText.fontColor = "#00a8db";
            cancelText.fontSize = 12;
            cancelText.hoverColor = "#006a91";
            cancelText.valueText = content;
            return cancelText;
        }

        private TextInfo GenerateConfirmedText(string text)
        {
            var resultText = new TextInfo();
            resultText.fontColor = "#cccccc";
            resultText.fontSize = 12;
            resultText.valueText = string.Format("　{0} ", text);
            return resultText;
        }

        // 生成一个反馈问题界面
        private FeedbackModel GenerateFeedbackPanel(ViewBase brotherView)
        {
            var model = new FeedbackModel();
            // 插入到bubleview下方
            ViewManager.Instance.AutoSetUpView(model, feedbackView =>
            {
                // Inside the setup callback, the panel takes the text view's parent and is then
                // moved to the index just after it, overriding the last-sibling placement that
                // SetParent makes. AddTo registers it as a child view, so disposing the text view
                // also disposes the panel.
                feedbackView.SetParent(brotherView.transform.parent, false);
                feedbackView.transform.SetSiblingIndex(brotherView.transform.GetSiblingIndex() + 1);
                feedbackView.AddTo(brotherView);
            });
            return model;
        }

        /// <summary>
        /// Keys are collected first and removed afterwards because a Dictionary cannot be changed
        /// while it is enumerated; a key counts as closed when it is null or no longer bound to a
        /// view.
        /// </summary>
        private void FilterValidFeedbacks()
        {
            var nullKeys = new List<FeedbackModel>();

            foreach (var item in _feedbacks)
            {
                if (item.Key == null || !item.Key.IsSetuped)
                {
                    nullKeys.Add(item.Key);
                }
            }

            for (int i = 0; i < nullKeys.Count; i++)
            {
                if (_feedbacks.ContainsKey(nullKeys[i]))
                {
                    _feedbacks.Remove(nullKeys[i]);
                }
            }
        }
    }
}
