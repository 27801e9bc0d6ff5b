using System;

namespace PlayerShellCommon.Data
{
    [Serializable]
    public enum CopyDataCode
    {
        /// <summary>
        /// Values are fixed message codes exchanged with the host, so they must not be renumbered.
        /// </summary>
        Close = 1, //关闭播放器
        Change = 2,//场景切换
        PlayerOk = 3,//播放器加载完成
        Operation = 10, //操作类型
        ShowKtvList = 20, //KTVbox播放器选歌窗体
        ChangeValue = 40, //单独操作,设置参数里进行操作
        Play = 41, //播放
        Pause = 42 //暂停                
    }

}
