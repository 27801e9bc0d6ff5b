using UnityEngine;
namespace CEF
{
    /// <summary>
    /// Custom starts at 1, so values of the later members follow from it.
    /// </summary>
    public enum UrlType
    {
        Custom = 1,
        Swf,
        WorldCard,
        CoursePlay,
        Reading,
        // the names 099 opens its pages with: a plain site, as Custom
        Site = Custom,
        EXTERNAL = Custom,
    }
    public enum ResponseAct
    {
        UrlLoaded = 0,
        UrlChange,
        QuestionAction,
        UrlPopup,
        UpdateLoadingState,
        Invoke,
        // reported by the pages 081 opens (a popup's data, a page's JS event)
        popup,
        JSEvent,
        // the names 099 reads the loading state by
        LoadingState = UpdateLoadingState,
        LOADING_STATE = UpdateLoadingState,
    }
    public enum NotifyMsg
    {
        /// <summary>
        /// Message IDs are shared with the native side; renumbering any of them breaks dispatch.
        /// </summary>
        MSG_CEFINFO = 8,
        MSG_URLCHANGE = 30001,
        /// <summary>
        /// The unnumbered members after a fixed value count up from it: MSG_URLFAILED is 30002 and
        /// MSG_CEFLOADED is 30005.
        /// </summary>
        MSG_URLFAILED,
        MSG_URLPOPUP,
        MSG_PLAYERLOADED,
        MSG_CEFLOADED,
        MSG_QUESTION_ACTION = 1024,
        MSG_CEFCURSORCHANGE = 1025,
        MSG_CEFOSRPARENTHWND = 1026,
        MSG_EFINVOKEMETHODPPT = 40001,
        MSG_COPYDATA = 0x004A,			 // 0x004A
        MSG_CEF_INVOKE = 40003,   //执行网课那端的方法        wParam = "MethodName", lParam = { args  }
        MSG_CEF_URLPROTOCOL = 40005, //网课激活唤醒协议
        /// <summary>
        /// This is 40006, following MSG_CEF_URLPROTOCOL.
        /// </summary>
        MSG_CEF_LOADING_STATE, // 进度条

        MSG_CEF_GETSOURCE = 50003,
        /// <summary>
        /// This is 50004.
        /// </summary>
        MSG_CEF_GETTEXT,
    }
    public delegate void OnProcessStartupDelegate();
    internal enum Mouse_Button
    {
        /// <summary>
        /// None is -1, so Left, Middle and Right keep the indexes 0, 1 and 2 used by the mouse
        /// input API.
        /// </summary>
        None = -1,
        Left = 0,
        Middle,
        Right,
    }
    public enum ContentType
    {
        Unknown = 0,
        None = Unknown, // SymeVanContent's name for no content yet
        CustomUrl,
        Swf,
        WordCard,
    };

    public enum UpdateTextureRate
    {
        WaitFor10MilliSeconds = 0,
        WaitForFixedUpdate
    }
    public interface IUpdateTextureManager
    {
        UpdateTextureRate UpdateRate { get; set; }
        YieldInstruction WaitforMillSecondInstruction { get; }
        YieldInstruction WaitforFixedUpdateInstruction { get; }
        YieldInstruction CurrentUpdateInstruction { get; }
    }
}
