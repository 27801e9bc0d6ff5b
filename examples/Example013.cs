using System;
using System.Linq;
using AudioFactory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example013 FILE [Complex|Lite|Simple|proxy] [loop]
    //   013's audio player on FILE (.wav, .ogg) at Canvas/AudioPlayer, made by AudioFactory.Create(style), or with `proxy`
    //   the proxy made by AudioFactory.Create(GameObject) on the object Speaker; prints its status changes, its progress
    //   each whole second, its end and the part's log messages (`log: ...`, through AudioPlayerLogHandler). The player's
    //   buttons play and pause (Complex: `click Canvas/AudioPlayer/StyleLoader/ComplexStyle(Clone)/PlayPanel/PlayButton`,
    //   `.../PauseButton`); the host's own keys: `key P` Play, `key Space` Pause, `key S` Stop.
    // Does the host's part: registers its log, makes the player under its canvas (or the proxy on its object), sets the
    // file, drives it.
    public class Example013 : MonoBehaviour
    {
        private IPlayer _player;
        private int _second = -1;

        private class Log : ILog
        {
            public void LogInfo(string msg) => Debug.Log("log: " + msg);
        }

        private void Start()
        {
            var args = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("Example013")).Skip(1).ToArray();
            if (args.Length < 1)
            {
                Debug.Log("usage: --start Examples.Example013 FILE [Complex|Lite|Simple|proxy] [loop]");
                return;
            }

            AudioPlayerLogHandler.Register(new Log());
            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();

            var style = AudioPlayerStyle.Complex;
            foreach (var option in args.Skip(1))
            {
                if (option == "loop" || option == "proxy") continue;
                style = (AudioPlayerStyle) Enum.Parse(typeof(AudioPlayerStyle), option, true);
            }
            IAudioPlayerProxy proxy;
            if (args.Contains("proxy"))
                _player = proxy = new AudioFactory.AudioFactory().Create(new GameObject("Speaker"));
            else
            {
                var player = new AudioFactory.AudioFactory().Create(style);
                player.name = "AudioPlayer";
                player.transform.SetParent(canvas.transform, false);
                _player = player;
                proxy = player.Proxy;
            }
            _player.IsLoop = args.Contains("loop");
            proxy.PlayStausChangedEvent += s => Debug.Log("status " + s + " at " + F(_player.Time) + "/" + F(_player.Length) + " s");
            proxy.PlayEndEvent += () => Debug.Log("PlayEndEvent");
            proxy.LoadFailedEvent += e => Debug.Log("load failed: " + e);
            proxy.ProgressChangedEvent += p =>
            {
                var second = (int) _player.Time;
                if (!_player.IsPlaying || second == _second) return;
                _second = second;
                Debug.Log("progress " + F(p) + " (" + F(_player.Time) + " s)");
            };
            _player.FilePath = args[0];
        }

        private void Update()
        {
            if (_player == null) return;
            if (Input.GetKeyDown(KeyCode.P)) _player.Play();
            if (Input.GetKeyDown(KeyCode.Space)) _player.Pause();
            if (Input.GetKeyDown(KeyCode.S)) _player.Stop();
        }

        private static string F(float f)
        {
            return f.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
