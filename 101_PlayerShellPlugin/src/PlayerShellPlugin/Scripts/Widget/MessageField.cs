/// <summary>
/// 消息字段
/// </summary>
namespace PlayerShellPlugin.Scripts.Widget
{
    /// <summary>
    /// String keys for messages; the values must stay distinct, or two messages cannot be told
    /// apart. The fields are writable statics, not const, so assigning one at runtime changes the
    /// key for every later sender and receiver.
    /// </summary>
    public static class MessageField
    {
        /// <summary>
        /// 初始化滚轮值
        /// </summary>
        public static string INITSCROLLDISTANCE = "initscrolldistance";


        /// <summary>
        /// 改变距离
        /// </summary>
        public static string DISTANCECHANGE = "distancechange";

        /// <summary>
        /// 初始滚轮
        /// </summary>

        public static string SCROLLWHELLDISTANCE = "scrollwhelldistance";

        /// <summary>
        /// 重置旋转
        /// </summary>
        public static string RESTROTATION = "restrotation";

        /// <summary>
        /// KTV列表
        /// </summary>
        public static string KTVLIST = "ktvlist";

        /// <summary>
        /// 显示提示
        /// </summary>
        public static string ShowTips = "showtips";

        /// <summary>
        /// 显示方向
        /// </summary>
        public static string ShowGuids = "showguids";

        /// <summary>
        /// 显示标题
        /// </summary>
        public static string ShowTitleBar = "showtitle";

        /// <summary>
        /// 显示警告
        /// </summary>
        public static string ShowWarningBar = "showwarningbar";

        /// <summary>
        /// 更新加载进度
        /// </summary>
        public static string UpdateLoading = "updateloading";

        /// <summary>
        /// 关闭加载界面
        /// </summary>
        public static string HideLoading = "hideloading";

        /// <summary>
        /// 切歌清理
        /// </summary>
        public static string CloseCurrentPlay = "closecurrentplay";

        /// <summary>
        /// 继续可持续
        /// </summary>
        public static string ContinueCompileCache = "continuecompilecache";

        /// <summary>
        /// 全景播放时数值变化
        /// </summary>
        public static string PanoramaChangeValueIn = "panoramachangevaluein";

        /// <summary>
        /// 全景播放时数值变化
        /// </summary>
        public static string PanoramaChangeValueOut = "panoramachangevalueout";

        /// <summary>
        /// 全景播放暂停播放
        /// </summary>
        public static string PanoramaPauseIn = "panoramapausein";

        /// <summary>
        /// 全景播放暂停播放
        /// </summary>
        public static string PanoramaPauseOut = "panoramapauseout";

        /// <summary>
        /// 全景播放暂停播放
        /// </summary>
        public static string PanoramaPlayIn = "panoramaplayin";

        /// <summary>
        /// 全景播放暂停播放
        /// </summary>
        public static string PanoramaPlayOut = "panoramaplayout";
    }
}
