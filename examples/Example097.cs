using System;
using System.Diagnostics;
using System.IO;
using GUISceneManager;
using UnityEngine;

namespace Examples
{
    // mono out/Examples.exe 097 FILE [picture|video|ktv] [LAYOUT] [KEY]
    // Does the scene's part: a panorama scene node (ROOT_3DGEOMETRY_HDP_PANORAMA, whose factory FactoryConfig.xml
    // names, see the README: 097's PanoramaFactory) built from the media description 101 writes (media type, layout
    // 1 360° sphere or 19 plane, path, AES key; a KTV song on the plane, where 097 shows its captions). Prints the load,
    // the player's objects, and for a video its states, the decoded frames on the texture, a KTV song's captions, a pause
    // and a seek through the info pipe as 101's controls send them.
    public static class Example097
    {
        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono out/Examples.exe 097 FILE [picture|video|ktv] [LAYOUT] [KEY]");
                return 2;
            }
            string kind = args.Length > 1 ? args[1] : "video";
            int type = kind == "picture" ? 10 : kind == "ktv" ? 90 : 20;
            int layout = args.Length > 2 ? int.Parse(args[2]) : type == 90 ? 19 : 1;
            string key = args.Length > 3 ? args[3] : "";
            string param = "{\"media_type\": " + type + ",\"media_layout_type\": " + layout + ",\"path\": \"" + Path.GetFullPath(args[0])
                + "\",\"name\": \"" + Path.GetFileName(args[0]) + "\",\"vlclib\": \"\",\"key\": \"" + key + "\"}";
            // The host holds the plug-in's assembly, as the player does (it loads every assembly of out/), so the
            // factory 073 finds is that one (with its dll.config, which maps DevIL).
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(PanoramaFactory.PanoramaFactory).TypeHandle);
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            bool? ok = null;
            var node = scene.CreateSceneNode(param, SceneNodeType.ROOT_3DGEOMETRY_HDP_PANORAMA, (n, success) => ok = success);
            Frames(() => ok != null, 20);
            Console.WriteLine("node " + node.Type + " loaded: " + (ok == true));
            if (ok != true) return 1;
            // 073 loads the plug-in from its bytes, so its objects are reached by name, as a host that does not
            // reference the plug-in would.
            var center = Array.Find(node.RealObject.GetComponents<MonoBehaviour>(), c => c.GetType().Name == "MediaCenter");
            Console.WriteLine("player " + node.RealObject.name + ": " + string.Join(", ", Array.ConvertAll(node.RealObject.GetComponents<MonoBehaviour>(), c => c.GetType().Name)));
            foreach (Transform child in node.RealObject.transform)
                Console.WriteLine("  " + child.name + (child.gameObject.activeSelf ? "" : " (hidden)"));
            var video = Get(center, "Video") as MonoBehaviour;
            if (video == null)
            {
                PrintTexture((Texture2D)Get(center, "Texture"));
                return 0;
            }
            Frames(() => false, 0.5);
            Console.WriteLine("state " + Get(video, "PlayerState") + ", length " + Get(video, "Length") + " ms, time " + Get(video, "Time") + " ms");
            PrintTexture((Texture2D)Get(center, "Texture"));
            var caption = node.RealObject.GetComponentInChildren<CaptionRunner>();
            if (caption != null)
            {
                var over = caption.transform.Find("Line1/Over").GetComponent<UnityEngine.UI.Image>();
                Console.WriteLine("caption \"" + caption.transform.Find("Line1").GetComponent<UnityEngine.UI.Text>().text + "\" / \""
                    + caption.transform.Find("Line2").GetComponent<UnityEngine.UI.Text>().text + "\", highlight " + over.fillAmount.ToString("0.00")
                    + " of " + over.rectTransform.sizeDelta.x + " wide");
            }
            Set(center, "State", 2);
            Frames(() => Get(video, "PlayerState").ToString() == "Pause", 5);
            Console.WriteLine("pipe State 2: " + Get(video, "PlayerState") + " at " + Get(video, "Time") + " ms");
            Set(center, "State", 1);
            Frames(() => Get(video, "PlayerState").ToString() == "Play", 5);
            Set(center, "Precent", 0.5f);
            Frames(() => false, 0.3);
            Console.WriteLine("pipe State 1, Precent 0.5: " + Get(video, "PlayerState") + " at " + Get(video, "Time") + " ms");
            Frames(() => Get(video, "PlayerState").ToString() == "Stop", 10);
            Console.WriteLine("end: " + Get(video, "PlayerState"));
            scene.DeleteSceneNode(node.Guid);
            Frames(() => false, 0.2);
            return 0;
        }

        static void PrintTexture(Texture2D texture)
        {
            if (texture == null) { Console.WriteLine("no texture"); return; }
            var data = texture.GetRawTextureData();
            int lit = 0;
            foreach (var b in data) if (b > 16) lit++;
            Console.WriteLine("texture " + texture.name + " " + texture.width + "x" + texture.height + ", " + data.Length + " bytes, " + (100.0 * lit / Math.Max(1, data.Length)).ToString("0") + "% lit");
        }

        static object Get(object target, string name) { return target.GetType().GetProperty(name).GetValue(target, null); }
        static void Set(object target, string name, object value) { target.GetType().GetProperty(name).SetValue(target, value, null); }

        static void Frames(Func<bool> done, double seconds)
        {
            var watch = Stopwatch.StartNew();
            do
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(15);
            } while (!done() && watch.Elapsed.TotalSeconds < seconds);
        }
    }
}
