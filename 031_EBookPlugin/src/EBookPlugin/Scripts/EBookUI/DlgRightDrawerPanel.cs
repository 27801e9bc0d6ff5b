/*
 * A collapsible right-side drawer of reader controls. Arrow buttons expand and collapse the button
 * area. Its buttons and volume slider are relayed to listeners through the clickCatalog,
 * clickEnterFullScreen, clickVolumeSetting and clickBookMask events. OnEnter must run first, since
 * it binds every child and attaches every listener; the later methods check the bound objects
 * before using them. The slider also swaps the Volume and MuteVolume icons, and opening the volume
 * popup brings the left drawer panel forward.
 */
using NDPluginsKit.UISystem;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.EBookUI
{
    [UIResourceAttribute("EBook/Main", "DlgRightDrawerPanel")]
    public class DlgRightDrawerPanel : FrameworkBaseDlg
    {
        private FrameworkUIBind mBind;
        private GameObject mVolume;
        private GameObject mCloseArea;
        private GameObject mMuteVolume;
        private GameObject mVolumeSetting;
        private GameObject mButtonContent;
        public Button mOutArrowButton;
        private Button mInArrowButton;
        public Slider mSliderVolumeSetting;
        public event Action clickCatalog;
        public event Action clickEnterFullScreen;
        public event Action<float> clickVolumeSetting;
        public event Action clickBookMask;

        public override void OnEnter()
        {
            base.OnEnter();
            IsSetTop = false;
            mBind = new FrameworkUIBind(this.transform);
            mVolume = mBind.GetGameObject("Volume");
            mCloseArea = mBind.GetGameObject("CloseArea");
            mMuteVolume = mBind.GetGameObject("MuteVolume");
            mVolumeSetting = mBind.GetGameObject("VolumeSetting");
            mButtonContent = mBind.GetGameObject("ButtonContent");
            mOutArrowButton = mBind.GetComponent<Button>("OutArrowButton");
            mInArrowButton = mBind.GetComponent<Button>("InArrowButton");
            // Looked up by the same name, "VolumeSetting", as the mVolumeSetting object.
            mSliderVolumeSetting = mBind.GetComponent<Slider>("VolumeSetting");
            mSliderVolumeSetting.onValueChanged.AddListener(ChangeVolume);
            mOutArrowButton.onClick.AddListener(OnBtnOutArrow);
            mInArrowButton.onClick.AddListener(OnBtnInArrow);
            AddButtonListener("Catalog", OnBtnCatalog);
            // The normal icon and the muted icon both open the same volume popup.
            AddButtonListener("Volume", OnClickVolume);
            AddButtonListener("MuteVolume", OnClickVolume);
            AddButtonListener("EnterFullScreenBtn", OnClickEnterFullScreenBtn);
            AddButtonListener("BookMark", OnClickBookMark);
        }

        /// <summary>
        /// Returns null if OnEnter has not created the binder yet or if no Button has that name; in
        /// either case no listener is attached.
        /// </summary>
        private Button AddButtonListener(string targetName, UnityEngine.Events.UnityAction action)
        {
            if (mBind == null)
            {
                return null;
            }
            Button btn = mBind.GetComponent<Button>(targetName);
            if (btn)
            {
                btn.onClick.AddListener(action);
            }
            return btn;
        }

        private void OnBtnCatalog()
        {
            if (clickCatalog != null)
            {
                clickCatalog();
            }
        }

        /// <summary>
        /// Expands the drawer: hides the out arrow and shows the in arrow and the button content.
        /// </summary>
        public void OnBtnOutArrow()
        {
            bool isBtnOutArrowClick = true;
            if (mOutArrowButton)
            {
                mOutArrowButton.gameObject.SetActive(!isBtnOutArrowClick);
            }
            if (mInArrowButton)
            {
                mInArrowButton.gameObject.SetActive(isBtnOutArrowClick);
            }
            if (mButtonContent)
            {
                mButtonContent.gameObject.SetActive(isBtnOutArrowClick);
            }
        }

        /// <summary>
        /// Collapses the drawer, reversing OnBtnOutArrow, and also hides the close area and the
        /// volume slider so an open volume popup does not stay visible.
        /// </summary>
        public void OnBtnInArrow()
        {
            bool isBtnOutArrowClick = true;
            if (mOutArrowButton)
            {
                mOutArrowButton.gameObject.SetActive(isBtnOutArrowClick);
            }
            if (mInArrowButton)
            {
                mInArrowButton.gameObject.SetActive(!isBtnOutArrowClick);
            }
            if (mButtonContent)
            {
                mButtonContent.gameObject.SetActive(!isBtnOutArrowClick);
            }
            if (mCloseArea)
            {
                mCloseArea.gameObject.SetActive(!isBtnOutArrowClick);
            }
            if (mSliderVolumeSetting)
            {
                mSliderVolumeSetting.gameObject.SetActive(!isBtnOutArrowClick);
            }
        }

        private void ChangeVolume(float value)
        {
            if (mVolume == null || mMuteVolume == null)
            {
                return;
            }
            var atVol = mVolume.gameObject.activeSelf;
            // Icons change only when the value crosses zero, e.g. dragging to 0 while Volume is
            // shown swaps to MuteVolume, and a later positive value swaps back; moves between two
            // positive values leave the icons alone.
            if (value == 0 && atVol)
            {
                mVolume.SetActive(false);
                mMuteVolume.SetActive(true);
            }
            else if (value > 0 && !atVol)
            {
                mVolume.SetActive(true);
                mMuteVolume.SetActive(false);
            }
            // Raised on every slider change, even when the icons stay as they are, with the
            // slider's current value.
            if (clickVolumeSetting != null)
            {
                clickVolumeSetting(mSliderVolumeSetting.value);
            }
        }

        private void OnClickVolume()
        {
            if (mVolumeSetting == null || mCloseArea == null)
            {
                return;
            }
            // The popup and the close area are flipped together, so after each click both are
            // shown or both are hidden.
            var atVolSettingAcitve = mVolumeSetting.gameObject.activeSelf;
            mVolumeSetting.gameObject.SetActive(!atVolSettingAcitve);
            mCloseArea.gameObject.SetActive(!atVolSettingAcitve);

            // Moves the left drawer panel last among its siblings so that it draws above them.
            var dlgLeftDrawerPanel = FrameworkUIManager.GetInstance().GetPDType<DlgLeftDrawerPanel>();
            if (dlgLeftDrawerPanel)
            {
                dlgLeftDrawerPanel.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Assigning Slider.value fires onValueChanged whenever the value actually changes, so this
        /// also updates the icons and raises clickVolumeSetting through ChangeVolume.
        /// </summary>
        public void SetDefaultVolume(float value = 0f)
        {
            if (mSliderVolumeSetting == null)
            {
                return;
            }
            mSliderVolumeSetting.value = value;
        }

        private void OnClickEnterFullScreenBtn()
        {
            if (clickEnterFullScreen != null)
            {
                clickEnterFullScreen();
            }
        }

        private void OnClickBookMark()
        {
            if (clickBookMask != null)
            {
                clickBookMask();
            }
        }
    }
}
