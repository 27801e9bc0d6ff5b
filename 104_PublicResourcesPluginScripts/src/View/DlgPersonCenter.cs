/*
 * Personal-center dialog. When its data is set up, it refreshes user info from LoginInfoMgr and
 * shows the logged-in or logged-out panel to match. It then fills in the user name and starts a
 * coroutine that downloads the avatar for the user ID. The back button closes this dialog. The
 * login button runs the resources panel's OnGoToLoginIn callback and closes that panel; the detail
 * button only logs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.View.Base;
using PublicResourcesPlugin.Scripts.Common;

namespace PublicResourcesPlugin.Scripts.View
{
    [UIResource("PublicResourcesPlugin", "DlgPersonCenter")]
    internal class DlgPersonCenter : BaseDlg
    {
        private Text mTxtUserName;//用户名
        private Text mTxtPersonalSignature;//个性签名
        private Image mImgHeadIcon;//头像
        private Button mBtnBack;//返回按钮
        private Button mBtnLogin;//登录平台按钮
        private Button mBtnDeatailInfo;//查看个人信息按钮
        private GameObject mGoLoginIn;//已登录模块
        private GameObject mGoUnLogin;//未登录模块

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
            // Runs before the readers below so login state, name and user ID all come from the
            // refreshed data.
            SingleTon<Model.LoginInfoMgr>.Instance.UpdateUserInfo();
            SetLoginType();
            SetUserName();
            SetPersonalSignature();
            // The coroutine runs on this component, so it stops if the dialog's object is
            // deactivated or destroyed mid-download.
            StartCoroutine(SetHeadIcon(SingleTon<Model.LoginInfoMgr>.Instance.GetUserId()));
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

        /// <summary>
        /// 设置账户状态
        /// </summary>
        private void SetLoginType()
        {
            // One flag drives both panels, so when both are bound exactly one is active.
            bool isLoginIn = SingleTon<Model.LoginInfoMgr>.Instance.GetLoginStatu();
            
            if (mGoLoginIn)
            {
                mGoLoginIn.SetActive(isLoginIn);
            }

            if (mGoUnLogin)
            {
                mGoUnLogin.SetActive(!isLoginIn);
            }
        }

        /// <summary>
        /// 设置用户名
        /// </summary>
        private void SetUserName()
        {
            string userName = SingleTon<Model.LoginInfoMgr>.Instance.GetUserName();
            // An empty name leaves the text the prefab already shows.
            if (mTxtUserName && !string.IsNullOrEmpty(userName))
            {
                mTxtUserName.text = userName;
            }
        }

        /// <summary>
        /// 设置个性签名
        /// </summary>
        private void SetPersonalSignature()
        {
        }

        /// <summary>
        /// 设置头像
        /// </summary>
        /// <param name="userId"></param>
        private IEnumerator SetHeadIcon(string userId)
        {
            // The user ID is used both as the folder and as the file name; for example, ID 42
            // gives .../42/42.jpg.
            string strUrl = "http://avatar.example/v0.1/static/cscommon/avatar/" + userId + "/" + userId + ".jpg";
            WWW www = new WWW(strUrl);
            // Suspends the coroutine until the request finishes or fails.
            yield return  www;
            // On any error, or if the image is unbound, the current sprite is left as is.
            if(string.IsNullOrEmpty(www.error) && mImgHeadIcon)
            {
                Texture2D icon = www.texture;
                // The sprite covers the whole downloaded texture with its pivot at the bottom-left
                // corner.
                Sprite mSprite = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height),
                    new Vector2(0f, 0f));
                mImgHeadIcon.sprite = mSprite;
            }
        }

        /// <summary>
        /// 点击返回按钮
        /// </summary>
        private void OnClickBack()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgPersonCenter>();
        }
        
        /// <summary>
        /// 点击登录平台
        /// </summary>
        private void OnClickLoginIn()
        {
            DlgPublicResourcesPanel dlgPersonDetail = FrameworkUIManager.GetInstance().GetPDType<DlgPublicResourcesPanel>();
            // The callback runs only when the panel is found and has one assigned.
            if (dlgPersonDetail && dlgPersonDetail.OnGoToLoginIn != null)
            {
                dlgPersonDetail.OnGoToLoginIn();
            }
            // The resources panel is closed even when no callback ran.
            FrameworkUIManager.GetInstance().CloseWnd<DlgPublicResourcesPanel>();
        }

        /// <summary>
        /// 点击查看个人信息
        /// </summary>
        private void OnClickDetailInfo()
        {
            Debug.Log("ClickDetailInfo");
        }
    }
}
