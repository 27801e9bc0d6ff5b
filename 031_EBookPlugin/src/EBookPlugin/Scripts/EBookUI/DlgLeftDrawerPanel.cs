using NDPluginsKit.UISystem; // the UI framework, under its other name RenleNix.UISystem
using UnityEngine;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.EBookUI
{
    [UIResource("EBook/Main", "DlgLeftDrawerPanel")]
    public class DlgLeftDrawerPanel : FrameworkBaseDlg
    {
        /// <summary>
        /// Resolves child objects by name for OnEnter and AddButtonListener. It stays null until
        /// OnEnter runs, and AddButtonListener then returns null.
        /// </summary>
        private FrameworkUIBind mBind;

        private GameObject mVolume;
        private GameObject mCloseArea;
        private GameObject mMuteVolume;
        private GameObject mVolumeSetting;
        private GameObject mButtonContent;

        
        public Button mOutArrowButton;
        private Button mInArrowButton;
        public Slider mSliderVolumeSetting;

        /// <summary>
        /// Each event is null-checked before it is raised, so a click with no subscriber does
        /// nothing.
        /// </summary>
        public event System.Action clickCatalog;
        public event System.Action clickEnterFullScreen;
        public event System.Action<float> clickVolumeSetting;
        public event System.Action clickBookMask;

        public override void OnEnter()
        {
            base.OnEnter();
            IsSetTop = false;
            mBind = new FrameworkUIBind(transform);

            // Both the popup object and the slider below are looked up by the name
            // "VolumeSetting".
            mVolume = mBind.GetGameObject("Volume");
            mCloseArea = mBind.GetGameObject("CloseArea");
            mMuteVolume = mBind.GetGameObject("MuteVolume");
            mVolumeSetting = mBind.GetGameObject("VolumeSetting");
            mButtonContent = mBind.GetGameObject("ButtonContent");


            mOutArrowButton = mBind.GetComponent<Button>("OutArrowButton");
            mInArrowButton = mBind.GetComponent<Button>("InArrowButton");
            mSliderVolumeSetting = mBind.GetComponent<Slider>("VolumeSetting");
            // Slider.value setters, including SetDefaultVolume, fire this listener whenever the
            // value changes.
            mSliderVolumeSetting.onValueChanged.AddListener(ChangeVolume);
            mOutArrowButton.onClick.AddListener(OnBtnOutArrow);
            mInArrowButton.onClick.AddListener(OnBtnInArrow);
            AddButtonListener("Catalog", OnBtnCatalog);
            // The Volume and MuteVolume icons share one handler, so either icon opens or closes
            // the popup. A name that isn't found gets no listener.
            AddButtonListener("Volume", OnClickVolume);
            AddButtonListener("MuteVolume", OnClickVolume);
            AddButtonListener("EnterFullScreenBtn", OnClickEnterFullScreenBtn);
            AddButtonListener("BookMark", OnClickBookMark);
        }
        private Button AddButtonListener(string targetName, UnityEngine.Events.UnityAction action)
        {
            if (mBind == null)
            {
                return null;
            }
            var tBtn = mBind.GetComponent<Button>(targetName);
            if (tBtn)
            {
                tBtn.onClick.AddListener(action);
            }
            return tBtn;
        }
        private void OnBtnCatalog()
        {
            if (clickCatalog != null)
            {
                clickCatalog();
            }
        }
        /// <summary>
        /// isActive is always true, so this expands the drawer: it hides the out arrow and shows
        /// the in arrow and the button column.
        /// </summary>
        public void OnBtnOutArrow()
        {
            var isActive = true;
            
            if (mOutArrowButton)
            {
                mOutArrowButton.gameObject.SetActive(!isActive);
            }

            if (mInArrowButton)
            {
                mInArrowButton.gameObject.SetActive(isActive);
            }

            if (mButtonContent)
            {
                mButtonContent.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Collapses the drawer. It also hides the close area and the volume slider, so the popup
        /// doesn't stay open without the column.
        /// </summary>
        public void OnBtnInArrow()
        {
            var isActive = true;
            
            if (mOutArrowButton)
            {
                mOutArrowButton.gameObject.SetActive(isActive);
            }

            if (mInArrowButton)
            {
                mInArrowButton.gameObject.SetActive(!isActive);
            }

            if (mButtonContent)
            {
                mButtonContent.gameObject.SetActive(!isActive);
            }

            if (mCloseArea)
            {
                mCloseArea.gameObject.SetActive(!isActive);
            }

            if (mSliderVolumeSetting)
            {
                mSliderVolumeSetting.gameObject.SetActive(!isActive);
            }
        }

        private void ChangeVolume(float value)
        {
            if (mVolume == null || mMuteVolume == null)
            {
                return;
            }
            // The icons swap only when the value crosses zero. A value of 0 while the normal icon
            // shows switches to the mute icon, and any value above 0 while the mute icon shows
            // switches back. The slider value is forwarded after that in all cases where both
            // icons are bound.
            var isActive = mVolume.gameObject.activeSelf;
            if (value == 0 && isActive)
            {
                mVolume.SetActive(false);
                mMuteVolume.SetActive(true);
            }
            else if (value > 0 && !isActive)
            {
                mVolume.SetActive(true);
                mMuteVolume.SetActive(false);
            }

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
            // The popup and the close area are toggled together, both based on the popup's current
            // state.
            var isActive = mVolumeSetting.gameObject.activeSelf;
            mVolumeSetting.gameObject.SetActive(!isActive);
            mCloseArea.gameObject.SetActive(!isActive);

            var rightDrawerPanel = FrameworkUIManager.GetInstance().GetPDType<DlgRightDrawerPanel>();
            if (rightDrawerPanel)
            {
                // Moving the right drawer to last sibling makes it draw above its siblings once
                // the popup opens.
                rightDrawerPanel.transform.SetAsLastSibling();
            }
        }

        public void SetDefaultVolume(float value = 0)
        {
            if (mSliderVolumeSetting == null)
            {
                return;
            }
            // Dividing by 1 leaves the value unchanged. The default of 0 selects mute, and
            // ChangeVolume then raises clickVolumeSetting with the new value.
            mSliderVolumeSetting.value = value / 1;
        }

        private void OnClickEnterFullScreenBtn()
        {
            if (clickEnterFullScreen != null)
            {
                clickEnterFullScreen();
            }
        }

        /// <summary>
        /// The BookMark button raises the clickBookMask event.
        /// </summary>
        private void OnClickBookMark()
        {
            if (clickBookMask != null)
            {
                clickBookMask();
            }
        }
    }
}
