using System;
using System.Globalization;
using System.Linq;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example094 audio FILE [Complex|Lite|Simple] [loop]
    //   094's audio player (skinned) at Canvas/AudioPlayer on FILE (.mp3, .wav, .ogg); prints its status, length and end
    //   events, and the time shown at each status. e.g. `click Canvas/AudioPlayer/normal/PlayerPanel/btnPlay`,
    //   `click Canvas/AudioPlayer/normal/PlayerPanel/btnPause`.
    // mono out/UnityPlayer.exe --start Examples.Example094 video FILE
    //   094's video player at Canvas/VideoPlayer on FILE (.mp4, .avi, or an http(s)/rtsp URL); prints its status, load,
    //   seek and full-screen events. e.g. `click Canvas/VideoPlayer/BottomArea/ControlArea/btnPlay`,
    //   `click Canvas/VideoPlayer/BottomArea/Fuc/btnFullScreen` (the player moves to FullScreenCanvas),
    //   `click FullScreenCanvas/VideoPlayer/BottomArea/Fuc/btnExitFullScreen`.
    // Does the caller's part (as 014 and 146 do): builds the player through its creator under a canvas and sets its path.
    public class Example094 : MonoBehaviour
    {
        private void Start()
        {
            var args = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("Example094")).Skip(1).ToArray();
            if (args.Length < 2 || (args[0] != "audio" && args[0] != "video"))
            {
                Debug.Log("usage: --start Examples.Example094 audio FILE [Complex|Lite|Simple] [loop] | video FILE");
                return;
            }

            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            if (args[0] == "audio")
                Audio(canvas.transform, args[1], args.Skip(2).ToArray());
            else
                Video(canvas.transform, args[1]);
        }

        private static void Audio(Transform canvas, string file, string[] options)
        {
            var go = new AudioPlayerCreator().CreateWithSkins(new AudioPlayerLocalSkinSuite());
            go.transform.SetParent(canvas, false);
            var player = go.GetComponent<AudioPlayer>();
            // FilePath and the events need the proxy, which Init makes (Start would make it a frame later).
            player.Init();
            foreach (var option in options)
            {
                if (option == "loop") player.IsLoop = true;
                else player.AudioPlayerStyle = (AudioPlayerStyleMode) Enum.Parse(typeof(AudioPlayerStyleMode), option, true);
            }
            player.OnPlayStausValueChanged.AddListener(s =>
                Debug.Log("status " + s + " at " + player.CurrTime.text + "/" + player.TotalTime.text + " (progress " + F(player.Progress) + ")"));
            player.GetPlayerProxy().OnLengthValueChanged.AddListener(l => Debug.Log("length " + F(l) + " s"));
            player.GetPlayerProxy().OnLoadFailed.AddListener(e => Debug.Log("load failed: " + e));
            player.PlayEndEvent.AddListener(() => Debug.Log("PlayEndEvent"));
            player.FilePath = file;
        }

        private static void Video(Transform canvas, string file)
        {
            var go = new VideoPlayerCreator().Create();
            go.transform.SetParent(canvas, false);
            var player = go.GetComponent<MeldeLor.UI.VideoPlayer>();
            player.OnWillFullscreen += () => Debug.Log("OnWillFullscreen");
            player.OnAlreadyEnterFullScreen += () => Debug.Log("OnAlreadyEnterFullScreen, parent " + player.transform.parent.name);
            player.OnExitedFullscreen += () => Debug.Log("OnExitedFullscreen, parent " + player.transform.parent.name);
            Action<IPlayerProxy> listen = proxy =>
            {
                proxy.OnPlayStausValueChanged.AddListener(s =>
                    Debug.Log("status " + s + " at " + player.CurrTime.text + "/" + player.TotalTime.text + " (progress " + F(player.PlayerProxy.Progress) + ")"));
                proxy.OnLoadSuccess.AddListener(() => Debug.Log("OnLoadSuccess " + player.Title.text + ", " + player.PlayerProxy.FrameCount + " frames at " + player.PlayerProxy.FrameRate + "/s"));
                proxy.OnSeekCompletedEvent.AddListener(() => Debug.Log("OnSeekCompletedEvent, progress " + F(player.PlayerProxy.Progress)));
            };
            var first = player.PlayerProxy;
            listen(first);
            player.FilePath = file;
            // A streamed path switches to the Unity video player's proxy (it is prepared once its download ends).
            if (player.PlayerProxy != first) listen(player.PlayerProxy);
        }

        private static string F(float f) { return f.ToString("0.###", CultureInfo.InvariantCulture); }
    }
}
