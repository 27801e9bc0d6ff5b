/*
 * Shows the AI character's speech in a DlgAISpeak window. Init must run before Speak does
 * anything. Destroy closes the window and turns speaking off until Init runs again.
 */
using NDPluginsKit.UISystem;
using EBookWindow.Scripts;
using CameraType = EBookWindow.Scripts.CameraType;

namespace EBookWindow
{
    /// <summary>The AI mentor's speech: a DlgAISpeak bubble beside the character showing what it says.</summary>
    public class AIUtil
    {
        /// <summary>The tag of the character models' colliders.</summary>
        public const string AI_TAG = "AICharacter";

        private static AIUtil _instance;
        public static AIUtil Instance
        {
            get { return _instance ?? (_instance = new AIUtil()); }
        }

        private bool _hasInit;

        public void Init()
        {
            _hasInit = true;
        }

        public void Speak(string text)
        {
            if (!_hasInit || string.IsNullOrEmpty(text))
            {
                return;
            }
            // If the UI manager does not return a DlgAISpeak, the call ends silently. On every
            // call the camera, then the content, then the position are set, in that order.
            var dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgAISpeak>(true) as DlgAISpeak;
            if (dlg == null)
            {
                return;
            }
            dlg.SetCamera(EBookCamera.Instance.Get(CameraType.UI));
            dlg.SetContent(text);
            dlg.SetPosition();
        }

        public void Destroy()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgAISpeak>();
            _hasInit = false;
        }
    }
}
