/*
 * Mobile search window acting as the IDetailSearch view of DetailSearchPresenter. The opener
 * passes a classify id. Ending an edit in the input field sends the word to the presenter, which
 * spawns result items under Content through SpawnBookItem. Typing shows the clear button, which
 * empties the field, hides itself and destroys the results. The back button, and Escape on mobile,
 * close the window.
 */
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;
using PublicResourcesPlugin.Scripts.View.Base;
using UnityEngine;
using UnityEngine.UI;
using utils;

namespace PublicResourcesPlugin.Scripts.View.Mobile
{
    /// <summary>
    /// 移动端-搜索详情界面
    /// </summary>
    [UIResource("Mobile/PublicResourcesPlugin/DlgDetailSearch")]
    public class DlgDetailSearch : BaseDlg,IDetailSearch
    {
        private Button mBtnBack;
        private Button mBtnClear;
        private InputField mInputField;
        private GameObject mGoContent;
        private DetailSearchPresenter detailSearchPresenter;


        protected override void InitView(FrameworkUIBind uiBind)
        {
            mBtnBack = uiBind.GetComponent<Button>("DSBackBtn");
            mBtnClear = uiBind.GetComponent<Button>("DSClearBtn");
            mInputField = uiBind.GetComponent<InputField>("DetailSearchInputField");
            mGoContent = uiBind.GetGameObject("Content");
        }

        protected override void InitPresenter()
        {
            detailSearchPresenter = new DetailSearchPresenter(this, gameObject);
        }
        
        /// <summary>
        /// Does nothing if the presenter has not been created yet.
        /// </summary>
        public void SetPresenterData(string classifyID)
        {
            if (detailSearchPresenter != null)
            {
                detailSearchPresenter.SetData(classifyID);
            }
        }

        protected override void InitListener()
        {
            if (mBtnBack)
            {
                mBtnBack.onClick.AddListener(ExitSearch);
            }

            if (mBtnClear)
            {
                mBtnClear.onClick.AddListener(OnClickClear);
            }

            if (mInputField)
            {
                mInputField.onEndEdit.AddListener(OnEndEdit);
                mInputField.onValueChanged.AddListener(OnValueChanged);
            }
        }

        /// <summary>
        /// onEndEdit fires when editing finishes, so a search runs once per edit rather than per
        /// keystroke. An empty word is still passed on.
        /// </summary>
        private void OnEndEdit(string searchWord)
        {
            detailSearchPresenter.SearchBook(searchWord);
        }
        
        /// <summary>
        /// Only ever shows the button; clearing the text by hand leaves it visible until
        /// OnClickClear hides it.
        /// </summary>
        private void OnValueChanged(string searchWord)
        {
            if (!string.IsNullOrEmpty(searchWord) && mBtnClear)
            {
                mBtnClear.gameObject.SetActive(true);
            }
        }
        
        
        private void OnClickClear()
        {
            if (mInputField)
            {
                // Setting the text raises onValueChanged with an empty string, which
                // OnValueChanged ignores, so the clear button stays hidden.
                mInputField.text = null;
            }
            
            if (mBtnClear)
            {
                mBtnClear.gameObject.SetActive(false);
            }
            
            ClearContent();
        }
        
        
        private void ExitSearch()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgDetailSearch>();
        }
        
        
        public void ClearContent()
        {
            if (mGoContent)
            {
                for (int i = 0; i < mGoContent.transform.childCount; i++)
                {
                    Destroy(mGoContent.transform.GetChild(i).gameObject);
                }
            }
        }

        public GameObject SpawnBookItem(BookItemType bookItemType)
        {
            return SingleTon<SpawnItem>.Instance.SpawnBookItem(bookItemType, mGoContent);
        }


        private void Update()
        {
            // Unity reports the Android system back key as KeyCode.Escape.
            if (EBookUtils.isMobile && Input.GetKeyDown(KeyCode.Escape))
            {
                ExitSearch();
            }
        }
    }
}
