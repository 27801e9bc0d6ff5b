using EBookPlugin.Scripts;
using UnityEngine;

namespace EBookPlugin.EBookState
{
    /// <summary>
    /// The reader's start (EBookWindowModule.Initialize): makes the EBookMain object, sets up its
    /// cameras, statistics and painter, offers the login (guest account) and goes on to the lobby.
    /// </summary>
    public class LoadingState : IState
    {
        public bool EnterState()
        {
            if (EBookMain.Instance == null)
            {
                var go = new GameObject("EBookMain");
                Object.DontDestroyOnLoad(go);
                go.AddComponent<EBookMain>();
                go.AddComponent<Scripts.Config.UpdaterLanguageListener>();
            }
            // The book canvas of the reader's scene (tag BookCanvas, books under Content).
            if (GameObject.FindGameObjectWithTag(EBookTags.BookCanvas) == null)
            {
                var canvas = Object.Instantiate(Resources.Load<GameObject>("EBook/Main/BookCanvas"));
                canvas.name = "BookCanvas";
                Object.DontDestroyOnLoad(canvas);
            }
            // The scene's background canvas (tag BgCanvas), faded in as the store or shelf closes (EBookMain.ChangeBg).
            if (GameObject.FindGameObjectWithTag("BgCanvas") == null)
            {
                Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load<GameObject>("EBook/Main/BgCanvas")));
            }
            // The reader's settings (search source, update check, ping address) are read before anything uses them.
            EBookSetting.GetInstance().Init();
            // The layout (mobile or PC) and the last book, as the layout switch saved them (EBook/Config/Config.json).
            utils.EBookUtils.Init();
            if (utils.EBookUtils.isMobile)
            {
                // Dialogs load their mobile layout, as after the menu's switch (EBookWindowModule.Switch2Mobile).
                NDPluginsKit.UISystem.FrameworkUIManager.GetInstance().SetUIFolder("Mobile");
            }
            var main = EBookMain.Instance;
            main.InitCamera();
            main.InitCloudAtlas();
            main.InitPaintPlugin();
            main.GotoLogin();
            StateMgr.Instance.EnterState<LobbyState>();
            return true;
        }

        public void Process()
        {
        }

        public bool ExitState()
        {
            return true;
        }
    }
}
