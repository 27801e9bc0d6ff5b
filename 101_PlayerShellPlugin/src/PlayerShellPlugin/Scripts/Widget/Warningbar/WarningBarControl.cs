/*
 * Decides when to show a warning strip for the current media. WarningBarControl opens the
 * WarningBarView window hidden and makes its ignore click hide it again. ShowWarningBar shows
 * localized text only when the media info is present, has ext, is not KTV, picture, video or video
 * list, has pcConfiguration below 1 and the language environment is non-empty; in every other case
 * it hides the bar. WarningBarView binds its two Text fields by path and turns clicks on the
 * ignore text into CloseAction.
 */
using System;
using NDPluginsKit;
using NDPluginsKit.UISystem;
using PlayerShellCommon;
using PlayerShellCommon.Data;
using PlayerShellPlugin.Common;
using PlayerShellPlugin.Common.Log;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using PlayerShellCommon.EventDispatcher;
using PlayerShellCommon.EasyTouchBundle;
using UnityEngine.SceneManagement;
using PlayerShellCommon.Utils;
using PlayerShellCommon.ShellCmds;
using obtaro;
using obtaro.HD.Pipe;
using PlayerShellPlugin.Scripts.Widget.Tips;

namespace PlayerShellPlugin.Scripts.Widget.Warningbar
{
	public class WarningBarControl
    {
        private readonly WarningBarView _warningBar;
        public WarningBarControl()
        {
            _warningBar = FrameworkUIManager.GetInstance().OpenWnd<WarningBarView>(false) as WarningBarView;

            if (_warningBar != null)
            {
                // Assigned with =, so this replaces any earlier handler on the view.
                _warningBar.CloseAction = () =>
                {
                    _warningBar.Show(false);
                };

                // 默认隐藏
                _warningBar.Show(false);
            }
        }


        /// <summary>
        /// 显示播放器提醒条
        /// </summary>
        public void ShowWarningBar()
        {
            // The null checks come first so that later members, including the ext read below, are
            // only read on present data.
            if(GlobalValues.CurrentMediaInfo == null||
               GlobalValues.CurrentMediaInfo.IsNull()||
               GlobalValues.CurrentMediaInfo.ext == null ||
               GlobalValues.CurrentMediaInfo.mediatype == MEDIA_TYPE.KTV||
               GlobalValues.CurrentMediaInfo.mediatype == MEDIA_TYPE.PICTURE||
               GlobalValues.CurrentMediaInfo.mediatype == MEDIA_TYPE.VIDEO||
               GlobalValues.CurrentMediaInfo.mediatype == MEDIA_TYPE.VIDEO_LIST)
            {
                if (_warningBar != null)
                {
                    _warningBar.Show(false);
                }
                return;
            }

            // A pcConfiguration of 1 or more hides the bar.
            if (GlobalValues.CurrentMediaInfo.ext.pcConfiguration >= 1)
            {
                if (_warningBar != null)
                {
                    _warningBar.Show(false);
                }
                return;
            }

            // Only whether the language value is empty matters here; the displayed text comes from
            // LanguageConfigMgr.
            string language = GlobalValues.GetLanguageEnvironment();

            if (string.IsNullOrEmpty(language))
            {
                if (_warningBar != null)
                {
                    _warningBar.Show(false);
                }
                return;
            }

            string warningTitleStr = LanguageConfigMgr.GetInstance().GetLanguageValue("warningtip");

            string warningIgnoreStr = LanguageConfigMgr.GetInstance().GetLanguageValue("ignore");

            if (_warningBar != null)
            {
                _warningBar.SetContent(warningTitleStr, warningIgnoreStr);
                _warningBar.Show(true);
            }
        }

        /// <summary>
        /// 隐藏提示
        /// </summary>
        public void HideWarningBar()
        {
            if (_warningBar != null)
            {
                _warningBar.Show(false);
            }
        }

    }
}

namespace PlayerShellPlugin.Scripts.Widget.Warningbar
{
	[UIResourceAttribute("PlayerShellPlugin/warningbar")]
    public class WarningBarView : FrameworkBaseDlg
    {
        [TransformSearch("Image/Text")]
        private Text _titleText;

        /// <summary>
        /// A Text rather than a Button; UIListener supplies its click handling in OnEnter.
        /// </summary>
        [TransformSearch("Image/ignore")]
        private Text _ignoreButton;

        public Action CloseAction;

        public override void OnEnter()
        {
            base.OnEnter();

            UiBind.AutoSetField(this, this.transform);

            UIListener.Get(_ignoreButton.transform).onClick.AddListener(() =>
            {
                if (CloseAction != null)
                {
                    CloseAction();
                }
            });
        }

        /// <summary>
        /// Needs OnEnter to have bound both fields first.
        /// </summary>
        public void SetContent(string title, string buttonName)
        {
            _titleText.text = title;
            _ignoreButton.text = buttonName;
        }
    }
}
