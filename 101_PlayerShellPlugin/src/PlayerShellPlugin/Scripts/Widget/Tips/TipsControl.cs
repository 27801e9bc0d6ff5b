/*
 * Shows queued messages one at a time on the tips window. ShowTips only adds messages to the
 * queue. A per-frame subscription made in the constructor takes the next item whenever _bFree is
 * set, clones the Tips template, colours the text by level and starts two tweens. One tween frees
 * the slot after _showDuration; the other waits the same time, fades for two seconds and destroys
 * the clone. A new tip can therefore start while the previous one is still fading.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using NDPluginsKit.UISystem;
using PlayerShellPlugin.Common.Log;
using UnityEngine;
using UnityEngine.UI;
using obtaro;
using Player.UniRx;

namespace PlayerShellPlugin.Scripts.Widget.Tips
{
    public class TipsControl
    {
        public enum TipsLevel
        {
            Debug,
            Info,
            Error
        }
        private struct TipItem
        {
            public string msg;
            public TipsLevel level;
        }

        private readonly Tips _tips;

        private readonly Queue<TipItem> _msgQueue;

        /// <summary>
        /// Gate for the per-frame check; cleared when a tip is taken and set again by the first
        /// tween.
        /// </summary>
        private bool _bFree = true;

        private float _showDuration = 2f;

        public TipsControl()
        {
            try
            {
                 _msgQueue = new Queue<TipItem>();
                _tips = FrameworkUIManager.GetInstance().OpenWnd<Tips>(false) as Tips;
                // 显示播放提示
                Observable.EveryUpdate().Subscribe(_ =>
                {
                    if (_bFree && _msgQueue.Count > 0)
                    {
                        _bFree = false;
                        var item = _msgQueue.Dequeue();
                        var go = UnityEngine.Object.Instantiate(_tips.TipsGo);
                        var text = go.GetComponentInChildren<Text>();
                        go.SetActive(true);
                        text.text = item.msg;
                        go.transform.SetParent(_tips.transform, false);

                        var seqPos1 = DOTween.Sequence();
                        seqPos1.AppendInterval(_showDuration);
                        seqPos1.AppendCallback(() =>
                        {
                            _bFree = true;
                        });
                        seqPos1.Play();
                        
                        switch (item.level)
                        {
                            case TipsLevel.Debug:
                                text.color = Color.yellow;
                                break;
                            case TipsLevel.Info:
                                text.color = Color.white;
                                break;
                            case TipsLevel.Error:
                                text.color = Color.red;
                                break;
                        }

                        var cg = go.GetComponent<CanvasGroup>();

                        // With the default duration, a tip is shown at 0 s, the next one may start
                        // at 2 s, and this one fades to 0.01 and is destroyed at 4 s; the template
                        // must carry a CanvasGroup.
                        var seqPos = DOTween.Sequence();
                        seqPos.AppendInterval(_showDuration);
                        seqPos.Append(cg.DOFade(0.01F, 2F));
                        seqPos.OnComplete(()=>
                        {
                            UnityEngine.Object.Destroy(go);
                        });
                        seqPos.Play();
                    }
                });
            }
            catch (Exception e)
            {
                // Errors while opening the window or subscribing are only logged.
                PlayerLogger.LogError("tipContorl::" + e.Message);
            }
        }

        public void ShowTips(string msg, TipsLevel level = TipsLevel.Debug)
        {
            // Debug, which is also the default level, is shown only in the editor and dropped
            // elsewhere.
            if (level == TipsLevel.Debug && !Application.isEditor)
            {
                return;
            }

            var item = new TipItem();
            item.msg = msg;
            item.level = level;

            _msgQueue.Enqueue(item);
        }
    }
}
