/*
 * Shows the person-center dialog. InitView looks up its texts, head image, buttons and the two
 * login-state panels from the UI binding. InitData refreshes LoginInfoMgr and fills the view from
 * it, and InitListener wires the buttons. The avatar is fetched over HTTP in a coroutine keyed by
 * the user id, and a sprite is made from it once the download succeeds. The login button forwards
 * to the DlgPersonResuorcesPanel's OnGoToLoginIn hook and then closes that panel.
 */
using UnityEngine;
using UnityEngine.UI;
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.Common;
using PersonResourcesPlugin.Scripts.Model;
using PersonResourcesPlugin.Scripts.View.Base;
using System.Collections;

namespace PersonResourcesPlugin.Scripts.View
{
    [UIResourceAttribute("PublicResourcesPlugin", "DlgPersonCenter")]
    internal class DlgPersonCenter : BaseDlg
    {
        private Text mTxtUserName;
        private Text mTxtPersonalSignature;

        private Image mImgHeadIcon;

        private Button mBtnBack;
        private Button mBtnLogin;
        private Button mBtnDeatailInfo;

        private GameObject mGoLoginIn;
        private GameObject mGoUnLogin;

        protected override void InitView(FrameworkUIBind uiBind)
        {
            base.InitView(uiBind);

            mTxtUserName = uiBind.GetComponent<Text>("UserName");
            mTxtPersonalSignature = uiBind.GetComponent<Text>("PersonalSignature");
            mImgHeadIcon = uiBind.GetComponent<Image>("HeadIcon");
            mBtnBack = uiBind.GetComponent<Button>("BackBtn");
            mBtnLogin = uiBind.GetComponent<Button>("LoginInBtn");
            mBtnDeatailInfo = uiBind.GetComponent<Button>("DeatailInfo");
            mGoLoginIn = uiBind.GetGameObject("LoginInPanel");
            mGoUnLogin = uiBind.GetGameObject("UnLoginPanel");
        }

        protected override void InitData()
        {
            base.InitData();

            // UpdateUserInfo runs before the getters below so that the login state, name and user
            // id are read after the refresh.
            SingleTon<LoginInfoMgr>.Instance.UpdateUserInfo();
            SetLoginType();
            SetUserName();
            SetPersonalSignature();
            // The avatar loads in a coroutine after the rest of the view is filled, so the image
            // keeps its prefab sprite until the download finishes.
            StartCoroutine(SetHeadIcon(SingleTon<LoginInfoMgr>.Instance.GetUserId()));
        }

        protected override void InitListener()
        {
            base.InitListener();

            if (mBtnBack)
            {
                mBtnBack.onClick.AddListener(OnClickBack);
            }

            if (mBtnLogin)
            {
                mBtnLogin.onClick.AddListener(OnClickLoginIn);
            }

            if (mBtnDeatailInfo)
            {
                mBtnDeatailInfo.onClick.AddListener(OnClickDetailInfo);
            }
        }

        private void SetLoginType()
        {
            // Exactly one of the two panels is shown: LoginInPanel when logged in, UnLoginPanel
            // otherwise.
            bool isLoginIn = SingleTon<LoginInfoMgr>.Instance.GetLoginStatu();

            if (mGoLoginIn)
            {
                mGoLoginIn.SetActive(isLoginIn);
            }

            if (mGoUnLogin)
            {
                mGoUnLogin.SetActive(!isLoginIn);
            }
        }

        private void SetUserName()
        {
            string userName = SingleTon<LoginInfoMgr>.Instance.GetUserName();

            // A null or empty name leaves the label's existing text as it is rather than blanking
            // it.
            if (mTxtUserName && !string.IsNullOrEmpty(userName))
            {
                mTxtUserName.text = userName;
            }
        }

        private void SetPersonalSignature()
        {
        }

        /// <summary>
        /// 加载头像
        /// </summary>
        IEnumerator SetHeadIcon(string userId)
        {
            string urlIcon = "http://avatars.example/v0.1/static/common/avatar/" + userId + "/" + userId + ".jpg";
            WWW www = new WWW(urlIcon);
            // Yielding the WWW suspends the coroutine until the request finishes; a non-empty
            // error leaves the image unchanged.
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                if (mImgHeadIcon)
                {
                    Texture2D tex = www.texture;
                    // The rect covers the whole downloaded texture and the (0,0) pivot is its
                    // bottom-left corner; each load builds a new sprite.
                    Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                    mImgHeadIcon.sprite = spr;
                }
            }
        }

        private void OnClickBack()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgPersonCenter>();
        }

        private void OnClickLoginIn()
        {
            // GetPDType finds the panel by type; if it is absent or has no hook assigned, only the
            // close below happens.
            DlgPersonResuorcesPanel dlgPersonResuorcesPanel = FrameworkUIManager.GetInstance().GetPDType<DlgPersonResuorcesPanel>();

            if (dlgPersonResuorcesPanel && dlgPersonResuorcesPanel.OnGoToLoginIn != null)
            {
                dlgPersonResuorcesPanel.OnGoToLoginIn.Invoke();
            }

            FrameworkUIManager.GetInstance().CloseWnd<DlgPersonResuorcesPanel>();
        }

        private void OnClickDetailInfo()
        {
            Debug.Log("ClickDetailInfo");
        }
    }
}
