using System;
using System.Linq;
using AudioFactory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example013 FILE [Complex|Lite|Simple] [loop]
    //   013's audio player on FILE (.wav, .ogg) at Canvas/AudioPlayer, made by AudioFactory.Create(style); prints its
    //   status changes, its progress each whole second and its end. The player's buttons play and pause (Complex:
    //   `click Canvas/AudioPlayer/StyleLoader/ComplexStyle(Clone)/PlayPanel/PlayButton`, `.../PauseButton`); the host's
    //   own keys: `key P` Play, `key Space` Pause, `key S` Stop.
    // Does the host's part: makes the player under its canvas, sets the file, drives it.
    public class Example013 : MonoBehaviour
    {
        private AudioPlayerComponent _player;
        private int _second = -1;

        private void Start()
        {
            var args = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("Example013")).Skip(1).ToArray();
            if (args.Length < 1)
            {
                Debug.Log("usage: --start Examples.Example013 FILE [Complex|Lite|Simple] [loop]");
                return;
            }

            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();

            var style = AudioPlayerStyle.Complex;
            foreach (var option in args.Skip(1))
            {
                if (option == "loop") continue;
                style = (AudioPlayerStyle) Enum.Parse(typeof(AudioPlayerStyle), option, true);
            }
            _player = new AudioFactory.AudioFactory().Create(style);
            _player.name = "AudioPlayer";
            _player.transform.SetParent(canvas.transform, false);
            _player.IsLoop = args.Contains("loop");
            _player.Proxy.PlayStausChangedEvent += s => Debug.Log("status " + s + " at " + F(_player.Time) + "/" + F(_player.Length) + " s");
            _player.Proxy.PlayEndEvent += () => Debug.Log("PlayEndEvent");
            _player.Proxy.LoadFailedEvent += e => Debug.Log("load failed: " + e);
            _player.Proxy.ProgressChangedEvent += p =>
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
