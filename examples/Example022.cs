/*
 * Parses the command line, builds a Canvas with a GraphicRaycaster, and readies ViewManager and
 * ChatBubbleModule from the same bundle path. Only once UIFactory reports its initialisation
 * complete is the bubble created, filled with content, positioned, given a wave volume if it is a
 * senior bubble, and its links wired to log clicks.
 */
using System;
using System.IO;
using System.Linq;
using ChatBubbleCompl;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ViewComponent;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example022 TYPE "CONTENT" [volume=N] [setting=JSON]
    //   022's chat bubble of TYPE (SimpleBubble, SeniorExecutiveBubble, Bubble99U, MeetingBubble) made on Canvas by
    //   ChatBubbleModule.CreateBubble from StreamingAssets/AIAssistant/ChatBubble/<layout>.json and the "uiframeres"
    //   bundle, then ShowContent(CONTENT) and SetPosition. The host's part: it starts 141's UIFactory and 051's
    //   ViewManager (the meeting bubble renders its HTML through 051's views), gives the bubble's setting JSON
    //   (a default a type, or setting=JSON), and with volume=N sets the wave to Processing and its volume to N.
    public class Example022 : MonoBehaviour
    {
        private void Start()
        {
            // Keeps only the arguments after the one ending in "Example022"; if no argument
            // matches, the list is empty and the usage line is printed.
            var args = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("Example022")).Skip(1).ToList();
            if (args.Count < 2)
            {
                Debug.Log("usage: --start Examples.Example022 TYPE CONTENT [volume=N] [setting=JSON]");
                return;
            }
            // The match is case-insensitive, and a name that is not a BubbleType throws here.
            var type = (BubbleType)Enum.Parse(typeof(BubbleType), args[0], true);
            string content = args[1];
            string volume = Option(args, "volume=");
            // A setting= option overrides the per-type default; MeetingBubble has no default and
            // gets an empty string.
            string setting = Option(args, "setting=") ?? DefaultSetting(type);
            // Bubble99U reuses the senior layout, so "Bubble99U" gives
            // "AIAssistant/ChatBubble/SeniorExecutiveBubble.json".
            string layout = "AIAssistant/ChatBubble/" + (type == BubbleType.Bubble99U ? "SeniorExecutiveBubble" : type.ToString()) + ".json";

            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();

            string res = Path.Combine(UIHelper.UIABDefaultDir, UIHelper.UIABDefaultName);
            ViewManager.Instance.Initialize(res, Path.Combine(Application.streamingAssetsPath, "UIOutput/ViewItems"));
            ChatBubbleModule.Instance.Initialize(res);
            // The handler is attached before the Initialize call below, so a completion raised
            // during that call still reaches it.
            UIFactory.Instance.OnInitCompletedEvent += () =>
            {
                ChatBubbleModule.Instance.CreateBubble(type, setting, layout, canvas.transform, (id, bubble) =>
                {
                    Debug.Log("bubble " + type + " created (" + id + ")");
                    bubble.ShowContent(content);
                    bubble.SetPosition(new Vector2(400, 300), new Vector2(100, 100));
                    Debug.Log("bubble active " + bubble.IsActive());
                    // Only a SeniorExecutiveChatBubble takes a wave; float.Parse throws on a
                    // volume that is not a number.
                    var senior = bubble as SeniorExecutiveChatBubble;
                    if (senior != null && volume != null)
                    {
                        senior.SetVolumnState(SeniorBubbleVolumnWaveType.Processing);
                        senior.SetWaveVolume(float.Parse(volume));
                    }
                    // Runs after ShowContent, so it reaches any HrefText the content produced
                    // under the canvas.
                    foreach (var link in canvas.GetComponentsInChildren<HrefText>())
                    {
                        link.onHrefClick = url => Debug.Log("link " + url);
                    }
                }, error => Debug.Log("bubble error: " + error));
            };
            UIFactory.Instance.Initialize(UIHelper.UIABDefaultDir);
        }

        private static string Option(System.Collections.Generic.List<string> args, string prefix)
        {
            // Takes the first argument with the prefix and returns the rest of it, so "volume=0.5"
            // gives "0.5"; with no such argument it returns null.
            var arg = args.FirstOrDefault(a => a.StartsWith(prefix));
            return arg == null ? null : arg.Substring(prefix.Length);
        }

        private static string DefaultSetting(BubbleType type)
        {
            switch (type)
            {
                case BubbleType.SeniorExecutiveBubble:
                case BubbleType.Bubble99U:
                    return "{\"maxBubbleHeight\":300,\"maxBubbleWidth\":600,\"volumnWaveEffect\":\"uiframeres\",\"volumnWaveResCountArr\":\"2,2,2\",\"volumWaveResFPSArr\":\"10,10,10\"}";
                case BubbleType.SimpleBubble:
                    return "{\"fontSize\":18,\"bubbleStyle\":0,\"fontCountPerRow\":12}";
                default:
                    return string.Empty;
            }
        }
    }
}
