using System;
using ResClassify;
using ResClassify.Adapter;
using ResClassify.Scripts.Service;
using ResTransfer;
using UniRx;
using GarreLor;


namespace ResManagerPlugin.Scripts
{
    /// <summary>
    /// Each value needs a folder name in ResApi's map and a branch in GetFolderIDByType.
    /// </summary>
    public enum ResType
    {
        Doudle,
        Image = Doudle, // 010's PaintMgr stores its page paintings (doodles) under this name

    }

    /// <summary>
    /// 此组件提供个人仓库资源操作，包括上传，下载，更新，删除等功能
    /// </summary>
    public class ResMgr
    {

        /// <summary>
        /// The application context's key of the signed-in user's id, which ResApi marks its uploads with.
        /// </summary>
        private const string USER_ID = "UserInfo.UserId";
        private static ResMgr _instance;

        private ResApi resApi;
        /// <summary>
        /// Lazily created on first access; there is no locking, so access is assumed to stay on one
        /// thread.
        /// </summary>
        public static ResMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ResMgr();
                    _instance.Init();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 初始化资源管理组件，添加个人仓库服务组件
        /// </summary>
        public void Init()
        {
            // Adds the service component that ResApi's requests use through
            // PersonalApiService.Instance, then the ResApi of the signed-in user.
            ResClassifyComponent.Instance.GetServerObj().AddComponent<PersonalApiService>();
            resApi = new ResApi { USER_ID = Context.ApplicationContext.Instance.GetBundle().GetValue<string>(USER_ID) };
            resApi.Init();
        }
        
        /// <summary>
        /// 上传个人资源并且生成一颗树  暂时只支持上传单文件
        /// </summary>
        public void UploadRes(string resPath, ResType resType,
            Action<string> OnUploadFinish = null)
        {
            // Every operation returns quietly without calling its callback while resApi is null
            // (before Init).
            if (resApi == null)
            {
                return;
            }
            // Only success is subscribed; on error OnUploadFinish is never called.
            resApi.UploadRes(resPath, resType).Subscribe(resID =>
            {
                if (OnUploadFinish != null)
                {
                    OnUploadFinish(resID);
                }
            });
        }

        /// <summary>
        /// 根据资源ID获取资源文件并且到指定路径 
        /// </summary>
        /// <param name="resID">资源id</param>
        /// <param name="OnDownloadFinish">下载完成回调</param>
        /// <param name="OnDownLoading">下载过程中返回进度（0~1） 可以为null</param>
        public void DownloadRes(string resID, Action<string> OnDownloadFinish = null, Action<float> OnDownLoading = null)
        {
            if (resApi == null)
            {
                return;
            }
            resApi.DownloadRes(resID, OnDownloadFinish, OnDownLoading);
        }

        /// <summary>
        /// 根据资源ID删除资源文件
        /// </summary>
        public void DeleteRes(string resID, Action<bool> OnDelFinish = null)
        {
            if (resApi == null)
            {
                return;
            }
            resApi.DelRes(resID, OnDelFinish);
        }


        /// <summary>
        /// 根据资源ID更新资源文件（删除原有资源后重新上传）
        /// </summary>
        public void UpdateRes(string resPath, ResType resType, string resID, Action<string> OnUpdateFinish = null)
        {
            if (resApi == null)
            {
                return;
            }
            // As with upload, a failure anywhere in delete-then-upload leaves OnUpdateFinish
            // uncalled.
            resApi.UpdateRes(resPath, resType, resID).Subscribe(newResID =>
            {
                if (OnUpdateFinish != null)
                {
                    OnUpdateFinish(newResID);
                }
            });
        }
    }
}
