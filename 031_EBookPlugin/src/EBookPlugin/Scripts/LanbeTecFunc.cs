using ResClassify;
using ResClassify.Adapter;
using System;
using System.Diagnostics;
using System.Text;
using UniRx;
using UnityEngine;

namespace EBookPlugin.Scripts
{
    /// <summary>
    /// Holds the launch arguments between the synchronous build step and the asynchronous
    /// download-URL callback that completes and runs them.
    /// </summary>
    public class LanbeTecFunc
    {
        /// <summary>
        ///cmd执行命令字符串
        /// </summary>
        private string cmdExeStr;
        /// <summary>
        ///下载地址
        /// </summary>
        private string downLoadurl;
        private static LanbeTecFunc sinstance;
        public static LanbeTecFunc Instance
        {
            get
            {
                if (sinstance == null)
                {
                    if (sinstance == null)
                    {
                        sinstance = new LanbeTecFunc();
                    }
                }
                return sinstance;
            }
        }
        /// <summary>
        /// Builds the "-login userId;macKey;token" argument plus the share/map options, then
        /// appends the download URL once it arrives and starts the process.
        /// </summary>
        public void OpenLanbeTecCopyMap(string guid)
        {
            //针对需求获取运行参数,这些参数是VRLife规定的
            StringBuilder sb = new StringBuilder();
            sb.Append("-login ");
            var bun = Context.ApplicationContext.Instance.GetBundle();
            // Without a bundle no credentials exist, so nothing is launched and the download URL
            // is never requested.
            if (bun == null) return;

            var tagAccessToken = bun.GetValue<string>("UserInfo.AccessToken");//令牌
            var tagMacKey = bun.GetValue<string>("UserInfo.MacKey");//MacKey
            var tagUserId = bun.GetValue<string>("UserInfo.UserId");//用户id
            sb.Append(tagUserId); sb.Append(";");
            sb.Append(tagMacKey); sb.Append(";");
            sb.Append(tagAccessToken); sb.Append(" ");
            sb.Append("-a 99 -s -t share -p ");
            sb.Append(guid);//加入地图ID
            // The argument string deliberately ends with "-u "; the download URL is appended after
            // it in the callback.
            sb.Append( " -u ");

            // Stored in a field; the download request keeps its own copy, so a second call before
            // the first callback fires does not change the first launch's arguments.
            cmdExeStr = sb.ToString();
            GetDownLoadUrl(guid);

        }
        /// <summary>
        /// 获取unity地图库下载地址
        /// </summary>
        private void GetDownLoadUrl(string guid)
        {
            //描述：获取vr的下载地址
            string baseArgs = cmdExeStr;

            ResClassifyData.Instance.GetFrontCategoryResourcesUrl(guid, "", "")
                .BindLifecycle()
                .Subscribe(
                    info =>
                    {
                        // A null result launches nothing and logs nothing; only the error path
                        // logs.
                        if (info != null)
                        {
                            downLoadurl = info.url;//包的下载url
                            cmdExeStr = baseArgs + downLoadurl;//拼接运行参数
                            ExecuteCmd();
                        }
                    },
                    error =>
                    {
                        UnityEngine.Debug.LogError("can not get downloadUrl");
                    });
        }

        /// <summary>
        /// 执行vrlife命令启应用
        /// </summary>
        private void ExecuteCmd()
        {
            // The executable is resolved relative to the data folder's parent, so the VR app must
            // sit beside the player build under ThirdApp/LanbeTec.
            string path = UnityEngine.Application.dataPath + "/../ThirdApp/LanbeTec/";
            //启动进程
            System.Diagnostics.Process.Start(new ProcessStartInfo()
            {
                FileName = path + "VR.exe",
                Arguments = cmdExeStr,
                UseShellExecute = false,  //是否使用操作系统shell启动
                CreateNoWindow = true,
            });
        }
    }
}
