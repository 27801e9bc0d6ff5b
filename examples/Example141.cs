using System;
using System.IO;
using System.Linq;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example141 [LAYOUT.json...] [save]
    //   141's UI framework: UIFactory.Initialize with StreamingAssets/AIAssistant/AssetBundle/Windows (bundle
    //   "uiframebasic"), then each layout (a path under StreamingAssets; default AIAssistant/UI/AssistantWindow.json)
    //   opened on Canvas through CreateUI and found again by id and name. The host's part: `click Canvas/NAME/BtnClose`
    //   closes a window, a click on a link text prints its URL; with `save` each window is saved to
    //   StreamingAssets/UIOutput/NAME.json (UIControlBaseComponent.Save).
    public class Example141 : MonoBehaviour
    {
        private void Start()
        {
            var args = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("Example141")).Skip(1).ToList();
            bool save = args.Remove("save");
            if (args.Count == 0) args.Add("AIAssistant/UI/AssistantWindow.json");

            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();

            UIFactory.Instance.OnInitCompletedEvent += () =>
            {
                Debug.Log("UIFactory ready: " + UIFactory.Instance.AbDir);
                foreach (var layout in args)
                {
                    var param = new UIFrameParam { filePath = Path.Combine(Application.streamingAssetsPath, layout) };
                    UIFactory.Instance.CreateUI(param, true, canvas.transform, id => Opened(id, save));
                }
            };
            UIFactory.Instance.Initialize(UIHelper.UIABDefaultDir);
        }

        private void Opened(int id, bool save)
        {
            var window = UIFactory.Instance.GetUIById(id);
            var byName = UIFactory.Instance.GetUIByName(window.UIControl.Name);
            Debug.Log("opened " + window.name + " (id " + id + ", " + byName.Length + " by name, " + window.componentSet.Count + " parts)");
            foreach (var button in window.GetComponentsInChildren<Button>())
            {
                if (button.name != "BtnClose") continue;
                button.onClick.AddListener(() =>
                {
                    Debug.Log("closed " + window.name);
                    window.gameObject.SetActive(false);
                });
            }
            foreach (var link in window.GetComponentsInChildren<HrefText>())
            {
                link.onHrefClick += url => Debug.Log("link " + url);
            }
            if (save)
            {
                window.Save();
                Debug.Log("saved " + Path.Combine(window.controlPath, window.controlName + ".json"));
            }
        }
    }
}
